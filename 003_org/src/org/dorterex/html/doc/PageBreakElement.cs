/*
 * Models a page break as a fixed 1×1 element whose outer size ignores margins and borders. During
 * PDF generation, paint asks the PD4Device to break the page at y + 1, possibly with a page height
 * and size read from attributes, unless a requested amount of space still fits. Outside PDF it
 * only draws a thin grey line across the clip width.
 */
using System;
using System.Collections;
using System.Drawing;
using org.dorterex.html;
using org.dorterex.elbevio.pdf;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// An empty element with a height of 1 pixel that generates a pageBreak when print or exported into PDF.
	/// </summary>
	public class PageBreakElement:EmptyBlockElement
	{
		public PageBreakElement(Element parent, System.Collections.Hashtable a, Document document):base(parent, a, HtmlConstants.PAGE_BREAK, document, null)
		{
			Width = 1;
			Height = 1;
		}
		
		public  override System.String ToString()
		{
			return z.gb(507449968) + Tag + z.gb(507508616) + SupportClass.ToString(attributes);
		}
		
		public override int getOuterHeight()
		{
			return Height;
		}
		
		public override int getOuterWidth()
		{
			return Width;
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}

			// Pagebreaking for PDF
			if (this.Document.PdfGeneration) // g is always a PD4Device: bitmap mode has no pages to break
			{
				// A positive value here is the space needed after the break point; if that much
				// still fits on the current page, no break is made.
				int curr_y = getIntAttributeValue(z.gb(507449955), - 1, false);
				if (curr_y > 0 && g.fitsTheCurrentPage(y + 1, curr_y))
					return ;

				// A non-numeric height attribute equal to the constant falls back to the
				// document's InitialUserSpaceWidth.
				int pageHeight = getIntAttributeValue(z.gb(507449884), - 1, false);
				if (pageHeight < 0 && z.gb(507449508).ToUpper().Equals(getAttributeValue(z.gb(507449884), z.gb(507506490)).ToUpper()))
				{
					pageHeight = this.Document.InitialUserSpaceWidth;
				}
				System.String pageSize = getAttributeValue(z.gb(507449868), System.String.Empty, false);
				if (pageSize != null && z.gb(507449508).ToUpper().Equals(pageSize.ToUpper()))
				{
					pageSize = this.Document.getInitialPageSize();
				}

				bool keepPage = false;
				if (z.gb(507479457).ToUpper().Equals(getAttributeValue(z.gb(507449919), z.gb(507479477), false).ToUpper()))
				{
					keepPage = true;
				}

				// For this page-size keyword, the two delimited tokens of the initial page size
				// are swapped, so "A B" becomes "B A". With fewer than two tokens the string stays
				// as fetched.
				if (pageSize != null && z.gb(507450065).ToUpper().Equals(pageSize.ToUpper()))
				{
					pageSize = this.Document.getInitialPageSize();
					if (pageSize != null)
					{
						SupportClass.Tokenizer st = new SupportClass.Tokenizer(pageSize, z.gb(507495077));
						if (st.HasMoreTokens())
						{
							System.String s1 = st.NextToken();
							if (st.HasMoreTokens())
							{
								System.String s2 = st.NextToken();
								pageSize = s2 + z.gb(507495077) + s1;
							}
						}
					}
				}

				((PD4Device) g).pageBreak(y + 1, pageHeight, pageSize, keepPage);
			}
			else
			{
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(236, 235, 230));
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, y + 1, clip.Width, y + 1);
			}
		}
		
		public  override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
		}
	}
}
