using System;
using System.Collections;
using org.dorterex.html.util;

namespace org.dorterex.html.doc
{
	/// <summary>
	/// A table cell (TD, TH). The table measures it (<see cref="layoutMin"/>, <see cref="layoutMax"/>), works out the
	/// column widths and row heights, lays it out at the width of its columns, stretches it to the height of its
	/// rows (<see cref="AbstractElement.setOuterHeight"/>) and aligns the content vertically (<see cref="setVAlign"/>).
	/// </summary>
	public class TableCellElement : BlockElement
	{
		/// <summary>the width given to a cell to measure its content without line breaks</summary>
		public const int MAX_WIDTH_PROBE = 32000;
		
		private int colSpan;
		private int rowSpan;
		private int minWidth = - 1;
		private int maxWidth = - 1;
		
		public TableCellElement(Element parent, Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
			colSpan = Math.Max(1, getIntAttributeValue("colspan", 1, false));
			rowSpan = Math.Max(1, getIntAttributeValue("rowspan", 1, false));
		}
		
		public TableCellElement(Element parent, Hashtable a, int colspan, int rowspan, Document document, Span span):base(parent, a, HtmlConstants.TD, document, span)
		{
			colSpan = Math.Max(1, colspan);
			rowSpan = Math.Max(1, rowspan);
		}
		
		public override System.String ToString()
		{
			return "TableCell(tag=" + Tag + ", colspan=" + ColSpan + ", rowspan=" + RowSpan + ", attr:" + SupportClass.ToString(attributes) + ")";
		}
		
		/// <summary>Number of columns the cell spans.</summary>
		public virtual int ColSpan
		{
			get
			{
				return colSpan;
			}
			
		}
		/// <summary>Number of rows the cell spans.</summary>
		public virtual int RowSpan
		{
			get
			{
				return rowSpan;
			}
			
		}
		
		/// <summary>Sets the column span the normalized table grid gives the cell.</summary>
		public virtual void  updateColSpan(int colspan)
		{
			colSpan = colspan;
		}
		
		/// <summary>Sets the row span the normalized table grid gives the cell.</summary>
		public virtual void  updateRowSpan(int rowspan)
		{
			rowSpan = rowspan;
		}
		
		public virtual TableElement Table
		{
			get
			{
				return (Parent != null)?(TableElement) Parent.Parent:null;
			}
			
		}
		
		/// <summary>Outer width of the widest unbreakable piece of content (measured by layoutMin).</summary>
		public virtual int MinWidth
		{
			get
			{
				if (minWidth < 0)
				{
					layoutMin();
				}
				return minWidth;
			}
			
		}
		/// <summary>Outer width of the content without line breaks (measured by layoutMax).</summary>
		public virtual int MaxWidth
		{
			get
			{
				if (maxWidth < 0)
				{
					layoutMax(LAYOUT_PARENT_WIDTH_UNKNOWN);
				}
				return maxWidth;
			}
			
		}
		
		/// <summary>Outer width given by the width attribute in pixels, -1 if none.</summary>
		public virtual int HardcodedOuterWidth
		{
			get
			{
				int w = getIntAttributeValue(HtmlAttribute.WIDTH, - 1, false);
				if (w <= 0)
				{
					return - 1;
				}
				return w + HorizontalInsets;
			}
			
		}
		/// <summary>Inner height given by the height attribute in pixels, -1 if none.</summary>
		public virtual int HardcodedInnerHeight
		{
			get
			{
				int h = getIntAttributeValue(HtmlAttribute.HEIGHT, - 1, false);
				return h > 0?h:- 1;
			}
			
		}
		/// <summary>Outer height given by the height attribute in pixels, -1 if none.</summary>
		public virtual int HardcodedOuterHeight
		{
			get
			{
				int h = HardcodedInnerHeight;
				if (h <= 0)
				{
					return - 1;
				}
				return h + VerticalInsets;
			}
			
		}
		
		/// <summary>Measures the narrowest the cell can be: every line break taken.</summary>
		public virtual void  layoutMin()
		{
			layout(new Area(0, 0, HorizontalInsets + 1, Int32.MaxValue / 2), LAYOUT_PARENT_WIDTH_UNKNOWN);
			minWidth = peakWidth + HorizontalInsets;
		}
		
		/// <summary>Measures the width of the content without line breaks.</summary>
		public virtual void  layoutMax(int mode)
		{
			layout(new Area(0, 0, MAX_WIDTH_PROBE, Int32.MaxValue / 2), LAYOUT_PARENT_WIDTH_UNKNOWN);
			maxWidth = Math.Max(peakWidth + HorizontalInsets, minWidth);
		}
		
		/// <summary>Aligns the content inside the stretched cell.</summary>
		/// <param name="mode">1 middle, 2 bottom</param>
		/// <param name="contentHeight">height of the content</param>
		public virtual void  setVAlign(int mode, int contentHeight)
		{
			int rest = Math.Max(0, Height - contentHeight);
			if (mode == 1)
			{
				valign = rest / 2;
			}
			else if (mode == 2)
			{
				valign = rest;
			}
			else
			{
				valign = 0;
			}
		}
		
		internal override bool isLeftEdge()
		{
			TableElement t = Table;
			return t != null && t.isInFirstColumn(this);
		}
		
		internal override bool isRightEdge()
		{
			TableElement t = Table;
			return t != null && t.isInLastColumn(this);
		}
		
		internal override bool isTopEdge()
		{
			TableElement t = Table;
			return t != null && t.isInFirstRow(this);
		}
		
		internal override bool isBottomEdge()
		{
			TableElement t = Table;
			return t != null && t.isInLastRow(this);
		}
		
		/// <summary>Prints the cell in TableElement.dump().</summary>
		public virtual void  dump()
		{
			System.Console.Write("[" + ColSpan + "x" + RowSpan + "]");
		}
	}
}
