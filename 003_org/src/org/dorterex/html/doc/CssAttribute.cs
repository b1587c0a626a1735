namespace org.dorterex.html.doc
{
	/// <summary>
	/// Names under which the style of an element is kept in its attribute table, as AbstractElement reads them
	/// for font size, borders and background.
	/// </summary>
	public class CssAttribute
	{
		public const string FONT_SIZECSS = "font-size";
		
		public const string BORDER_TOP_STYLE = "border-top-style";
		public const string BORDER_RIGHT_STYLE = "border-right-style";
		public const string BORDER_BOTTOM_STYLE = "border-bottom-style";
		public const string BORDER_LEFT_STYLE = "border-left-style";
		
		public const string COLOR_BORDER_TOP = "border-top-color";
		public const string COLOR_BORDER_RIGHT = "border-right-color";
		public const string COLOR_BORDER_BOTTOM = "border-bottom-color";
		public const string COLOR_BORDER_LEFT = "border-left-color";
		
		public const string BGCOLOR = "background-color";
		public const string BACKGROUND_IMAGE = "background-image";
		
		/// <summary>the rules attribute of a table: the borders between its cells (none, rows, cols, all, groups)</summary>
		public const string BORDER = "rules";
		/// <summary>the frame attribute of a table: the sides of the table with a border</summary>
		public const string BORDER_STYLE = "frame";
	}
}
