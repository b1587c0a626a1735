/*
 * Lays out and paints an image element. On the first size query or paint, recalculate loads the
 * picture through the document's resource cache and takes its pixel size. It then applies the
 * width and height attributes, scaling the missing side by the aspect ratio, and initialises
 * borders; the recalculated flag keeps this to one run. paint handles a forced page break, draws
 * background, image and borders, and in PDF output adds a hyperlink when AnchorHref is set.
 */
using System;
using org.dorterex.cache;
using PD4Device = org.dorterex.elbevio.pdf.PD4Device;
using PD4ImageWrapper = org.dorterex.html.doc.view.PD4ImageWrapper;
namespace org.dorterex.html.doc
{
	
	public class ImageElement:EmptyBlockElement
	{
		virtual public int Y
		{
			get
			{
				return OffsetY;
			}
			
		}
		virtual public int X
		{
			get
			{
				return OffsetX;
			}
			
		}
		private bool sized;
		private PD4ImageWrapper rs;
		private bool recalculated;
		private System.Uri targetURL;
		private System.String cssClass;
		protected internal System.String id;
		
		public ImageElement(Element parent, System.Collections.Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.IMG, document, span)
		{
		}
		
		private void  retrieveImage()
		{
			ResourceCache cache = Document.DataCache;
			if (rs == null && !recalculated)
			{
				// This placeholder size stays when src is missing, unreadable or of unknown type,
				// unless recalculate replaces it with width or height attributes.
				Width = 30;
				Height = 30;
				
				System.String path = getAttributeValue("src", null);
				if (path == null)
				{
					recalculated = true;
					return ;
				}
				// A lowercase "http:" prefix sends the raw path straight to the cache without
				// resolving it against the base; "https:" and all other paths take the branch
				// below.
				if (path.ToLower().StartsWith("http:"))
				{
					rs = cache.getImage(path);
				}
				else
				{
					System.Uri b = Document.Base;
					targetURL = null;
					try
					{
						// With a document base, a relative path resolves against it. Without one,
						// only http, https and file URLs parse directly, and anything else is read
						// as a local file path.
						if (b != null)
						{
							targetURL = new System.Uri(b, path);
						}
						else
						{
							System.String lower = path.ToLower();
							if (lower.StartsWith("http://") || lower.StartsWith("https://") || lower.StartsWith("file://"))
							{
								targetURL = new System.Uri(path);
							}
							else
							{
								// FileInfo.FullName resolves a relative path against the current
								// directory; backslashes then become slashes to form a file URI.
								System.IO.FileInfo f = new System.IO.FileInfo(path);
								targetURL = new System.Uri("file://" + f.FullName.Replace('\\', '/'));
							}
						}
					}
					catch (System.Exception)
					{
						debug("Can't parse " + path);
						recalculated = true;
						return ;
					}
					rs = cache.getImage(targetURL.ToString());
				}
				if (rs == null)
				{
					debug("Can't open " + path);
					recalculated = true;
					return ;
				}
				// rs stays set, but Width and Height keep the 30 by 30 placeholder.
				if (rs.Type == PD4ImageWrapper.UNKNOWN_TYPE)
				{
					recalculated = true;
					return ;
				}
				
				Width = rs.width;
				Height = rs.height;
			}
		}
		
		override public System.String ToString()
		{
			return "Element (" + Tag + ") " + SupportClass.ToString(attributes);
		}
		
		/// <summary>
		/// The outer height adds margins and borders to the content height, for example 100 + 5 + 5
		/// + 1 + 1 = 112. The first call triggers recalculate.
		/// </summary>
		public override int getOuterHeight()
		{
			if (!recalculated)
				recalculate();
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
		}
		
		public override int getOuterWidth()
		{
			if (!recalculated)
				recalculate();
			return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
		}
		
		private void  recalculate()
		{
			retrieveImage();
			
			// A missing attribute reads as -1. For a 200 by 100 image with only width=50, the
			// ratio is 100/200 = 0.5, so the height becomes 25. With only height=40, the width
			// becomes 40 / 0.5 = 80. A lone width=0 gives 0 by 0. With neither attribute set, the
			// image keeps its own size.
			int attrWidth = getIntAttributeValue(HtmlConstants.WIDTH, - 1);
			int attrHeight = getIntAttributeValue(HtmlConstants.HEIGHT, - 1);

			int actualNewWidth = 0;
			int actualNewHeight = 0;
            if (attrWidth >= 0 || attrHeight >= 0)
            {
                if (attrWidth >= 0)
                {
                    actualNewWidth = attrWidth;
                }
                else if (attrHeight > 0)
                {
                    double defaultAspectRatio = (double)Height / (double)Width;
                    if (defaultAspectRatio > 0)
                        actualNewWidth = (int)(attrHeight / defaultAspectRatio);
                }

                if (attrHeight >= 0)
                {
                    actualNewHeight = attrHeight;
                }
                else if (attrWidth > 0)
                {
                    double defaultAspectRatio = (double)Height / (double)Width;
                    actualNewHeight = (int)(defaultAspectRatio * attrWidth);
                }

                Width = actualNewWidth;
                Height = actualNewHeight;
            }
				
				
			initBorders(this, true);
			recalculated = true;
		}
		
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;
			if (!recalculated) recalculate();

            processPageBreaks(y, clip, g, 0);

			// In PDF output with page-break-mode set to FORCE (in any case; the default is AUTO),
			// an image that does not fit on the current page from y + OffsetY causes a page break
			// and is not drawn in this call.
			if ((Document.PdfGeneration) && (Height > 0) && ("FORCE".ToUpper().Equals(getAttributeValue(HtmlConstants.PAGE_BREAK_MODE, "AUTO", false).ToUpper())) && (!g.fitsTheCurrentPage(y + OffsetY, Height)))
			{
				g.pageBreak(y + OffsetY);
				return ;
			}

            // An offset that is not positive defaults to the matching margin plus border.
            if (OffsetX <= 0)
                OffsetX = LeftMargin + LeftBorder;
            if (OffsetY <= 0)
                OffsetY = TopMargin + TopBorder;

			x += OffsetX;
			y += OffsetY;
			
			if ((targetURL == null) && (!recalculated))
			{
				retrieveImage();
			}
			
			fillBackground((int) x, (int) y, g, Width, null, true);
			if (rs != null)
			{
				if (Document.PdfGeneration)
				{
					PD4Device pdg = g;
					if (rs.Embeddable)
					{
						pdg.embedImage(rs.ImageData, rs.PdfImageHeader, rs.Path, x, y, InnerWidth, InnerHeight, rs.width, rs.height, rs.Path, rs.Grayscale);
					}
					else if (rs.Img != null)
					{
						pdg.drawImage(rs.Img, x, y, InnerWidth, InnerHeight, rs.Path);
					}
				}
				else
				{
					if (rs.Img != null)
						g.DrawImage(rs.Img, x, y, InnerWidth, InnerHeight);
				}
			}
			System.Drawing.Color saved = SupportClass.GraphicsManager.manager.GetColor(g);
			drawBorders((int) x, (int) y, g, Width);
			SupportClass.GraphicsManager.manager.SetColor(g, saved);

			if ((Document.PdfGeneration) && (!Document.DisableHyperlinks))
			{
				// The link rectangle covers the inner image box, and the title falls back to the
				// href when there is no anchor title.
				System.String ref_Renamed = AnchorHref;
				if (ref_Renamed != null)
				{
					System.String title = AnchorTitle;
					if (title == null)
						title = ref_Renamed;
					System.Drawing.Rectangle r = new System.Drawing.Rectangle((int) x, (int) y, InnerWidth, InnerHeight);
					g.addHyperlink(r, ref_Renamed, Document.Base, title);
				}
			}
		}
		
		public override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
		}
		
		public override System.String getCssClass()
		{
			return cssClass;
		}
		
		public override System.String getID()
		{
			return id;
		}
		
		public override void  setCssClass(System.String cssClass)
		{
			this.cssClass = cssClass;
		}
		
		public override void  setID(System.String id)
		{
			this.id = id;
		}
	}
}
