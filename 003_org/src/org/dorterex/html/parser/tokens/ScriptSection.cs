/*
 * Parser's token for a script element: start tag and raw body.
 */
namespace org.dorterex.html.parser.tokens
{
	/// <summary> A &lt;script&gt; element.</summary>
	public class ScriptSection : Section
	{
		public ScriptSection(Tag tag, System.String content) : base(tag, content)
		{
		}
	}
}
