/*
 * Models one laid-out HTML element: it holds the parent, tag, attribute table and owning document,
 * and supplies attribute lookup that can climb to ancestors, box-model inset arithmetic, border
 * and background painting onto a PD4Device, and a factory that maps tags to concrete element
 * classes. The constructor attaches the element to its parent (unless it is absolutely positioned)
 * and reads the display, layout-flow and position attributes. Margins, borders, paddings, size and
 * offsets are virtual properties that return 0 and store nothing here, so subclasses must supply
 * storage. initBorders fills those values from attributes, lazily, whenever BordersInit is false.
 * drawBorders and fillBackground read them after layout has set Width, Height and the offsets.
 */
namespace org.dorterex.html.doc
{
	using System;
	using PD4ImageWrapper = org.dorterex.html.doc.view.PD4ImageWrapper;
	using SizeConverter = org.dorterex.html.doc.css.CssRuntime.SizeConverter;
	using Area = org.dorterex.html.util.Area;
	using PD4Device = org.dorterex.elbevio.pdf.PD4Device;
	using Color = System.Drawing.Color;
	using Drawing2D = System.Drawing.Drawing2D;
	using Graphics = System.Drawing.Graphics;
	using Pen = System.Drawing.Pen;
	using IDictionary = System.Collections.IDictionary;
	using IEnumerator = System.Collections.IEnumerator;
	using Hashtable = System.Collections.Hashtable;
	using FontStyle = System.Drawing.FontStyle;
	using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
	using Rectangle = System.Drawing.Rectangle;
	using StreamWriter = System.IO.StreamWriter;
	using IOException = System.IO.IOException;
	using ArgumentException = System.ArgumentException;
	using Math = System.Math;
	using Console = System.Console;

	/// <summary>
	/// Subclasses must supply addChild, both paint overloads' child handling, ChildCount, Leaf,
	/// getChildAt and layout; everything else here is built on those plus the virtual box
	/// properties.
	/// </summary>
	public abstract class AbstractElement:HtmlConstants, Element
	{
		/// <summary>
		/// Values for the mode argument of layout(Area, int); this class only declares them and
		/// leaves their meaning to the subclasses' layout code.
		/// </summary>
		public const int LAYOUT_NORMAL = 0;
		public const int LAYOUT_PARENT_WIDTH_UNKNOWN = 1;
		public const int LAYOUT_FINALIZE_PARENT_UNKNOWN = 2;
		public const int LAYOUT_HEADER = 3;

		public const int DEFAULT_FONT_SIZE = 16;

		private Element parent;
		/// <summary>
		/// Maps attribute names to values whose type depends on the reader: strings, ints, doubles,
		/// Colors, SizeConverters or string arrays. A null table makes every lookup return its
		/// default. updateAttribute swaps in a clone before writing, while getSizeConverter writes
		/// into the current table directly.
		/// </summary>
		protected internal System.Collections.Hashtable attributes;
		private HtmlTag tag; // control tag
		private Document document;

		public static readonly string DEFAULT_ALIGN = "none";
		public static readonly string DEFAULT_IMG_ALIGN = "bottom";

		protected internal org.dorterex.font.PD4FontMetrics fontMetrics;
		/// <summary>
		/// Bit field: bit 0 holds Invisible and bit 1 holds TBRL; the property setters change one
		/// bit and leave the other alone.
		/// </summary>
		private short flags;
		/// <summary>
		/// FontSize caches its first positive result here, so later changes to font-size attributes
		/// or to the parent's size are not seen by this element.
		/// </summary>
		protected internal short fontSize = -1;

		//-1 will indicate the absence of the value

		protected internal const short STATIC_POSITION = 0;
		/// <summary>
		/// Set from the position attribute at the end of the constructor; in this class only
		/// RELATIVE_POSITION changes behaviour, through RelativeLeftOffset and RelativeTopOffset.
		/// </summary>
		protected internal const short ABSOLUTE_POSITION = 1;
		protected internal const short RELATIVE_POSITION = 2;

		protected internal short position = STATIC_POSITION;
		/// <summary>
		/// Enclosing span whose relative offsets are added to this element's, so relative shifts
		/// accumulate along the chain of spans.
		/// </summary>
		protected internal Span parentSpan;

		public AbstractElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span)
		{

			// Resets the position code before the position attribute is parsed at the end of the
			// constructor; anything other than absolute or relative leaves it static.
			initPosition();

			this.parent = parent;
			this.tag = tag;
			attributes = a;
			this.document = document;
			this.parentSpan = span;

			int i;
			// Content elements skip box setup entirely. The setters called here are no-ops in this
			// class, so their effect comes from subclass overrides. setArea with -1 marks the
			// element as unplaced, which is the signal initArea checks through OffsetX < 0.
			if (!(this is ContentElement))
			{
				setArea(- 1, - 1, - 1, - 1);
				setMargins(0, 0, 0, 0);
				setBorders(0, 0, 0, 0);
				// Tables are the one non-content type whose paddings are not zeroed here.
				if (!(this is TableElement))
				{
					setPaddings(0, 0, 0, 0);
				}
				if (a != null)
				{
					// HEIGHT and WIDTH are never inherited, because shouldCheckParentAttr refuses
					// them, so only this element's own attributes count. Zero or negative values
					// leave the -1 from setArea in place.
					i = getIntAttributeValue(HtmlAttribute.HEIGHT, 0);
					if (i > 0)
					{
						Height = i;
					}
					i = getIntAttributeValue(HtmlAttribute.WIDTH, 0);
					if (i > 0)
					{
						Width = i;
					}
				}
			}

			// The lookup passes askParent = true, but POSITION is blocked from inheritance, so
			// only this element's own value or "auto" comes back.
			string refstr = getAttributeValue(HtmlAttribute.POSITION, "auto", true);

			// Do not add this element to the tree in case of style='position:...'
			// this element will be draw at the position they are ment to be
			// but without breaking the flow
			if (parent != null && !refstr.ToUpper().Equals(HtmlValues.ATT_POSITION_ABSOLUTE.ToUpper()))
			{
				// Registration happens inside the base constructor, which runs before any subclass
				// constructor body. The parent therefore receives the child before the subclass
				// has initialised its own fields.
				parent.addChild(this);
			}

			// non-visible (non laid out)
			refstr = getAttributeValue(HtmlAttribute.__DISPLAY, "auto", true);

			// display is not in the blocked list, so an element with no display of its own
			// inherits "none" from an ancestor and is also flagged invisible. Comparisons here and
			// below ignore case by upper-casing both sides.
			if (refstr.ToUpper().Equals(HtmlValues.ATT_DISPLAY_NONE.ToUpper()))
			{
				Invisible = true;
			}

			// TBLR
			string s1 = getAttributeValue(HtmlAttribute.__LAYOUT_FLOW, "", true);
			// layout-flow is inherited in the same way, so a vertical flow on an ancestor sets
			// TBRL on every descendant that does not override it.
			if (HtmlValues.ATT_LAYOUT_FLOW_VERTICAL.ToUpper().Equals(s1.ToUpper()))
			{
				TBRL = true;
			}

			// Second read of the same attribute, with a null default, so that a missing value
			// leaves position untouched.
			string s = getAttributeValue(HtmlAttribute.POSITION, null, true);
			if (s != null)
			{
				if (HtmlValues.ATT_POSITION_ABSOLUTE.ToUpper().Equals(s.ToUpper()))
				{
					position = ABSOLUTE_POSITION;
				}
				if (HtmlValues.ATT_POSITION_RELATIVE.ToUpper().Equals(s.ToUpper()))
				{
					position = RELATIVE_POSITION;
				}
			}
		}

		private void  initPosition()
		{
			position = STATIC_POSITION;
		}

		/// <summary>
		/// Reports no attributes and returns a null enumerator whatever the attributes table holds;
		/// callers must read Attributes directly.
		/// </summary>
		public virtual int AttributeCount
		{
			get
			{
				return 0;
			}
		}

		public virtual System.Collections.IEnumerator AttributeNames
		{
			get
			{
				return null;
			}
		}

		public abstract void  addChild(Element e);

		public abstract void  paint(int x, int y, Rectangle clip, PD4Device g);

		public virtual Document Document
		{
			get
			{
				return document;
			}
		}

		public virtual Element Parent
		{
			get
			{
				return parent;
			}
		}

		public virtual System.Collections.Hashtable Attributes
		{
			get
			{
				return attributes;
			}
		}

		/// <summary>
		/// A SizeConverter (getSizeConverter also turns a stored double into one) is applied to the
		/// font size. Otherwise a positive integer from this element's own attributes is used.
		/// Example: font size 16 with line-height stored as the int 20 gives 20; with no
		/// line-height it gives 16.
		/// </summary>
		public virtual int LineHeight
		{
			get
			{
				int f = FontSize;
				SizeConverter sc = getSizeConverter(HtmlAttribute.LINE_HEIGHT);
				int height = f;
				if (sc != null)
				{
					height = sc.convert(f);
				}
				else
				{
					int sizeVal = getIntAttributeValue(HtmlAttribute.LINE_HEIGHT, -1, false);
					if (sizeVal > 0)
					{
						height = sizeVal;
					}
				}
				return height;
			}
		}

		/// <summary>
		/// Order of resolution: the cache, then this element's font-size (an int or double,
		/// possibly inherited unchanged from an ancestor), then a relative value scaled against the
		/// parent's FontSize, then the document base size.
		/// </summary>
		public virtual int FontSize
		{
			get
			{
				if (fontSize > 0)
				{
					return fontSize;
				}
				// For the font-size key, getIntAttributeValue deliberately does not convert a
				// font-dependent SizeConverter, so a relative size yields -1 here and is handled
				// by the parent-scaled branch below.
				int val = getIntAttributeValue(CssAttribute.FONT_SIZECSS, -1);

				// Example: the parent resolves to 20 and this element holds a font-dependent
				// converter, so the converter is applied to 20. Tables skip this branch and fall
				// back to the document base size unless an int size was found above.
				if (val < 0 && parent != null && Tag != HtmlConstants.TABLE)
				{
					val = parent.FontSize;
					int i = getScaledAttributeValue(CssAttribute.FONT_SIZECSS, val, -1);
					if (i > 0)
					{
						val = i;
					}
				}

				// Only the exact value -1 falls back to the base size. The result is stored as a
				// short, and only positive values are reused by the cache check above.
				if (val == -1)
				{
					val = Document.BaseFontSize;
				}
				fontSize = (short) val;
				return val;
			}

		}

        public virtual HtmlTag Tag
		{
			get
			{
				return tag;
			}
		}

		/// <summary>
		/// Left edge of the margin box. Example: OffsetX 30, margin 10, border 2 and padding 3 give
		/// 15.
		/// </summary>
		public virtual int BoxX
		{
			get
			{
				return OffsetX - LeftMargin - LeftBorder - LeftPadding;
			}
		}

		/// <summary>
		/// Forces initBorders first when borders are not yet initialised, so the sum uses
		/// attribute-derived values rather than zeros.
		/// </summary>
		public virtual int HorizontalInsets
		{
			get
			{
				if (!BordersInit)
				{
					initBorders(this, false);
				}
				return LeftMargin + RightMargin + LeftBorder + RightBorder + LeftPadding + RightPadding;
			}
		}

		public virtual int VerticalInsets
		{
			get
			{
				if (!BordersInit)
				{
					initBorders(this, false);
				}
				return TopMargin + BottomMargin + TopBorder + BottomBorder + TopPadding + BottomPadding;
			}
		}

		/// <summary>
		/// The HEIGHT attribute acts as a minimum, and a missing attribute defaults to the laid-out
		/// value itself. Example: laid-out height 40 with height 60 gives 60; laid-out height 80
		/// with height 60 gives 80.
		/// </summary>
		protected internal virtual int ActualHeight
		{
			set
			{
				int hint = getIntAttributeValue(HtmlAttribute.HEIGHT, value);
				Height = Math.Max(value, hint);
			}
		}

		/// <summary>
		/// Takes the y of the border-box top and stores the content top, adding the top border and
		/// padding but not the margin, and clamps the result at 0. Example: 100 with border 1 and
		/// padding 4 stores 105.
		/// </summary>
		public virtual int OuterY
		{
			set
			{
				if (!BordersInit)
				{
					initBorders(this, false);
				}
				OffsetY = Math.Max(0, value + TopBorder + TopPadding);
			}
		}

		/// <summary>
		/// Subtracts the top margin as well, which the OuterY setter does not add, so with a
		/// non-zero margin the two are not inverses.
		/// </summary>
		public virtual int OuterOffsetY
		{
			get
			{
				return OffsetY - TopBorder - TopMargin - TopPadding;
			}
		}

		public virtual int InnerHeight
		{
			get
			{
				return Height;
			}
		}

		public virtual int InnerWidth
		{
			get
			{
				return Width;
			}
		}

		/// <summary>
		/// Only a relatively positioned element reads its own left offset, and that attribute is
		/// never inherited. The enclosing span's offset is added whatever the position. Example:
		/// relative with left 5 inside a span yielding 3 gives 8.
		/// </summary>
		public virtual int RelativeLeftOffset
		{
			get
			{
				int offset = 0;
				if (position == RELATIVE_POSITION)
				{
					offset = getIntAttributeValue(HtmlAttribute.__LEFT_OFFSET, 0, false);
				}
				offset += (parentSpan != null?parentSpan.RelativeLeftOffset:0);
				return offset;
			}
		}

		public virtual int RelativeTopOffset
		{
			get
			{
				int offset = 0;
				if (position == RELATIVE_POSITION)
				{
					offset = getIntAttributeValue(HtmlAttribute.__TOP_OFFSET, 0, false);
				}
				offset += (parentSpan != null?parentSpan.RelativeTopOffset:0);
				return offset;
			}
		}

		public virtual string AnchorTitle
		{
			get
			{
				return getAttributeValue(org.dorterex.html.doc.css.CssConstants.ANCHOR_TITLE, null, true); // the keys CssUtil gives an anchor's attributes
			}
		}

		/// <summary>
		/// Anchor keys are not blocked by shouldCheckParentAttr, so elements nested inside a link
		/// report its href, name and title.
		/// </summary>
		public virtual string AnchorHref
		{
			get
			{
				return getAttributeValue(org.dorterex.html.doc.css.CssConstants.ANCHOR_HREF, null, true);
			}
		}

		public virtual string AnchorName
		{
			get
			{
				return getAttributeValue(org.dorterex.html.doc.css.CssConstants.ANCHOR_NAME, null, true);
			}
		}

		public virtual bool Invisible
		{
			get
			{
				return (flags & 1) > 0;
			}

			// Clearing masks with 254, which drops bit 0 and keeps the TBRL bit.
			set
			{
				if (value)
				{
					flags |= 1;
				}
				else
				{
					flags &= 254;
				}
			}
		}

		public virtual bool TBRL
		{
			get
			{
				return (flags & 2) > 0;
			}

			// Clearing masks with 253, which drops bit 1 and keeps the Invisible bit.
			set
			{
				if (value)
				{
					flags |= 2;
				}
				else
				{
					flags &= 253;
				}
			}
		}

		/// <summary>
		/// Every box property below returns 0 and discards writes in this class. Inset arithmetic
		/// such as HorizontalInsets and getOuterHeight only gives real values in subclasses that
		/// override these with storage.
		/// </summary>
		public virtual int BottomBorder
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int LeftBorder
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int RightBorder
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int TopBorder
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int BottomMargin
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int LeftMargin
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int RightMargin
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int TopMargin
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int BottomPadding
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int LeftPadding
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int RightPadding
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int TopPadding
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		/// <summary>
		/// Content-box height and width; layout code and initArea write them, and the painting code
		/// reads them.
		/// </summary>
		public virtual int Height
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int Width
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		/// <summary>
		/// Content-box origin inside the parent coordinate space; move, OuterY and initArea set it
		/// with the left and top insets already added.
		/// </summary>
		public virtual int OffsetX
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public virtual int OffsetY
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		/// <summary>
		/// Always true here, so the lazy initBorders calls guarded by this property only happen in
		/// subclasses that override it.
		/// </summary>
		public virtual bool BordersInit
		{
			get
			{
				return true;
			}

			set
			{
			}
		}


		/// <summary>
		/// Builds the element class for a tag. Because the base constructor attaches the element to
		/// its parent, creating it also inserts it into the tree. The result is null for a BR
		/// directly inside a table or row, and for an unmatched non-block tag.
		/// </summary>
		public static AbstractElement create(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span)
		{
			AbstractElement ae = null;
			if (tag == HtmlConstants.TABLE)
			{
				ae = new TableElement(parent, a, tag, document, span);
			}
			else if (tag == HtmlConstants.TR)
			{
				// Table rows are built with a fixed false flag and without the tag argument the
				// other table types receive.
				ae = new TableRowElement(parent, a, false, document, span);
			}
			else if (tag == HtmlConstants.TD || tag == HtmlConstants.TH)
			{
				ae = new TableCellElement(parent, a, tag, document, span);
			}
			else if (tag == HtmlConstants.IMG)
			{
				ae = new ImageElement(parent, a, document, span);
			}
			else if (tag == HtmlConstants.DOTS)
			{
				ae = new DotsElement(parent, a, document, span);
			}
			else
			{
				// The attribute table is indexed directly on this branch, so it must be non-null
				// for every tag that is not a table, row, cell, IMG or DOTS.
				string inputTypeAtt = (string) a[HtmlAttribute.TYPE];
				if (inputTypeAtt == null)
				{
					inputTypeAtt = "";
				}
				// An input of type image is drawn as an image, matched without regard to case;
				// other inputs fall through to InputElement below.
				if (tag == HtmlConstants.INPUT && HtmlValues.ATT_TYPE_IMAGE.ToUpper().Equals(inputTypeAtt.ToUpper()))
				{
					ae = new ImageElement(parent, a, document, span);
				}
				else if (tag == HtmlConstants.TEXTAREA || tag == HtmlConstants.SELECT)
				{
					ae = new TextAreaElement(parent, a, tag, document, span);
				}
				else if (tag == HtmlConstants.BR)
				{
					// BR needs a non-null parent. A break placed straight inside a table or row is
					// dropped, so no line-break element reaches the table structure.
					if (parent.Tag != HtmlConstants.TABLE && parent.Tag != HtmlConstants.TR)
					{
						ae = new LineBreakElement(parent, a, document);
					}
					else
					{
						return null;
					}
				}
				else if (tag == HtmlConstants.INPUT)
				{
					ae = new InputElement(parent, a, tag, document, span);
				}
				else if (tag == HtmlConstants.HR)
				{
					ae = new HrElement(parent, a, document, span);
				}
				else if (tag == HtmlConstants.SPACER)
				{
					// Spacers reuse InputElement and are passed their own tag to tell them apart.
					ae = new InputElement(parent, a, tag, document, span);
				}
				else if (tag == HtmlConstants.PAGE_BREAK)
				{
					ae = new PageBreakElement(parent, a, document);
				}
				else if (tag == HtmlConstants.PAGE_HEADER || tag == HtmlConstants.PAGE_FOOTER)
				{
					ae = new PageHeaderElement(parent, a, tag, document);
				}
				else if (tag == HtmlConstants.ATTACHMENT)
				{
					ae = new Attachment(parent, a, document, span);
				}
				else if (tag.isBlock())
				{
					ae = new BlockElement(parent, a, tag, document, span);
				}
			}

			return ae;
		}

		/// <summary>
		/// Re-derives borders without touching paddings, because noPaddings is true, and then
		/// places the content box. x is clamped at 0 but y is not. Example: x = -5 with margin 4,
		/// border 1 and padding 2 gives OffsetX 7.
		/// </summary>
		public virtual void  move(int x, int y)
		{

			resetMargins();
			resetBorders();

			initBorders(this, true);

			OffsetX = Math.Max(0, x) + LeftMargin + LeftBorder + LeftPadding;
			OffsetY = y + TopMargin + TopBorder + TopPadding;
		}

		/// <summary>
		/// Writes the element and then its subtree depth-first, one tab per level; every child must
		/// be an AbstractElement or the cast throws.
		/// </summary>
		public virtual void  dump(StreamWriter psOut, int indentAmount)
		{
			string indent = "";
			for (int i = 0; i < indentAmount; i++)
			{
				indent += "\t";
			}

			psOut.WriteLine(indent + ToString());

			for (int i = 0; i < ChildCount; i++)
			{
				((AbstractElement) getChildAt(i)).dump(psOut, indentAmount + 1);
			}
		}

		public abstract int ChildCount{get;}

		public abstract bool Leaf{get;}

		public abstract Element getChildAt(int index);

		public abstract void  layout(Area parent, int mode);

		public virtual void  updateAttribute(string key, object value_Renamed)
		{

			// The table is cloned before the write, so other holders of the previous table do not
			// see the change. Hashtable.Clone is shallow, and a null table throws here.
			attributes = (System.Collections.Hashtable) attributes.Clone();
			SupportClass.PutElement(attributes, key, value_Renamed);
			return ;
		}

		/// <summary>
		/// When the key is missing and inheritance is allowed, the call recurses through the
		/// two-argument overload, which also asks its parent. The search climbs until a value is
		/// found or shouldCheckParentAttr blocks it. Non-string values come back through ToString.
		/// </summary>
		public virtual string getAttributeValue(string key, string defaultValue, bool askParent)
		{

			if (attributes == null)
			{
				return defaultValue;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				if (askParent && parent != null && shouldCheckParentAttr(key, parent.Tag, Tag))
				{
					// The parent must be an AbstractElement; another Element implementation would
					// make this cast throw.
					return ((AbstractElement) parent).getAttributeValue(key, defaultValue);
				}
				else
				{
					return defaultValue;
				}
			}
			return objAtt.ToString();
		}

		public virtual string getAttributeValue(string key, string defaultValue)
		{
			return getAttributeValue(key, defaultValue, true);
		}

		/// <summary>
		/// Unlike the other lookups, color inheritance ignores shouldCheckParentAttr, so any color
		/// key climbs to the root.
		/// </summary>
		public virtual object getColorAttributeValue(string key, object defaultColor, bool askParent)
		{

			if (attributes == null)
			{
				return defaultColor;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				if (askParent && parent != null)
				{
					return parent.getColorAttributeValue(key, defaultColor, true);
				}
				else
				{
					return defaultColor;
				}
			}
			// transparent or none gives null even when a default is given; the border and
			// background painters treat null as nothing to draw.
			if (HtmlValues.ATT_MODE_TRANSPARENT.ToUpper().Equals(objAtt.ToString().ToUpper()) || HtmlValues.ATT_VALUE_NONE.ToUpper().Equals(objAtt.ToString().ToUpper()))
				return null;
			// Only Color objects count; a color stored in any other form yields the default rather
			// than being parsed.
			if (objAtt is Color)
				return objAtt;
			return defaultColor;
		}

		/// <summary>
		/// Wraps a single string in a one-element array. A stored string array is returned as the
		/// same instance, so changes made by the caller alter the attribute table.
		/// </summary>
		public virtual string[] getAttributeValues(string key, bool askParent)
		{

			if (attributes == null)
			{
				return null;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				if (askParent)
				{
					if (parent != null && shouldCheckParentAttr(key, parent.Tag, Tag))
					{
						return parent.getAttributeValues(key, true);
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			if (objAtt == null)
			{
				return null;
			}
			if (objAtt is string)
			{
				return new string[]{(string) objAtt};
			}
			if (objAtt is string[])
			{
				return (string[]) objAtt;
			}
			return null;
		}

		/// <summary>
		/// Converts ints directly and truncates doubles (2.7 gives 2). A font-dependent
		/// SizeConverter is applied to this element's FontSize, except for the font-size key
		/// itself. Any other stored type yields the default.
		/// </summary>
		public virtual int getIntAttributeValue(string key, int defaultValue, bool askParent)
		{
			if (attributes == null)
			{
				return defaultValue;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				if (askParent && parent != null && shouldCheckParentAttr(key, parent.Tag, Tag))
				{
					int val = parent.getIntAttributeValue(key, defaultValue);
					// WIDTH itself is never inherited, so only border width keys reach this point.
					// Example: a TABLE with a left border width of 3 gives its row 1, not 3, and a
					// row gives its cell 1 the same way.
					if (val > 1 && key.EndsWith(HtmlAttribute.WIDTH))
					{
						if (parent.Tag == HtmlConstants.TR && (Tag == HtmlConstants.TD || Tag == HtmlConstants.TH) || parent.Tag == HtmlConstants.TABLE && Tag == HtmlConstants.TR)
						{
							return 1;
						}
					}
					return val;
				}
				else
				{
					return defaultValue;
				}
			}
			if (objAtt is int)
			{
				return ((System.Int32) objAtt);
			}
            if (objAtt is double)
            {
                return (int) (double) objAtt;
            }
            if (objAtt is SizeConverter && ((SizeConverter) objAtt).FontDependent && !CssAttribute.FONT_SIZECSS.Equals(key))
			{
				return ((SizeConverter) objAtt).convert(FontSize);
			}
			return defaultValue;
		}

		public virtual int getIntAttributeValue(string key, int defaultValue)
		{
			return getIntAttributeValue(key, defaultValue, true);
		}

		/// <summary>
		/// Never consults the parent. Converters are applied to base, except that a font-dependent
		/// converter for a key other than font-size uses FontSize. initBorders passes the font size
		/// as base so margins scale with the text.
		/// </summary>
		public virtual int getScaledAttributeValue(string key, int base_Renamed, int defaultValue)
		{

			if (attributes == null)
			{
				return defaultValue;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				return defaultValue;
			}

			if (objAtt is int)
			{
				return ((System.Int32) objAtt);
			}
            if (objAtt is double)
            {
                return (int) (double) objAtt;
            }
            if (objAtt is SizeConverter)
			{
				if (((SizeConverter) objAtt).FontDependent)
				{
					if (CssAttribute.FONT_SIZECSS.Equals(key))
					{
						return ((SizeConverter) objAtt).convert(base_Renamed);
					}
					else
					{
						return ((SizeConverter) objAtt).convert(FontSize);
					}
				}
				else
				{
					return ((SizeConverter) objAtt).convert(base_Renamed);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// A stored double is replaced in this element's table by the cached converter for it,
		/// without cloning. Later int lookups of the key then see a SizeConverter and convert it
		/// only if it is font-dependent.
		/// </summary>
		public virtual SizeConverter getSizeConverter(string key)
		{
			if (attributes == null)
			{
				return null;
			}
			object okAtt = attributes[key];
			if (okAtt is SizeConverter)
			{
				return (SizeConverter) okAtt;
			} 
            else
			if (okAtt is double)
			{
                SizeConverter sc = Document.DataCache.getSizeConverter((double) okAtt);
				SupportClass.PutElement(attributes, key, sc);
				return sc;
			}
			return null;
		}

		/// <summary>
		/// Always climbs to the parent under the shouldCheckParentAttr rules, and accepts only
		/// double values.
		/// </summary>
		public virtual double getDoubleAttributeValue(string key, double defaultValue)
		{

			if (attributes == null)
			{
				return defaultValue;
			}
			object objAtt = attributes[key];
			if (objAtt == null)
			{
				if (parent != null && shouldCheckParentAttr(key, parent.Tag, Tag))
				{
					return parent.getDoubleAttributeValue(key, defaultValue);
				}
				else
				{
					return defaultValue;
				}
			}
            if (objAtt is double)
            {
                return (double) objAtt;
            }
            return defaultValue;
		}

		/// <summary>
		/// a is the attribute key, b the parent's tag and c this element's tag. Sizes, margins,
		/// paddings, id, position, offsets and alignment stay local. A table's background and
		/// bgcolor are not passed to its children. Border keys pass only for widths from a table to
		/// a row or from a row to a cell. Every other key inherits.
		/// </summary>
		private static bool shouldCheckParentAttr(string a, HtmlTag b, HtmlTag c)
		{

			if (a.Equals(HtmlAttribute.HEIGHT))
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.WIDTH))
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.BACKGROUND) && b == HtmlConstants.TABLE)
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.BGCOLOR) && b == HtmlConstants.TABLE)
			{
				return false;
			}
			if (a.StartsWith(HtmlAttribute.__BORDER))
			{
				if (a.EndsWith(HtmlAttribute.WIDTH))
				{
					if (b == HtmlConstants.TR && (c == HtmlConstants.TD || c == HtmlConstants.TH) || b == HtmlConstants.TABLE && c == HtmlConstants.TR)
					{
						return true;
					}
				}
				return false;
			}
			if (a.StartsWith(HtmlAttribute.MARGIN))
			{
				return false;
			}
			if (a.StartsWith(HtmlAttribute.PADDING))
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.ID))
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.POSITION))
			{
				return false;
			}
			if (a.Equals(HtmlAttribute.__VERTICAL_ALIGN) || a.Equals(HtmlAttribute.__TOP_OFFSET) || a.Equals(HtmlAttribute.__LEFT_OFFSET) || a.Equals(HtmlAttribute.__IMG_ALIGN))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Scans from the last child and compares references; returns -1 when the node is not a
		/// child.
		/// </summary>
		public virtual int getIndex(Element node)
		{
			for (int i = ChildCount - 1; i >= 0; i--)
			{
				if (getChildAt(i) == node)
				{
					return i;
				}
			}
			return - 1;
		}

		/// <summary>
		/// Paints only the children, through the abstract non-ref overload, and skips the whole
		/// subtree when this element is invisible.
		/// </summary>
		public virtual void  paint(int x, int y, Rectangle clip, ref PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}
			for (int i = 0; i < ChildCount; i++)
			{
				((AbstractElement) getChildAt(i)).paint(x, y, clip, g);
			}
		}

		public virtual string getCssClass()
		{
			return null;
		}

		public virtual string getID()
		{
			return null;
		}

		public virtual void  setCssClass(string cssClass)
		{
		}

		public virtual void  setID(string id)
		{
		}

		/// <summary>
		/// Maps the inherited border style to a code: 1 for dotted, 2 for dashed, and 0 for
		/// anything else, including a missing style. The painters draw code 0 as a solid or
		/// bevelled side.
		/// </summary>
		private int dashType(string attr)
		{
			string key = getAttributeValue(attr, null);
			if (key != null)
			{
				if (HtmlValues.ATT_BORDER_DOTTED.ToUpper().Equals(key.ToUpper()))
				{
					return 1;
				}
				else if (HtmlValues.ATT_BORDER_DASHED.ToUpper().Equals(key.ToUpper()))
				{
					return 2;
				}
			}
			return 0;
		}

		/// <summary>
		/// Computes dash start offsets along a span of space pixels, with dashLength as the dash or
		/// dot size. Dotted gaps are dashLength * (3 - corr) and dashed gaps are 1.5 * dashLength.
		/// Spare pixels are spread over the gaps so that the last dash ends exactly at the span
		/// end. Callers pass dashLength of at least 2.
		/// </summary>
		public static int[] dashCalculator(int type, int dashLength, int space, int corr)
		{
			space++; // last point should fit

			if (corr == 0 && dashLength > 7)
				corr = 1;
			// corr is the painter's space value, 0 for PDF output; in that case dots longer than 7
			// still get the shorter gap.
			int spaceLength = type == 1?dashLength * (3 - corr):(int)(dashLength * 1.5);

			// Example: dashed, dashLength 4, span 20, corr 1. space becomes 21, spaceLength
			// becomes 6 and num becomes 3, giving starts 0, 6 and 12 with 5 spare pixels.
			int num = (space + spaceLength - dashLength) / spaceLength;

			// When only one dash would fit, two are placed at the two ends instead. If even 2.5
			// dashes plus a pixel do not fit, no dashes are drawn. Example: dashLength 4, space 8:
			// the end-to-end gap is 4, but 11 > 8, so an empty array is returned.
			if (num == 1)
			{
				if (dashLength + spaceLength > space)
				{
					spaceLength = space - dashLength;
					num = 2;
				}
				if (dashLength * 2 + dashLength / 2 + 1 > space)
				{
					return new int[0];
				}
			}

			int[] points = new int[num];
			int dashRest = 0;
			for (int i = 0; i < num; i++)
			{
				points[i] = i * spaceLength;
				// The last iteration always sets dashRest, so the leftover is measured from the
				// final start: in the example 21 - 12 - 4 = 5.
				if (i == num - 1 || points[i] + dashLength < space)
				{
					dashRest = space - points[i] - dashLength;
				}
			}

			// distributing pixels equally
			if (dashRest > 0)
			{
				// Sweeps from the last gap towards the first and wraps around until the leftover
				// is used up. In the example 0, 6, 12 becomes 0, 8, 17, and the last dash then
				// covers 17 to 21.
				for (int i = num - 1; i > 0; i--)
				{
					makeCorr(points, i);
					if (--dashRest == 0)
					{
						break;
					}
					if (i == 1 && dashRest > 0)
					{
						i = num;
					}
				}
			}
			return points;
		}

		/// <summary>
		/// Shifts every start from indx onwards by one pixel, which widens only the gap just before
		/// indx.
		/// </summary>
		private static void  makeCorr(int[] arr, int indx)
		{
			for (int i = indx; i < arr.Length; i++)
			{
				arr[i]++;
			}
		}

		/// <summary>
		/// Draws borders with no label gap and no extra left offset.
		/// </summary>
		protected internal virtual void  drawBorders(int x, int y, PD4Device g, int peakWidth)
		{
			drawBorders(x, y, g, peakWidth, 0, 0);
		}

		protected internal virtual void  drawBorders(int x, int y, PD4Device g, int peakWidth, int topBorderGap, int leftOffset)
		{
			// topLeft and bottomRight are the two bevel colors picked for inset and outset styles.
			// The default side color is black for images and otherwise the same value as topLeft.
			Color topLeft = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(15526360));
			Color bottomRight = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(11315353));

			Color t = (this is ImageElement)?System.Drawing.Color.Black:Color.FromArgb(255, Color.FromArgb(15526360));
			Color l = t;
            Color b = t;
            Color r = t;

			GraphicsPath oldClip = null;
			bool clipSet = false;
			// The clip is the margin box minus a notch in the top edge. The notch starts
			// leftOffset plus the left margin and border from the left, is topBorderGap wide, and
			// reaches from the outer top down to the content top. Borders drawn under a label
			// placed there are cut out.
			if (topBorderGap > 0)
			{
				// apply clipping which will give the impression
				// of border without label painted border
				int ulx = x - LeftPadding - LeftBorder - LeftMargin;
				int uly = y - TopPadding - TopBorder - TopMargin;
				int lrx = ulx + getOuterWidth();
				int lry = uly + getOuterHeight();
				int slly = uly + TopMargin + TopBorder + TopPadding;

				leftOffset += LeftMargin + LeftBorder;
                int[] xarr;
				// clipper
				xarr = new int[]{ulx, ulx + leftOffset, ulx + leftOffset, ulx + leftOffset + topBorderGap, ulx + leftOffset + topBorderGap, lrx, lrx, ulx};
                int[] yarr = new int[] { uly, uly, slly, slly, uly, uly, lry, lry };
                GraphicsPath gp = SupportClass.CreateGraphicsPath(xarr, yarr, 8);
				oldClip = g.Clip;
				clipSet = true;
				g.Clip = gp;
			}

			// Extra pixel added to each dot or dash extent on screen and passed to dashCalculator
			// as its correction. PDF output uses 0.
			int space = 1;
			if (Document.PdfGeneration) // g is always a PD4Device; Java told the PDF device apart by its type
			{
				space = 0;
			}

			bool isTableCell = false;
            if (this is TableCellElement)
			{
                isTableCell = true;
            }

            Color oldclr;
		    oldclr = default(Color);

				
			// Solid sides are drawn first in left, top, right, bottom order. Dotted and dashed
			// sides follow, so they are painted over the solid corners.
			int left = dashType(CssAttribute.BORDER_LEFT_STYLE);
			int _top = dashType(CssAttribute.BORDER_TOP_STYLE);
			int right = dashType(CssAttribute.BORDER_RIGHT_STYLE);
			int _bottom = dashType(CssAttribute.BORDER_BOTTOM_STYLE);

			if (left == 0)
			{
				drawLeftBorder(x, y, g, topLeft, bottomRight, l, space, isTableCell);
			}
			if (_top == 0)
			{
				drawTopBorder(x, y, g, topLeft, bottomRight, t, space, isTableCell);
			}
			if (right == 0)
			{
				drawRightBorder(x, y, g, topLeft, bottomRight, r, space, isTableCell);
			}
			if (_bottom == 0)
			{
                drawBottomBorder(x, y, g, topLeft, bottomRight, b, space, isTableCell);
			}

			if (left > 0)
			{
				drawLeftBorder(x, y, g, topLeft, bottomRight, l, space, isTableCell);
			}
			if (right > 0)
			{
				drawRightBorder(x, y, g, topLeft, bottomRight, r, space, isTableCell);
			}
			if (_top > 0)
			{
				drawTopBorder(x, y, g, topLeft, bottomRight, t, space, isTableCell);
			}
			if (_bottom > 0)
			{
                drawBottomBorder(x, y, g, topLeft, bottomRight, b, space, isTableCell);
			}

			// clip restore
			if (clipSet)
			{
				g.Clip = oldClip;
			}

			SupportClass.GraphicsManager.manager.SetColor(g, oldclr);
		}

        /// <summary>
        /// Resolves the side color in this order: an explicit side color, then for table cells the
        /// grandparent table's bgcolor, for tables their own bgcolor, and otherwise the default or
        /// bevel color. A null result, for example from transparent, means the side is skipped.
        /// </summary>
        private void drawBottomBorder(int x, int y, PD4Device g, Color topLeft,
		                               Color bottomRight, Color r, int space, bool isTableCell)
        {
            if (BottomBorder <= 0)
                return;

            // Bottom and right pass the bevel colors swapped relative to top and left, so inset
            // and outset styles shade opposite sides differently.
            r = colorFor(bottomRight, topLeft, r, CssAttribute.BORDER_BOTTOM_STYLE);
            object colObj = getColorAttributeValue(CssAttribute.COLOR_BORDER_BOTTOM, null, false);
            if (colObj == null)
            {
                if (this is TableCellElement)
                {
                    colObj = Parent.Parent.getColorAttributeValue(
                        CssAttribute.BGCOLOR, r, false);
                }
                else if (this is TableElement)
                {
                    colObj = getColorAttributeValue(CssAttribute.BGCOLOR, r,
                                                     false);
                }
                else
                {
                    colObj = r;
                }
            }

		    int a = dashType(CssAttribute.BORDER_BOTTOM_STYLE);

              if (colObj == null) {
                  return;
              }
              SupportClass.GraphicsManager.manager.SetColor(g, colObj);
              // One-pixel borders step left from the right end every 4 pixels, with the first corr
              // steps taking 5. Example: a span of 23 with space 1 gives corr (23 + 4 - 1 - 1) % 4
              // = 1, so the steps are 5 and then 4.
              if (BottomBorder == 1) {
                  int xb = x - LeftPadding - LeftBorder;
                  int xe = x + Width + RightPadding + RightBorder - 1;
                  int yb = y + Height + BottomPadding;

                  if (a > 0) {
                      int corr = (xe - xb + 1 + 4 - BottomBorder - space) % 4;
                      for (int i = xe - space; i >= xb; i -= (4 + (corr-- < 1 ? 0 : 1))) {
                          if (a == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), i, yb, BottomBorder
                                                                          + space,
                                              BottomBorder);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), i, yb, BottomBorder
                                                                        + space,
                                            BottomBorder);
                          }
                      }
                  } else {
                      g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), xb, yb, xe, yb);
                  }

              } else if (a > 0) {
                  int xb = x - LeftPadding - LeftBorder;
                  int xe = x + Width + RightPadding + RightBorder - 1;
                  int yb = y + Height + BottomPadding;

                  int _w = BottomBorder;
                  // Dots are w pixels and dashes 2w pixels long, with starts relative to the left
                  // outer edge xb.
                  int[] starts = dashCalculator(a, a == 1 ? _w
                                                : _w * 2, xe - xb, space);
                  for (int i = 0; i < starts.Length; i++) {
                      if (a == 1) {
                          // On screen, 2-pixel dots are drawn as squares; all other dot sizes are
                          // drawn as ellipses.
                          if (space == 1 && _w == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb,
                                              _w, _w);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb,
                                            _w, _w);
                          }
                      } else {
                          g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb,
                                          _w * 2, _w);
                      }
                  }

              } else {
                  // Solid thick side as a trapezoid: the outer bottom edge spans the whole border
                  // box and the inner edge is inset by the left and right borders, so corners meet
                  // on a diagonal.
                  var x1 = new int[4];
                  var y1 = new int[4];

                  x1[0] = x - LeftPadding - LeftBorder;
                  x1[1] = x + Width + RightPadding + RightBorder;
                  x1[2] = x1[1] - RightBorder;
                  x1[3] = x1[0] + LeftBorder;

                  y1[0] = y + Height + BottomPadding + BottomBorder;
                  y1[1] = y1[0];
                  y1[2] = y1[0] - BottomBorder;
                  y1[3] = y1[2];
                  g.FillPath(SupportClass.GraphicsManager.manager.GetBrush(g), SupportClass.CreateGraphicsPath(x1, y1, 4));
              }

        }

        /// <summary>
        /// Same color resolution as the bottom side. The border runs vertically just right of the
        /// padding and spans from the outer top to the outer bottom.
        /// </summary>
        private void drawRightBorder(int x, int y, PD4Device g, Color topLeft,
		                              Color bottomRight, Color r, int space, bool isTableCell)
        {
            if (RightBorder <= 0)
                return;

            r = colorFor(bottomRight, topLeft, r, CssAttribute.BORDER_RIGHT_STYLE);
		    object colObj = getColorAttributeValue(CssAttribute.COLOR_BORDER_RIGHT, null, false);
            if (colObj == null)
            {
                if (this is TableCellElement)
                {
                    colObj = Parent.Parent.getColorAttributeValue(
                        CssAttribute.BGCOLOR, r, false);
                }
                else if (this is TableElement)
                {
                    colObj = getColorAttributeValue(CssAttribute.BGCOLOR, r,
                                                     false);
                }
                else
                {
                    colObj = r;
                }
            }
              int a = dashType(CssAttribute.BORDER_RIGHT_STYLE);

              if (colObj == null) {
                  return;
              }
              SupportClass.GraphicsManager.manager.SetColor(g, colObj);
              if (RightBorder == 1) {
                  int xb = x + Width + RightPadding;
                  int yb = y - TopPadding - TopBorder;
                  int ye = y + Height + BottomPadding + BottomBorder - 1;
                  if (a > 0) {
                      int corr = (ye - yb + 1 + 4 - RightBorder - space) % 4;
                      for (int i = ye - space; i >= yb; i -= (4 + (corr-- < 1 ? 0 : 1))) {
                          if (a == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xb, i, RightBorder,
                                              RightBorder + space);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xb, i, RightBorder,
                                            RightBorder + space);
                          }
                      }
                  } else {
                      g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), xb, yb, xb, ye);
                  }
              } else if (a > 0) {
                  int xb = x + Width + RightPadding;
                  int yb = y - TopPadding - TopBorder;
                  int ye = y + Height + BottomPadding + BottomBorder - 1;

                  int _w = RightBorder;
                  int[] starts = dashCalculator(a, a == 1 ? _w
                                                : _w * 2, ye - yb, space);
                  for (int i = 0; i < starts.Length; i++) {
                      if (a == 1) {
                          if (space == 1 && _w == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xb, starts[i] + yb, _w, _w);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xb, starts[i] + yb, _w, _w);
                          }
                      } else {
                          g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xb, starts[i] + yb, _w, _w * 2);
                      }
                  }

              } else {
                  // Trapezoid whose outer edge spans the full height and whose inner edge is
                  // shortened by the top and bottom borders.
                  var x1 = new int[4];
                  var y1 = new int[4];

                  x1[0] = x + Width + RightPadding + RightBorder;
                  x1[1] = x1[0];
                  x1[2] = x1[1] - RightBorder;
                  x1[3] = x1[2];

                  y1[0] = y - TopPadding - TopBorder;
                  y1[1] = y + Height + BottomPadding + BottomBorder;
                  y1[2] = y1[1] - BottomBorder;
                  y1[3] = y1[0] + TopBorder;
                  g.FillPath(SupportClass.GraphicsManager.manager.GetBrush(g), SupportClass.CreateGraphicsPath(x1, y1, 4));
              }
        }

        /// <summary>
        /// Mirrors the bottom side at the top of the padding box, with the colors resolved through
        /// the top-side keys.
        /// </summary>
        private void drawTopBorder(int x, int y, PD4Device g, Color topLeft,
		                            Color bottomRight, Color t, int space, bool isTableCell)
        {
            if (TopBorder <= 0)
                return;

            t = colorFor(topLeft, bottomRight, t, CssAttribute.BORDER_TOP_STYLE);
            object colObj = getColorAttributeValue(CssAttribute.COLOR_BORDER_TOP,
                                                   null, false);
            if (colObj == null)
            {
                if (this is TableCellElement)
                {
                    colObj = Parent.Parent.getColorAttributeValue(
                        CssAttribute.BGCOLOR, t, false);
                }
                else if (this is TableElement)
                {
                    colObj = getColorAttributeValue(CssAttribute.BGCOLOR, t,
                                                     false);
                }
                else
                {
                    colObj = t;
                }
            }
              int a = dashType(CssAttribute.BORDER_TOP_STYLE);

              if (colObj == null) {
                  return;
              }
              SupportClass.GraphicsManager.manager.SetColor(g, colObj);
              if (TopBorder == 1) {
                  int xb = x - LeftPadding - LeftBorder;
                  int xe = x + Width + RightPadding + RightBorder - 1;
                  int yb = y - TopPadding - TopBorder;

                  if (a > 0) {
                      int corr = (xe - xb + 1 + 4 - TopBorder
                                  - space) % 4;
                      for (int i = xe - space; i >= xb; i -= (4 + (corr-- < 1 ? 0 : 1))) {
                          if (a == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), i, yb,
                                              TopBorder + space, TopBorder);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), i, yb,
                                            TopBorder + space, TopBorder);
                          }
                      }
                  } else {
                      g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), xb, yb, xe, yb);
                  }

              } else if (a > 0) {
                  int xb = x - LeftPadding - LeftBorder;
                  int xe = x + Width + RightPadding + RightBorder - 1;
                  int yb = y - TopPadding - TopBorder;

                  int _w = TopBorder;
                  int[] starts = dashCalculator(a, a == 1 ? _w
                                                : _w * 2, xe - xb, space);

                  for (int i = 0; i < starts.Length; i++) {
                      if (a == 1) {
                          if (space == 1 && _w == 2) {
                              g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb, _w, _w);
                          } else {
                              g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb, _w, _w);
                          }
                      } else {
                          g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), starts[i] + xb, yb,
                                          _w * 2, _w);
                      }
                  }

              } else {
                  // Outer top edge spans the full border-box width; the inner edge is inset by the
                  // left and right borders.
                  var x1 = new int[4];
                  var y1 = new int[4];

                  x1[0] = x - LeftPadding - LeftBorder;
                  x1[1] = x + Width + RightPadding + RightBorder;
                  x1[2] = x1[1] - RightBorder;
                  x1[3] = x1[0] + LeftBorder;

                  y1[0] = y - TopPadding - TopBorder;
                  y1[1] = y1[0];
                  y1[2] = y1[0] + TopBorder;
                  y1[3] = y1[2];

                  g.FillPath(SupportClass.GraphicsManager.manager.GetBrush(g),
                                      SupportClass.CreateGraphicsPath(x1, y1, 4));
              }

        }

        /// <summary>
        /// Mirrors the right side. Only the dotted and dashed paths extend the run through the
        /// bottom border; the solid one-pixel line stops at the bottom of the padding.
        /// </summary>
        private void drawLeftBorder(int x, int y, PD4Device g, Color topLeft,
		                             Color bottomRight, Color l, int space, bool isTableCell)
        {
            if (LeftBorder > 0)
            {
                l = colorFor(topLeft, bottomRight, l, CssAttribute.BORDER_LEFT_STYLE);
                object colObj = getColorAttributeValue(CssAttribute.COLOR_BORDER_LEFT, null, false);
                if (colObj == null)
                {
                    if (this is TableCellElement)
                    {
                        colObj = Parent.Parent.getColorAttributeValue(
                            CssAttribute.BGCOLOR, l, false);
                    }
                    else if (this is TableElement)
                    {
                        colObj = getColorAttributeValue(CssAttribute.BGCOLOR,
                                                         l, false);
                    }
                    else
                    {
                        colObj = l;
                    }
                }

                int dashStyles = dashType(CssAttribute.BORDER_LEFT_STYLE);

                if (colObj == null) {
                    return;
                }
                SupportClass.GraphicsManager.manager.SetColor(g, colObj);
                if (LeftBorder == 1) {
                    int xx = x - LeftPadding - LeftBorder;
                    int yb = y - TopPadding - TopBorder;
                    int yl = y + Height + BottomPadding - 1;
                    if (dashStyles > 0) {
                        yl += BottomBorder;
                        int corr = (yl - yb + 1 + 4 - LeftBorder - space) % 4;

                        for (int i = yl - space;
                                i >= yb; i -= (4 + (corr-- < 1 ? 0 : 1))) {
                            if (dashStyles == 2)
                            {
                                g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xx, i, LeftBorder,
                                                LeftBorder
                                                + space);
                            }
                            else
                            {
                                g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xx, i, LeftBorder,
                                              LeftBorder
                                              + space);
                            }
                        }
                    } else {
                        g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), xx, yb, xx, yl);
                    }
                } else if (dashStyles > 0) {
                    int xx = x - LeftPadding - LeftBorder;
                    int yb = y - TopPadding - TopBorder;
                    int yl = y + Height + BottomPadding - 1;
                    yl += BottomBorder;
                    int _w = LeftBorder;
                    int[] ypoints = dashCalculator(dashStyles,
                                                   dashStyles == 1 ? _w
                                                   : _w * 2, yl
                                                             - yb, space);
                    for (int i = 0; i < ypoints.Length; i++) {
                        if (dashStyles == 1)
                        {
                            if (space == 1 && _w == 2)
                            {
                                g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xx, ypoints[i] + yb, _w, _w);
                            }
                            else
                            {
                                g.FillEllipse((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xx, ypoints[i] + yb, _w, _w);
                            }
                        }
                        else
                        {
                            g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), xx, ypoints[i] + yb, _w, _w * 2);
                        }
                    }
                } else {
                    // Trapezoid from the outer left edge to the padding edge. The inner corners
                    // are y - TopPadding and y + Height + BottomPadding, since the last point
                    // subtracts Height and both paddings from the inner bottom.
                    var x1 = new int[4];
                    var y1 = new int[4];

                    x1[0] = x - LeftPadding - LeftBorder;
                    x1[1] = x1[0];
                    x1[2] = x - LeftPadding;
                    x1[3] = x1[2];

                    y1[0] = y - TopPadding - TopBorder;
                    y1[1] = y1[0] + TopPadding + TopBorder + Height + BottomPadding + BottomBorder;
                    y1[2] = y1[1] - BottomBorder;
                    y1[3] = y1[2] - Height - TopPadding - BottomPadding;

                    g.FillPath( SupportClass.GraphicsManager.manager.GetBrush(g), SupportClass.CreateGraphicsPath(x1, y1, 4) );
                }
            }
        }

        /// <summary>
        /// inset returns the first color and outset the second, and any other style keeps o.
        /// Because the sides pass the colors in opposite orders, top and left shade against bottom
        /// and right. The style lookup is inherited.
        /// </summary>
        private Color colorFor(Color topLeft, Color bottomRight, Color o, string key)
		{
			string bStyle = getAttributeValue(key, null);
			if (bStyle == null)
				return o;

			if (HtmlValues.ATT_BORDER_INSET.ToUpper().Equals(bStyle.ToUpper()))
				o = bottomRight;
			else if (HtmlValues.ATT_BORDER_OUTSET.ToUpper().Equals(bStyle.ToUpper()))
				o = topLeft;
			return o;
		}

		/// <summary>
		/// The edge flags feed initBorders' side mask (8 left, 4 top, 2 right, 1 bottom); all are
		/// false in this class.
		/// </summary>
		internal virtual bool isLeftEdge()
		{
			return false;
		}

		internal virtual bool isRightEdge()
		{
			return false;
		}

		internal virtual bool isBottomEdge()
		{
			return false;
		}

		internal virtual bool isTopEdge()
		{
			return false;
		}

		/// <summary>
		/// Margins come from scaled attributes, so relative values follow the font size. Border
		/// widths are then derived per element kind, and paddings are read unless noPaddings is
		/// set. The method ends by marking borders as initialised.
		/// </summary>
		protected internal virtual void  initBorders(AbstractElement area, bool noPaddings)
		{
			int fs = FontSize;
			int attVal;
			attVal = getScaledAttributeValue(HtmlAttribute.MARGIN_LEFT, fs, 0);
			LeftMargin = attVal;
			attVal = getScaledAttributeValue(HtmlAttribute.MARGIN_TOP, fs, 0);
			TopMargin = attVal;
			attVal = getScaledAttributeValue(HtmlAttribute.MARGIN_RIGHT, fs, 0);
			RightMargin = attVal;
			attVal = getScaledAttributeValue(HtmlAttribute.MARGIN_BOTTOM, fs, 0);
			BottomMargin = attVal;

			if (this is TableCellElement)
			{

				// For a cell the table is the grandparent. -1 means no border attribute, and 0
				// means the table asked for no border, which skips the derived-border logic
				// entirely.
				int brWidAttVal = Parent.Parent.getIntAttributeValue(HtmlAttribute.BORDER, - 1, false);
				if (brWidAttVal != 0)
				{
					string pBorders = Parent.Parent.getAttributeValue(CssAttribute.BORDER, null, false);
					string pBorderStyle = Parent.Parent.getAttributeValue(CssAttribute.BORDER_STYLE, null, false);
					// A positive table border with no CSS border mode or style defaults to mode
					// all and the dashed style, and the dashed style selects all four sides.
					if (pBorders == null && brWidAttVal > 0)
					{
						pBorders = HtmlValues.ATT_MODE_ALL;
					}
					if (pBorderStyle == null && brWidAttVal > 0)
					{
						pBorderStyle = HtmlValues.ATT_BORDER_DASHED;
					}

					int style = 0;
					int mask = 0;
					if (isLeftEdge())
					{
						style += 8;
					}
					if (isTopEdge())
					{
						style += 4;
					}
					if (isRightEdge())
					{
						style += 2;
					}
					if (isBottomEdge())
					{
						style++;
					}
					if (pBorderStyle != null)
					{
						if (HtmlValues.ATT_FRAME_ABOVE.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 4;
						}
						else if (HtmlValues.ATT_FRAME_BELOW.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 1;
						}
						else if (HtmlValues.ATT_FRAME_HSIDES.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 5;
						}
						else if (HtmlValues.ATT_FRAME_VSIDES.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 10;
						}
						else if (HtmlValues.ATT_FRAME_LHS.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 8;
						}
						else if (HtmlValues.ATT_FRAME_RHS.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 2;
						}
						else if (HtmlValues.ATT_BORDER_HIDDEN.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 0;
						}
						else if (HtmlValues.ATT_BORDER_DASHED.ToUpper().Equals(pBorderStyle.ToUpper()) || HtmlValues.ATT_BORDER_ALL.ToUpper().Equals(pBorderStyle.ToUpper()))
						{
							mask = 15;
							if (pBorders == null)
							{
								pBorders = HtmlValues.ATT_MODE_ALL;
							}
						}
						// A frame style selecting at least one side turns a missing width into 1;
						// so does mode all further down.
						if (brWidAttVal < 0 && mask > 0)
						{
							brWidAttVal = 1;
						}
					}
					if (brWidAttVal < 0 && pBorders != null && HtmlValues.ATT_MODE_ALL.ToUpper().Equals(pBorders.ToUpper()))
					{
						brWidAttVal = 1;
					}

					if (pBorders != null)
					{
						if (HtmlValues.ATT_MODE_COLLAPSE.ToUpper().Equals(pBorders.ToUpper()))
						{
							// Collapse keeps only the table-edge sides that the frame mask allows.
							int m = (style & mask);
							borderHelper(m);
						}
						else if (HtmlValues.ATT_MODE_SEPARATE.ToUpper().Equals(pBorders.ToUpper()))
						{
							// Separate also adds top and bottom on every side that is not a table
							// edge, drawing the horizontal rules between rows.
							int m = (style & mask);
							int ms = (style & 5);
							ms ^= 5;
							m |= ms;
							borderHelper(m);
						}
						else if (HtmlValues.ATT_MODE_COLUMNS.ToUpper().Equals(pBorders.ToUpper()))
						{
							// Columns does the same for left and right, drawing the vertical rules
							// between columns.
							int m = (style & mask);
							int ms = (style & 10);
							ms ^= 10;
							m |= ms;
							borderHelper(m);
						}
						else if (HtmlValues.ATT_MODE_ALL.ToUpper().Equals(pBorders.ToUpper()))
						{
							// With mode all, an unset mask means every side unless the style is
							// hidden.
							if (mask == 0 && (pBorderStyle == null || !HtmlValues.ATT_BORDER_HIDDEN.ToUpper().Equals(pBorderStyle.ToUpper())))
							{
								mask = 15;
							}
							int m = (style & mask);
							// Example: a top-left cell has style 12 and the frame above gives mask
							// 4, so m = (12 & 4) | (12 ^ 15) = 7, which draws top, right and
							// bottom but no left.
							int ms = (style ^ 15);
							m |= ms;
							borderHelper(m);
						}
						else if (HtmlValues.ATT_MODE_INDIVIDUAL.ToUpper().Equals(pBorders.ToUpper()))
						{
							//empty
						}
					}
					else if (mask > 0)
					{
						int m = (style & mask);
						borderHelper(m);
					}
				}
				// The cell's own side widths, never inherited, override whatever the mask
				// produced.
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_LEFT_WIDTH, LeftBorder, false);
				LeftBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_TOP_WIDTH, TopBorder, false);
				TopBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_RIGHT_WIDTH, RightBorder, false);
				RightBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_BOTTOM_WIDTH, BottomBorder, false);
				BottomBorder = attVal;
			}
			else if (this is TableElement)
			{
				// A table reads its own border width and style and never inherits them.
				int brWidAttVal = getIntAttributeValue(HtmlAttribute.BORDER, - 1, false);
				string pBorderStyle = getAttributeValue(CssAttribute.BORDER_STYLE, null, false);
				string pBorders = getAttributeValue(CssAttribute.BORDER, string.Empty, false);
				if (pBorderStyle == null)
				{
					if (brWidAttVal > 0 || HtmlValues.ATT_MODE_ALL.ToUpper().Equals(pBorders.ToUpper()))
					{
						pBorderStyle = HtmlValues.ATT_BORDER_DASHED;
					}
				}

				// The border attribute supplies the default width for every side before the frame
				// style decides which sides stay.
				int defaultValue = getIntAttributeValue(HtmlAttribute.BORDER, 0, false);
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_LEFT_WIDTH, defaultValue, false);
				LeftBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_TOP_WIDTH, defaultValue, false);
				TopBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_RIGHT_WIDTH, defaultValue, false);
				RightBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_BOTTOM_WIDTH, defaultValue, false);
				BottomBorder = attVal;

				if (brWidAttVal != 0 && pBorderStyle != null)
				{
					if (HtmlValues.ATT_BORDER_HIDDEN.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(0);
					}
					else if (HtmlValues.ATT_FRAME_ABOVE.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(4);
					}
					else if (HtmlValues.ATT_FRAME_BELOW.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(1);
					}
					else if (HtmlValues.ATT_FRAME_HSIDES.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(5);
					}
					else if (HtmlValues.ATT_FRAME_VSIDES.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(10);
					}
					else if (HtmlValues.ATT_FRAME_LHS.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(8);
					}
					else if (HtmlValues.ATT_FRAME_RHS.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
						borderHelper(2);
					}
					else if (HtmlValues.ATT_BORDER_DASHED.ToUpper().Equals(pBorderStyle.ToUpper()) || HtmlValues.ATT_BORDER_ALL.ToUpper().Equals(pBorderStyle.ToUpper()))
					{
                        borderHelper(15);
					}

					// Explicit side widths are read again after borderHelper, so they win over
					// both its zeroing and its minimum of 1.
					attVal = getIntAttributeValue(HtmlAttribute.__BORDER_LEFT_WIDTH, LeftBorder, false);
					LeftBorder = attVal;
					attVal = getIntAttributeValue(HtmlAttribute.__BORDER_TOP_WIDTH, TopBorder, false);
					TopBorder = attVal;
					attVal = getIntAttributeValue(HtmlAttribute.__BORDER_RIGHT_WIDTH, RightBorder, false);
					RightBorder = attVal;
					attVal = getIntAttributeValue(HtmlAttribute.__BORDER_BOTTOM_WIDTH, BottomBorder, false);
					BottomBorder = attVal;
				}
			}
			else
			{
				// Other elements take only their own per-side widths, with 0 when unset.
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_LEFT_WIDTH, 0, false);
				LeftBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_TOP_WIDTH, 0, false);
				TopBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_RIGHT_WIDTH, 0, false);
				RightBorder = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.__BORDER_BOTTOM_WIDTH, 0, false);
				BottomBorder = attVal;
			}

			if (!noPaddings)
			{
				// Padding keys are never inherited, and the current padding is the default, so a
				// missing attribute keeps what the subclass already holds.
				attVal = getIntAttributeValue(HtmlAttribute.PADDING_LEFT, LeftPadding);
				LeftPadding = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.PADDING_TOP, TopPadding);
				TopPadding = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.PADDING_RIGHT, RightPadding);
				RightPadding = attVal;
				attVal = getIntAttributeValue(HtmlAttribute.PADDING_BOTTOM, BottomPadding);
				BottomPadding = attVal;
			}

			BordersInit = true;
		}

		/// <summary>
		/// Each bit in m keeps its side's width if it is already at least 1, or raises it to 1;
		/// each clear bit sets that side to 0.
		/// </summary>
		private void  borderHelper(int m)
		{
			if ((m & 1) > 0 && BottomBorder < 1)
			{
				BottomBorder = 1;
			}
			else if ((m & 1) == 0)
			{
				BottomBorder = 0;
			}
			if ((m & 2) > 0 && RightBorder < 1)
			{
				RightBorder = 1;
			}
			else if ((m & 2) == 0)
			{
				RightBorder = 0;
			}
			if ((m & 4) > 0 && TopBorder < 1)
			{
				TopBorder = 1;
			}
			else if ((m & 4) == 0)
			{
				TopBorder = 0;
			}
			if ((m & 8) > 0 && LeftBorder < 1)
			{
				LeftBorder = 1;
			}
			else if ((m & 8) == 0)
			{
				LeftBorder = 0;
			}
		}

		/// <summary>
		/// Paints the background color and then any background image behind the padding box. The
		/// image wrapper passed in, or loaded here, is returned so the caller can reuse it, and
		/// backgroundImageNotFound stops repeated loading.
		/// </summary>
		public virtual PD4ImageWrapper fillBackground(int x, int y, PD4Device g, int peakWidth, PD4ImageWrapper backgroundImage, bool backgroundImageNotFound)
		{
			// peakWidth only widens the filled area. An empty cell of zero height takes its row's
			// outer height minus its own top and bottom borders.
			int w = Math.Max(Width + LeftPadding + RightPadding, peakWidth);
			int h = Height + TopPadding + BottomPadding;
			if (Height == 0 && (object) this is TableCellElement && ((TableCellElement) (object) this).getContentHeight() == 0)
			{
				h = ((TableCellElement) (object) this).Parent.getOuterHeight() - TopBorder - BottomBorder;
			}

			// Cells are skipped only when both their row and their content have no height.
			if (!(this is TableCellElement) || ((TableCellElement) (object) this).Parent.getOuterHeight() > 0 || ((TableCellElement) (object) this).getContentHeight() > 0)
			{

				Color oldClr = SupportClass.GraphicsManager.manager.GetColor(g);
			    object objAtt = getColorAttributeValue(CssAttribute.BGCOLOR, null, false);
				if (objAtt != null)
				{
					SupportClass.GraphicsManager.manager.SetColor(g, objAtt);
					// BODY fills from the origin using its outer width. In PDF the height is
					// rounded up to whole pages plus one page per page break. Example: outer
					// height 2500, page height 1000 and one break give (2 + 1 + 1) * 1000 = 4000.
					// On screen a fixed 8000 is added instead.
					if (Tag == HtmlConstants.BODY)
					{

						int rgh = getOuterHeight();

						if (Document.PdfGeneration)
						{
							PD4Device p4d = g;
							int h1 = p4d.UserSpaceHeight;
							if (h1 > 0)
							{
								rgh = (rgh / h1 + 1 + p4d.PageBreaksNr) * h1;
							}

						}
						else
						{
							rgh += 8000;
						}

						g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 0, 0, getOuterWidth(), rgh);

					}
					else
					{
						g.FillRectangle((System.Drawing.Brush) SupportClass.GraphicsManager.manager.GetBrush(g), x - LeftPadding, y - TopPadding, w, h);
					}
					SupportClass.GraphicsManager.manager.SetColor(g, oldClr);
				}
			}

			string bgImage = getAttributeValue(CssAttribute.BACKGROUND_IMAGE, null, false);
			// A background image value equal to the collapse keyword is treated as no image.
			if (bgImage != null && !bgImage.ToUpper().Equals(HtmlValues.ATT_MODE_COLLAPSE.ToUpper()))
			{
				// only one attribute per element
				if (!(this is TableCellElement) || ((TableCellElement) (object) this).Parent.getOuterHeight() > 0 || ((TableCellElement) (object) this).getContentHeight() > 0)
				{

					string repeatAtt = getAttributeValue(HtmlAttribute.__BACKGROUND_REPEAT, HtmlValues.ATT_BACKGROUND_REPEAT, false);
					// Numeric positions may be inherited. A zero value lets the keyword form of
					// the same attribute choose start, center or end below.
					int bgRight = getIntAttributeValue(HtmlAttribute.__BACKGROUND_POSITION_X, 0);
					int bgBottom = getIntAttributeValue(HtmlAttribute.__BACKGROUND_POSITION_Y, 0);

					if (backgroundImage == null && !backgroundImageNotFound)
					{
						backgroundImage = getImage(bgImage);
					}

					bool repeatX = false;
					bool repeatY = false;
					bool stretchWidth = false;
					bool stretchHeight = false;
					if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_REPEAT.ToUpper()))
					{
						repeatX = true;
						repeatY = true;
					}
					else if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_REPEAT_X.ToUpper()))
					{
						repeatX = true;
					}
					else if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_REPEAT_Y.ToUpper()))
					{
						repeatY = true;
					}
					else if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_WIDTH.ToUpper()))
					{
						stretchWidth = true;
					}
					else if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_HEIGHT.ToUpper()))
					{
						stretchHeight = true;
					}
					else if (repeatAtt.ToUpper().Equals(HtmlValues.ATT_BACKGROUND_BOTH.ToUpper()))
					{
						stretchHeight = true;
						stretchWidth = true;
					}

				    //drawing a background img onto the bg

					if (backgroundImage != null && backgroundImage.height > 0 && backgroundImage.width > 0)
					{

						string bgPos;
						if (bgRight == 0)
						{

							bgPos = getAttributeValue(HtmlAttribute.__BACKGROUND_POSITION_X, null, false);
							if (bgPos != null)
							{
								if (HtmlValues.ATT_POSITION_START_X.ToUpper().Equals(bgPos.ToUpper()))
								{
									bgRight = 0;
								}
								if (HtmlValues.ATT_POSITION_CENTER.ToUpper().Equals(bgPos.ToUpper()))
								{
									// Centering example: a box 200 wide and an image 50 wide give
									// an x of 75.
									bgRight = w / 2 - backgroundImage.width / 2;
								}
								if (HtmlValues.ATT_POSITION_END_X.ToUpper().Equals(bgPos.ToUpper()))
								{
									bgRight = w - backgroundImage.width;
								}
							}
						}

						if (bgBottom == 0)
						{
							bgPos = getAttributeValue(HtmlAttribute.__BACKGROUND_POSITION_Y, null, false);
							if (bgPos != null)
							{
								if (HtmlValues.ATT_POSITION_START_Y.ToUpper().Equals(bgPos.ToUpper()))
								{
									bgBottom = 0;
								}
								if (HtmlValues.ATT_POSITION_CENTER.ToUpper().Equals(bgPos.ToUpper()) || HtmlValues.ATT_POSITION_CENTER_Y.ToUpper().Equals(bgPos.ToUpper()))
								{ // html 4.0
									bgBottom = h / 2 - backgroundImage.height / 2;
								}
								if (HtmlValues.ATT_POSITION_END_Y.ToUpper().Equals(bgPos.ToUpper()))
								{
									bgBottom = h - backgroundImage.height;
								}
							}
						}


						// PDF image splitting is switched on for the background and the previous
						// setting is restored after drawing, including when drawing throws
						// ArgumentException.
						bool imgSplitEnabled = true;
						if (Document.PdfGeneration)
						{
							PD4Device p4d = g;
							imgSplitEnabled = p4d.ImgSplitEnabled;
							p4d.enableImgSplit(true);
						}
						try
						{
							if (stretchWidth || stretchHeight)
							{
								// A single stretch direction keeps the aspect ratio. Example: a
								// 100 by 50 image has ratio 2, so stretching to width 300 gives
								// height 150. Stretching both ways fills w by h.
								double ratio = (double) backgroundImage.width / (double) backgroundImage.height;
								int stretchedWidth = w;
								int stretchedHeight = h;
								if (stretchWidth && stretchHeight)
								{
									stretchedWidth = w;
									stretchedHeight = h;
								}
								else if (stretchWidth)
								{
									stretchedWidth = w;
									stretchedHeight = (int) (w / ratio);
								}
								else if (stretchHeight)
								{
									stretchedHeight = h;
									stretchedWidth = (int) (h * ratio);
								}

								GraphicsPath oldClip = g.Clip;
                                // The clip is one pixel larger than the box here, but exactly the
                                // box size in the tiling branch.
                                GraphicsPath gp = SupportClass.CreateGraphicsPath(new Rectangle(x - LeftPadding, y - TopPadding, w + 1, h + 1));
								g.Clip = gp;
								if (Document.PdfGeneration)
								{
									PD4Device p4d = g;
									if (backgroundImage.Embeddable)
									{
										p4d.embedImage(backgroundImage.ImageData, backgroundImage.PdfImageHeader, backgroundImage.Path, x - LeftPadding + bgRight, y - TopPadding + bgBottom, stretchedWidth, stretchedHeight, backgroundImage.width, backgroundImage.height, backgroundImage.Path, backgroundImage.Grayscale);
									}
									else if (backgroundImage.Img != null)
									{
										p4d.drawImage(backgroundImage.Img, x - LeftPadding + bgRight, y - TopPadding + bgBottom, w, h, backgroundImage.Path);
									}
								}
								else if (backgroundImage.Img != null)
								{
									g.DrawImage(backgroundImage.Img, x - LeftPadding + bgRight, y - TopPadding + bgBottom, w, h );
								}
								g.Clip = oldClip;
							}
							else
							{

								GraphicsPath oldClip = g.Clip;

                                GraphicsPath gp = SupportClass.CreateGraphicsPath(new Rectangle(x - LeftPadding, y - TopPadding, w, h));
								g.Clip = gp;

								// Tile counts round up by one and the clip trims the overflow.
								// Example: w = 200 with a 64-wide image gives 4 columns covering
								// 256 pixels.
								int xmax = repeatX?w / backgroundImage.width + 1:1;
								int ymax = repeatY?h / backgroundImage.height + 1:1;

								bool p2dSplit = false;

								for (int xx = 0; xx < xmax; xx++)
								{
									if (xx > 0)
									{
										p2dSplit = true;
									}
									for (int yy = 0; yy < ymax; yy++)
									{
										if (yy > 0)
										{
											p2dSplit = true;
										}
										if (Document.PdfGeneration)
										{
											PD4Device p4d = g;
											if (backgroundImage.Embeddable)
											{
												p4d.embedImage(backgroundImage.ImageData, backgroundImage.PdfImageHeader, backgroundImage.Path, x - LeftPadding + backgroundImage.width * xx + bgRight, y - TopPadding + backgroundImage.height * yy + bgBottom, backgroundImage.width, backgroundImage.height, backgroundImage.width, backgroundImage.height, backgroundImage.Path, backgroundImage.Grayscale);
											}
											else if (backgroundImage.Img != null)
											{
											    p4d.drawImage(backgroundImage.Img, x - LeftPadding + backgroundImage.width * xx + bgRight, y - TopPadding + backgroundImage.height * yy + bgBottom, backgroundImage.width, backgroundImage.height, backgroundImage.Path);
											}
										}
										else if (backgroundImage.Img != null)
										{
											g.DrawImage(backgroundImage.Img, x - LeftPadding + backgroundImage.width * xx + bgRight, y - TopPadding + backgroundImage.height * yy + bgBottom, backgroundImage.width, backgroundImage.height );
										}
									}
								}
								// Once more than one tile has been drawn, the document's splitter
								// image is laid over the whole box.
								if (p2dSplit)
								{
									PD4ImageWrapper imgs = Document.DataCache.getImage(Document.DefaultSplitterImageURL);
									if (imgs != null && imgs.Img != null)
									{
										g.DrawImage(imgs.Img, x - LeftPadding, y - TopPadding, w, h );
									}
								}
								g.Clip = oldClip;
							}


						}
						catch (ArgumentException)
						{
						}
						if (Document.PdfGeneration)
						{
							PD4Device p4d = g;
							p4d.enableImgSplit(imgSplitEnabled);
						}
					}
				}
			}
			return backgroundImage;
		}

		/// <summary>
		/// Lazily initialises borders, without paddings for tables. A positive own width is pushed
		/// into the parent Area argument, which the caller sees.
		/// </summary>
		protected internal virtual void  initArea(Area parent)
		{
			if (!BordersInit)
			{

				bool noPad = false;
				if (this is TableElement)
				{
					noPad = true;
				}
				initBorders(this, noPad);
			}

			if (Width > 0)
			{
				parent.Width = Width;
			}
			// A negative OffsetX marks an element not yet placed. It is put at the parent's origin
			// plus its insets, and sized to the parent minus its insets, clamped at 0. Example:
			// parent width 500 with margins 10, borders 1 and paddings 5 on each side gives 468.
			if (OffsetX < 0)
			{
				OffsetX = parent.OffsetX + LeftMargin + LeftBorder + LeftPadding;
				OffsetY = parent.OffsetY + TopMargin + TopBorder + TopPadding;
				Width = Math.Max(0, parent.Width - RightMargin - RightBorder - RightPadding - LeftMargin - LeftBorder - LeftPadding);
				Height = Math.Max(0, parent.Height - TopMargin - TopBorder - TopPadding - BottomMargin - BottomBorder - BottomPadding);
			}
		}

		/// <summary>
		/// page-break-before is checked first and takes precedence over page-break-after. In PDF a
		/// page break is emitted at the top border edge, or one pixel below the bottom border. On
		/// screen a marker line is drawn across the clip width instead.
		/// </summary>
		protected internal virtual void  processPageBreaks(int y, Rectangle clip, PD4Device g, int correction)
		{
			if (Document.PdfGeneration)
			{
				if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_BEFORE, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{
					g.pageBreak(y + OffsetY - TopBorder);
				}
				else if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_AFTER, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{
					g.pageBreak(y + OffsetY + Height + BottomBorder + 1);
				}
			}
			else
			{
				if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_BEFORE, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{

		            SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(255, 252, 219, 214));
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, y + OffsetY - TopBorder, clip.Width, y + OffsetY - TopBorder);
				}
				else if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_AFTER, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{
		            SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(255, 252, 219, 214));
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, y + OffsetY + Height + BottomBorder + 1, clip.Width, y + OffsetY + Height + BottomBorder + 1);
				}

			}
		}

		/// <summary>
		/// Margin-box height, forcing border initialisation first; getOuterWidth gets the same
		/// effect through HorizontalInsets.
		/// </summary>
		public virtual int getOuterHeight()
		{
			if (!BordersInit)
			{
				initBorders(this, false);
			}
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder + TopPadding + BottomPadding;
		}

		public virtual int getOuterWidth()
		{
			return Width + HorizontalInsets;
		}

		/// <summary>
		/// Sets the content width from a margin-box width, clamped at 0. Example: an outer width of
		/// 100 with insets of 30 gives 70, and an outer width of 20 gives 0.
		/// </summary>
		public virtual void  setOuterWidth(int width)
		{
			if (!BordersInit)
			{
				initBorders(this, false);
			}
			Width = Math.Max(0, width - HorizontalInsets);
		}

		public virtual void  setOuterHeight(int height)
		{
			if (!BordersInit)
			{
				initBorders(this, false);
			}
			Height =
				Math.Max(0, height - TopMargin - BottomMargin - TopBorder - BottomBorder - TopPadding - BottomPadding);
		}

		/// <summary>
		/// data URIs go straight to the cache. Other paths resolve against the document base when
		/// there is one, and otherwise must be absolute URIs. A path that cannot be turned into a
		/// Uri gives null, and the message is printed only in debug mode.
		/// </summary>
		private PD4ImageWrapper getImage(string path)
		{
			System.Uri docBase = Document.Base;
			PD4ImageWrapper wrapper;
			if (path.ToLower().StartsWith("data:"))
			{
				wrapper = Document.DataCache.getImage(path);
			}
			else
			{
				System.Uri url = null;
				try
				{
					if (docBase != null)
					{
						url = new System.Uri(docBase, path);
					}
					else
					{
						url = new System.Uri(path);
					}
				}
				catch (System.Exception)
				{
					if (Document.DebugOn)
					{
						System.Console.Out.WriteLine("failed to construct IMG URL for ImageElement " + path);
					}
					return null;
				}
				wrapper = Document.DataCache.getImage(url.ToString());
			}
			if (wrapper == null)
			{
				debug("failed to create image" + path);
				return null;
			}
			return wrapper;
		}

		/// <summary>
		/// Built once per element from the resolved size, weight, style and family. A weight
		/// starting with bold sets bold, and only the exact value italic sets italic. Families are
		/// inherited, with SansSerif as the default. The text is passed along to the metrics cache.
		/// </summary>
		protected internal virtual void  initFontMetrics(string text)
		{
			if (fontMetrics == null)
			{
				int fsize = FontSize;
				FontStyle style = FontStyle.Regular;
				string fweight = getAttributeValue(HtmlAttribute.FONT_WEIGHT, "normal");
				if (fweight.ToLower().StartsWith("bold"))
				{
					style |= FontStyle.Bold;
				}
				string fstyle = getAttributeValue(HtmlAttribute.FONT_STYLE, "normal");
				if (fstyle.ToLower().Equals("italic"))
				{
					style |= FontStyle.Italic;
				}
				string[] ffamily = getAttributeValues(HtmlAttribute.FONT_FAMILY, true);
				if (ffamily == null)
				{
					ffamily = new string[1];
					ffamily[0] = "SansSerif";
				}
				fontMetrics = Document.DataCache.getFontMetrics(ffamily, style, fsize, Document.PdfGeneration, text);
			}
		}

		protected internal virtual void  debug(string msg)
		{
			if (Document.DebugOn)
			{
				System.Console.Out.WriteLine(msg);
			}
		}

		/// <summary>
		/// Reads only this element's own white-space value and returns an empty string when it is
		/// unset.
		/// </summary>
		public virtual string whiteSpace()
		{
			return getAttributeValue(HtmlAttribute.__WHITE_SPACE, "", false);
		}


		/// <summary>
		/// Substitutes nothing itself and only forwards the call down the subtree; subclasses
		/// holding text override it.
		/// </summary>
		public virtual void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				((AbstractElement) getChildAt(i)).substitutePlaceholders(data, generation);
			}
		}


		/// <summary>
		/// Box setters are no-ops here; the constructor and move rely on subclass overrides to
		/// store their values.
		/// </summary>
		public virtual void  setArea(int x, int y, int w, int h)
		{
		}

		public virtual void  setBorders(int top, int right, int bottom, int left)
		{
		}

		public virtual void  setPaddings(int top, int right, int bottom, int left)
		{
		}

		public virtual void  setMargins(int top, int right, int bottom, int left)
		{
		}

		public virtual void  resetBorders()
		{
		}

		public virtual void  resetMargins()
		{
		}

		public virtual void  resetPaddings()
		{
		}
	}
}
