namespace org.dorterex.html.parser.tokens
{
	/// <summary> One item of the flat document that the parser makes of an HTML source:
	/// a start tag, an end tag, a run of text, a line break or a section (style, script).
	/// </summary>
	public abstract class HtmlElement
	{
	}
}
