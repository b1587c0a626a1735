using System;
using System.Collections;
using System.Drawing;
using org.dorterex.html;
using org.dorterex.elbevio.pdf;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// LEAF defines the common behavior of DOM node that is a leaf
	/// on the element tree graph. This is for example the EmptyElement.
	/// </summary>
	/// <seealso cref="AbstractElement"></seealso>
	public abstract class LeafElement:AbstractElement
	{
		/// <summary>
		/// A leaf never has children: count 0, getIndex -1, getChildAt null, and addChild discards
		/// its argument. Layout and paint do nothing unless a subclass overrides them.
		/// </summary>
		public override int ChildCount
		{
			get
			{
				return 0;
			}
			
		}
		public override bool Leaf
		{
			get
			{
				return true;
			}
			
		}
		public LeafElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
		}
		
		public  override System.String ToString()
		{
			return z.gb(507449767) + Tag + z.gb(507508616) + SupportClass.ToString(attributes);
		}
		
		public override int getIndex(Element child)
		{
			return - 1;
		}
		
		public override Element getChildAt(int index)
		{
			return null;
		}
		
		public override void  addChild(Element child)
		{
		}
		
		public override void  layout(org.dorterex.html.util.Area parent, int mode)
		{
		}
	}
}
