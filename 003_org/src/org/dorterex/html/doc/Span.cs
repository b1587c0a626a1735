using System;
using System.Collections;
namespace org.dorterex.html.doc
{
	/// <summary> An inline &lt;span&gt; the elements of the document are created in: its styles
	/// and the span around it. A relatively positioned span moves what it holds; a block
	/// starts a new chain (new Span(null, null)).
	/// </summary>
	public class Span
	{
		private Hashtable attributes;
		private Span parent;
		
		public Span(Hashtable attributes, Span parent)
		{
			this.attributes = attributes;
			this.parent = parent;
		}
		
		/// <summary> horizontal offset of the span and of the spans around it</summary>
		public virtual int RelativeLeftOffset
		{
			get
			{
				return getOffset(HtmlAttribute.__LEFT_OFFSET) + (parent != null ? parent.RelativeLeftOffset : 0);
			}
		}
		
		/// <summary> vertical offset of the span and of the spans around it</summary>
		public virtual int RelativeTopOffset
		{
			get
			{
				return getOffset(HtmlAttribute.__TOP_OFFSET) + (parent != null ? parent.RelativeTopOffset : 0);
			}
		}
		
		private int getOffset(String key)
		{
			if (attributes == null)
			{
				return 0;
			}
			Object position = attributes[HtmlAttribute.POSITION];
			if (position == null || !HtmlValues.ATT_POSITION_RELATIVE.ToUpper().Equals(position.ToString().ToUpper()))
			{
				return 0;
			}
			Object val = attributes[key];
			if (val is int)
			{
				return (int) val;
			}
			if (val is double)
			{
				return (int) (double) val;
			}
			return 0;
		}
	}
}
