namespace org.dorterex.html.parser.tokens
{
	/// <summary> A line break in the text of the source.</summary>
	public class Newline : HtmlElement
	{
	}
}
