/*
 * Declares the contract for a node in a tree of document elements. It has read-only properties for
 * the tag, the attributes, the sizes, the owning Document and the Parent. Its methods read typed
 * attribute values, manage children by index, and move, lay out and paint an element onto a
 * PD4Device within a clip rectangle.
 */
using System;
namespace org.dorterex.html.doc
{
	
	public interface Element
	{
		HtmlTag Tag
		{
			get;
			
		}
		System.Collections.Hashtable Attributes
		{
			get;
			
		}
		int LineHeight
		{
			get;
		}
		int FontSize
		{
			get;
		}
		Document Document
		{
			get;
			
		}
		Element Parent
		{
			get;
			
		}
		int ChildCount
		{
			get;
			
		}
		bool Leaf
		{
			get;
			
		}
		int InnerHeight
		{
			get;
			
		}
		int InnerWidth
		{
			get;
			
		}
		
		string getID();
		
		string getCssClass();
		
		/// <summary>
		/// Takes the value as a plain object, while the getters below return strings, ints, doubles
		/// or an object colour.
		/// </summary>
		void  updateAttribute(System.String key, System.Object value_Renamed);
		
		string getAttributeValue(System.String key, System.String defaultValue, bool askParent);
		
		string getAttributeValue(System.String key, System.String defaultValue);
		
		System.String[] getAttributeValues(System.String key, bool askParent);
		
		int getIntAttributeValue(System.String key, int defaultValue, bool askParent);
		
		int getIntAttributeValue(System.String key, int defaultValue);
		
		System.Object getColorAttributeValue(System.String key, System.Object defaultValue, bool askParent);
		
		double getDoubleAttributeValue(System.String key, double defaultValue);
		
		int getScaledAttributeValue(System.String key, int base_Renamed, int defaultValue);
		
		int getIndex(Element child);
		
		Element getChildAt(int index);
		
		void  addChild(Element child);
		
		void  move(int x, int y);
		
		/// <summary>
		/// The int mode is left open by this interface, so callers and implementers must agree on
		/// its values.
		/// </summary>
		void  layout(org.dorterex.html.util.Area parent, int mode);
		
		void  paint(int x, int y, System.Drawing.Rectangle clip, org.dorterex.elbevio.pdf.PD4Device g);
		
		int getOuterHeight();
		
		int getOuterWidth();
	}
}
