/*
 * Lays out and paints an inline SVG block inside the HTML document tree. Sizing is lazy: the first
 * read of OuterWidth, OuterHeight or a call to paint runs initDimensions. That method wraps the
 * stored SVG markup in an svg element and preparses it to learn its intrinsic size. It then
 * combines that size with the width and height attributes and an optional mobile width limit.
 * paint places the box, handles page breaks and rotation, and passes the markup to paintSvg, which
 * renders it through an SVGHandler on the PD4Device.
 */
namespace org.dorterex.html.doc
{
	using System;
	using System.Drawing;
	using System.Text;
	using PD4Device = org.dorterex.elbevio.pdf.PD4Device;
	using SVGHandler = org.dorterex.svg.parser.SVGHandler;
	using SVGParser = org.dorterex.svg.parser.SVGParser;
	public class SvgElement:EmptyBlockElement
	{
		
		/// <summary>
		/// Set once initDimensions has run. A width attribute stored as a SizeConverter sets
		/// percentualWidth, which makes every size query and paint run initDimensions again,
		/// because the container width may have changed.
		/// </summary>
		private bool initDimensions_RenamedField = false;
		/// <summary>
		/// Intrinsic size from the preparse, rounded to the nearest pixel; -1 until initDimensions
		/// runs.
		/// </summary>
		private int imgHeight = - 1;
		private int imgWidth = - 1;
		private System.String cssClass;
		protected internal System.String id;
		/// <summary>
		/// True when the mobile limit chose to lay the image out with its axes swapped. Width and
		/// Height then hold the swapped box, and paint swaps them back while drawing.
		/// </summary>
		private bool rotated = false;
		private bool percentualWidth = false;
		
		/// <param name="parent">the parent of this element in the HTML object tree</param>
		/// <param name="a">HTML attributes, name/value pairs</param>
		/// <param name="span">Sequential information.</param>
		public SvgElement(Element parent, System.Collections.Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.SVG, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "SvgElement(" + Tag + ") " + SupportClass.ToString(attributes);
		}
		
		public override int OuterHeight
		{
			get
			{
				// initDimensions also initialises the borders, so it must run before the margins
				// and borders below are read.
				if (!initDimensions_RenamedField || percentualWidth)
				{
					initDimensions();
				}
				return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
			}
			
		}
		public override int OuterWidth
		{
			get
			{
				if (!initDimensions_RenamedField || percentualWidth)
				{
					initDimensions();
				}
				return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
			}
			
		}
		/// <summary>
		/// The width and height attributes override the intrinsic size, and a missing one is
		/// derived from the other through the intrinsic ratio imgHeight / imgWidth. For example, a
		/// 200 by 100 drawing with width 50 and no height gives ratio 0.5 and height 25; with
		/// neither attribute it stays 200 by 100.
		/// </summary>
		private void  initDimensions()
		{
			System.Object w = attributes[WIDTH];
			// percentualWidth is never cleared once set.
			if (w is System.Drawing.SizeConverter)
			{
				percentualWidth = true;
			}
			
			// Borders are initialised only on the first run, even when later runs are forced by a
			// percentage width.
			if (!initDimensions_RenamedField)
			{
				initDimensions_RenamedField = true;
				initBorders(this, true);
			}
			
			// The wrapper carries the Width and Height that are current at this moment, before
			// this call reassigns them.
			System.String reader = SvgBody;
			int length = System.Text.Encoding.UTF8.GetByteCount(reader);
			byte[] bytes = new byte[length];
			System.Text.Encoding.UTF8.GetBytes(reader, 0, reader.Length, bytes, 0);
			System.IO.MemoryStream ip = new System.IO.MemoryStream(bytes);
			System.IO.StreamReader in_Renamed = new System.IO.StreamReader(ip, System.Text.Encoding.UTF8);
			SVGParser parser = createSvgParser();
			// ContainerWidth serves as both the base width and the base height for the preparse.
			parser.preparse(in_Renamed, ContainerWidth, ContainerWidth);
			// Adding 0.5 before truncating rounds a non-negative parser size to the nearest pixel,
			// so 99.6 becomes 100.
			imgWidth = ((int) (parser.width + 0.5f));
			imgHeight = ((int) (parser.height + 0.5f));
			
			int w1 = getScaledAttributeValue(WIDTH, ContainerWidth, - 1);
			int h = getIntAttributeValue(HEIGHT, - 1, false);
			int tmpHeight = 0;
			int tmpWidth = 0;
			double ratio;
			if (w1 < 0 && h < 0)
			{
				Width = imgWidth;
				Height = imgHeight;
			}
			else
			{
				if (w1 >= 0)
				{
					tmpWidth = w1;
				}
				else
				{
					// With only a height given, the width follows the aspect ratio; a zero height
					// or a zero intrinsic width leaves the width at 0.
					if (h > 0 && imgWidth > 0)
					{
						ratio = ((double) imgHeight) / imgWidth;
						if (ratio > 0)
						{
							tmpWidth = (int) (h / ratio);
						}
					}
				}
				if (h >= 0)
				{
					tmpHeight = h;
				}
				else
				{
					if (w1 > 0 && imgWidth > 0)
					{
						ratio = ((double) imgHeight) / imgWidth;
						tmpHeight = (int) (ratio * w1);
					}
				}
				
				Width = tmpWidth;
				Height = tmpHeight;
			}
			
			// When the width exceeds the mobile limit, an image that overflows by under 10%, is 20
			// or fewer pixels high, or is portrait is scaled down to the limit width with its
			// intrinsic ratio. Any other image has its box swapped so the long side runs down the
			// page.
			if (this.Document.MobileOptimize)
			{
				if (this.Document.MobileWidthRestriction > 0 && Width > this.Document.MobileWidthRestriction)
				{
					int OptWidth = this.Document.MobileWidthRestriction;
					if (Width / ((float) OptWidth) < 1.1 || Height <= 20 || Height > Width)
					{
						Height = getProportionalHeight(OptWidth);
						Width = OptWidth;
					}
					else
					{
						// Example: 1000 by 500 with limit 400 gives 2.5 and a landscape shape, so
						// the box is swapped. Because the old height 500 is above the limit, it is
						// scaled to 400 and the old width in proportion to 800, giving a box 400
						// wide and 800 tall.
						tmpHeight = Height;
						tmpWidth = Width;
						
						if (tmpHeight > OptWidth)
						{
							ratio = ((double) tmpWidth) / tmpHeight;
							tmpWidth = (int) (ratio * OptWidth);
							tmpHeight = OptWidth;
						}
						Height = tmpWidth;
						Width = tmpHeight;
						rotated = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the markup on each read from the _svgbody attribute. It adds the viewbox
		/// attribute when present, and the current Width and Height as the svg size.
		/// </summary>
		private System.String SvgBody
		{
			get
			{
				System.String body = getAttributeValue("_svgbody", null);
				
				System.Text.StringBuilder res = new System.Text.StringBuilder("<svg ");
				System.String viewBox = getAttributeValue("viewbox", null, false);
				if (viewBox != null)
				{
					res.Append("viewBox=\"").Append(viewBox).Append("\" ");
				}
				res.Append("width=\"").Append(Width).Append("\" ");
				res.Append("height=\"").Append(Height).Append("\"");
				res.Append(">\n");
				res.Append(body);
				res.Append("\n</svg>\n");
				return res.ToString();
			}
			
		}
		
		/// <summary>
		/// Scales the given width by the intrinsic ratio imgHeight / imgWidth, so it needs a
		/// preparse first; a 200 by 100 image at width 400 gives 200.
		/// </summary>
		private int getProportionalHeight(int width)
		{
			double ratio = ((double) imgHeight) / imgWidth;
			return (int) (ratio * width);
		}
		
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}
			if (!initDimensions_RenamedField || percentualWidth)
			{
				initDimensions();
			}
			processPageBreaks(y, clip, g, 0);
			// Outside header and footer generation, an element marked page-break-inside avoid that
			// does not fit the rest of the page triggers a page break and is not drawn in this
			// call.
			if (!Document.HeaderFooterGeneration)
			{
				if (Height > 0)
				{
					if (SupportClass.EqIC("avoid", getAttributeValue(PAGE_BREAK_INSIDE, "auto", false)))
					{
						if (!(g.fitsTheCurrentPage(y + OffsetY, Height)))
						{
							g.pageBreak(y + OffsetY);
							return ;
						}
					}
				}
			}
			// Offsets that are not yet positive default to the left and top margin plus border.
			// Relative offsets then adjust the origin, and for Positioning 1 so do absolute
			// offsets.
			if (!(OffsetX > 0))
			{
				OffsetX = LeftMargin + LeftBorder;
			}
			if (!(OffsetY > 0))
			{
				OffsetY = TopMargin + TopBorder;
			}
			x += OffsetX;
			y += OffsetY;
			x += RelativeLeftOffset;
			y += RelativeTopOffset;
			if (Positioning == 1)
			{
				x = computeAbsoluteXOffset(x);
				y = computeAbsoluteYOffset(y);
			}
			
			// The markup is built before the swap below, so it carries the laid-out box size.
			System.String imgString = SvgBody;
			// For a rotated box, the drawing size is swapped back and the transform exchanges the
			// x and y axes at the origin. Each exit below swaps the size again and calls Restore.
			if (rotated)
			{
				int temp = Width;
				int iw = Height;
				Width = iw;
				Height = temp;
				g.updateCTM(0, 1, 1, 0, x, y, iw);
			}
			
			// Device type 1 draws no SVG, background or borders. It only emits a hyperlink wrapper
			// and the alignment settings, then returns.
			if (g.DevType != 1)
			{
				fillBackground(x, y, g, Width, null, true);
				if (Document.PdfGeneration)
				{
					bool nested = false;
					PD4Device rgb = g;
					// In PDF output the drawing is wrapped in a nested section spanning Height
					// from y; if beginNested returns false, nothing is drawn.
					nested = rgb.beginNested(y, Height);
					if (nested)
					{
						paintSvg(rgb, imgString, x, y, Width, Height);
						rgb.Matrix = null;
						rgb.endNested();
					}
				}
				else
				{
					paintSvg(g, imgString, x, y, Width, Height);
				}
			}
			else
			{
				System.String href = null;
				if (!Document.DisableHyperlinks)
				{
					href = AnchorHref;
					// The href is resolved against the document base only when the base is http or
					// https. A URI that cannot be built leaves href unchanged.
					System.Uri baseUrl = Document.Base;
					System.String baseStr = baseUrl.ToString().ToLower();
					if (baseStr.StartsWith("http:") || baseStr.StartsWith("https:"))
					{
						try
						{
							System.Uri hrefUrl = new System.Uri(baseUrl, href);
							href = hrefUrl.ToString();
						}
						catch (System.Exception)
						{
						}
					}
				}
				
				if (href != null)
				{
					g.startHyperlink(href, false);
				}
				System.String s = getAttributeValue(TEXT_ALIGN, null, true);
				g.setHAlignment(s);
				s = getAttributeValue(VERTICAL_ALIGN, null, true);
				g.setVAlignment(s);
				
				if (href != null)
				{
					g.endHyperlink(false);
				}
				if (rotated)
				{
					int temp = Width;
					int iw = Height;
					Width = iw;
					Height = temp;
					g.Restore();
				}
				return ;
			}
			
			// The current colour is saved and put back, so drawing the borders does not change it
			// for later painting.
			System.Object borderColor = SupportClass.GraphicsManager.manager.GetColor(g);
			drawBorders(x, y, g, Width);
			SupportClass.GraphicsManager.manager.SetColor(g, borderColor);
			
			if (Document.PdfGeneration)
			{
				if (!Document.DisableHyperlinks)
				{
					System.String href = AnchorHref;
					if (href != null)
					{
						System.String title = AnchorTitle;
						if (title == null)
						{
							title = href;
						}
						// The link area covers the inner box at the painted origin, and the href
						// serves as the title when none is set.
						System.Drawing.Rectangle rect = new System.Drawing.Rectangle(x, y, InnerWidth, InnerHeight);
						g.addHyperlink(rect, href, Document.Base, title);
					}
				}
			}
			if (rotated)
			{
				int temp = Width;
				int iw = Height;
				Width = iw;
				Height = temp;
				g.Restore();
			}
			
			return ;
		}
		
		public static SVGParser createSvgParser()
		{
			return new SVGParser();
		}
		
		/// <summary>
		/// Saves the device matrix, paint and stroke, then draws the markup in the given box with a
		/// non-idle handler in special graphics mode. Afterwards it restores all three, so the
		/// drawing leaves none of them changed on the device.
		/// </summary>
		public static void  paintSvg(PD4Device pd, System.String image, int x, int y, int width, int height)
		{
			System.Drawing.Drawing2D.Matrix transform = pd.Matrix;
			org.dorterex.elbevio.pdf.Paint paint = pd.Paint;
			org.dorterex.elbevio.pdf.Stroke stroke = pd.Stroke;
			SVGHandler handler = new SVGHandler(x, y, width, height, pd);
			handler.IdleMode = false;
			handler.SpecialGraphicsMode = true;
			SVGParser.parseImpl(image, handler);
			pd.Stroke = stroke;
			pd.Paint = paint;
			pd.Matrix = transform;
		}
		
		private class SVGParserNested:SVGParser
		{
		}
		/// <summary>
		/// Returns the y coordinate of the underlying template within the
		/// container element.
		/// </summary>
		public virtual int Y
		{
			get
			{
				return OffsetY;
			}
			
		}
		
		/// <summary>
		/// Returns the x coordinate of the underlying template within the
		/// container element.
		/// </summary>
		public virtual int X
		{
			get
			{
				return OffsetX;
			}
			
		}
		
		
		public void  substitutePlaceholders(System.Collections.Hashtable data, int generation)
		{
		}
		/// <summary>Gets and sets the cascading style sheet class selector.</summary>
		public override System.String CssClass
		{
			get
			{
				return cssClass;
			}
			
			set
			{
				this.cssClass = value;
			}
			
		}
		
		/// <summary>Gets and sets the id selector in css .</summary>
		public override System.String ID
		{
			get
			{
				return id;
			}
			
			set
			{
				this.id = value;
			}
			
		}
	}
}
