namespace org.dorterex.css
{
	/// <summary>
	/// Names of the style properties that the elements read from their attribute tables
	/// (the keys that CssRuntime and CssUtil put there).
	/// </summary>
	public class HtmlAttributeProperties
	{
		public const string WIDTH = "width";
		public const string COLOR = "color";
		public const string BACKGROUND = "background-color";
		public const string WORDWRAP = "word-wrap";
		public const string TEXT_TRANSFORMATION = "text-transform";
		public const string TEXT_DECORATION = "text-decoration";
		public const string VERTICAL_ALIGN = "vertical-align";
	}
}
