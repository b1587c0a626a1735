using System.Collections.Generic;

namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Document.</summary>
    [JavaClassName("com.elbevio.dom.Document")]
    public class Document : Node
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Document";

        protected internal Document(JavaObject java, JavaWrapper.Wrap wrap) : base(java, wrap) { }

        /// <summary>Java: public Element getDocumentElement()</summary>
        public Element GetDocumentElement()
        {
            return Conv.To<Element>(Invoke("getDocumentElement"));
        }

        /// <summary>Java: public Element getHead()</summary>
        public Element GetHead()
        {
            return Conv.To<Element>(Invoke("getHead"));
        }

        /// <summary>Java: public Element getBody()</summary>
        public Element GetBody()
        {
            return Conv.To<Element>(Invoke("getBody"));
        }

        /// <summary>Java: public DocumentType getDoctype()</summary>
        public DocumentType GetDoctype()
        {
            return Conv.To<DocumentType>(Invoke("getDoctype"));
        }

        /// <summary>Java: public boolean isQuirksMode()</summary>
        public bool IsQuirksMode()
        {
            return Conv.To<bool>(Invoke("isQuirksMode"));
        }

        /// <summary>Java: public String getBaseURI()</summary>
        public string GetBaseURI()
        {
            return Conv.To<string>(Invoke("getBaseURI"));
        }

        /// <summary>Java: public String getTitle()</summary>
        public string GetTitle()
        {
            return Conv.To<string>(Invoke("getTitle"));
        }

        /// <summary>Java: public Element getElementById(String id)</summary>
        public Element GetElementById(string id)
        {
            return Conv.To<Element>(Invoke("getElementById", id));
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

        /// <summary>Java: public Element createElement(String tagName)</summary>
        public Element CreateElement(string tagName)
        {
            return Conv.To<Element>(Invoke("createElement", tagName));
        }

        /// <summary>Java: public Text createTextNode(String data)</summary>
        public Text CreateTextNode(string data)
        {
            return Conv.To<Text>(Invoke("createTextNode", data));
        }

        /// <summary>Java: public Comment createComment(String data)</summary>
        public Comment CreateComment(string data)
        {
            return Conv.To<Comment>(Invoke("createComment", data));
        }
    }
}
