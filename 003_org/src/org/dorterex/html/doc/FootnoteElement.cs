/*
 * Defines a footnote block that is drawn only when the document has footnote generation switched
 * on. The tag-taking constructor lets subclasses such as the caption reuse this painting under
 * their own tag.
 */
namespace org.dorterex.html.doc
{
    using System;
    using CssConstants = org.dorterex.html.doc.css.CssConstants;
    using Area = org.dorterex.html.util.Area;
    using Rectangle = System.Drawing.Rectangle;
    using PD4Device = org.dorterex.elbevio.pdf.PD4Device;

	/// <summary>
	/// Represents a HTML footnote element.
	/// </summary>	
	public class FootnoteElement:BlockElement
	{
		public FootnoteElement(Element parent, System.Collections.Hashtable a, Document document, Span span):this(parent, a, HtmlConstants.FOOTNOTE, document, span)
		{
		}
		
		public FootnoteElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span):
            base(parent, a, tag, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "[footnoteelement: tag="+Tag+", attributes="+attributes;
		}

		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			// The incoming x is discarded, so each footnote starts at the document's left body
			// margin wherever its parent would place it.
			x = this.Document.LeftBodyMargin;
			if (Invisible)
			{
				return ;
			}
             
			if (this.Document.FootnoteGeneration)
			{
                // The block is drawn shifted up by its own vertical offset.
                base.paint(x, y-OffsetY, clip, g);
			}
		}
	}
}
