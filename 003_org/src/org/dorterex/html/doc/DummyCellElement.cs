/*
 * A table cell placeholder whose column and row spans are fixed at construction and returned
 * instead of the inherited values. It also keeps a list of parent rows, which callers fill through
 * ParentRows. Each instance gets a numeric id from the clock and its hash code, and dump prints
 * that id.
 */
using System;
using System.Collections;
using org.dorterex.html;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc
{
	
	/// <summary>
	/// An element storing cells with rowspans ending at different rows. 
	/// </summary>
	public class DummyCellElement:TableCellElement
	{
		/// <summary>
		/// Starts empty with capacity 10 and is handed out by reference through ParentRows, so
		/// callers add rows to this list directly.
		/// </summary>
		private System.Collections.ArrayList parentRows;
		private int colspan = 1;
		private int rowspan = 1;
		private long id;
		
		public DummyCellElement(Element parent, System.Collections.Hashtable a, int colspan, int rowspan, Document document):base(parent, a, colspan, rowspan, document, null)
		{
			this.colspan = colspan;
			this.rowspan = rowspan;
			initDummyCell();
		}
		
		/// <summary>
		/// This overload leaves both spans at their default of 1.
		/// </summary>
		public DummyCellElement(Element parent, System.Collections.Hashtable a, Document document):base(parent, a, HtmlConstants.TD, document, null)
		{
			initDummyCell();
		}
		
		private void  initDummyCell()
		{
			parentRows = new System.Collections.ArrayList(10);
			// Ticks divided by 10000 give milliseconds; adding GetHashCode makes two cells created
			// in the same millisecond likely to get different ids.
			id = ((System.DateTime.Now.Ticks - 621355968000000000) / 10000) + GetHashCode();
		}
		
		public override int ColSpan
		{
			get
			{
				return colspan;
			}
			
		}
		public override int RowSpan
		{
			get
			{
				return rowspan;
			}
			
		}
		public virtual System.Collections.ArrayList ParentRows
		{
			get
			{
				return parentRows;
			}
			
		}
		
		public override System.String ToString()
		{
			return "DummyCell --> tag: " + Tag + ", attr: ";
		}
		
		public override void  dump()
		{
			// Writes the id followed by a space and no newline, so successive dumps print on one
			// line.
			System.Console.Write(id + " ");
		}
		public override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			// does nothing
		}
	}
}
