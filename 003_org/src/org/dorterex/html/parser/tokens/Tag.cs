using HtmlTag = org.dorterex.html.doc.HtmlTag;
namespace org.dorterex.html.parser.tokens
{
	/// <summary> A start tag with its attributes.</summary>
	public class Tag : HtmlElement
	{
		public HtmlTag tag;
		public Attributes attributeList;
		/// <summary> true if the tag is closed in itself (&lt;br/&gt;)</summary>
		public bool empty;
		
		public Tag(HtmlTag tag, Attributes attributeList)
		{
			this.tag = tag;
			this.attributeList = attributeList;
		}
		
		public Tag(System.String name, Attributes attributeList) : this(HtmlTag.getTagForName(name), attributeList)
		{
		}
		
		/// <summary> a new tag of the same kind and attributes (to re-open a tag closed too early)</summary>
		public Tag(Tag other) : this(other.tag, other.attributeList == null ? null : new Attributes(other.attributeList))
		{
		}
		
		/// <summary> the value of the named attribute without its quotes; "" if it has no value,
		/// null if the tag has no such attribute
		/// </summary>
		public virtual System.String getValue(System.String name)
		{
			if (attributeList == null)
			{
				return null;
			}
			for (int i = 0; i < attributeList.Count; i++)
			{
				Attribute a = (Attribute) attributeList[i];
				if (System.String.Compare(a.name, name, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					return a.Empty ? "" : FlatDocument.dequote(a.value_Renamed);
				}
			}
			return null;
		}
		
		public virtual void  add(Attribute attribute)
		{
			if (attributeList == null)
			{
				attributeList = new Attributes();
			}
			attributeList.Add(attribute);
		}
	}
}
