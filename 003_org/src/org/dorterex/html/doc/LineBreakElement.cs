/*
 * Represents a line break as a leaf element: paint and substitutePlaceholders do nothing, and
 * ToString omits the attributes. The shorter constructor fills in the BR tag, and both
 * constructors pass a null span to LeafElement.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using org.dorterex.html;
using org.dorterex.elbevio.pdf;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// A DOM node for the line break element.
	/// </summary>
	/// <seealso cref="AbstractElement"></seealso>
	public class LineBreakElement:LeafElement
	{
		public LineBreakElement(Element parent, System.Collections.Hashtable a, Document document):this(parent, a, HtmlConstants.BR, document)
		{
		}
		
		public LineBreakElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document):base(parent, a, tag, document, null)
		{
		}
		
		public  override System.String ToString()
		{
			return z.gb(507449944) + Tag + z.gb(507508616);
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
		}
		
		public  override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
		}
	}
}
