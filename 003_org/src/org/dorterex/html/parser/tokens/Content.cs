namespace org.dorterex.html.parser.tokens
{
	/// <summary> A run of text within one line, entities replaced.</summary>
	public class Content : HtmlElement
	{
		public System.String text;
		
		public Content(System.String text)
		{
			this.text = text;
		}
	}
}
