using System.Collections.Generic;

namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Layout.</summary>
    [JavaClassName("com.elbevio.dom.Layout")]
    public class Layout : JavaWrapper
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Layout";

        protected internal Layout(JavaObject java, JavaWrapper.Wrap wrap) : base(java) { }

        /// <summary>Java: public int getPageCount()</summary>
        public int GetPageCount()
        {
            return Conv.To<int>(Invoke("getPageCount"));
        }

        /// <summary>Java: public float getPageWidth(int page)</summary>
        public float GetPageWidth(int page)
        {
            return Conv.To<float>(Invoke("getPageWidth", page));
        }

        /// <summary>Java: public float getPageHeight(int page)</summary>
        public float GetPageHeight(int page)
        {
            return Conv.To<float>(Invoke("getPageHeight", page));
        }

        /// <summary>Java: public int getPageNumber(int page)</summary>
        public int GetPageNumber(int page)
        {
            return Conv.To<int>(Invoke("getPageNumber", page));
        }

        /// <summary>Java: public List getBoxes(Element element)</summary>
        public IReadOnlyList<LayoutBox> GetBoxes(Element element)
        {
            return Conv.ToList<LayoutBox>(Invoke("getBoxes", element));
        }

        /// <summary>Java: public List getPages(Element element)</summary>
        public IReadOnlyList<int> GetPages(Element element)
        {
            return Conv.ToList<int>(Invoke("getPages", element));
        }

        /// <summary>Java: public String getComputedStyle(Element element, String property)</summary>
        public string GetComputedStyle(Element element, string property)
        {
            return Conv.To<string>(Invoke("getComputedStyle", element, property));
        }

        /// <summary>Java: public Element elementAt(int page, float x, float y)</summary>
        public Element ElementAt(int page, float x, float y)
        {
            return Conv.To<Element>(Invoke("elementAt", page, x, y));
        }
    }
}
