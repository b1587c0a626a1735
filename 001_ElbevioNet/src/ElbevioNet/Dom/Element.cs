using System.Collections.Generic;

namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Element.</summary>
    [JavaClassName("com.elbevio.dom.Element")]
    public class Element : Node
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Element";

        protected internal Element(JavaObject java, JavaWrapper.Wrap wrap) : base(java, wrap) { }

        /// <summary>Java: public String getTagName()</summary>
        public string GetTagName()
        {
            return Conv.To<string>(Invoke("getTagName"));
        }

        /// <summary>Java: public String getAttribute(String name)</summary>
        public string GetAttribute(string name)
        {
            return Conv.To<string>(Invoke("getAttribute", name));
        }

        /// <summary>Java: public boolean hasAttribute(String name)</summary>
        public bool HasAttribute(string name)
        {
            return Conv.To<bool>(Invoke("hasAttribute", name));
        }

        /// <summary>Java: public void setAttribute(String name, String value)</summary>
        public void SetAttribute(string name, string value)
        {
            Invoke("setAttribute", name, value);
        }

        /// <summary>Java: public void removeAttribute(String name)</summary>
        public void RemoveAttribute(string name)
        {
            Invoke("removeAttribute", name);
        }

        /// <summary>Java: public Map getAttributes()</summary>
        public IReadOnlyDictionary<string, string?> GetAttributes()
        {
            return Conv.ToDictionary(Invoke("getAttributes"));
        }

        /// <summary>Java: public String getId()</summary>
        public string GetId()
        {
            return Conv.To<string>(Invoke("getId"));
        }

        /// <summary>Java: public void setId(String id)</summary>
        public void SetId(string id)
        {
            Invoke("setId", id);
        }

        /// <summary>Java: public String getClassName()</summary>
        public string GetClassName()
        {
            return Conv.To<string>(Invoke("getClassName"));
        }

        /// <summary>Java: public void setClassName(String className)</summary>
        public void SetClassName(string className)
        {
            Invoke("setClassName", className);
        }

        /// <summary>Java: public List getClassList()</summary>
        public IReadOnlyList<string> GetClassList()
        {
            return Conv.ToList<string>(Invoke("getClassList"));
        }

        /// <summary>Java: public boolean hasClass(String name)</summary>
        public bool HasClass(string name)
        {
            return Conv.To<bool>(Invoke("hasClass", name));
        }

        /// <summary>Java: public void addClass(String name)</summary>
        public void AddClass(string name)
        {
            Invoke("addClass", name);
        }

        /// <summary>Java: public void removeClass(String name)</summary>
        public void RemoveClass(string name)
        {
            Invoke("removeClass", name);
        }

        /// <summary>Java: public boolean toggleClass(String name)</summary>
        public bool ToggleClass(string name)
        {
            return Conv.To<bool>(Invoke("toggleClass", name));
        }

        /// <summary>Java: public List getChildren()</summary>
        public IReadOnlyList<Element> GetChildren()
        {
            return Conv.ToList<Element>(Invoke("getChildren"));
        }

        /// <summary>Java: public Element getFirstElementChild()</summary>
        public Element GetFirstElementChild()
        {
            return Conv.To<Element>(Invoke("getFirstElementChild"));
        }

        /// <summary>Java: public Element getLastElementChild()</summary>
        public Element GetLastElementChild()
        {
            return Conv.To<Element>(Invoke("getLastElementChild"));
        }

        /// <summary>Java: public Element getNextElementSibling()</summary>
        public Element GetNextElementSibling()
        {
            return Conv.To<Element>(Invoke("getNextElementSibling"));
        }

        /// <summary>Java: public Element getPreviousElementSibling()</summary>
        public Element GetPreviousElementSibling()
        {
            return Conv.To<Element>(Invoke("getPreviousElementSibling"));
        }

        /// <summary>Java: public List getElementsByTagName(String name)</summary>
        public IReadOnlyList<Element> GetElementsByTagName(string name)
        {
            return Conv.ToList<Element>(Invoke("getElementsByTagName", name));
        }

        /// <summary>Java: public List getElementsByClassName(String names)</summary>
        public IReadOnlyList<Element> GetElementsByClassName(string names)
        {
            return Conv.ToList<Element>(Invoke("getElementsByClassName", names));
        }

        /// <summary>Java: public Element querySelector(String selectors)</summary>
        public Element QuerySelector(string selectors)
        {
            return Conv.To<Element>(Invoke("querySelector", selectors));
        }

        /// <summary>Java: public List querySelectorAll(String selectors)</summary>
        public IReadOnlyList<Element> QuerySelectorAll(string selectors)
        {
            return Conv.ToList<Element>(Invoke("querySelectorAll", selectors));
        }

        /// <summary>Java: public boolean matches(String selectors)</summary>
        public bool Matches(string selectors)
        {
            return Conv.To<bool>(Invoke("matches", selectors));
        }

        /// <summary>Java: public Element closest(String selectors)</summary>
        public Element Closest(string selectors)
        {
            return Conv.To<Element>(Invoke("closest", selectors));
        }

        /// <summary>Java: public String getInnerHTML()</summary>
        public string GetInnerHTML()
        {
            return Conv.To<string>(Invoke("getInnerHTML"));
        }

        /// <summary>Java: public void setInnerHTML(String html)</summary>
        public void SetInnerHTML(string html)
        {
            Invoke("setInnerHTML", html);
        }

        /// <summary>Java: public String getOuterHTML()</summary>
        public string GetOuterHTML()
        {
            return Conv.To<string>(Invoke("getOuterHTML"));
        }

        /// <summary>Java: public void setOuterHTML(String html)</summary>
        public void SetOuterHTML(string html)
        {
            Invoke("setOuterHTML", html);
        }
    }
}
