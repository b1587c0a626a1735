namespace org.dorterex.html.doc
{
	/// <summary> Names of the attributes of the elements: the HTML attributes and CSS properties
	/// that CssRuntime / CssUtil leave in an element's attribute table.
	/// </summary>
	public class HtmlAttribute
	{
		public const string ID = "id";
		public const string TYPE = "type";
		
		public const string WIDTH = "width";
		public const string HEIGHT = "height";
		public const string POSITION = "position";
		public const string LINE_HEIGHT = "line-height";
		
		public const string FONT_FAMILY = "font-family";
		public const string FONT_STYLE = "font-style";
		public const string FONT_WEIGHT = "font-weight";
		public const string COLOR = "color";
		public const string TEXT_DECORATION = "text-decoration";
		/// <summary>
		/// The constant holds the CSS name text-transform, and that string is what gets matched.
		/// </summary>
		public const string TEXT_TRANSFORMATION = "text-transform";
		public const string VERTICAL_ALIGN = "vertical-align";
		public const string WORDWRAP = "word-wrap";
		
		/// <summary>
		/// BACKGROUND names the CSS background-color property, and BGCOLOR names the HTML
		/// attribute. They are two separate keys.
		/// </summary>
		public const string BACKGROUND = "background-color";
		public const string BGCOLOR = "bgcolor";
		
		/// <summary> the border width of a table (its border attribute, which CssUtil keeps as CssConstants.TABLE_BORDER)</summary>
		public const string BORDER = org.dorterex.html.doc.css.CssConstants.TABLE_BORDER;
		
		public const string MARGIN = "margin";
		public const string MARGIN_TOP = "margin-top";
		public const string MARGIN_RIGHT = "margin-right";
		public const string MARGIN_BOTTOM = "margin-bottom";
		public const string MARGIN_LEFT = "margin-left";
		public const string PADDING = "padding";
		public const string PADDING_TOP = "padding-top";
		public const string PADDING_RIGHT = "padding-right";
		public const string PADDING_BOTTOM = "padding-bottom";
		public const string PADDING_LEFT = "padding-left";
		
		/// <summary> prefix of every border property</summary>
		public const string __BORDER = "border";
		/// <summary>
		/// Each side width begins with the __BORDER prefix.
		/// </summary>
		public const string __BORDER_TOP_WIDTH = "border-top-width";
		public const string __BORDER_RIGHT_WIDTH = "border-right-width";
		public const string __BORDER_BOTTOM_WIDTH = "border-bottom-width";
		public const string __BORDER_LEFT_WIDTH = "border-left-width";
		
		public const string __DISPLAY = "display";
		public const string __WHITE_SPACE = "white-space";
		public const string __LAYOUT_FLOW = "layout-flow";
		/// <summary>
		/// Same string as VERTICAL_ALIGN, so both constants address the same table entry.
		/// </summary>
		public const string __VERTICAL_ALIGN = "vertical-align";
		/// <summary>
		/// This is the HTML align attribute, not a CSS property.
		/// </summary>
		public const string __IMG_ALIGN = "align";
		
		/// <summary> offsets of a relatively positioned element</summary>
		public const string __LEFT_OFFSET = "left";
		/// <summary>
		/// Paired with __LEFT_OFFSET as the second offset of a relative position.
		/// </summary>
		public const string __TOP_OFFSET = "top";
		
		public const string __BACKGROUND_REPEAT = "background-repeat";
		/// <summary>
		/// The background position is kept as two entries, one per axis.
		/// </summary>
		public const string __BACKGROUND_POSITION_X = "background-position-x";
		public const string __BACKGROUND_POSITION_Y = "background-position-y";
		
		/// <summary> a page break before the element</summary>
		public const string __PAGE_BREAK_BEFORE = "page-break-before";
		/// <summary> a page break after the element</summary>
		public const string __PAGE_BREAK_AFTER = "page-break-after";
	}
}
