/*
 * A childless leaf element that stores its own box geometry: origin, size, and per-side margins,
 * borders and paddings. Most of these values live in short fields behind int properties, so the
 * setters and setArea, setBorders, setPaddings and setMargins narrow each value, and the getters
 * widen it back. Height and the vertical origin are kept as int. The child members report no
 * children and ignore additions, while layout and paint do nothing here, so subclasses such as
 * DotsElement supply sizing and drawing themselves.
 */
using System;
using System.Collections;
using System.Drawing;
using org.dorterex.html;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// A generic element for block level elements of DIV type.
	/// </summary>
	public class EmptyBlockElement:AbstractElement
	{
		public override bool BordersInit
		{
			get
			{
				return bordersInit;
			}
			
			set
			{
				this.bordersInit = value;
			}
			
		}
		/// <summary>
		/// Always 0, matching Leaf returning true, getChildAt returning null and addChild
		/// discarding its argument.
		/// </summary>
		public override int ChildCount
		{
			get
			{
				return 0;
			}
			
		}
		public override bool Leaf
		{
			get
			{
				return true;
			}
			
		}
		/// <summary>
		/// Each border, margin and padding setter narrows to short, so a value outside
		/// -32768..32767 wraps; for example, storing 40000 reads back as -25536.
		/// </summary>
		public override int BottomBorder
		{
			get
			{
				return (short) borderBottom;
			}
			
			set
			{
				this.borderBottom = (short) value;
			}
			
		}
		public override int LeftBorder
		{
			get
			{
				return (short) borderLeft;
			}
			
			set
			{
				this.borderLeft = (short) value;
			}
			
		}
		public override int RightBorder
		{
			get
			{
				return (short) borderRight;
			}
			
			set
			{
				this.borderRight = (short) value;
			}
			
		}
		public override int TopBorder
		{
			get
			{
				return (short) borderTop;
			}
			
			set
			{
				this.borderTop = (short) value;
			}
			
		}
		public override int BottomMargin
		{
			get
			{
				return (short) marginBottom;
			}
			
			set
			{
				this.marginBottom = (short) value;
			}
			
		}
		public override int LeftMargin
		{
			get
			{
				return (short) marginLeft;
			}
			
			set
			{
				this.marginLeft = (short) value;
			}
			
		}
		public override int RightMargin
		{
			get
			{
				return (short) marginRight;
			}
			
			set
			{
				this.marginRight = (short) value;
			}
			
		}
		public override int TopMargin
		{
			get
			{
				return (short) marginTop;
			}
			
			set
			{
				this.marginTop = (short) value;
			}
			
		}
		public override int BottomPadding
		{
			get
			{
				return (short) paddingBottom;
			}
			
			set
			{
				this.paddingBottom = (short) value;
			}
			
		}
		public override int LeftPadding
		{
			get
			{
				return (short) paddingLeft;
			}
			
			set
			{
				this.paddingLeft = (short) value;
			}
			
		}
		public override int RightPadding
		{
			get
			{
				return (short) paddingRight;
			}
			
			set
			{
				this.paddingRight = (short) value;
			}
			
		}
		public override int TopPadding
		{
			get
			{
				return (short) paddingTop;
			}
			
			set
			{
				this.paddingTop = (short) value;
			}
			
		}
		/// <summary>
		/// Height is kept as a full int, while Width narrows to short like the edge values.
		/// </summary>
		public override int Height
		{
			get
			{
				return height;
			}
			
			set
			{
				height = value;
			}
			
		}
		public override int Width
		{
			get
			{
				return width;
			}
			
			set
			{
				// Narrowing to short means a width of 70000 is stored as 4464.
				this.width = (short) value;
			}
			
		}
		public override int OffsetX
		{
			get
			{
				return (short) originX;
			}
			
			set
			{
				this.originX = (short) value;
			}
			
		}
		/// <summary>
		/// The vertical offset is stored as int, while OffsetX narrows to short.
		/// </summary>
		public override int OffsetY
		{
			get
			{
				return originY;
			}
			
			set
			{
				this.originY = value;
			}
			
		}
		
		/// <summary>
		/// Backing fields for the properties above: short for horizontal values and edges, int for
		/// height and the vertical origin.
		/// </summary>
		private bool bordersInit;
		private short originX;
		private int originY;
		private short width;
		private int height;
		private short paddingLeft;
		private short paddingRight;
		private short paddingBottom;
		private short paddingTop;
		private short borderLeft;
		private short borderRight;
		private short borderBottom;
		private short borderTop;
		private short marginLeft;
		private short marginRight;
		private short marginBottom;
		private short marginTop;
		
		
		public EmptyBlockElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "Element --> tag: " + Tag + ", attr: " + SupportClass.ToString(attributes);
		}
		
		public override int getIndex(Element child)
		{
			// Returns -1 for every child, since this element never holds any.
			return - 1;
		}
		public override Element getChildAt(int index)
		{
			return null;
		}
		public override void  addChild(Element child)
		{
		}
		/// <summary>
		/// Layout does nothing here, so the size is whatever setArea or a subclass sets.
		/// </summary>
		public override void  layout(Area parent, int mode)
		{
		}
		
		/// <summary> sets the location and size of this element.</summary>
		public override void  setArea(int x, int y, int w, int h)
		{
			// x and w are narrowed to short, while y and h are stored unchanged.
			originX = (short) x;
			originY = y;
			width = (short) w;
			height = h;
		}
		/// <summary>
		/// The arguments run top, right, bottom, left, the same order that setPaddings, setMargins
		/// and areaToString use.
		/// </summary>
		public override void  setBorders(int top, int right, int bottom, int left)
		{
			borderTop = (short) top;
			borderRight = (short) right;
			borderBottom = (short) bottom;
			borderLeft = (short) left;
		}
		public override void  setPaddings(int top, int right, int bottom, int left)
		{
			paddingTop = (short) top;
			paddingRight = (short) right;
			paddingBottom = (short) bottom;
			paddingLeft = (short) left;
		}
		public override void  setMargins(int top, int right, int bottom, int left)
		{
			marginTop = (short) top;
			marginRight = (short) right;
			marginBottom = (short) bottom;
			marginLeft = (short) left;
		}
		/// <summary>
		/// Sets all four border widths to 0; resetMargins and resetPaddings below do the same for
		/// their edges.
		/// </summary>
		public override void  resetBorders()
		{
			borderTop = 0;
			borderRight = 0;
			borderBottom = 0;
			borderLeft = 0;
		}
		public override void  resetMargins()
		{
			marginTop = 0;
			marginRight = 0;
			marginBottom = 0;
			marginLeft = 0;
		}
		public override void  resetPaddings()
		{
			paddingTop = 0;
			paddingRight = 0;
			paddingBottom = 0;
			paddingLeft = 0;
		}
		/// <summary>
		/// A diagnostic dump of the raw stored fields, with each edge group in top, right, bottom,
		/// left order.
		/// </summary>
		public virtual System.String areaToString()
		{
			return "area {x,y,w,h}: {" + originX + ", " + originY + ", " + width + ", " + height + "}, margins{top,right,btm,left}: {" + marginTop + ", " + marginRight + ", " + marginBottom + ", " + marginLeft + "}, borders{top,right,btm,left}: {" + borderTop + ", " + borderRight + ", " + borderBottom + ", " + borderLeft + "}, paddings{top,right,btm,left}: {" + paddingTop + ", " + paddingRight + ", " + paddingBottom + ", " + paddingLeft + "}";
		}
		/// <summary>
		/// Painting is a no-op here; DotsElement overrides it to draw borders.
		/// </summary>
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			// ignore
		}
	}
}
