/*
 * A horizontal rule laid out from its WIDTH, NOSHADE, SIZE and HEIGHT attributes, built with the
 * SPACER tag. It is painted either as a two-tone outline or as a filled rectangle. layout must run
 * before paint, because it sets Width, Height and the shading mode. paint first runs border setup
 * once, handles page breaks, draws the rule in opaque fixed colors and restores the device color.
 * It then fills the background and draws borders. getOuterHeight and getOuterWidth also trigger
 * the one-time border setup.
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
	/// A configurable horizontal rule
	/// </summary>
	public class HrElement:BranchElement
	{
		
		private bool initialized;
		/// <summary>
		/// True draws the outlined rule; layout sets it false when NOSHADE is present, and nothing
		/// here sets it back to true.
		/// </summary>
		private bool solidlines = true;
		
		public HrElement(Element parent, System.Collections.Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.SPACER, document, span)
		{
		}
		public virtual int Y
		{
			get
			{
				return OffsetY;
			}
			
		}
		public override System.String ToString()
		{
			return "HrElement --> tag: " + Tag + ", attr: " + SupportClass.ToString(attributes);
		}
		
		public override int getOuterHeight()
		{
			// initComponent sets initialized, so border setup runs at most once across
			// getOuterHeight, getOuterWidth and paint.
			if (!initialized)
				initComponent();
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
		}
		public override int getOuterWidth()
		{
			if (!initialized)
				initComponent();
			return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
		}
		
		private void  initComponent()
		{
			initBorders(this, true);
			initialized = true;
		}
		
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;
			if (!initialized)
			{
				initComponent();
			}
			// Page breaks are processed with the y passed in, before the element's offsets are
			// added.
			processPageBreaks(y, clip, g, 0);
			x += OffsetX;
			y += OffsetY;
			
			// Alpha is forced to 255 so the packed RGB integers give opaque colors.
			Color shade = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(15526360));
			Color highlight = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(11315353));
			
			if (solidlines)
			{
				Color save = SupportClass.GraphicsManager.manager.GetColor(g);
				int hh = Height;
				// A one-pixel rule is a single highlight line; taller rules get highlight on the
				// top and left edges and shade on the bottom and right. For example, Width 100 and
				// Height 2 draws the top line from x to x+99 at y and the bottom line at y+1.
				if (hh == 1)
				{
					SupportClass.GraphicsManager.manager.SetColor(g, highlight);
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x, y, x + Width, y);
				}
				else
				{
					SupportClass.GraphicsManager.manager.SetColor(g, highlight);
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x, y, x + Width - 1, y);
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x, y, x, y + hh - 1);
					SupportClass.GraphicsManager.manager.SetColor(g, shade);
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x, y + hh - 1, x + Width - 1, y + hh - 1);
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x + Width - 1, y, x + Width - 1, y + hh - 1);
				}
				// Restores the device's previous color so later painting is not drawn in the
				// rule's colors.
				SupportClass.GraphicsManager.manager.SetColor(g, save);
			}
			else
			{
				Color save = SupportClass.GraphicsManager.manager.GetColor(g);
				SupportClass.GraphicsManager.manager.SetColor(g, highlight);
				// Under NOSHADE the whole Width by Height rectangle is filled with the highlight
				// color.
				g.FillRectangle(SupportClass.GraphicsManager.manager.GetBrush(g), x, y, Width, Height);
				SupportClass.GraphicsManager.manager.SetColor(g, save);
			}
			
			// The background and borders are painted after the rule, so they are drawn over it.
			fillBackground(x, y, g, Width, null, true);
			drawBorders(x, y, g, Width);
		}

		public override void  layout(org.dorterex.html.util.Area parentArea, int mode)
		{
			// Offset and width are reset to -1 so values from an earlier layout do not carry over.
			OffsetX = - 1;
			Width = - 1;
			int pw = parentArea.Width;
			// WIDTH is scaled against the parent width pw, with a default of -1. A negative
			// result, or pw above 31767, falls back to pw, and the result is then raised to at
			// least 1. For example, pw 600 with no WIDTH gives 600.
			int w = getScaledAttributeValue(HtmlConstants.WIDTH, pw, - 1);
			if (w < 0 || pw > 31767)
				w = pw;
			w = System.Math.Max(1, w);
			// The chosen width is written back into parentArea before initArea, so the area is
			// built from it.
			parentArea.Width = w;
			
			System.String tmp = getAttributeValue(HtmlConstants.NOSHADE, null, false);
            if (tmp != null)
            {
                solidlines = false;
            }
			
			initArea(parentArea);
			
			// HEIGHT overrides SIZE, which overrides the default of 2; for example, SIZE 5 with no
			// HEIGHT gives a Height of 5.
			int defaultHh = 2;
			defaultHh = getIntAttributeValue(HtmlConstants.SIZE, defaultHh, false);
			int hh = getIntAttributeValue(HtmlConstants.HEIGHT, defaultHh, false);
			Height = hh;
		}

		public override void 
		substitutePlaceholders(System.Collections.IDictionary	data, int generation)
		{
			// does nothing
		}
	}
}
