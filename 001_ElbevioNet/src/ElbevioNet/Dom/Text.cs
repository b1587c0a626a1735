namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Text.</summary>
    [JavaClassName("com.elbevio.dom.Text")]
    public class Text : Node
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Text";

        protected internal Text(JavaObject java, JavaWrapper.Wrap wrap) : base(java, wrap) { }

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

        /// <summary>Java: public boolean isWhitespace()</summary>
        public bool IsWhitespace()
        {
            return Conv.To<bool>(Invoke("isWhitespace"));
        }
    }
}
