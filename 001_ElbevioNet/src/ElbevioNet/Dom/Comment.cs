namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Comment.</summary>
    [JavaClassName("com.elbevio.dom.Comment")]
    public class Comment : Node
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Comment";

        protected internal Comment(JavaObject java, JavaWrapper.Wrap wrap) : base(java, wrap) { }

        /// <summary>Java: public String getData()</summary>
        public string GetData()
        {
            return Conv.To<string>(Invoke("getData"));
        }

        /// <summary>Java: public void setData(String data)</summary>
        public void SetData(string data)
        {
            Invoke("setData", data);
        }
    }
}
