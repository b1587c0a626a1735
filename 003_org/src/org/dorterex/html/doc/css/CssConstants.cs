/*
 * Holds shared string names for CSS properties, HTML attributes, keyword values, media names and
 * form input types, plus one array, TEXT_STYLE_KEYS, whose entries come from z.gb calls when the
 * class is first initialized. Every member except that array is a const string, so callers use
 * them for lookups and comparisons without creating an instance. The property names are lowercase,
 * which matches CssParser lowercasing each property name before handing it to CssUtil.addProperty.
 */
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc.css
{
	/// <summary>
	/// CSS Constants used throughout utils/project.
	/// </summary>

	public class CssConstants
	{
		/// <summary>
		/// Filled once by the static initializer, in the order written, from 25 z.gb lookups;
		/// readonly fixes only the array reference, so its elements stay writable and any change is
		/// seen by every holder of the array.
		/// </summary>
		public static readonly string[] TEXT_STYLE_KEYS = new string[]
		{z.gb(507499589),z.gb(507499639),z.gb(507499622),z.gb(507499547),z.gb(507499533),z.gb(507499581),z.gb(507499561),z.gb(507499743),z.gb(507499760),
			z.gb(507499751),z.gb(507499673),z.gb(507499659),z.gb(507499706),z.gb(507499857),z.gb(507499846),z.gb(507499902),z.gb(507499798),z.gb(507499825),
			z.gb(507499839),z.gb(507499820),z.gb(507499993),z.gb(507499973),z.gb(507499983),z.gb(507500026),
			z.gb(507500009)
		};

		/// <summary>
		/// Const values are copied into each compiled caller, so changing a string here reaches
		/// another assembly only after that assembly is rebuilt.
		/// </summary>
		public const string FONT_FAMILY = "font-family";
		public const string FONT_STYLE = "font-style";
		public const string FONT_VARIANT = "font-variant";
		public const string FONT_WEIGHT = "font-weight";
		public const string FONT_SIZE = "font-size";
		public const string FONT = "font";
		/// <summary>
		/// rules and frame are attributes of the HTML TABLE element, not CSS properties, despite
		/// sitting in this group.
		/// </summary>
		public const string RULES = "rules";
		public const string FRAME = "frame";

		public const string COLOR = "color";
		public const string BACKGROUND_COLOR = "background-color";
		public const string BACKGROUND_IMAGE = "background-image";
		public const string BACKGROUND_REPEAT = "background-repeat";
		public const string BACKGROUND_ATTACHMENT = "background-attachment";
		public const string BACKGROUND_POSITION = "background-position";
		/// <summary>
		/// The background shorthand covers the five background-* longhands above it: color, image,
		/// repeat, attachment and position.
		/// </summary>
		public const string BACKGROUND = "background";
		public const string BACKGROUND_POSITION_X = "background-position-x";
		public const string BACKGROUND_POSITION_Y = "background-position-y";
		public const string WORD_SPACING = "word-spacing";
		public const string LETTER_SPACING = "letter-spacing";
		public const string TEXT_DECORATION = "text-decoration";
		public const string VERTICAL_ALIGN = "vertical-align";
		public const string TEXT_TRANSFORM = "text-transform";
		public const string TEXT_ALIGN = "text-align";
		public const string TEXT_INDENT = "text-indent";
		public const string LINE_HEIGHT = "line-height";

		/// <summary>
		/// Per-side longhands run top, right, bottom, left, the clockwise order CSS uses for a
		/// four-value shorthand; for example margin: 1px 2px 3px 4px sets top 1px, right 2px,
		/// bottom 3px and left 4px.
		/// </summary>
		public const string MARGIN_TOP = "margin-top";
		public const string MARGIN_RIGHT = "margin-right";
		public const string MARGIN_BOTTOM = "margin-bottom";
		public const string MARGIN_LEFT = "margin-left";
		public const string MARGIN = "margin";
		public const string PADDING_TOP = "padding-top";
		public const string PADDING_RIGHT = "padding-right";
		public const string PADDING_BOTTOM = "padding-bottom";
		public const string PADDING_LEFT = "padding-left";
		public const string PADDING = "padding";

		/// <summary>
		/// Border names come in layers: per-side widths, the all-side border-width, border-color
		/// and border-style, then the per-side shorthands such as border-top; per-side color and
		/// style longhands come further down.
		/// </summary>
		public const string BORDER_TOP_WIDTH = "border-top-width";
		public const string BORDER_RIGHT_WIDTH = "border-right-width";
		public const string BORDER_BOTTOM_WIDTH = "border-bottom-width";
		public const string BORDER_LEFT_WIDTH = "border-left-width";
		public const string BORDER_WIDTH = "border-width";
		public const string BORDER_COLOR = "border-color";
		public const string BORDER_SPACING = "border-spacing";
		public const string BORDER_STYLE = "border-style";
		public const string BORDER_TOP = "border-top";
		public const string BORDER_RIGHT = "border-right";
		public const string BORDER_BOTTOM = "border-bottom";
		public const string BORDER_LEFT = "border-left";
		public const string BORDER_COLLAPSE = "border-collapse";
		public const string BORDER = "border";

		public const string WIDTH = "width";
		public const string HEIGHT = "height";

		public const string FLOAT = "float";
		public const string CLEAR = "clear";
		public const string DISPLAY = "display";
		public const string VISIBILITY = "visibility";

		public const string WHITE_SPACE = "white-space";
		public const string WORD_WRAP = "word-wrap";

		public const string LIST_STYLE_TYPE = "list-style-type";
		public const string LIST_STYLE_IMAGE = "list-style-image";
		public const string LIST_STYLE_POSITION = "list-style-position";
		public const string LIST_STYLE = "list-style";

		public const string EMPTY_CELLS = "empty-cells";
		public const string POSITION = "position";
		public const string RELATIVE_OFFSET_Y = "relative-offset-y";
		public const string RELATIVE_OFFSET_X = "relative-offset-x";
		public const string WRITING_MODE = "writing-mode";

		/// <summary>
		/// id, class and style are HTML attribute names rather than CSS properties; style holds
		/// inline declarations of the kind CssParser.parseStyleDeclaration reads.
		/// </summary>
		public const string ID_ATTR = "id";
		public const string CLASS_ATTR = "class";
		public const string STYLE_ATTR = "style";
		public const string SELF_H_ALIGN = "self-h-align";

		public const string BORDER_TOP_COLOR = "border-top-color";
		public const string BORDER_RIGHT_COLOR = "border-right-color";
		public const string BORDER_BOTTOM_COLOR = "border-bottom-color";
		public const string BORDER_LEFT_COLOR = "border-left-color";

		public const string BORDER_TOP_STYLE = "border-top-style";
		public const string BORDER_RIGHT_STYLE = "border-right-style";
		public const string BORDER_BOTTOM_STYLE = "border-bottom-style";
		public const string BORDER_LEFT_STYLE = "border-left-style";

		public const string TABLE_BORDER = "table-border";

		// ELBEVIO specific attributes for anchor objects
		//
		public const string ANCHOR_HREF = "elbevio-anchor-href";
		public const string ANCHOR_NAME = "elbevio-anchor-name";
		public const string ANCHOR_TITLE = "elbevio-anchor-title";

		// ELBEVIO-specific CSS property
		//
		public const string ELBEVIO_VISIBILITY = "elbevio-visibility";
		public const string ELBEVIO_DISPLAY = "elbevio-display";
		public const string ELBEVIO_BOOKMARK_VISIBILITY = "elbevio-bookmark-visibility";
		public const string ELBEVIO_TOC_VISIBILITY = "elbevio-toc-visibility";

		// support for CSS "page-break-*" properties
		//
		public const string PAGE_BREAK_INSIDE = "page-break-inside";
		public const string PAGE_BREAK_BEFORE = "page-break-before";
		public const string PAGE_BREAK_AFTER = "page-break-after";

		public const string OVERFLOW = "overflow";

		// target media
		public const string SCREEN = "screen";
		public const string PDF = "pdf";
		public const string ALL = "all";

		//link' constants...
		public const string MEDIA = "media";
		/// <summary>
		/// Used with HTML link elements, where rel set to stylesheet marks an external style sheet
		/// and media limits the media it applies to.
		/// </summary>
		public const string REL = "rel";
		public const string STYLESHEET = "stylesheet";
		public const string SELECTED = "selected";

		// for 'position' property:
		//
		public const string ABSOLUTE = "absolute";
		public const string RELATIVE = "relative";

		// for 'input' tag:
		//
		public const string TYPE = "type";

		// for <FONT> tag:
		//
		public const string SIZE = "size";
		public const string FACE = "face";
		// for <TABLE> tag:
		//
		public const string BORDERCOLOR = "bordercolor";

		// for <IMG> tag:
		public const string SRC = "src";

		// for <P> tag:
		//
		public const string ALIGN = "align";

		// for <TD> tag:
		//
		public const string NOWRAP = "nowrap";

		// for white-space property constants:
		//
		public const string PRE = "pre";

		// for word-wrap property constants:
		public const string BREAK_WORD = "break-word";

		// for <IMG> tag:
		//
		public const string HSPACE = "hspace";
		public const string VSPACE = "vspace";

		/// <summary>
		/// bgcolor and valign are HTML presentational attributes, counterparts of the CSS
		/// background-color and vertical-align properties.
		/// </summary>
		public const string BGCOLOR = "bgcolor";
		public const string VALIGN = "valign";

		// for <FORM> tag:
		//
		public const string ACTION = "action";
		public const string METHOD = "method";
		public const string ONSUBMIT = "onsubmit";

		// for <INPUT> tag:
		//
		public const string ONCLICK = "onclick";

		// for <META> tag:
		//
		public const string CONTENT = "content";

		// for <INPUT> tag:
		//
		public const string VALUE = "value";

		// for <OL> tag:
		//
		public const string START = "start";

		// for <A> tag:
		//
		public const string TITLE = "title";
		public const string NAME = "name";
		public const string HREF = "href";

		// for color values:
		//
		public const string TOMATO = "tomato";
		public const string BROWN = "brown";
		/// <summary>
		/// From here down to AQUA are the sixteen basic color keywords of HTML 4 and CSS 2; tomato
		/// and brown above belong to the wider extended color set.
		/// </summary>
		public const string YELLOW = "yellow";
		public const string WHITE = "white";
		public const string TEAL = "teal";
		public const string SILVER = "silver";
		public const string RED = "red";
		public const string PURPLE = "purple";
		public const string OLIVE = "olive";
		public const string NAVY = "navy";
		public const string MAROON = "maroon";
		public const string LIME = "lime";
		public const string GREEN = "green";
		public const string GRAY = "gray";
		public const string FUCHSIA = "fuchsia";
		public const string BLUE = "blue";
		public const string BLACK = "black";
		public const string AQUA = "aqua";

		/// <summary>
		/// border-style keywords; solid appears further down among the font keywords, and none is
		/// shared with other properties.
		/// </summary>
		public const string OUTSET = "outset";
		public const string INSET = "inset";
		public const string RIDGE = "ridge";
		public const string GROOVE = "groove";
		public const string DOUBLE = "double";
		public const string DOTTED = "dotted";
		public const string DASHED = "dashed";
		/// <summary>
		/// thin and thick, with medium below, are the CSS border-width keywords; medium is also a
		/// font-size keyword.
		/// </summary>
		public const string THICK = "thick";
		public const string THIN = "thin";
		public const string NONE = "none";
		public const string TRANSPARENT = "transparent";
		public const string FIXED = "fixed";
		public const string SCROLL = "scroll";
		public const string SCALE = "scale";
		/// <summary>
		/// background-repeat values: repeat tiles both axes, repeat-x and repeat-y tile one axis,
		/// no-repeat draws the image once.
		/// </summary>
		public const string REPEAT_Y = "repeat-y";
		public const string NO_REPEAT = "no-repeat";
		public const string REPEAT_X = "repeat-x";
		public const string REPEAT = "repeat";
		/// <summary>
		/// Font keywords: lighter, bold, bolder and normal for font-weight, italic and oblique for
		/// font-style, small-caps for font-variant; normal also serves white-space and line-height.
		/// </summary>
		public const string LIGHTER = "lighter";
		public const string OBLIQUE = "oblique";
		public const string ITALIC = "italic";
		public const string SOLID = "solid";
		public const string SMALL_CAPS = "small-caps";
		public const string BOLDER = "bolder";
		public const string BOLD = "bold";
		public const string NORMAL = "normal";
		/// <summary>
		/// Absolute font-size keywords run xx-small, x-small, small, medium, large, x-large,
		/// xx-large; larger and smaller step relative to the parent size.
		/// </summary>
		public const string XX_LARGE = "xx-large";
		public const string MEDIUM = "medium";
		public const string LARGE = "large";
		public const string LARGER = "larger";
		public const string SMALLER = "smaller";
		public const string X_LARGE = "x-large";
		public const string SMALL = "small";
		public const string X_SMALL = "x-small";
		public const string XX_SMALL = "xx-small";
		/// <summary>
		/// Alignment keywords shared by text-align, vertical-align and the HTML align and valign
		/// attributes; justify belongs to text-align, middle to vertical-align and valign.
		/// </summary>
		public const string MIDDLE = "middle";
		public const string CENTER = "center";
		public const string RIGHT = "right";
		public const string LEFT = "left";
		public const string BOTTOM = "bottom";
		public const string JUSTIFY = "justify";
		public const string TOP = "top";
		public const string FALSE_Renamed = "false";
		/// <summary>
		/// disabled, readonly and checked are boolean form attributes whose mere presence turns the
		/// state on in HTML.
		/// </summary>
		public const string DISABLED = "disabled";
		public const string READONLY = "readonly";
		public const string CHECKED = "checked";
		public const string CHECKBOX = "checkbox";
		public const string RADIO = "radio";
		public const string PASSWORD = "password";
		public const string HIDDEN = "hidden";
		public const string RESET = "reset";
		public const string BUTTON = "button";
		public const string SUBMIT = "submit";
		/// <summary>
		/// inherit is the CSS keyword that takes the value from the parent element.
		/// </summary>
		public const string INHERIT = "inherit";
		public const string UNDEFINED = "undefined";
	}

}
