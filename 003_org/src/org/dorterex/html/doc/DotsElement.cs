/*
 * A leaf block element whose size comes from its WIDTH and HEIGHT attributes. The default width is
 * the measured pixel width of PATTERN and the default height is 4. The constructor measures the
 * pattern with the element's font metrics. getOuterHeight and getOuterWidth read the attribute
 * sizes and borders on demand, then add margins and borders. paint only positions the element and
 * draws its borders, while Color and BackgroundColor resolve color attributes, with text color
 * defaulting to black.
 */
using System;
using System.Collections;
using System.Drawing;
using org.dorterex.font;
using org.dorterex.html;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// An element rendering a dot pattern. The width, height and color
	/// are to be set as element attributes.
	/// </summary>
	public class DotsElement:EmptyBlockElement
	{
		
		/// <summary>
		/// The string whose measured width becomes the default pattern width.
		/// </summary>
		public const System.String PATTERN = " .";
		
		private bool initialized;
		/// <summary>
		/// The initial 4 is replaced in the constructor by the measured width of PATTERN.
		/// </summary>
		private int patternWidth = 4;
		
		public DotsElement(Element parent, System.Collections.Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.DOTS, document, span)
		{
			// Under a BODY parent the table is cloned before BGCOLOR is removed, so the caller's
			// table a keeps its entry while BackgroundColor here resolves with no BGCOLOR
			// attribute.
			if (parent != null && parent.Tag == HtmlConstants.BODY)
			{
				attributes = (System.Collections.Hashtable) a.Clone();
				attributes.Remove(HtmlConstants.BGCOLOR);
			}
			
			// Font metrics must exist before stringWidth is called on the next line.
			initFontMetrics(PATTERN);
			patternWidth = fontMetrics.stringWidth(PATTERN);
		}
		
		public virtual int PatternWidth
		{
			get
			{
				return patternWidth;
			}
			
		}
		public virtual System.Drawing.Font Font
		{
			get
			{
				return fontMetrics.Font;
			}
			
		}
		public virtual System.Object Color
		{
			get
			{
				return getColorAttributeValue(HtmlConstants.COLOR, System.Drawing.Color.Black, true);
			}
			
		}
		public virtual System.Object BackgroundColor
		{
			get
			{
				return getColorAttributeValue(HtmlConstants.BGCOLOR, null, false);
			}
			
		}
		public virtual org.dorterex.font.PD4FontMetrics FontMetrics
		{
			get
			{
				return fontMetrics;
			}
			
		}
		public virtual int Y
		{
			get
			{
				return OffsetY;
			}
			
		}
		public virtual int Origin
		{
			get
			{
				int fsize = FontSize;
				int lsize = LineHeight;
				// The baseline origin is derived from the current font metrics, font size and line
				// height.
				return ContentElement.calculateOrigin(FontMetrics, fsize, lsize);
			}
			
		}
		public override System.String ToString()
		{
			return "Block Element --> tag: " + Tag + ", attr: " + SupportClass.ToString(attributes);
		}
		public override int getOuterHeight()
		{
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
			// A negative result leaves the current Width unchanged; with no WIDTH attribute the
			// measured patternWidth is used.
			int w = getIntAttributeValue(HtmlConstants.WIDTH, patternWidth);
			if (w >= 0)
				Width = w;
			int h = getIntAttributeValue(HtmlConstants.HEIGHT, 4);
			if (h >= 0)
				Height = h;
			
			initBorders(this, true);
		}
		
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;
			
			// An offset of zero or below counts as unset and becomes the left margin plus the left
			// border, so the borders start inside the margin.
			if (OffsetX <= 0) OffsetX = LeftMargin + LeftBorder;
			if (OffsetY <= 0) OffsetY = TopMargin + TopBorder;
			x += OffsetX; y += OffsetY;
			// Only the borders are drawn here, across the element's Width.
			drawBorders(x, y, g, Width);
		}
		public override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			// does nothing
		}
	}
}
