using System;
using System.Collections;
using System.Drawing;
using org.dorterex.html.util;
using org.dorterex.html.doc.view;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc
{
	/// <summary>
	/// A block level element (DIV, P, BODY, LI, ...). Its children flow in rows: text, images and form
	/// controls are set in line boxes (<see cref="ContentRow"/>), child blocks and tables take rows of their own
	/// (<see cref="BlockRow"/>), left/right floats are placed beside them (<see cref="Floats"/>, <see cref="SideBox"/>).
	/// Coordinates: OffsetX/OffsetY is the content box origin relative to the content origin of the parent;
	/// rows and children are relative to this element's content origin.
	/// </summary>
	public class BlockElement : BranchElement
	{
		/// <summary>a width bigger than this is "not known" (shrink-to-fit probes); such rows do not count in peakWidth</summary>
		protected internal const int UNKNOWN_WIDTH = 31767;
		
		/// <summary>rows (View) of the last layout</summary>
		protected internal ArrayList rows;
		/// <summary>left/right floats of the last layout</summary>
		protected internal Floats floats;
		/// <summary>the widest row of the last layout</summary>
		protected internal int peakWidth;
		/// <summary>vertical shift of the content (vertical-align of table cells)</summary>
		protected internal int valign;
		protected internal PD4ImageWrapper backgroundImage;
		protected internal bool backgroundImageNotFound;
		/// <summary>height of the content of the last layout (before a predefined or stretched height)</summary>
		private int contentHeight;
		
		public BlockElement(Element parent, Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "BlockElement(tag=" + Tag + (id != null?", id=" + id:"") + ", attr:" + SupportClass.ToString(attributes) + ")";
		}
		
		/// <summary>True if the element has no children to lay out.</summary>
		public virtual bool Empty
		{
			get
			{
				return ChildCount == 0;
			}
			
		}
		
		/// <summary>Baseline of the first line, from the top of the margin box; -1 if there is no text line.</summary>
		public virtual int Origin
		{
			get
			{
				if (rows != null)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						View v = (View) rows[i];
						if (v is ContentRow)
						{
							// The baseline is the sum of the top insets, the valign shift, the
							// row's top and the row's baseline.
							return TopMargin + TopBorder + TopPadding + valign + v.BoxY + v.Origin;
						}
					}
				}
				return - 1;
			}
			
		}
		
		/// <summary>The height the element is given by its height attribute (pixels, or percent of the parent's), -1 if none.</summary>
		public virtual int PredefinedHeight
		{
			get
			{
				int h = getIntAttributeValue(HtmlAttribute.HEIGHT, - 1, false);
				if (h >= 0)
				{
					return h;
				}
				// A percentage resolves only against a parent with a predefined height; otherwise
				// the result is -1.
				if (getSizeConverter(HtmlAttribute.HEIGHT) != null && Parent is BlockElement)
				{
					int ph = ((BlockElement) Parent).PredefinedHeight;
					if (ph >= 0)
					{
						return getScaledAttributeValue(HtmlAttribute.HEIGHT, ph, - 1);
					}
				}
				return - 1;
			}
			
		}
		
		/// <summary>Horizontal alignment of the lines (text-align, or the align attribute).</summary>
		internal virtual System.String TextAlign
		{
			get
			{
				System.String a = getAttributeValue(TEXT_ALIGN, null);
				// text-align wins over align; LEFT is used if neither is set.
				return a != null?a:getAttributeValue(ALIGN, LEFT);
			}
			
		}
		
		/// <summary>The text of the nested content elements (e.g. a data: URL or Base64 text inside the tag).</summary>
		public virtual System.String NestedContent
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < ChildCount; i++)
				{
					Element e = getChildAt(i);
					if (e is ContentElement)
					{
						sb.Append(((ContentElement) e).Content);
					}
				}
				return sb.ToString().Trim();
			}
			
		}
		
		/// <summary>Appends text to the last child if it is a content element.</summary>
		/// <returns>false if the last child is not a content element (a new one is needed)</returns>
		public virtual bool appendTextToTheLastContent(System.String text)
		{
			if (children != null && children.Count != 0)
			{
				Element o = (Element) children[children.Count - 1];
				if (o is ContentElement)
				{
					((ContentElement) o).appendText(text);
					return true;
				}
			}
			return false;
		}
		
		/// <returns>height of the content of the last layout</returns>
		public virtual int getContentHeight()
		{
			return contentHeight;
		}
		
		/// <summary>True if the width is not given and the element takes the width of its content (floats, width probes).</summary>
		private bool shrinkToFit(int mode)
		{
			if (this is TableCellElement)
			{
				return false;
			}
			// Any width attribute rules shrink-to-fit out. It is scaled against 100 only to test
			// that it is there.
			if (getScaledAttributeValue(HtmlAttribute.WIDTH, 100, - 1) >= 0)
			{
				return false;
			}
			if (mode == LAYOUT_PARENT_WIDTH_UNKNOWN)
			{
				return true;
			}
			System.String f = getAttributeValue(FLOAT, null, false);
			return f != null && (f.ToUpper().Equals(LEFT.ToUpper()) || f.ToUpper().Equals(RIGHT.ToUpper()));
		}
		
		public override void  layout(Area parent, int mode)
		{
			// Per-layout state is reset first; layoutRows rebuilds the rows and floats.
			rows = new ArrayList();
			floats = null;
			peakWidth = 0;
			valign = 0;
			if (!BordersInit)
			{
				initBorders(this, false);
			}
			
			int pw = parent.Width;
			OffsetX = parent.OffsetX + LeftMargin + LeftBorder + LeftPadding;
			OffsetY = parent.OffsetY + TopMargin + TopBorder + TopPadding;
			int w = - 1;
			// The width attribute is not applied to table cells here.
			if (!(this is TableCellElement))
			{
				w = getScaledAttributeValue(HtmlAttribute.WIDTH, pw, - 1);
			}
			if (w >= 0)
			{
				Width = w;
				// auto left/right margins of a block with a width: centered, or pushed right (not floats)
				int rest = pw - w - HorizontalInsets;
				// Auto margins apply only with spare room and a known width, never to floats. With
				// pw 600, w 400 and no insets, 200 is left: the block shifts 100 if margin-right
				// is also auto, else the whole 200.
				if (rest > 0 && mode != LAYOUT_PARENT_WIDTH_UNKNOWN && !shrinkToFit(mode) && HtmlValues.ATT_MODE_AUTO.Equals(getAttributeValue(HtmlAttribute.MARGIN_LEFT, null, false)))
				{
					OffsetX += HtmlValues.ATT_MODE_AUTO.Equals(getAttributeValue(HtmlAttribute.MARGIN_RIGHT, null, false))?rest / 2:rest;
				}
			}
			else
			{
				// With no width, the block takes the parent's width less its own insets, never
				// negative.
				Width = Math.Max(0, pw - HorizontalInsets);
			}
			
			// When true, the parent's floats no longer narrow this element's lines.
			explicitAreaWidth = w >= 0 || shrinkToFit(mode);
			int h = layoutRows(mode);
			
			if (shrinkToFit(mode))
			{
				// A shrink-to-fit block takes the width of its widest row, but never more than the
				// width it was given.
				Width = Math.Min(Width, peakWidth);
			}
			contentHeight = h;
			// contentHeight keeps the laid-out height. Height grows to PredefinedHeight but never
			// below the content.
			Height = Math.Max(h, PredefinedHeight);
			
			// Probe layouts with an unknown parent width record no page breaks.
			if (Document.PdfGeneration && mode != LAYOUT_PARENT_WIDTH_UNKNOWN)
			{
				// the page breaks processPageBreaks() will make before/after this block
				int pagebreakPos = - 1;
				// A break before sits at the top of the border box, a break after one pixel below
				// the bottom border. Both are then converted to document y.
				if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_BEFORE, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{
					pagebreakPos = OffsetY - TopBorder;
				}
				else if (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(getAttributeValue(HtmlAttribute.__PAGE_BREAK_AFTER, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))
				{
					pagebreakPos = OffsetY + Height + BottomBorder + 1;
				}
				if (pagebreakPos >= 0)
				{
					Document.pageBreaks.Add(pagebreakPos + absoluteOffsetY(Parent) + 1);
				}
			}
		}
		
		/// <summary>y of the content origin of the element in document coordinates</summary>
		private static int absoluteOffsetY(Element e)
		{
			int y = 0;
			// Adds up the OffsetY of e and of each AbstractElement ancestor, until the chain
			// leaves them.
			while (e is AbstractElement)
			{
				y += ((AbstractElement) e).OffsetY;
				e = e.Parent;
			}
			return y;
		}
		
		/// <summary>Lays out the children in rows; returns the content height.</summary>
		private int layoutRows(int mode)
		{
			System.String s1 = whiteSpace();
			// Whitespace is kept for pre and pre-wrap, matched in any case.
			bool preformat = HtmlValues.CSS_PRE.ToUpper().Equals(s1.ToUpper()) || "pre-wrap".Equals(s1.ToLower());
			
			Area area = new Area(0, 0, 0, 0);
			int y = 0;
			floats = new Floats(this, Width);
			ContentRow crow = createNewContentRow(y, null);
			crow.FirstRow = true;
			
			for (int child = 0; child < ChildCount; child++)
			{
				Element e = getChildAt(child);
				// Invisible children take no room.
				if (((AbstractElement) e).Invisible)
				{
					continue;
				}
				
				if (e is ContentElement)
				{
					// Floats met before any text are arranged first, so the row gets the width
					// beside them. FirstRow carries over to the replacement row.
					if (crow.Empty && floats.hasFloats(crow))
					{
						bool fr = crow.FirstRow;
						floats.arrangeFloats(crow);
						crow = createNewContentRow(y, crow);
						crow.FirstRow = fr;
					}
					// The loop stops when Floats reports no further edge, or one not below y, so
					// it cannot spin. A zero Width skips it, since such a row never has room.
					while (crow.Empty && crow.RemainingSpace == 0 && Width > 0)
					{
						// floats take the whole width: go down to the next float edge
						int next = floats.getBottomEdgeBetween(y, Int32.MaxValue);
						if (next == Int32.MaxValue || next <= y)
						{
							break;
						}
						y = next;
						bool fr = crow.FirstRow;
						crow = createNewContentRow(y, crow);
						crow.FirstRow = fr;
					}
					int h = 0;
					// A non-negative result means the text did not all fit. The row is closed, and
					// adding goes on in a new row from the returned value.
					while ((h = crow.add(h, (ContentElement) e, preformat)) >= 0)
					{
						y = finalizeCurrentRow(y, crow);
						crow = createNewContentRow(y, crow);
					}
				}
				else if (e is ImageElement)
				{
					System.String align = e.getAttributeValue(HtmlAttribute.__IMG_ALIGN, AbstractElement.DEFAULT_IMG_ALIGN, false);
					System.String floatAttr = e.getAttributeValue(FLOAT, null, false);
					if (LEFT.ToUpper().Equals(align.ToUpper()) || (floatAttr != null && LEFT.ToUpper().Equals(floatAttr.ToUpper())))
					{
						SideBox sb = new SideBox(crow, true);
						sb.add((ImageElement) e);
						floats.add(sb);
					}
					else if (RIGHT.ToUpper().Equals(align.ToUpper()) || (floatAttr != null && RIGHT.ToUpper().Equals(floatAttr.ToUpper())))
					{
						SideBox sb = new SideBox(crow, false);
						sb.add((ImageElement) e);
						floats.add(sb);
					}
					else
					{
						// The second add is unchecked, so an image wider than any free line is
						// still placed in the new row.
						if (!crow.add((ImageElement) e, preformat, 0))
						{
							y = belowFloatsFor(finalizeCurrentRow(y, crow), e.getOuterWidth());
							crow = createNewContentRow(y, crow);
							crow.add((ImageElement) e, preformat, 0);
						}
					}
				}
				else if (e is PageBreakElement || (e is LineBreakElement && (HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(e.getAttributeValue(HtmlAttribute.__PAGE_BREAK_BEFORE, HtmlValues.ATT_MODE_AUTO, false).ToUpper()) || HtmlValues.ATT_PAGEBREAK_ALWAYS.ToUpper().Equals(e.getAttributeValue(HtmlAttribute.__PAGE_BREAK_AFTER, HtmlValues.ATT_MODE_AUTO, false).ToUpper()))))
				{
					// forced new page: the break takes a row of its own below the floats
					if (e is LineBreakElement)
					{
						// A BR carrying a page break becomes a page break element with the same
						// attributes and no parent.
						e = new PageBreakElement(null, e.Attributes, Document);
					}
					y = finalizeCurrentRow(y, crow);
					y = floats.getMaxHeight(y);
					crow = createNewContentRow(y, crow);
					crow.add(e, preformat);
					if (Document.PdfGeneration && mode != LAYOUT_PARENT_WIDTH_UNKNOWN)
					{
						Document.pageBreaks.Add(y + absoluteOffsetY(this) + 1);
					}
					y = finalizeCurrentRow(y, crow);
					crow = createNewContentRow(y, crow);
				}
				else if (e is LineBreakElement)
				{
					if (!crow.Empty)
					{
						crow.LastRow = true;
						y = finalizeCurrentRow(y, crow);
						crow = createNewContentRow(y, crow);
					}
					else
					{
						bool fr = crow.FirstRow;
						floats.arrangeFloats(crow);
						y = floats.getBottomEdgeBetween(y, y + e.LineHeight);
						crow = createNewContentRow(y, crow);
						crow.FirstRow = fr;
					}
				}
				else if (e is InputElement || e is TextAreaElement || e is Attachment || e is DotsElement)
				{
					if (!crow.add(e, preformat))
					{
						y = belowFloatsFor(finalizeCurrentRow(y, crow), e.getOuterWidth());
						crow = createNewContentRow(y, crow);
						crow.add(e, preformat);
					}
				}
				else if (e is BranchElement)
				{
					BranchElement be = (BranchElement) e;
					System.String floatAttr = e.getAttributeValue(FLOAT, null, false);
					bool isHr = e is HrElement;
					if (!isHr && floatAttr != null && (LEFT.ToUpper().Equals(floatAttr.ToUpper()) || RIGHT.ToUpper().Equals(floatAttr.ToUpper())))
					{
						bool left = LEFT.ToUpper().Equals(floatAttr.ToUpper());
						// A floating block that clears its own side starts below the floats of
						// that side.
						if (isClear(e, left))
						{
							y = finalizeCurrentRow(y, crow);
							y = left?floats.getMaxHeightLeft(y):floats.getMaxHeightRight(y);
							crow = createNewContentRow(y, crow);
						}
						// A height of Int32.MaxValue / 2 leaves the area unbounded, while y plus
						// that height cannot overflow.
						area.setArea(0, y, Width, Int32.MaxValue / 2);
						SideBox sbox = new SideBox(crow, left);
						sbox.add(be, area, mode);
						floats.add(sbox);
						// The float does not end the line; later inline content goes on in crow.
						continue;
					}
					
					// A block child ends the current line. An empty line still arranges its
					// pending floats.
					if (!crow.Empty)
					{
						y = finalizeCurrentRow(y, crow);
						rows.Add(crow);
					}
					else
					{
						floats.arrangeFloats(crow);
					}
					y = applyClearIfNeeded(y, e);
					
					int leftPad = getLeftPadding(y);
					int rightPad = getRightPadding(y);
					BlockRow rw = new BlockRow(this, crow);
					if (e.Tag == HtmlConstants.TABLE || isHr)
					{
						// tables and rules are put beside the floats
						area.setArea(leftPad, y, Math.Max(0, Width - leftPad - rightPad), Int32.MaxValue / 2);
						e.layout(area, mode);
						// A table or rule that does not fit beside the floats is laid out again
						// below them, at full width and with no side padding.
						if (leftPad + rightPad > 0 && leftPad + rightPad + e.getOuterWidth() > Width)
						{
							// does not fit beside the floats: below them
							y = floats.getMaxHeight(y);
							leftPad = 0;
							rightPad = 0;
							area.setArea(0, y, Width, Int32.MaxValue / 2);
							rw.add(be, area, mode);
						}
						else
						{
							rw.add(be);
						}
					}
					else
					{
						area.setArea(0, y, Width, Int32.MaxValue / 2);
						rw.add(be, area, mode);
					}
					rows.Add(rw);
					
					// horizontal alignment of tables and rules
					int rest = Width - leftPad - rightPad - rw.Width;
					if (rest > 0 && (e.Tag == HtmlConstants.TABLE || isHr) && mode != LAYOUT_PARENT_WIDTH_UNKNOWN)
					{
						// (CssUtil keeps the align attribute of HR as its text-align)
						System.String align = e.getAttributeValue(ALIGN, isHr?e.getAttributeValue(TEXT_ALIGN, org.dorterex.html.doc.css.CssConstants.CENTER, false):AbstractElement.DEFAULT_ALIGN, false);
						if (!isHr && AbstractElement.DEFAULT_ALIGN.Equals(align))
						{
							align = TextAlign;
						}
						if (RIGHT.ToUpper().Equals(align.ToUpper()))
						{
							rw.shiftX(rest);
						}
						else if (org.dorterex.html.doc.css.CssConstants.CENTER.ToUpper().Equals(align.ToUpper()))
						{
							rw.shiftX(rest / 2);
						}
					}
					
					y += rw.Height;
					// The line after a block counts as a first row again.
					crow = createNewContentRow(y, rw);
					crow.FirstRow = true;
				}
			}
			if (!crow.Empty)
			{
				crow.LastRow = true;
				y = finalizeCurrentRow(y, crow);
				rows.Add(crow);
			}
			else
			{
				floats.arrangeFloats(crow);
			}
			
			// no trailing spaces at the end of the last line
			if (rows.Count > 0 && rows[rows.Count - 1] is ContentRow)
			{
				((ContentRow) rows[rows.Count - 1]).trimWhitespaces();
			}
			
			int bottom = 0;
			ContentRow cur = null;
			for (int k = 0; k < rows.Count; k++)
			{
				View v = (View) rows[k];
				int width = v.Width;
				// Widths above UNKNOWN_WIDTH come from probes and count as 1. Math.Abs counts a
				// negative width by its size.
				if (width > UNKNOWN_WIDTH)
				{
					width = 1;
				}
				peakWidth = Math.Max(peakWidth, Math.Abs(width));
				bottom = Math.Max(bottom, v.getTopY(0) + v.Height);
				if (v is ContentRow)
				{
					cur = (ContentRow) v;
				}
				else if (cur != null)
				{
					cur.LastRow = true;
					cur = null;
				}
			}
			if (cur != null)
			{
				cur.LastRow = true;
			}
			bottom = Math.Max(bottom, y);
			bottom = floats.getMaxHeight(bottom);
			int fpw = floats.PeakWidth;
			if (fpw <= UNKNOWN_WIDTH)
			{
				peakWidth = Math.Max(peakWidth, fpw);
			}
			// A non-empty block with rows is at least 1 pixel high.
			if (bottom < 1 && !Empty && rows.Count > 0)
			{
				bottom = 1;
			}
			// With no floats the field is null, so padding lookups return 0 and paint skips them.
			if (floats.Empty)
			{
				floats = null;
			}
			return bottom;
		}
		
		/// <summary>y itself if a line at y has room for width, else the next float edge where it has.</summary>
		private int belowFloatsFor(int y, int width)
		{
			if (Width - getLeftPadding(y) - getRightPadding(y) >= width)
			{
				return y;
			}
			// Math.Max keeps y from moving up.
			return Math.Max(y, floats.getSuitableYPosition(y, y, width));
		}
		
		private static bool isClear(Element e, bool left)
		{
			System.String clear = e.getAttributeValue(CLEAR, null, false);
			if (clear == null)
			{
				return false;
			}
			return "both".ToUpper().Equals(clear.ToUpper()) || (left?LEFT:RIGHT).ToUpper().Equals(clear.ToUpper());
		}
		
		/// <summary>Moves y below the floats the element clears (CSS clear).</summary>
		protected internal virtual int applyClearIfNeeded(int y, Element e)
		{
			System.String clear = e.getAttributeValue(CLEAR, null, false);
			if (clear == null || floats == null)
			{
				return y;
			}
			if ("both".ToUpper().Equals(clear.ToUpper()))
			{
				return floats.getMaxHeight(y);
			}
			if (LEFT.ToUpper().Equals(clear.ToUpper()))
			{
				return floats.getMaxHeightLeft(y);
			}
			if (RIGHT.ToUpper().Equals(clear.ToUpper()))
			{
				return floats.getMaxHeightRight(y);
			}
			return y;
		}
		
		/// <summary>Closes the row: its inline elements are placed, the floats met in it are arranged below it.</summary>
		/// <returns>y of the next row</returns>
		protected internal virtual int finalizeCurrentRow(int y, ContentRow crow)
		{
			crow.close();
			floats.arrangeFloats(crow);
			// An empty row does not move y.
			int ny = crow.Empty?y:Math.Max(y, crow.BoxY + crow.Height);
			return ny;
		}
		
		/// <summary>Starts a new line box at y, keeping the previous one if it holds something.</summary>
		protected internal virtual ContentRow createNewContentRow(int y, View prev)
		{
			if (prev is ContentRow)
			{
				ContentRow p = (ContentRow) prev;
				p.close();
				// The Contains check keeps a row that was already added, before a block child or
				// at the end, from being listed twice.
				if (!p.Empty && !rows.Contains(p))
				{
					rows.Add(p);
				}
			}
			int leftPad = getLeftPadding(y);
			int rightPad = getRightPadding(y);
			// calc is true only when the float space at either side is more than 3 pixels.
			bool calc = leftPad > 3 || rightPad > 3;
			return new ContentRow(this, prev, leftPad, y, Math.Max(0, Width - rightPad - leftPad), calc);
		}
		
		/// <summary>Space taken at y by the left floats of this element, with a 3 pixel gap, or by the parent's floats.</summary>
		public virtual int getLeftPadding(int y)
		{
			int p = getLeftPaddingZ(y);
			if (p > 0)
			{
				// The 3 pixel gap is added only to this element's own floats; the parent's value
				// is used as it is.
				p += 3;
			}
			return Math.Max(p, getParentLeftPadding(y));
		}
		
		/// <summary>Space taken at y by the right floats of this element, with a 3 pixel gap, or by the parent's floats.</summary>
		public virtual int getRightPadding(int y)
		{
			int p = getRightPaddingZ(y);
			if (p > 0)
			{
				p += 3;
			}
			return Math.Max(p, getParentRightPadding(y));
		}
		
		/// <summary>Space taken at y by the left floats of this element.</summary>
		public virtual int getLeftPaddingZ(int y)
		{
			return floats == null?0:floats.getLeftPadding(y);
		}
		
		/// <summary>Space taken at y by the right floats of this element.</summary>
		public virtual int getRightPaddingZ(int y)
		{
			return floats == null?0:floats.getRightPadding(y);
		}
		
		/// <summary>How far the floats of the parent block reach into this element's content at y (own coordinates).</summary>
		public virtual int getParentLeftPadding(int y)
		{
			// A block with a given or shrunk width ignores the parent's floats.
			if (!(Parent is BlockElement) || explicitAreaWidth)
			{
				return 0;
			}
			BlockElement p = (BlockElement) Parent;
			// The parent's left float space is counted from its content origin, so OffsetX is
			// taken off. Floats reaching 120 into a parent, with this content at OffsetX 20, leave
			// 100.
			return Math.Max(0, p.getLeftPadding(OffsetY + y) - OffsetX);
		}
		
		/// <summary>How far the floats of the parent block reach into this element's content at y (own coordinates).</summary>
		public virtual int getParentRightPadding(int y)
		{
			if (!(Parent is BlockElement) || explicitAreaWidth)
			{
				return 0;
			}
			BlockElement p = (BlockElement) Parent;
			// The room right of this content box in the parent is p.Width - OffsetX - Width. With
			// a parent 600 wide, OffsetX 20 and Width 500 that leaves 80, so a right float space
			// of 150 reaches 70 into this element.
			return Math.Max(0, p.getRightPadding(OffsetY + y) - (p.Width - OffsetX - Width));
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}
			processPageBreaks(y, clip, g, 0);
			
			x += OffsetX + RelativeLeftOffset;
			y += OffsetY + RelativeTopOffset;
			
			// A null result sets backgroundImageNotFound, which goes into the next call.
			backgroundImage = fillBackground(x, y, g, peakWidth, backgroundImage, backgroundImageNotFound);
			if (backgroundImage == null)
			{
				backgroundImageNotFound = true;
			}
			
			System.String anchor = getAttributeValue("pd4AssignedAnchorName", null, false);
			if (anchor != null)
			{
				// the target of the links of the table of contents, and its page number there
				if (Document.PdfGeneration)
				{
					g.addDestination(y, anchor);
				}
				if (Document.TocDefined)
				{
					ContentElement entry = Document.getTocPageEntry(anchor);
					if (entry != null)
					{
						// The entry shows the device's CurrentPageNumber plus 1 plus
						// TocPageNumberCorrection.
						entry.replaceContent("" + (g.CurrentPageNumber + 1 + Document.TocPageNumberCorrection));
					}
				}
			}
			if (Document.PdfGeneration && Document.GenerateBookmarksFromHeadings)
			{
				int level = headingLevel();
				if (level > 0)
				{
					System.String title = NestedContent;
					if (title.Length > 0)
					{
						g.addBookmark(y, level, title, GetHashCode());
					}
				}
			}
			
			// valign shifts only the rows and floats; the marker and borders use y - valign.
			y += valign;
			if (rows != null)
			{
				for (int i = 0; i < rows.Count; i++)
				{
					View v = (View) rows[i];
					// Rows come in increasing y, so the first row below the clip ends the loop.
					// The 2 pixels of slack keep rows that touch the clip edge.
					if (v.getBottomY(y) + 2 < clip.Y)
					{
						continue;
					}
					if (v.getTopY(y) - 2 > clip.Y + clip.Height)
					{
						break;
					}
					v.paint(x, y, clip, g);
				}
			}
			if (floats != null)
			{
				floats.paint(x, y, clip, g);
			}
			if (Tag == HtmlConstants.LI)
			{
				paintListMarker(x, y - valign, g);
			}
			drawBorders(x, y - valign, g, Width);
		}
		
		/// <summary>The marker of a list item, left of its first line (list-style-position outside): a disc, circle
		/// or square, or the number of the item (the list's start, an item's value, the type attribute as
		/// list-style-type).</summary>
		private void  paintListMarker(int x, int y, PD4Device g)
		{
			int origin = Origin;
			ContentElement ce = firstContent(this);
			if (origin < 0 || ce == null)
			{
				return ;
			}
			// Origin is measured from the top of the margin box, while y is the content origin, so
			// the top insets are taken off.
			int baseline = y - TopMargin - TopBorder - TopPadding + origin;
			System.String type = getAttributeValue(org.dorterex.html.doc.css.CssConstants.LIST_STYLE_TYPE, null, false);
			if (type == null && Parent != null)
			{
				type = Parent.getAttributeValue(org.dorterex.html.doc.css.CssConstants.LIST_STYLE_TYPE, null, false);
			}
			if (type == null)
			{
				// The default is decimal inside OL. Otherwise it is disc, circle at the second
				// list level, and square deeper down.
				type = Parent != null && Parent.Tag == HtmlConstants.OL?"decimal":listNesting() > 1?(listNesting() > 2?"square":"circle"):"disc";
			}
			if ("none".Equals(type.ToLower()))
			{
				return ;
			}
			System.Drawing.Color saved = SupportClass.GraphicsManager.manager.GetColor(g);
			SupportClass.GraphicsManager.manager.SetColor(g, ce.Color);
			int fs = ce.FontSize;
			if ("disc".Equals(type.ToLower()) || "circle".Equals(type.ToLower()) || "square".Equals(type.ToLower()))
			{
				// The marker is a third of the font size, at least 3. With fs 12, d is 4, the box
				// starts 10 pixels left of x and its top is 6 above the baseline.
				int d = Math.Max(3, fs / 3);
				int bx = x - fs / 2 - d;
				int by = baseline - fs / 3 - d / 2;
				if ("circle".Equals(type.ToLower()))
				{
					g.DrawEllipse(SupportClass.GraphicsManager.manager.GetPen(g), bx, by, d, d);
				}
				else if ("square".Equals(type.ToLower()))
				{
					g.FillRectangle(SupportClass.GraphicsManager.manager.GetBrush(g), bx, by, d, d);
				}
				else
				{
					g.FillEllipse(SupportClass.GraphicsManager.manager.GetBrush(g), bx, by, d, d);
				}
			}
			else
			{
				System.String text = listNumber(type, listItemNumber()) + ".";
				if (Document.PdfGeneration)
				{
					g.setFont(ce.FontMetrics);
				}
				else
				{
					SupportClass.GraphicsManager.manager.SetFont(g, ce.Font);
				}
				// The number ends one space width left of the content.
				int tx = x - ce.getStringWidth(text) - ce.SpaceWidth;
				g.DrawString(text, SupportClass.GraphicsManager.manager.GetFont(g), SupportClass.GraphicsManager.manager.GetBrush(g), tx, baseline);
			}
			SupportClass.GraphicsManager.manager.SetColor(g, saved);
		}
		
		/// <summary>The first text of the element (the marker takes its font and colour).</summary>
		private static ContentElement firstContent(BranchElement b)
		{
			for (int i = 0; i < b.ChildCount; i++)
			{
				Element e = b.getChildAt(i);
				if (e is ContentElement && ((ContentElement) e).hasVisibleContent())
				{
					return (ContentElement) e;
				}
				if (e is BlockElement)
				{
					ContentElement c = firstContent((BranchElement) e);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}
		
		/// <summary>How many lists (UL, OL) hold this item.</summary>
		private int listNesting()
		{
			int n = 0;
			// Every UL or OL ancestor counts.
			for (Element e = Parent; e != null; e = e.Parent)
			{
				if (e.Tag == HtmlConstants.UL || e.Tag == HtmlConstants.OL)
				{
					n++;
				}
			}
			return n;
		}
		
		/// <summary>The number of the item: its value attribute, else the one after the item before it, else the list's start.</summary>
		private int listItemNumber()
		{
			int n = 0;
			if (Parent is AbstractElement)
			{
				// start defaults to 1, and n holds the number before the first item. A value
				// attribute sets an item's number and later items count on from it: start 5 with
				// value 10 on the second item gives 5, 10, 11.
				n = intValue(((AbstractElement) Parent).getAttributeValue("start", null, false), 1) - 1;
			}
			BranchElement list = Parent as BranchElement;
			for (int i = 0; list != null && i < list.ChildCount; i++)
			{
				Element e = list.getChildAt(i);
				// Children other than LI take no number.
				if (e.Tag != HtmlConstants.LI)
				{
					continue;
				}
				n = intValue(e.getAttributeValue("value", null, false), n + 1);
				if (e == this)
				{
					break;
				}
			}
			return n;
		}
		
		private static int intValue(System.String s, int dflt)
		{
			int v;
			// Missing or unparsable text gives dflt.
			return s != null && System.Int32.TryParse(s.Trim(), out v)?v:dflt;
		}
		
		/// <summary>n as the list-style-type (or HTML type attribute) writes it.</summary>
		private static System.String listNumber(System.String type, int n)
		{
			if ("a".Equals(type) || "lower-alpha".Equals(type.ToLower()) || "lower-latin".Equals(type.ToLower()))
			{
				return alpha(n).ToLower();
			}
			if ("A".Equals(type) || "upper-alpha".Equals(type.ToLower()) || "upper-latin".Equals(type.ToLower()))
			{
				return alpha(n);
			}
			if ("i".Equals(type) || "lower-roman".Equals(type.ToLower()))
			{
				return roman(n).ToLower();
			}
			if ("I".Equals(type) || "upper-roman".Equals(type.ToLower()))
			{
				return roman(n);
			}
			return "" + n;
		}
		
		private static System.String alpha(int n)
		{
			// Letters count from A = 1 with no zero, so 26 is Z, 27 is AA and 28 is AB. An n below
			// 1 stays decimal.
			if (n < 1)
			{
				return "" + n;
			}
			System.String s = "";
			for (; n > 0; n = (n - 1) / 26)
			{
				s = (char) ('A' + (n - 1) % 26) + s;
			}
			return s;
		}
		
		private static System.String roman(int n)
		{
			// Roman numerals cover 1 to 3999, e.g. 1994 is MCMXCIV. Other numbers stay decimal.
			if (n < 1 || n > 3999)
			{
				return "" + n;
			}
			int[] v = new int[]{1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1};
			System.String[] r = new System.String[]{"M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I"};
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < v.Length; i++)
			{
				for (; n >= v[i]; n -= v[i])
				{
					sb.Append(r[i]);
				}
			}
			return sb.ToString();
		}
		
		/// <summary>1..6 for H1..H6, 0 otherwise</summary>
		private int headingLevel()
		{
			HtmlTag t = Tag;
			if (t == HtmlConstants.H1)
				return 1;
			if (t == HtmlConstants.H2)
				return 2;
			if (t == HtmlConstants.H3)
				return 3;
			if (t == HtmlConstants.H4)
				return 4;
			if (t == HtmlConstants.H5)
				return 5;
			if (t == HtmlConstants.H6)
				return 6;
			return 0;
		}
	}
}
