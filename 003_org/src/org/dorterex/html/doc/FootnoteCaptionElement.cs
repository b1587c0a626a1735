/*
 * Defines a footnote caption as a footnote element built with the FOOTNOTECAPTION tag, so it keeps
 * footnote painting and changes only the debug text that ToString returns.
 */
namespace org.dorterex.html.doc
{
    using System;
    using Area = org.dorterex.html.util.Area;
    using Graphics = System.Drawing.Graphics;
    using Rectangle = System.Drawing.Rectangle;
	/// <summary>
	/// Represents a HTML footnotecaption element.
	/// </summary>	
	public class FootnoteCaptionElement:FootnoteElement
	{
		public FootnoteCaptionElement(Element parent, System.Collections.Hashtable a, Document document, Span span):
            base(parent, a, HtmlConstants.FOOTNOTECAPTION, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "[footnotecaption: tag="+Tag+", attributes="+attributes;
		}
	}
}
