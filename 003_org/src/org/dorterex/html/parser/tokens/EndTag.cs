/*
 * Parser's token for a closing tag, its uppercased name resolved to HtmlTag.
 */
using HtmlTag = org.dorterex.html.doc.HtmlTag;
namespace org.dorterex.html.parser.tokens
{
	/// <summary> An end tag.</summary>
	public class EndTag : HtmlElement
	{
		public HtmlTag tag;
		
		public EndTag(HtmlTag tag)
		{
			this.tag = tag;
		}
	}
}
