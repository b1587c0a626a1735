namespace org.dorterex.html.parser
{
	/// <summary> A token of the HTML source as a ParseException reports it: its kind, its text,
	/// where it starts, and the token after it.
	/// </summary>
	public class Token
	{
		public int kind;
		public System.String image;
		public int beginLine;
		public int beginColumn;
		public Token next;
	}
}
