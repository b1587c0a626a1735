namespace org.dorterex.html
{
	/// <summary>
	/// How a placeholder is written in the HTML: the key of the substitution data (e.g. "$B$" for the page number)
	/// between these marks. The keys carry their own '$' marks, so nothing is added around them.
	/// </summary>
	public class ExtHtmlDoc
	{
		public const System.String PLACEHOLDER_PRE = "";
		public const System.String PLACEHOLDER_POST = "";
	}
}
