using System;
using System.Drawing;
using org.dorterex.html.doc.view;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
using System.Collections;
namespace org.dorterex.html.doc
{
	public class TableRowElement:BranchElement
	{
		/// <summary> this is <th>, not <td></summary>
		private bool header;
		
		/// <summary> needed to indicate, that even if Height == 0 it's not empty row because of
		/// e.g. containes a nested table
		/// </summary>
		private bool emptyRow;
		
		/// <summary> the number of columns as a sum of all colspans</summary>
		private int columnsNumber = - 1;
		
		private TableCellElement[] columns;
		
		private bool brokenHere;
		
		private bool extraPageBreakBefore;
		
		/// <summary>
		/// -1 means the index has not been looked up yet; it is fetched once from the parent table
		/// and then reused.
		/// </summary>
		private int currentRowIndex_Renamed_Field = - 1;
		
		/// <summary> the current row index</summary>
		/// <returns> 0 or lesser index if the row is not the member of the same table (e.g. header repetition)
		/// </returns>
		protected internal virtual int currentRowIndex()
		{
			if (currentRowIndex_Renamed_Field == - 1)
			{
				TableElement table = Table;
				currentRowIndex_Renamed_Field = table.getRowIndex(this);
			}
			return currentRowIndex_Renamed_Field;
		}
		
		private TableRowElement getRow(int index)
		{
			TableElement table = Table;
			return table.getRow(index);
		}
		
		public TableRowElement(Element parent, System.Collections.Hashtable a, bool header, Document document, Span span):base(parent, a, HtmlConstants.TR, document, span)
		{
			Header = header;
		}

		public virtual TableElement Table
		{
			get
			{
                // Throws InvalidCastException if the parent is not a TableElement.
                return (TableElement)Parent;
			}
			
		}

		public virtual bool Header
		{
			get
			{
				return this.header;
			}
			
			set
			{
				this.header = value;
			}
			
		}

		public virtual bool BrokenHere
		{
			get
			{
				return this.brokenHere;
			}
			
			set
			{
				this.brokenHere = value;
			}
			
		}

		public virtual TableCellElement[] Columns
		{
			get
			{
				return columns;
			}
			
		}

		public virtual int OuterHeightIgnoringRowspans
		{
			get
			{
				// initBorders fills in the border values read on the return line.
				if (!BordersInit)
				{
					initBorders(this, false);
				}
				int h = - 1;
				// Takes the shortest cell, so one tall cell does not set the row height. Example:
				// cells 20 and 45 high with 4 px of margins, borders and paddings give 24. With no
				// cells h stays -1.
				for (int i = ChildCount - 1; i >= 0; i--)
				{
					if (h < 0)
					{
						h = getChildAt(i).getOuterHeight();
					}
					else
					{
						h = System.Math.Min(h, getChildAt(i).getOuterHeight());
					}
				}
				return h + TopMargin + BottomMargin + TopBorder + BottomBorder + TopPadding + BottomPadding;
			}
			
		}

		public bool EmptyRow
		{
			get
			{
				return emptyRow;
			}
			
			set
			{
				emptyRow = value;
			}
			
		}

		public bool ExtraPageBreakBefore
		{
			get
			{
				return extraPageBreakBefore;
			}
			
			set
			{
				extraPageBreakBefore = value;
			}
			
		}
		private bool emulatedTableBgImageRecieved = false;
		private bool EmulatedTableBgImageRecieved
		{
			get {return emulatedTableBgImageRecieved;}
			set {emulatedTableBgImageRecieved = value;}
		}

        public override string ToString()
        {
            return "[" + Tag + "]";
        }

        /// <summary>
        /// corrections is indexed by row index and carries colspans pushed down by rowspans of
        /// earlier rows, so rows must be counted top-down. A cell with rowspan n adds its colspan
        /// to the next n-1 rows, clipped at the array end. Example: a cell with colspan 2 and
        /// rowspan 3 in row 0 adds 2 to corrections[1] and corrections[2].
        /// </summary>
        public virtual int getColumnsNumber(int[] corrections)
		{
			int sum = 0;
			TableElement table = Table;
			int currentIndex = table.getRowIndex(this);
			
			for (int i = 0; i < ChildCount; i++)
			{
				if (getChildAt(i) is TableCellElement)
				{
					TableCellElement child = (TableCellElement) getChildAt(i);
					sum += child.ColSpan;
					int rowSpan = child.RowSpan;
					if (rowSpan > 1)
					{
						for (int j = 1; j < rowSpan && currentIndex + j < corrections.Length; j++)
						{
							corrections[currentIndex+j] += child.ColSpan;
						}
					}
				}
			}
			
			// Adds the slots occupied from above. The total overwrites the cached count.
			sum += corrections[currentIndex];
			
			columnsNumber = sum;
			
			return sum;
		}
		
		
		/// <summary> gets the number of columns in the row
		/// 
		/// </summary>
		/// <returns> the int value of columns number
		/// </returns>
		public virtual int getColumnsNumber()
		{
			// Cached. This count holds only this row's own colspans, with no rowspans from above.
			if (columnsNumber < 0)
			{
				int sum = 0;
				for (int i = 0; i < ChildCount; i++)
				{
					if (!(getChildAt(i) is TableCellElement))
						continue;
					TableCellElement child = (TableCellElement) getChildAt(i);
					sum += child.ColSpan;
				}
				columnsNumber = sum;
				return sum;
			}
			else
			{
				return columnsNumber;
			}
		}

		/// <summary> store the cell in the given column slot, unless the slot
		/// is already occupied by another rowspan'ed cell from one of the previosly parsed row(s).
		/// </summary>
		/// <param name="cell">- the cell being reviewed and stored
		/// </param>
		/// <param name="index">- the column index
		/// </param>
		public virtual void  setCell(TableCellElement cell, int index)
		{
			// Sized lazily from columnsNumber, so that must be set, and not negative, before the
			// first call.
			if (columns == null)
			{
				columns = new TableCellElement[columnsNumber];
			}
			// The first cell stored in a slot wins, so a rowspan placed from an earlier row is
			// never overwritten. Indexes past the row width are dropped.
			if (index < columnsNumber && columns[index] == null)
			{
                columns[index] = cell;
			}
		}
		
		/// <summary> orders all the cells in array so each element-column contains reference to
		/// a cell, which occupys this column; including rowspans
		/// and not including forward colspans (cells with bigger number
		/// than one will be created later when the html is formatted)
		/// </summary>
		public virtual void  orderCells()
		{
			if (columns == null)
			{
				columns = new TableCellElement[columnsNumber];
			}
			// The row counts as a header until a non-TH cell is met, or until the slots run out
			// before the cells do.
			Header = true;
			for (int i = 0, j = 0; j < ChildCount && i < columnsNumber; j++)
			{
				// Skips slots already taken by rowspans from earlier rows, so those rows must be
				// ordered first.
				for (; i < columnsNumber && columns[i] != null;i++);
				if (i == columnsNumber)
				{
					//has no more rows with cells which should be defined
					Header = false;
					break;
				}
				if (!(getChildAt(j) is TableCellElement))
				{
					continue;
				}
				TableCellElement cell = (TableCellElement) getChildAt(j);
				if (cell.Tag != HtmlConstants.TH)
				{
					Header = false;
				}
				for (int k = 0; k < cell.ColSpan && i < columnsNumber; i++, k++)
				{
                    setCell(cell, i);
					// Reserves the same slot in the next RowSpan-1 rows, stopping at the end of
					// the table.
					for (int l = 1; l < cell.RowSpan; l++)
					{
						TableRowElement nextRow = getRow(currentRowIndex() + l);
						if (nextRow == null)
						{
							break;
						}
						nextRow.setCell(cell, i);
					}
				}
			}
			// filling empty slots with dummies
			for (int h = 0; h < columnsNumber; h++)
			{
				// Each run of empty slots gets one dummy cell whose colspan is the run length,
				// stored in every slot of the run. Example: slots 2-4 empty give one dummy with
				// colspan 3, and h jumps to 4.
				if (columns[h] == null)
				{
					int k = h + 1;
					for (; k < columnsNumber && columns[k] == null; k++);
					
					int newColspan = k - h;
                    SupportClass.ArraysSupport.FillArray2(columns, h, k, new DummyCellElement(this, null, newColspan, 1, Document));
					h = k - 1; // new head
				}
			}
		}
		
		private TableCellElement getHorizontalNeibour(int index)
		{
			return columns[index];
		}
		
		/// <summary>
		/// Console print. The first line shows '-' where a cell continues into the next slot and
		/// '.' where it ends. The second line shows '|' where the cell continues into the next row.
		/// </summary>
		public virtual void  dump()
		{
			Console.Write(" ");
			int i;
			for (i = 0; i < columns.Length; i++)
			{
				if (i + 1 == columns.Length || columns[i] != columns[i + 1])
				{
					Console.Write(".");
				}
				else
				{
					Console.Write("-");
				}
			}
			Console.WriteLine();
			bool dummy = false;
			TableElement table = Table;
			int myindex = table.getRowIndex(this) + 1;
			TableRowElement nextRow = table.getRow(myindex);
			if (nextRow == null)
			{
				dummy = true;
			}
			Console.Write("|");
			for (i = 0; i < columns.Length; i++)
			{
				if (dummy)
				{
					Console.Write(" ");
					continue;
				}
				TableCellElement nextRowCell = nextRow.getHorizontalNeibour(i);
				if (columns[i] != nextRowCell)
				{
					Console.Write(" ");
				}
				else
				{
					Console.Write("|");
				}
			}
			Console.WriteLine();
		}
		
		public virtual void  updateColumnsNumber(int maxcols)
		{
			// Does not resize columns if it is already allocated.
			columnsNumber = maxcols; // validated by the parent table
		}
		
		public override void  layout(Area parent, int mode)
		{
			//do nothing, layout performed by the TableElement
		}
		
		public virtual TableCellElement getColumn(int i)
		{
			return columns[i];
		}
		
		public virtual void  submitCellsChange(TableCellElement[] newCells)
		{
			// The width and the array are replaced together, so columnsNumber stays equal to
			// columns.Length.
			columnsNumber = newCells.Length;
			this.columns = newCells;
		}
		
		private PD4ImageWrapper emulatedTableBgImage = null;
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;

			// Offset of the row's bottom edge below y+OffsetY. An empty row uses its top edge
			// instead.
			int lastYdisp = 0;
			if (!EmptyRow)
				lastYdisp = Height + BottomBorder - 1;
			else
				lastYdisp = - TopBorder + 1;
			
			if (this.Document.PdfGeneration)
			{
				// pagebreakbefore wins over pagebreakafter. Both values are compared
				// case-insensitively.
				if (extraPageBreakBefore || "Yes".ToUpper().Equals(getAttributeValue("pagebreakbefore", "No", false).ToUpper()))
				{
					g.pageBreak(y + OffsetY - TopBorder + 1);
				}
				else if ("Yes".ToUpper().Equals(getAttributeValue("pagebreakafter", "No", false).ToUpper()))
				{
					g.pageBreak(y + OffsetY + lastYdisp);
				}
			}
			else
			{
				// On screen the break is shown as a line at the same place.
				if (extraPageBreakBefore || "Yes".ToUpper().Equals(getAttributeValue("pagebreakbefore", "No", false).ToUpper()))
				{
					SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(252, 219, 214));
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, y + OffsetY - TopBorder + 1, clip.Width, y + OffsetY - TopBorder + 1);
				}
				else if ("Yes".ToUpper().Equals(getAttributeValue("pagebreakafter", "No", false).ToUpper()))
				{
					SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(252, 219, 214));
					g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, y + OffsetY + lastYdisp, clip.Width, y + OffsetY + lastYdisp);
				}
			}
			
			// Empty rows draw only the break marks.
			if (EmptyRow)
				return ;
			
			if (this.Document.PdfGeneration && Height > 0 && "Yes".ToUpper().Equals(getAttributeValue("avoidpagebreak", "No", false).ToUpper()))
			{
				// find where the table had been broken and whether the header has been really repainted in the new page
				TableElement table = Table;
				TableRowElement row = null;
				int counter = 0;
				int headerHeight = 0;
				// Sums the leading header rows, from index 0 and at most 82 of them, each with the
				// cell spacing. counter ends at the number of header rows.
				for (; counter < 82; counter++)
				{
                    row = getRow(counter);
					if (row == null || (!row.Header))
						break;
					headerHeight += row.OuterHeightIgnoringRowspans + table.CellSpacing;
				}
				// This row was pushed to a new page on an earlier pass. Clear the mark so it is
				// handled once, and reprint the header above the row if header and row fit on one
				// page together.
				if (row != null && this.BrokenHere)
				{
					this.BrokenHere = false;
					table.TableBreakAt = - 1;
					if (this.Document.EnableTableBreaks && counter > 0 && headerHeight > 0 
						&& headerHeight + getOuterHeight() < g.UserSpaceHeight)
					{
						// move the top of the row down. Make sure the row and its header will fit one page as whole.
						int vertOffset = table.VerticalOffset;
						if (table.reprintHead(x, y + OffsetY + vertOffset, clip, g, currentRowIndex()) > 0)
						{
							g.shiftOrigin(headerHeight + vertOffset);
							table.HeaderInsertedBefore = currentRowIndex();
						}
					}
				}
				// The row does not fit, so the page breaks before it and the row is not painted.
				// Only the first such row records the table break.
				if (!g.fitsTheCurrentPage(y + OffsetY, getOuterHeight()))
				{
					g.pageBreak(y + OffsetY);
					if (table.TableBreakAt < 0)
					{
						BrokenHere = true;
						table.TableBreakAt = currentRowIndex();
					}
					return ;
				}
			}
			if (Height > 0 && Width > 0)
			{
				// The returned image is kept for later calls. A null result flips the flag passed
				// on the next call.
				this.emulatedTableBgImage = fillBackground(x, y + OffsetY, g, Width, emulatedTableBgImage, EmulatedTableBgImageRecieved);
				if (this.emulatedTableBgImage == null)
				{
					EmulatedTableBgImageRecieved = true;
				}
			}
		}
	}
}
