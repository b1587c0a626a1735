namespace org.dorterex.html.parser.tokens
{
	/// <summary> A &lt;style&gt; element.</summary>
	public class StyleSection : Section
	{
		public StyleSection(Tag tag, System.String content) : base(tag, content)
		{
		}
	}
}
