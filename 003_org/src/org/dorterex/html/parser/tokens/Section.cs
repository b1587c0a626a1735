namespace org.dorterex.html.parser.tokens
{
	/// <summary> An element whose content is taken as it is written, up to its end tag
	/// (style sheets, scripts): the start tag and the raw content, as one item.
	/// </summary>
	public abstract class Section : HtmlElement
	{
		public Tag tag;
		public System.Text.StringBuilder content;
		
		protected Section(Tag tag, System.String content)
		{
			this.tag = tag;
			this.content = new System.Text.StringBuilder(content);
		}
	}
}
