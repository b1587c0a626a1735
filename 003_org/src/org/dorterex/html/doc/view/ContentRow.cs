using System;
using System.Collections;
using System.Drawing;
using org.dorterex.html.doc;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc.view
{
	/// <summary>
	/// A line box of a block: portions of text (<see cref="ContentElement.ContentPortion"/>) and inline elements
	/// (images, form controls, attachments, dot leaders, page breaks) set on a common baseline.
	/// Positions are relative to the content origin of the owner block.
	/// </summary>
	public class ContentRow : View
	{
		private BlockElement owner;
		private int x;
		private int y;
		private int width;
		private ArrayList items = new ArrayList();
		private int used;
		private int baseline;
		private int height;
		private int shift;
		private bool hasContent;
		private bool closed;
		private bool firstRow;
		private bool lastRow;
		
		private class Item
		{
			internal ContentElement.ContentPortion portion;
			internal AbstractElement element;
			internal int x;
			internal int width;
			internal int height;
			internal int origin;
			internal bool alignTop;
			internal bool start;
		}
		
		/// <param name="owner">the block the row belongs to</param>
		/// <param name="prev">the view before this one</param>
		/// <param name="x">left edge (after the left floats)</param>
		/// <param name="y">top of the row</param>
		/// <param name="width">width available between the floats</param>
		/// <param name="calc">true if floats narrow the row</param>
		public ContentRow(BlockElement owner, View prev, int x, int y, int width, bool calc)
		{
			this.owner = owner;
			this.prev = prev;
			this.x = x;
			this.y = y;
			this.width = width;
		}
		
		public override int BoxX
		{
			get
			{
				return x;
			}
			
		}
		public override int BoxY
		{
			get
			{
				return y;
			}
			
		}
		public override int Height
		{
			get
			{
				return height;
			}
			
		}
		/// <summary>Right edge of the content of the row (what the row needs, not what it was given).</summary>
		public override int Width
		{
			get
			{
				return x + used;
			}
			
		}
		/// <summary>Baseline, from the top of the row.</summary>
		public override int Origin
		{
			get
			{
				return baseline;
			}
			
		}
		public virtual int RemainingSpace
		{
			get
			{
				return Math.Max(0, width - used);
			}
			
		}
		/// <summary>True if the row holds nothing visible (spaces only).</summary>
		public virtual bool Empty
		{
			get
			{
				return !hasContent;
			}
			
		}
		public virtual bool FirstRow
		{
			get
			{
				return firstRow;
			}
			
			set
			{
				firstRow = value;
			}
			
		}
		/// <summary>The last row of a paragraph (not justified).</summary>
		public virtual bool LastRow
		{
			set
			{
				lastRow = value;
			}
			
		}
		
		public override int getBottomY(int y0)
		{
			return y0 + y + height;
		}
		
		public override int getTopY(int y0)
		{
			return y0 + y;
		}
		
		/// <summary>Sets as much of the text from index on as fits into the row.</summary>
		/// <returns>the index the next row goes on with, -1 if the element is done</returns>
		public virtual int add(int index, ContentElement e, bool preformat)
		{
			if (e.Pre)
			{
				return addPreformatted(index, e);
			}
			bool first = !hasContent;
			ContentElement.ContentPortion p = e.getContentPortion(index, RemainingSpace, first, !first, preformat);
			if (p.Dummy)
			{
				// nothing fits: next row
				return p.rest();
			}
			if (!p.Empty)
			{
				if (p.Whitespace)
				{
					if (hasContent)
					{
						addItem(p, null, p.Width, p.Height, p.Origin, index == 0);
					}
				}
				else
				{
					if (!hasContent)
					{
						// a line does not start with spaces
						items.Clear();
						used = 0;
					}
					addItem(p, null, p.Width, p.Height, p.Origin, index == 0);
					hasContent = true;
				}
			}
			int rest = p.rest();
			if (rest == index && first)
			{
				// no progress on an empty row: give up the rest rather than loop
				return - 1;
			}
			return rest;
		}
		
		/// <summary>PRE text: no wrapping, rows end at line feeds.</summary>
		private int addPreformatted(int index, ContentElement e)
		{
			System.String content = e.Content;
			if (index >= content.Length)
			{
				return - 1;
			}
			int nl = content.IndexOf('\n', index);
			int end = nl < 0?content.Length:nl;
			if (end > index && content[end - 1] == '\r')
			{
				end--;
			}
			int w = e.getStringWidth(content.Substring(index, end - index));
			int lh = e.LineHeight;
			int origin = ContentElement.calculateOrigin(e.FontMetrics, e.FontSize, lh);
			addItem(new ContentElement.ContentPortion(e, e, index, end, w, lh, origin, 0, - 1), null, w, lh, origin, index == 0);
			hasContent = true;
			return nl < 0?- 1:nl + 1;
		}
		
		/// <summary>Adds an image if it fits (or if the row is empty).</summary>
		public virtual bool add(ImageElement e, bool preformat, int reserve)
		{
			int w = e.getOuterWidth() + reserve;
			if (hasContent && !preformat && w > RemainingSpace)
			{
				return false;
			}
			int h = e.getOuterHeight();
			System.String align = e.getAttributeValue(HtmlAttribute.__IMG_ALIGN, AbstractElement.DEFAULT_IMG_ALIGN, false);
			Item it = addItem(null, e, w, h, h, true);
			if (HtmlConstants.TOP.ToUpper().Equals(align.ToUpper()))
			{
				it.alignTop = true;
			}
			else if (HtmlConstants.MIDDLE.ToUpper().Equals(align.ToUpper()))
			{
				it.origin = h / 2;
			}
			hasContent = true;
			return true;
		}
		
		/// <summary>Adds an inline element (form control, attachment, dot leader, page break) if it fits (or if the row is empty).</summary>
		public virtual bool add(Element e, bool preformat)
		{
			int w = e.getOuterWidth();
			if (hasContent && !preformat && w > RemainingSpace && !(e is PageBreakElement))
			{
				return false;
			}
			int h = e.getOuterHeight();
			int origin = h;
			if (e is InputElement)
			{
				origin = ((InputElement) e).Origin;
			}
			else if (e is TextAreaElement)
			{
				origin = ((TextAreaElement) e).Origin;
			}
			else if (e is DotsElement)
			{
				DotsElement d = (DotsElement) e;
				origin = d.TopMargin + d.TopBorder + d.Origin;
				h = Math.Max(h, origin);
			}
			addItem(null, (AbstractElement) e, w, h, origin, true);
			hasContent = true;
			return true;
		}
		
		private Item addItem(ContentElement.ContentPortion p, AbstractElement e, int w, int h, int origin, bool start)
		{
			Item it = new Item();
			it.portion = p;
			it.element = e;
			it.x = used;
			it.width = w;
			it.height = h;
			it.origin = origin;
			it.start = start;
			items.Add(it);
			used += w;
			closed = false;
			return it;
		}
		
		/// <summary>Drops the spaces at the end of the row.</summary>
		public virtual void  trimWhitespaces()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Item it = (Item) items[i];
				if (it.portion == null)
				{
					break;
				}
				if (it.portion.Whitespace)
				{
					used -= it.width;
					items.RemoveAt(i);
					continue;
				}
				int cut = it.portion.trimSpace();
				it.width -= cut;
				used -= cut;
				break;
			}
			closed = false;
			close();
		}
		
		/// <summary>Works out the baseline, the height and the horizontal alignment of the row, and places its inline elements.</summary>
		public virtual void  close()
		{
			if (closed)
			{
				return ;
			}
			closed = true;
			// a line does not end with spaces
			if (items.Count > 0)
			{
				Item last = (Item) items[items.Count - 1];
				if (last.portion != null && !last.portion.Whitespace && !last.portion.pre())
				{
					int cut = last.portion.trimSpace();
					last.width -= cut;
					used -= cut;
				}
			}
			baseline = 0;
			for (int i = 0; i < items.Count; i++)
			{
				Item it = (Item) items[i];
				if (!it.alignTop)
				{
					baseline = Math.Max(baseline, it.origin);
				}
			}
			height = 0;
			for (int i = 0; i < items.Count; i++)
			{
				Item it = (Item) items[i];
				height = Math.Max(height, it.alignTop?it.height:baseline - it.origin + it.height);
			}
			if (!hasContent)
			{
				height = 0;
			}
			
			shift = 0;
			int rest = width - used;
			if (rest > 0 && owner.Width <= BlockElement.UNKNOWN_WIDTH)
			{
				// a dot leader takes the rest of the row
				for (int i = 0; i < items.Count; i++)
				{
					Item it = (Item) items[i];
					if (it.element is DotsElement)
					{
						it.width += rest;
						it.element.Width = it.element.Width + rest;
						for (int k = i + 1; k < items.Count; k++)
						{
							((Item) items[k]).x += rest;
						}
						used += rest;
						rest = 0;
						break;
					}
				}
			}
			if (rest > 0 && owner.Width <= BlockElement.UNKNOWN_WIDTH)
			{
				System.String align = owner.TextAlign;
				if (HtmlConstants.RIGHT.ToUpper().Equals(align.ToUpper()))
				{
					shift = rest;
				}
				else if (org.dorterex.html.doc.css.CssConstants.CENTER.ToUpper().Equals(align.ToUpper()))
				{
					shift = rest / 2;
				}
			}
			placeElements(0);
		}
		
		/// <summary>extra pixels per space of a justified row</summary>
		private double justification()
		{
			if (lastRow || shift != 0)
			{
				return 0;
			}
			int rest = width - used;
			if (rest <= 0)
			{
				return 0;
			}
			System.String align = owner.TextAlign;
			if (!HtmlConstants.JUSTIFY.ToUpper().Equals(align.ToUpper()))
			{
				return 0;
			}
			int spaces = 0;
			for (int i = 0; i < items.Count; i++)
			{
				Item it = (Item) items[i];
				if (it.portion != null)
				{
					spaces += it.portion.SpaceNum;
				}
			}
			return spaces == 0?0:(double) rest / spaces;
		}
		
		private int spacesBefore(int index)
		{
			int n = 0;
			for (int i = 0; i < index; i++)
			{
				Item it = (Item) items[i];
				if (it.portion != null)
				{
					n += it.portion.SpaceNum;
				}
			}
			return n;
		}
		
		private void  placeElements(double extra)
		{
			for (int i = 0; i < items.Count; i++)
			{
				Item it = (Item) items[i];
				if (it.element != null && !(it.element is PageBreakElement))
				{
					int ix = x + shift + it.x + (int) (extra * spacesBefore(i));
					int iy = y + (it.alignTop?0:baseline - it.origin);
					it.element.move(ix, iy);
				}
			}
		}
		
		public override void  paint(int x0, int y0, Rectangle clip, PD4Device g)
		{
			close();
			Document doc = owner.Document;
			int top = y0 + y;
			if (doc.PdfGeneration && height > 0 && height < g.UserSpaceHeight && !g.fitsTheCurrentPage(top, height))
			{
				// a line is not cut by the page end: it goes to the next page
				g.pageBreak(top);
				return ;
			}
			double extra = justification();
			if (extra > 0)
			{
				placeElements(extra);
			}
			for (int i = 0; i < items.Count; i++)
			{
				Item it = (Item) items[i];
				int ix = x0 + x + shift + it.x + (int) (extra * spacesBefore(i));
				if (it.portion != null)
				{
					paintPortion(it, ix, top, extra, g);
				}
				else if (it.element is PageBreakElement)
				{
					it.element.paint(ix, top + baseline - it.origin, clip, g);
				}
				else
				{
					it.element.paint(x0, y0, clip, g);
					if (it.element is DotsElement)
					{
						paintDots((DotsElement) it.element, ix, top + baseline, it.width, g);
					}
				}
			}
		}
		
		private void  paintPortion(Item it, int ix, int top, double extra, PD4Device g)
		{
			ContentElement.ContentPortion p = it.portion;
			ContentElement ce = p.getContentElement();
			Document doc = ce.Document;
			System.String text = p.Text;
			int spaces = extra > 0?p.SpaceNum:0;
			int w = it.width + (int) (extra * spaces);
			int ptop = top + baseline - it.origin;
			int by = top + baseline + p.VerticalShift;
			
			Color saved = SupportClass.GraphicsManager.manager.GetColor(g);
			System.Object bg = p.BackgroundColor;
			if (bg != null)
			{
				SupportClass.GraphicsManager.manager.SetColor(g, bg);
				g.FillRectangle(SupportClass.GraphicsManager.manager.GetBrush(g), ix, ptop, w, it.height);
			}
			
			org.dorterex.font.PD4FontMetrics fm = p.FontMetrics;
			if (doc.PdfGeneration)
			{
				g.setFont(fm);
			}
			else
			{
				FontStyle style = fm.Font.Style; // the face's own style, plus what is emulated
				if (fm.EmulateBold)
				{
					style |= FontStyle.Bold;
				}
				if (fm.EmulateItalic)
				{
					style |= FontStyle.Italic;
				}
				SupportClass.GraphicsManager.manager.SetFont(g, SupportClass.deriveFont(fm.Font, style));
			}
			SupportClass.GraphicsManager.manager.SetColor(g, p.Color);
			if (spaces == 0)
			{
				g.DrawString(text, SupportClass.GraphicsManager.manager.GetFont(g), SupportClass.GraphicsManager.manager.GetBrush(g), ix, by);
			}
			else
			{
				// justified: word by word
				double wx = ix;
				System.String[] words = text.Split(' ');
				for (int i = 0; i < words.Length; i++)
				{
					if (words[i].Length > 0)
					{
						g.DrawString(words[i], SupportClass.GraphicsManager.manager.GetFont(g), SupportClass.GraphicsManager.manager.GetBrush(g), (int) wx, by);
					}
					wx += p.getStringWidth(words[i]) + p.SpaceWidth + extra;
				}
			}
			int decoration = p.Decoration;
			if (decoration == 2)
			{
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), ix, by + 1, ix + w, by + 1);
			}
			else if (decoration == 1)
			{
				int oy = by - SupportClass.GetAscent(fm.Font);
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), ix, oy, ix + w, oy);
			}
			SupportClass.GraphicsManager.manager.SetColor(g, saved);
			
			if (doc.PdfGeneration)
			{
				System.String href = ce.AnchorHref;
				if (href != null && !doc.DisableHyperlinks)
				{
					System.String title = ce.AnchorTitle;
					g.addHyperlink(new Rectangle(ix, ptop, w, it.height), href, doc.Base, title != null?title:href);
				}
				if (it.start)
				{
					System.String name = ce.getAttributeValue(org.dorterex.html.doc.css.CssConstants.ANCHOR_NAME, null, false);
					if (name != null)
					{
						g.addDestination(ptop, name);
						if (doc.GenerateBookmarksFromAnchors)
						{
							g.addBookmark(ptop, name, text);
						}
					}
				}
			}
		}
		
		/// <summary>Fills the width of a dot leader with its pattern.</summary>
		private void  paintDots(DotsElement d, int ix, int by, int w, PD4Device g)
		{
			int pw = d.PatternWidth;
			if (pw <= 0)
			{
				return ;
			}
			int n = w / pw;
			if (n <= 0)
			{
				return ;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < n; i++)
			{
				sb.Append(DotsElement.PATTERN);
			}
			Color saved = SupportClass.GraphicsManager.manager.GetColor(g);
			if (d.Document.PdfGeneration)
			{
				g.setFont(d.FontMetrics);
			}
			else
			{
				SupportClass.GraphicsManager.manager.SetFont(g, d.Font);
			}
			SupportClass.GraphicsManager.manager.SetColor(g, d.Color);
			g.DrawString(sb.ToString(), SupportClass.GraphicsManager.manager.GetFont(g), SupportClass.GraphicsManager.manager.GetBrush(g), ix + (w - n * pw), by);
			SupportClass.GraphicsManager.manager.SetColor(g, saved);
		}
	}
}
