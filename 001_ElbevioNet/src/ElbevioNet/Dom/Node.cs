using System.Collections.Generic;

namespace ElbevioNet.Dom
{
    /// <summary>Bridge wrapper for Java class com.elbevio.dom.Node.</summary>
    [JavaClassName("com.elbevio.dom.Node")]
    public abstract class Node : JavaWrapper
    {
        // **GENERATED CODE** -- do not edit
        internal const string JavaName = "com.elbevio.dom.Node";

        protected internal Node(JavaObject java, JavaWrapper.Wrap wrap) : base(java) { }

        /// <summary>Java: public String getNodeName()</summary>
        public string GetNodeName()
        {
            return Conv.To<string>(Invoke("getNodeName"));
        }

        /// <summary>Java: public Node getParentNode()</summary>
        public Node GetParentNode()
        {
            return Conv.To<Node>(Invoke("getParentNode"));
        }

        /// <summary>Java: public Element getParentElement()</summary>
        public Element GetParentElement()
        {
            return Conv.To<Element>(Invoke("getParentElement"));
        }

        /// <summary>Java: public Document getOwnerDocument()</summary>
        public Document GetOwnerDocument()
        {
            return Conv.To<Document>(Invoke("getOwnerDocument"));
        }

        /// <summary>Java: public List getChildNodes()</summary>
        public IReadOnlyList<Node> GetChildNodes()
        {
            return Conv.ToList<Node>(Invoke("getChildNodes"));
        }

        /// <summary>Java: public boolean hasChildNodes()</summary>
        public bool HasChildNodes()
        {
            return Conv.To<bool>(Invoke("hasChildNodes"));
        }

        /// <summary>Java: public Node getFirstChild()</summary>
        public Node GetFirstChild()
        {
            return Conv.To<Node>(Invoke("getFirstChild"));
        }

        /// <summary>Java: public Node getLastChild()</summary>
        public Node GetLastChild()
        {
            return Conv.To<Node>(Invoke("getLastChild"));
        }

        /// <summary>Java: public Node getNextSibling()</summary>
        public Node GetNextSibling()
        {
            return Conv.To<Node>(Invoke("getNextSibling"));
        }

        /// <summary>Java: public Node getPreviousSibling()</summary>
        public Node GetPreviousSibling()
        {
            return Conv.To<Node>(Invoke("getPreviousSibling"));
        }

        /// <summary>Java: public String getTextContent()</summary>
        public string GetTextContent()
        {
            return Conv.To<string>(Invoke("getTextContent"));
        }

        /// <summary>Java: public void setTextContent(String text)</summary>
        public void SetTextContent(string text)
        {
            Invoke("setTextContent", text);
        }

        /// <summary>Java: public Node appendChild(Node child)</summary>
        public Node AppendChild(Node child)
        {
            return Conv.To<Node>(Invoke("appendChild", child));
        }

        /// <summary>Java: public Node insertBefore(Node child, Node ref)</summary>
        public Node InsertBefore(Node child, Node @ref)
        {
            return Conv.To<Node>(Invoke("insertBefore", child, @ref));
        }

        /// <summary>Java: public Node replaceChild(Node replacement, Node old)</summary>
        public Node ReplaceChild(Node replacement, Node old)
        {
            return Conv.To<Node>(Invoke("replaceChild", replacement, old));
        }

        /// <summary>Java: public Node removeChild(Node child)</summary>
        public Node RemoveChild(Node child)
        {
            return Conv.To<Node>(Invoke("removeChild", child));
        }

        /// <summary>Java: public void remove()</summary>
        public void Remove()
        {
            Invoke("remove");
        }

        /// <summary>Java: public Node cloneNode(boolean deep)</summary>
        public Node CloneNode(bool deep)
        {
            return Conv.To<Node>(Invoke("cloneNode", deep));
        }

        /// <summary>Java: public boolean contains(Node other)</summary>
        public bool Contains(Node other)
        {
            return Conv.To<bool>(Invoke("contains", other));
        }

        /// <summary>Java: public String toHtml()</summary>
        public string ToHtml()
        {
            return Conv.To<string>(Invoke("toHtml"));
        }
    }
}
