namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.LayoutBox.</summary>
    [JavaClassName("com.elbevio.dom.LayoutBox")]
    public class LayoutBox : JavaWrapper
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.LayoutBox";

        protected internal LayoutBox(JavaObject java, JavaWrapper.Wrap wrap) : base(java) { }

        /// <summary>Java: public int getPage()</summary>
        public int GetPage()
        {
            return Conv.To<int>(Invoke("getPage"));
        }

        /// <summary>Java: public float getX()</summary>
        public float GetX()
        {
            return Conv.To<float>(Invoke("getX"));
        }

        /// <summary>Java: public float getY()</summary>
        public float GetY()
        {
            return Conv.To<float>(Invoke("getY"));
        }

        /// <summary>Java: public float getWidth()</summary>
        public float GetWidth()
        {
            return Conv.To<float>(Invoke("getWidth"));
        }

        /// <summary>Java: public float getHeight()</summary>
        public float GetHeight()
        {
            return Conv.To<float>(Invoke("getHeight"));
        }
    }
}
