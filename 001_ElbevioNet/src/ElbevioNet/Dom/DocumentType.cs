namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.DocumentType.</summary>
    [JavaClassName("com.elbevio.dom.DocumentType")]
    public class DocumentType : Node
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.DocumentType";

        protected internal DocumentType(JavaObject java, JavaWrapper.Wrap wrap) : base(java, wrap) { }

        /// <summary>Java: public String getName()</summary>
        public string GetName()
        {
            return Conv.To<string>(Invoke("getName"));
        }

        /// <summary>Java: public String getPublicId()</summary>
        public string GetPublicId()
        {
            return Conv.To<string>(Invoke("getPublicId"));
        }

        /// <summary>Java: public String getSystemId()</summary>
        public string GetSystemId()
        {
            return Conv.To<string>(Invoke("getSystemId"));
        }
    }
}
