namespace org.dorterex.html.doc
{
	/// <summary> Values of HTML attributes and CSS properties as the elements compare them
	/// (case is ignored in every comparison).
	/// </summary>
	public class HtmlValues
	{
		// position, display, layout-flow
		public const string ATT_POSITION_ABSOLUTE = "absolute";
		public const string ATT_POSITION_RELATIVE = "relative";
		/// <summary>
		/// ATT_DISPLAY_NONE, ATT_VALUE_NONE and ATT_MODE_COLLAPSE all hold "none", so any test
		/// against one of them also matches the others.
		/// </summary>
		public const string ATT_DISPLAY_NONE = "none";
		public const string ATT_LAYOUT_FLOW_VERTICAL = "vertical-ideographic";
		
		// <input type="image">
		public const string ATT_TYPE_IMAGE = "image";
		
		// colours, page breaks
		public const string ATT_VALUE_NONE = "none";
		public const string ATT_MODE_TRANSPARENT = "transparent";
		public const string ATT_MODE_AUTO = "auto";
		public const string ATT_PAGEBREAK_ALWAYS = "always";
		
		// background-repeat: both ways, along x, along y; stretched to the width, the height, both
		public const string ATT_BACKGROUND_REPEAT = "repeat";
		public const string ATT_BACKGROUND_REPEAT_X = "repeat-x";
		public const string ATT_BACKGROUND_REPEAT_Y = "repeat-y";
		public const string ATT_BACKGROUND_WIDTH = "scale-x";
		public const string ATT_BACKGROUND_HEIGHT = "scale-y";
		public const string ATT_BACKGROUND_BOTH = "scale";
		
		// background-position
		public const string ATT_POSITION_START_X = "left";
		public const string ATT_POSITION_END_X = "right";
		public const string ATT_POSITION_START_Y = "top";
		public const string ATT_POSITION_END_Y = "bottom";
		public const string ATT_POSITION_CENTER = "center";
		/// <summary>
		/// "middle" has its own constant, apart from "center".
		/// </summary>
		public const string ATT_POSITION_CENTER_Y = "middle";
		
		// border styles
		public const string ATT_BORDER_DOTTED = "dotted"; // the style drawn in dots (dashType 1)
		public const string ATT_BORDER_INSET = "inset";
		public const string ATT_BORDER_OUTSET = "outset";
		
		// <table frame>: the sides of the table that get a border
		public const string ATT_BORDER_HIDDEN = "void";
		public const string ATT_FRAME_ABOVE = "above";
		public const string ATT_FRAME_BELOW = "below";
		public const string ATT_FRAME_HSIDES = "hsides";
		public const string ATT_FRAME_VSIDES = "vsides";
		public const string ATT_FRAME_LHS = "lhs";
		public const string ATT_FRAME_RHS = "rhs";
		/// <summary>
		/// Despite its name, ATT_BORDER_DASHED holds the frame value "border".
		/// </summary>
		public const string ATT_BORDER_DASHED = "border";
		public const string ATT_BORDER_ALL = "box";
		
		// <table rules>: the borders between the cells
		public const string ATT_MODE_COLLAPSE = "none";
		public const string ATT_MODE_SEPARATE = "rows";
		public const string ATT_MODE_COLUMNS = "cols";
		public const string ATT_MODE_ALL = "all";
		public const string ATT_MODE_INDIVIDUAL = "groups";
		
		// text
		public const string CSS_PRE = "pre";
		public const string CSS_NOWRAP = "nowrap";
		public const string CSS_WORDWRAP = "break-word";
		public const string CSS_BASELINE = "baseline";
		public const string CSS_SUB = "sub";
		public const string CSS_SUPER = "super";
		public const string CSS_UPPERCASE = "uppercase";
		public const string CSS_LOWERCASE = "lowercase";
		public const string CSS_CAPITALIZE = "capitalize";
		public const string CSS_OVERLINE = "overline";
		public const string CSS_UNDERLINE = "underline";
	}
}
