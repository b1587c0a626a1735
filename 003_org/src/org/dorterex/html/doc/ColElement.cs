/*
 * Models a COL element as an empty block whose constructor passes the parent, attributes, document
 * and span to the base with the COL tag.
 */
namespace org.dorterex.html.doc
{
    using System;
    using Area = org.dorterex.html.util.Area;
    using Graphics = System.Drawing.Graphics;
    using Rectangle = System.Drawing.Rectangle;

	/// <summary>
	/// Represents a HTML COL element.
	/// </summary>	
	public class ColElement:EmptyBlockElement
	{
		public ColElement(Element parent, System.Collections.Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.COL, document, span)
		{
		}
	}
}
