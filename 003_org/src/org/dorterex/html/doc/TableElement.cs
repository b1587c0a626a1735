/*
 * Lays out and paints an HTML table whose children are row elements. normalizeTable must run
 * first: it evens out the rows, drops redundant rows and columns, and builds cellGrid, a
 * row-by-column grid of cell references. layout uses that grid, along with column-width and
 * row-height calculators, to size and place every row and cell. paint then draws the rows and
 * cells in two passes and handles PDF page breaks and repeated header rows. The cached spacing,
 * column count and remembered layout inputs are shared by these phases, and reLayout replays the
 * last layout.
 */
using System.Collections;
using System.Drawing;

using org.dorterex.html.util;
using org.dorterex.html.doc.util;
using org.dorterex.html.doc.view;
using org.dorterex.html.doc.css;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc
{
	public class TableElement:BranchElement
	{
		/// <summary>
		/// One array per remaining row and one slot per column, each slot holding the cell that
		/// covers it. A cell spanning rows or columns sits in several slots, and DummyCellElement
		/// fills slots no real cell covers. Two slots form one span exactly when they hold the same
		/// reference.
		/// </summary>
		private TableCellElement[][] cellGrid;
		private static int layoutCounter;
		/// <summary>
		/// A clone of the area passed to the last layout, so reLayout can repeat it even though
		/// layout overwrites the caller's area width.
		/// </summary>
		private Area lastParentArea;
		private int lastLayoutMode;
		/// <summary>
		/// The image returned by fillBackground, kept between paints; backgroundUnavailable is set
		/// once that call returns null and is passed back on later paints.
		/// </summary>
		private PD4ImageWrapper backgroundImage;
		private bool backgroundUnavailable;
		private static bool useNewLayout;
		private bool collapseBorders;
		/// <summary>
		/// Set by a PAGE_BREAK child and cleared by the next TR child, which gets
		/// ExtraPageBreakBefore.
		/// </summary>
		private bool pageBreakPending;
		/// <summary>
		/// -1 until known; the ColumnsCount getter fills it in, and column merging in
		/// normalizeTable lowers it.
		/// </summary>
		private int columnsCount = -1;
		/// <summary>
		/// -1 until the first layout resolves it from the attributes; after that it is kept across
		/// layouts.
		/// </summary>
		private int cellSpacing = -1;
		/// <summary>
		/// -1 means no limit; when positive, the second paint pass stops at the row with this
		/// index.
		/// </summary>
		private int tableBreakAt = -1;
		/// <summary>
		/// -1 means none; paint resets it, and rows with a lower index are skipped in the cell
		/// pass.
		/// </summary>
		private int headerInsertedBefore = -1;
		/// <summary>
		/// -1 until showEmptyCell reads the attribute, then 0 or 1.
		/// </summary>
		private int emptyCellsMode = -1;
		// attribute names and values the table layout reads
		private const string explicitTableBorders = "collapse";
		private const string collapseAttribute = "border-collapse";
		private const string CELLPADDING = "cellpadding";
		private const string HARD_HEIGHT = "height";
		private const string STRING_VALIGN = HtmlAttribute.VERTICAL_ALIGN; // CssUtil keeps the valign attribute as vertical-align
		private const string PDTEXT = "middle";
		private const string STRING_CENTER = "center";
		private const string STRING_TOP = "top";
		private const string STRING_BOTTOM = "bottom";
		private const string STRING_AUTO = "auto";
		private const string STRING_PAGEBREAK_INSIDE = "page-break-inside";
		
		/// <summary>
		/// Sets the static flag so layout takes the layoutNewSchool path.
		/// </summary>
		static TableElement()
		{
			useNewLayout = true;
		}
		
		virtual public int ColumnsCount
		{
			get
			{
				// A negative value means the count was never computed. It is then taken from the
				// first row and cached. With no rows it returns 0 without caching, so a later call
				// can still compute it.
				if (columnsCount < 0)
				{
					if (ChildCount > 0)
					{
						TableRowElement element = (TableRowElement) getChildAt(0);
						columnsCount = element.getColumnsNumber();
					}
					else
					{
						return 0;
					}
				}
				return columnsCount;
			}
			
		}
		/// <summary>
		/// The distance from the table's outer top edge to its content: margin plus border plus
		/// padding.
		/// </summary>
		virtual public int VerticalOffset
		{
			get
			{
				return TopMargin + TopBorder + TopPadding;
			}
			
		}
		virtual public int TableBreakAt
		{
			get
			{
				return tableBreakAt;
			}
			
			set
			{
				this.tableBreakAt = value;
			}
			
		}
		virtual public int CellSpacing
		{
			get
			{
				return cellSpacing;
			}
			
		}
		virtual public int HeaderInsertedBefore
		{
			get
			{
				return headerInsertedBefore;
			}
			
			set
			{
				this.headerInsertedBefore = value;
			}
			
		}
		virtual public bool CollapseBorder
		{
			get
			{
				return collapseBorders;
			}
			
		}
		virtual public bool BreakBefore
		{
			get
			{
				return pageBreakPending;
			}
			
		}
		
		public TableElement(Element parent, Hashtable attributes, HtmlTag tag, Document document, Span span):base(parent, attributes, tag, document, span)
		{
			// Compared case-insensitively and read only once, here, so a later change to
			// border-collapse has no effect. A missing attribute yields the empty default and
			// leaves borders separate.
			collapseBorders = explicitTableBorders.ToUpper().Equals(getAttributeValue(collapseAttribute, string.Empty, false).ToUpper());
		}
		
		public override string ToString()
		{
			return "Table (" + Tag + ")";
		}
		
		/// <summary>
		/// Builds cellGrid, so layout and the isIn* helpers depend on it. It gives every row the
		/// widest row's column count, drops rows that add nothing new, then removes duplicate
		/// columns, reporting each changed row through submitCellsChange.
		/// </summary>
		public virtual void  normalizeTable()
		{
			// every row of a table should contain the same number of columns
			// and that equals "ColumnsCount"


            int[] b = new int[this.ChildCount];

            if (this.ChildCount > 0)
            {
                // A zero-filled scratch array with one entry per row, passed to every row's
                // getColumnsNumber call.
                SupportClass.ArraysSupport.FillArray(b, (object)0);
            }
			int max = 0;
			int i;
			for (i = 0; i < ChildCount; i++)
			{
				TableRowElement row = getRow(i);
				max = System.Math.Max(row.getColumnsNumber(b), max);
			}
			
			// updating the initial number of cells, for each row
			int j;
			for (j = 0; j < ChildCount; j++)
			{
				TableRowElement row = getRow(j);
				row.updateColumnsNumber(max);
			}
			// setting the dummy cells to the end of each row
			int k;
			for (k = 0; k < ChildCount; k++)
			{
				TableRowElement row = getRow(k);
				row.orderCells();
			}
			
			// Starts as all nulls, so the first row holding a real cell always counts as a
			// conflict and is kept.
			TableCellElement[] lastRow = new TableCellElement[ColumnsCount];
			ArrayList toRemove = new ArrayList();
			
			// rows that repeat the previous row's cells or hold only dummy cells are dropped
			IEnumerator i1 = ChildIterator;
			while (i1.MoveNext())
			{
				TableRowElement row = (TableRowElement) i1.Current;
				TableCellElement[] cRow = row.Columns;
				bool conflict = false;
                bool onlyDummy = true;
				for (int m = 0; m < cRow.Length; m++)
				{
					if (!(cRow[m] is DummyCellElement))
					{
						onlyDummy = false;
						// A real cell that differs from the one above in the same slot means the
						// row holds a new cell.
						if (lastRow[m] != cRow[m])
						{
							conflict = true;
							break;
						}
					}
				}
				// A row is dropped when every real cell it holds also appears in the same slot of
				// the previous row, for example a row covered entirely by rowspans from above. It
				// is also dropped when it has only dummy cells or no cells at all.
				if (!conflict || onlyDummy)
				{
					toRemove.Add(i1.Current);
				}
				// Compared against the row just seen, even when that row is being dropped.
				lastRow = cRow;
			}
			int i2;
			for (i2 = 0; i2 < toRemove.Count; i2++)
			{
				children.Remove(toRemove[i2]);
			}
			toRemove.Clear();
			
			// Sized after the removals, so cellGrid has one entry per remaining child row, in
			// child order.
			cellGrid = new TableCellElement[ChildCount][];

            int z = 0;

			i1 = ChildIterator;
			while (i1.MoveNext())
			{
				if (toRemove.IndexOf(i1.Current) >= 0)
					continue;
				TableRowElement tr = (TableRowElement) i1.Current;
				cellGrid[z++] = tr.Columns;
			}

			// loop thru the columns, merging columns that hold the same cells in every row
			z = 0;
			// Compares column z with column z + 1 in every row. For example, rows [A,A,B] and
			// [C,C,D] match in columns 0 and 1, so one column is removed: columnsCount goes from 3
			// to 2 and the rows become [A,B] and [C,D].
			for (; z < ColumnsCount - 1; z++)
			{
				bool cj = false;
				bool empty = true;
				for (int x = 0; x < ChildCount; x++)
				{
					// Any real cell in the next column marks it as used.
					if (!(cellGrid[x][z + 1] is DummyCellElement))
					{
						empty = false; // there is at least a real TD in this column
					}
					if (cellGrid[x][z] != cellGrid[x][z + 1])
					{
						cj = true;
						empty = false;
						break;
					}
				}
				// no column difference detected, or the next column is unused
				if (!cj || empty)
				{
					// When the next column holds only dummy cells, z is moved forward so the copy
					// below drops column z + 1 instead of column z.
					if (empty)
					{
						z++;
					}
                    // The field is lowered directly, so ColumnsCount returns the reduced value
                    // from here on.
                    columnsCount--; // decrease columns number
                    for (int x = 0; x < ChildCount; x++)
                    {
                        TableRowElement row = getRow(x);
                        TableCellElement[] cRow = new TableCellElement[columnsCount];
                        // Copies slots 0 to z - 1, then everything after slot z, leaving out
                        // exactly one column index.
                        System.Array.Copy(cellGrid[x], 0, cRow, 0, z);
                        if (z + 1 < cellGrid[x].Length)
                        {
                            System.Array.Copy(cellGrid[x], z + 1, cRow, z, cRow.Length - z);
                        }
                        cellGrid[x] = cRow;
	
						// The row receives the new, shorter cell array so its own column list
						// matches the grid.
						row.submitCellsChange(cRow);
					}
					// z is put back and then lowered once more, so the loop's increment compares
					// the same position again against the column that shifted into it.
					if (empty)
					{
						z--;
					}
					// re-check the same position on the next iteration
					z--;
				}
			}
		}
		
		/// <summary>
		/// Returns the child index of the row, or -1 when it is not a child of this table.
		/// </summary>
		public virtual int getRowIndex(TableRowElement element)
		{
			
			for (int i = 0; i < ChildCount; i++)
			{
				if (element == getRow(i))
				{
					return i;
				}
			}
			return - 1;
		}

		/// <summary>
		/// Returns null for an index past the end or for a child that is not a TableRowElement, so
		/// callers must check for null.
		/// </summary>
		public virtual TableRowElement getRow(int index)
		{
			
			if (index >= ChildCount)
			{
				return null; // inner header added past the table ends
			}
			
			BranchElement be = (BranchElement) getChildAt(index);
			if (be is TableRowElement)
			{
				return (TableRowElement) be;
			}
			
			return null;
		}
		
		/// <summary>
		/// Writes a text picture of the rows to the console: a " ___" for each column of the first
		/// row, then each row's own dump.
		/// </summary>
		public virtual void  dump()
		{
			
			int j;
			for (j = 0; j < ChildCount; j++)
			{
				TableRowElement row = getRow(j);
				if (j == 0)
				{
					System.Console.Out.Write("    ");
					for (int i = 0; i < row.getColumnsNumber();i++)
					{
						System.Console.Out.Write(" ___");
					}
					System.Console.Out.WriteLine();
				}
				row.dump();
			}
			System.Console.Out.WriteLine();
		}

		/// <summary>
		/// Only TR children are added. A PAGE_BREAK child is not added; it marks the next TR to
		/// start a new page. Children with any other tag are not added at all.
		/// </summary>
		public override void  addChild(Element child)
		{
			if (child.Tag == HtmlConstants.TR)
			{
				if (pageBreakPending)
				{
					((TableRowElement) child).ExtraPageBreakBefore = true;
				}
				base.addChild(child);
				pageBreakPending = false;
			}
			if (child.Tag == HtmlConstants.PAGE_BREAK)
			{
				pageBreakPending = true;
			}
		}

        /// <summary>
        /// Needs an earlier layout call; it replays that call with the remembered area clone and
        /// mode.
        /// </summary>
        public virtual void reLayout()
        {
            layout(lastParentArea, lastLayoutMode);
        }
		
		/// <summary>
		/// useNewLayout is set in the static constructor and nothing shown changes it.
		/// </summary>
		public override void  layout(Area parentArea, int mode)
		{
			if (useNewLayout)
				layoutNewSchool(parentArea, mode);
			else
				layoutOldSchool(parentArea, mode);
		}

		/// <summary>
		/// Resolves spacing, borders and width, then measures each cell's minimum and maximum. It
		/// has the column calculator balance the widths, lays out each cell at its column width to
		/// gather height rules, and finally places rows and cells vertically. Empty rows are
		/// collapsed and the layout heights and vertical alignment applied.
		/// </summary>
		public virtual void  layoutNewSchool(Area parentArea, int mode)
		{
			headerInsertedBefore = - 1;
			tableBreakAt = - 1;
			// Cloned before parentArea.Width is overwritten further down, so reLayout sees the
			// caller's original width.
			lastParentArea = (Area) parentArea.Clone();
			lastLayoutMode = mode;
			
			// Resolved only once. The cellspacing attribute defaults to 2 and is clamped to at
			// least 0; a non-negative cell-spacing attribute replaces it.
			if (cellSpacing < 0)
			{
				cellSpacing = getIntAttributeValue("cellspacing", 2);
				cellSpacing = System.Math.Max(0, cellSpacing);
				int k = getIntAttributeValue("cell-spacing", - 1);
				if (k >= 0)
				{
					cellSpacing = k;
				}
			}
			
			bool collapseBorder = collapseBorders;
			// Collapsed borders remove the gap between cells on every layout.
			if (collapseBorder)
			{
				cellSpacing = 0;
			}
			
			// Done only once. The table's padding equals the cell spacing, which gives the gap
			// between the outer cells and the table border.
			if (!BordersInit)
			{
				setPaddings(cellSpacing, cellSpacing, cellSpacing, cellSpacing);
				initBorders(this, collapseBorder);
			}
			
			int okShift = LeftMargin + RightMargin;
			int parentAreaContentWidtn = parentArea.Width;
			
			int x0 = 0;
			bool autoWidth = false;
			// Example: with a parent width of 600 and margins of 10 and 10, okShift is 20, so an
			// automatic width gives x0 = 580.
			if (getSizeConverter("width") != null && mode == 1)
			{
				// property converter is the fastest check for percentage
				autoWidth = true;
				x0 = parentAreaContentWidtn - okShift;
			}
			else
			{
				// A negative result means the table has no usable width and is sized
				// automatically. A plain width of 400 gives x0 = 420, because the margins are
				// added on top. A width with a size converter uses w as it is.
				int w = getScaledAttributeValue("width", parentAreaContentWidtn, - 1);
				if (w < 0)
				{
					autoWidth = true;
					x0 = parentAreaContentWidtn - okShift;
				}
				else
				{
					if (getSizeConverter("width") != null)
					{
						x0 = w;
					}
					else
					{
						x0 = w + okShift;
					}
				}
			}
			
			// Changes the caller's area, which initArea then uses to set this element's box.
			parentArea.Width = x0;
			OffsetX = - 1;
			Width = - 1;
			
			initArea(parentArea);
			
			// Still negative only when normalizeTable never computed a column count, so nothing is
			// laid out and the table takes no height.
			if (columnsCount < 0)
			{
				Height = 0;
				return ;
			}
			
			// Unless mode is 2, mode becomes 0 for a table with an explicit positive width and 1
			// otherwise. Mode 1 later makes the cells lay out in mode 2.
			if (mode != 2)
			{
				if (getIntAttributeValue("width", - 1, false) > 0 || (mode != 1 && getScaledAttributeValue("width", parentAreaContentWidtn, - 1) > 0))
				{
					mode = 0;
				}
				else
				{
					mode = 1;
				}
			}
			
			// The cellpadding attribute, 1 by default, pads cells whose borders are not yet set
			// up.
			int th = getIntAttributeValue(CELLPADDING, 1, false);
			// cols[i] collects the cells whose top row is row i, so each cell is measured and
			// listed only once.
			ArrayList[] cols = new ArrayList[cellGrid.Length];
			int i, j;
			for (i = 0; i < cellGrid.Length; i++)
			{
				cols[i] = new ArrayList();
				for (j = 0; j < cellGrid[i].Length; j++)
				{
					TableCellElement tce = cellGrid[i][j];
					if (collapseBorder)
					{
						// A slot continuing a rowspan from the row above is skipped entirely,
						// because its borders were settled at the cell's top row.
						if (i > 0 && tce == cellGrid[i - 1][j])
							continue;
						setCollapsedBorder(tce, cellGrid, i, j, th);
					}
					else if (!tce.BordersInit)
					{
						// the cellpadding of the table, unless the cell's style gives a padding
						tce.setPaddings(th, th, th, th);
						tce.initBorders(tce, false);
					}
					
					// k becomes the last column in this row holding the same cell, the right end
					// of its colspan. Setting j = k afterwards skips the other slots of that span.
					int k = j;
					for (int l = cellGrid[i].Length - 1; l >= j; l--)
					{
						TableCellElement tce2 = cellGrid[i][l];
						if (tce2 == tce)
						{
							k = l;
							break;
						}
					}
					// Measures a cell only at its top row and records its row and column spans for
					// the width calculator.
					if (i <= 0 || cellGrid[i - 1][j] != tce)
					{
						tce.layoutMin();
						tce.layoutMax(mode);
						cols[i].Add(tce);
						updateSpans(tce, i, j);
					}
					j = k;
				}
			}
			
			int tableChromeHorizontal = LeftBorder + RightBorder;
			// The width calculator receives the per-row cell lists, the grid, the column count,
			// the current width plus spacing on both sides, the remembered parent width, margins,
			// horizontal borders, spacing, the automatic-width flag and the mode.
			FineColumnWidthCalculator twf2 = new FineColumnWidthCalculator(cols, cellGrid, columnsCount, Width + (cellSpacing * 2), lastParentArea.Width, okShift,
				tableChromeHorizontal, cellSpacing, autoWidth, mode);
            twf2.balanceColumnWidths();

			// Tracks a height for each row. The table's height attribute, 0 when absent, is passed
			// in as well.
			ColumnHeightCalculator thf = new ColumnHeightCalculator(ChildCount, cellSpacing, getIntAttributeValue(HARD_HEIGHT, 0, false));
			for (int i2 = 0; i2 < ChildCount; i2++)
			{
				TableRowElement tr = (TableRowElement) getChildAt(i2);
				// A positive height attribute on a row becomes a rule that covers only that row.
				int rowHeight = tr.getIntAttributeValue(HARD_HEIGHT, - 1, false);
				if (rowHeight > 0)
				{
					// the height of a row is the least height of its cells
					thf.addHeightRule(i2, i2 + 1, rowHeight);
				}
				IEnumerator i4 = tr.ChildIterator;
				while (i4.MoveNext())
				{
					TableCellElement tce = (TableCellElement) i4.Current;
					int x1 = twf2.getCellWidth(tce, i2);
					int tcXPos = twf2.getCellPosition(tce, i2);
					// The height hint comes from the cell's height attribute, then the table's,
					// and then the table's current Height.
					int cellHtHint = tce.getIntAttributeValue(HARD_HEIGHT, - 1, false);
					if (cellHtHint < 0)
						cellHtHint = getIntAttributeValue(HARD_HEIGHT, - 1, false);
					if (cellHtHint < 0)
						cellHtHint = Height;
					tce.layout(new Area(tcXPos, 0, x1, cellHtHint), (mode == 1 ? 2 : 0));
					// A positive span means the cell starts in this row. Its measured outer height
					// becomes a rule across all the rows it spans, and a fixed inner height
					// becomes a predefined rule.
					int rowSpan = thf.getRowSpan(cellGrid, i2, tce);
					if (rowSpan > 0)
					{
						thf.addHeightRule(i2, i2 + rowSpan, tce.getOuterHeight());
						int clh = tce.HardcodedInnerHeight;
						if (clh > 0)
						{
							thf.addPredefinedHeightRule(i2, i2 + rowSpan, clh);
						}
					}
				}
			}
			thf.recompute();
			int tx1 = twf2.TableWidth; // the rows span the cells: the content box of the table (the borders are outside it)
			int tx2 = OffsetX - cellSpacing;
			// The total height removed so far by collapsed empty rows. Every later row and cell is
			// moved up by this amount.
			int pos = 0;
			for (int i6 = 0; i6 < ChildCount; i6++)
			{
				TableRowElement tr = (TableRowElement) getChildAt(i6);
				IEnumerator i3 = tr.ChildIterator;
				int tc_y = 0;
				int tc_h = 0;
				// True when every slot of this grid row is one of the row's own cells, with no
				// cell spanning down from above. Any cell below with content, a fixed inner
				// height, or showEmptyCell true clears it.
				bool ehRuleExists = isRowEmptyDueToCell(tr.Children, i6);
				while (i3.MoveNext())
				{
					TableCellElement tce = (TableCellElement) i3.Current;
					int rowSpan = thf.getRowSpan(cellGrid, i6, tce);
					if (rowSpan > 0)
					{
						int height = thf.getCellHeight(cellGrid, i6, rowSpan, tce);
						int y1 = thf.getCellPosition(cellGrid, i6, rowSpan, tce);
						int ntch = tce.getContentHeight();

						// A cell with no content and no fixed height is given height 0 unless
						// showEmptyCell returns true.
						if (!(ntch > 0 || tce.HardcodedInnerHeight > 0 || showEmptyCell()))
							height = 0;
						else
							ehRuleExists = false;
						tc_y = System.Math.Max(tc_y, y1);
						tc_h = System.Math.Max(tc_h, height);
						string align = tce.getAttributeValue(STRING_VALIGN, AbstractElement.DEFAULT_ALIGN);
						if (align == null)
						{
							align = "";
						}

						int tceWidth;
						// Vertical-text cells that are not top-aligned are laid out again at their
						// final height plus one. Their width is then put back, so the column width
						// stays as the calculator set it.
						if (tce.TBRL && !STRING_TOP.ToUpper().Equals(align.ToUpper()))
						{
							// re-measure vertical table cells
							tceWidth = tce.Width;
							tce.layout(new Area(tce.BoxX, 0, tce.Width, height + 1)
								, (mode == 1 ? 2 : 0)
								);
							// remember original width
							tce.Width = tceWidth;
						}

						tce.setOuterHeight(height);
						// The cell's and the row's top positions are moved up by the heights
						// collapsed above.
						tce.OuterY = y1 - pos;
						tr.OuterY = y1 - pos;
						// set vertical aligns
						string valign = tce.getAttributeValue(STRING_VALIGN, PDTEXT, true);
						if (PDTEXT.ToUpper().Equals(valign.ToUpper()) || STRING_CENTER.ToUpper().Equals(valign.ToUpper()))
						{
							tce.setVAlign(1, ntch);
						}
						else if (STRING_BOTTOM.ToUpper().Equals(valign.ToUpper()))
						{
							tce.setVAlign(2, ntch);
						}
					}
				}
				// takes into account cell spacing
				tr.OffsetX = tx2;
				tr.OffsetY = tc_y - pos;
				tr.Width = tx1;
				tr.Height = tc_h;
				// The row is marked empty, and its height plus one cell spacing is taken off every
				// row below it and off the table height.
				if (ehRuleExists)
				{
					pos += (tc_h + cellSpacing);
					tr.EmptyRow = true;
				}
			}

			// The bottom spacing is left out, and the height of the collapsed rows is removed.
			Height = thf.TableHeight - cellSpacing - pos;
			Width = twf2.TableWidth;
			
			layoutCounter--;
		}
		
		/// <summary>
		/// Returns true when every cell referenced by this grid row is a child of the row; a row
		/// with no slots also gives true.
		/// </summary>
		private bool isRowEmptyDueToCell(ArrayList row, int rowIndex)
		{
			for (int i = 0; i < this.cellGrid[rowIndex].Length; ++i)
			{
				if (!row.Contains(this.cellGrid[rowIndex][i]))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Used for collapsed borders. Each cell keeps its own right and bottom borders, and draws
		/// a top or left border only by the amount it is thicker than the neighbour or table edge
		/// it touches, so a shared edge is not drawn twice.
		/// </summary>
		private void  setCollapsedBorder(TableCellElement cell, TableCellElement[][] rows, int i, int j, int th)
		{
			if (!cell.BordersInit)
			{
				if (th >= 0)
				{
					cell.LeftPadding = th;
					cell.RightPadding = th;
					cell.TopPadding = th;
					cell.BottomPadding = th;
				}
				cell.initBorders(cell, false);
			}
			TableCellElement tce = cell;
			// Starts with the top and left borders at zero and the right and bottom borders as the
			// cell's own.
			Borders cb = new Borders(0, tce.RightBorder, tce.BottomBorder, 0);
			// horisontal
			if (i == 0)
			{
				if (TopBorder == 0)
				{
					cb.Top = tce.TopBorder;
				}
				else
				{
					if (tce.TopBorder > TopBorder)
						cb.Top = tce.TopBorder - TopBorder;
				}
			}
			else
			{
				// Example: a top border of 3 under a cell whose bottom border is 1 draws 2, so the
				// shared edge totals 3.
				if (rows[i - 1][j] != cell && rows[i - 1][j].BottomBorder < tce.TopBorder)
					cb.Top = tce.TopBorder - rows[i - 1][j].BottomBorder;
			}
			// In the last row the table's bottom border is taken off. A cell bottom of 3 under a
			// table bottom of 1 leaves 2, and a table bottom at least as thick as the cell's
			// removes it.
			if (i == rows.Length - 1)
			{
				if (BottomBorder >= cb.Bottom)
				{
					cb.Bottom = 0;
				}
				else
				{
					cb.Bottom -= BottomBorder;
				}
			}
			// vertical
			if (j == 0)
			{
				if (LeftBorder == 0)
				{
					cb.Left = tce.LeftBorder;
				}
				else
				{
					if (tce.LeftBorder > LeftBorder)
						cb.Left = tce.LeftBorder - LeftBorder;
				}
			}
			else
			{
				// Works like the top edge, against the right border of the cell to the left.
				if (rows[i][j - 1] != cell && rows[i][j - 1].RightBorder < tce.LeftBorder)
					cb.Left = tce.LeftBorder - rows[i][j - 1].RightBorder;
			}
			// Checks the last column against the first row's length, because normalizeTable gives
			// every row the same length.
			if (j == rows[0].Length - 1)
			{
				if (RightBorder >= cb.Right)
				{
					cb.Right = 0;
				}
				else
				{
					cb.Right -= RightBorder;
				}
			}
			cell.setBorders(cb.Top, cb.Right, cb.Bottom, cb.Left);
		}
		
		/// <summary>
		/// The older layout path. It uses the same width and mode set-up, but feeds a
		/// ColumnWidthCalculator with width, proportion, minimum and maximum rules from every cell
		/// slot, including rowspan continuations. It then places each row with setArea.
		/// </summary>
		public virtual void  layoutOldSchool(Area parentArea, int mode)
		{
			headerInsertedBefore = - 1;
			tableBreakAt = - 1;
			lastParentArea = (Area) parentArea.Clone();
			lastLayoutMode = mode;
			
			if (cellSpacing < 0)
			{
				cellSpacing = getIntAttributeValue("cellspacing", 2);
				cellSpacing = System.Math.Max(0, cellSpacing);
				int k = getIntAttributeValue("cell-spacing", - 1);
				if (k >= 0)
				{
					cellSpacing = k;
				}
			}
			
			// Borders are set up before the paddings here, the reverse of layoutNewSchool, and the
			// borders are always collapsed.
			if (!BordersInit)
			{
				initBorders(this, true);
				setPaddings(cellSpacing, cellSpacing, cellSpacing, cellSpacing);
			}
			
			int okShift = LeftMargin + RightMargin;
			int parentAreaContentWidtn = parentArea.Width;
			
			int x0 = 0;
			bool autoWidth = false;
			if (getSizeConverter("width") != null && mode == 1)
			{
				// property converter is the fastest check for percentage
				autoWidth = true;
				x0 = parentAreaContentWidtn - okShift;
			}
			else
			{
				int w = getScaledAttributeValue("width", parentAreaContentWidtn, - 1);
				if (w < 0)
				{
					autoWidth = true;
					x0 = parentAreaContentWidtn - okShift;
				}
				else
				{
					if (getSizeConverter("width") != null)
					{
						x0 = w;
					}
					else
					{
						x0 = w + okShift;
					}
				}
			}
			
			parentArea.Width = x0;
			OffsetX = - 1;
			Width = - 1;
			
			initArea(parentArea);
			
			if (columnsCount < 0)
			{
				Height = 0;
				return ;
			}
			
			if (mode != 2)
			{
				if (getIntAttributeValue("width", - 1, false) > 0 || (mode != 1 && getScaledAttributeValue("width", parentAreaContentWidtn, - 1) > 0))
				{
					mode = 0;
				}
				else
				{
					mode = 1;
				}
			}
			
			// Gets the parent width minus margins, not the remembered clone used by the newer
			// path.
			ColumnWidthCalculator twf = new ColumnWidthCalculator(columnsCount, Width, parentAreaContentWidtn - okShift, cellSpacing, autoWidth, mode);
			for (int i = 0; i < cellGrid.Length; i++)
			{
				for (int j = 0; j < cellGrid[i].Length; j++)
				{
					// the cell
					TableCellElement tce = cellGrid[i][j];
					
					// check for span
					int k = j;
					for (int z = cellGrid[i].Length - 1; z >= j; z--)
					{
						TableCellElement tce2 = cellGrid[i][z];
						if (tce2 == tce)
						{
							k = z;
							break;
						}
					}
					
					tce.layoutMin();
					tce.layoutMax(mode);
					
					// The horizontal border and padding of the cell, passed with its percentage
					// factor so the proportion rule can allow for them.
					int s = tce.LeftBorder + tce.RightBorder + tce.LeftPadding + tce.RightPadding;
					
					int width = tce.HardcodedOuterWidth;
					if (width > 0)
					{
						twf.addWidthRule(j, k + 1, width);
					}
					CssRuntime.SizeConverter wc = tce.getSizeConverter("width");
					if (wc != null)
					{
						twf.addProportionRule(j, k + 1, wc.Factor, s);
					}
					// prevent non-overflowable elements out of borders
					if (width > 0)
					{
						// A fixed width becomes the column's maximum, but is never below the
						// cell's minimum width, so content that cannot wrap still fits.
						twf.addMaxWidthRule(j, k + 1, System.Math.Max(width, tce.MinWidth));
					}
					else
					{
						twf.addMaxWidthRule(j, k + 1, tce.MaxWidth);
					}
					twf.addMinWidthRule(j, k + 1, tce.MinWidth);
					j = k;
				}
			}
			
			twf.recompute();

            ColumnHeightCalculator thf = new ColumnHeightCalculator(ChildCount, cellSpacing, getIntAttributeValue(HARD_HEIGHT, 0, false));
			for (int i = 0; i < ChildCount; i++)
			{
				TableRowElement tr = (TableRowElement) getChildAt(i);
				IEnumerator i1 = tr.ChildIterator;
				while (i1.MoveNext())
				{
					TableCellElement tce = (TableCellElement) i1.Current;
					int x1 = twf.getCellWidth(cellGrid[i], tce);
					int x2 = twf.getCellPosition(cellGrid[i], tce);
					tce.layout(new Area(x2, 0, x1, Height), (mode == 1 ? 2 : 0));
					int rowSpan = thf.getRowSpan(cellGrid, i, tce);
					if (rowSpan > 0)
					{
						thf.addHeightRule(i, i + rowSpan, tce.getOuterHeight());
						int clh = tce.HardcodedOuterHeight;
						if (clh > 0)
						{
							thf.addPredefinedHeightRule(i, i + rowSpan, tce.HardcodedOuterHeight);
						}
					}
				}
			}
			thf.recompute();
			// The row width is the calculated table width without the table's left and right
			// borders.
			int tx1 = twf.TableWidth - LeftBorder - RightBorder;
			int tx2 = OffsetX - cellSpacing;
			for (int i = 0; i < ChildCount; i++)
			{
				TableRowElement tr = (TableRowElement) getChildAt(i);
				IEnumerator i1 = tr.ChildIterator;
				int y = 0;
				int h = 0;
				while (i1.MoveNext())
				{
					TableCellElement tce = (TableCellElement) i1.Current;
					int rowSpan = thf.getRowSpan(cellGrid, i, tce);
					if (rowSpan > 0)
					{
						int height = thf.getCellHeight(cellGrid, i, rowSpan, tce);
						int y1 = thf.getCellPosition(cellGrid, i, rowSpan, tce);
						y = System.Math.Max(y, y1);
						h = System.Math.Max(h, height);
						tce.setOuterHeight(height);
						tce.OuterY = y1;
						int ntch = tce.getContentHeight();
						// set vertical aligns
						string valign = tce.getAttributeValue(STRING_VALIGN, PDTEXT, true);
						if (PDTEXT.ToUpper().Equals(valign.ToUpper()) || STRING_CENTER.ToUpper().Equals(valign.ToUpper()))
						{
							tce.setVAlign(1, ntch);
						}
						else if (STRING_BOTTOM.ToUpper().Equals(valign.ToUpper()))
						{
							tce.setVAlign(2, ntch);
						}
					}
				}
				// Each row's box is placed at the lowest top and the largest height found among
				// the cells that start in it.
				tr.setArea(tx2, y, tx1, h);
			}
			
			Height = thf.TableHeight - cellSpacing;
			Width = twf.TableWidth;
			
			layoutCounter--;
		}
		
		/// <summary>
		/// Counts how many consecutive slots below and to the right hold the same cell. For
		/// example, a cell in [0][0], [0][1] and [1][0] gets rowspan 2 and colspan 2.
		/// </summary>
		private void  updateSpans(TableCellElement cell, int i, int j)
		{
			int rowspan = 1;
			int colspan = 1;
			
			int k;
			for (k = i + 1; k < cellGrid.Length; k++)
			{
				TableCellElement tce = cellGrid[k][j];
				if (tce == cell)
				{
					rowspan++;
				}
				else
				{
					break;
				}
			}
			for (k = j + 1; k < cellGrid[i].Length; k++)
			{
				TableCellElement tce = cellGrid[i][k];
				if (tce == cell)
				{
					colspan++;
				}
				else
				{
					break;
				}
			}
			
			cell.updateRowSpan(rowspan);
			cell.updateColSpan(colspan);
		}
		
		/// <summary>
		/// Returns 0 unless the row is marked BrokenHere and at least one of its cells has a top
		/// border below 1. Otherwise it returns the thinnest positive bottom border of the row
		/// above, plus the cell spacing.
		/// </summary>
		private int handleBrokenTableCell(TableRowElement thisRow)
		{
			if (!thisRow.BrokenHere)
				return 0;

            bool hasTopBorder = false;
            int i;
            for (i = 0; i < thisRow.ChildCount; i++)
            {
                TableCellElement te = (TableCellElement)thisRow.getChildAt(i);
                if (te.TopBorder < 1)
                {
                    hasTopBorder = true;
                }
            }
            if (!hasTopBorder)
            {
                return 0;
            }

            // Example: bottom borders of 0, 2 and 1 in the row above give tb = 1, and with a
            // spacing of 2 the result is 3.
            int tb = -1;
            int ind = thisRow.currentRowIndex() - 1;
            if (ind >= 0)
            {
                TableRowElement tr = getRow(ind);
                if (tr != null)
                {
                    for (i = 0; i < tr.ChildCount; i++)
                    {
                        TableCellElement tce = (TableCellElement)tr.getChildAt(i);
                        int tce_b = tce.BottomBorder;
                        if (tce_b > 0)
                        {
                            if (tb < 0)
                            {
                                tb = tce_b;
                            }
                            else
                            {
                                tb = System.Math.Min(tb, tce_b);
                            }
                        }
                    }
                }
            }
			if (tb < 0)
			{
				tb = 0;
			}
			if (tb > 0)
			{
				tb += cellSpacing;
			}
			return tb;
		}

		/// <summary>
		/// Paints in two passes, all rows first and then the cells row by row, so cells draw over
		/// row backgrounds. Table borders are drawn last.
		/// </summary>
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;
			
			headerInsertedBefore = - 1;
			
            // The table registered as the document's table of contents is laid out again, with the
            // remembered inputs, before each paint.
            if ( Document.TocDefined && this == Document.TocTable )
			{
				reLayout();
			}
			
			processPageBreaks(y, clip, g, 0);
			
			x += OffsetX;
			y += OffsetY;
			
			TableRowElement row;
			// avoid a page break inside the table unless there is enough room to keep the first rows
			if (Document.PdfGeneration && Height > 0 && STRING_AUTO.ToUpper().Equals(getAttributeValue(STRING_PAGEBREAK_INSIDE, STRING_AUTO, false).ToUpper()))
			{
				// When generating PDF with page-break-inside auto, a table that does not fit moves
				// to a new page from its outer top, and nothing is painted on this call.
				if (!g.fitsTheCurrentPage(y - TopMargin - TopBorder, getOuterHeight()))
				{
					g.pageBreak(y - TopMargin - TopBorder);
					return ;
				}
				// A header row followed by a second row is kept together; if the two with spacing
				// do not fit, the page breaks before the table.
				row = getRow(0);
				if (row != null && row.Header)
				{
					int rowTotalHeight = row.getOuterHeight() + CellSpacing;
					row = getRow(1);
					if (row != null)
					{
						rowTotalHeight += row.getOuterHeight() + CellSpacing;
						if (!g.fitsTheCurrentPage(y, rowTotalHeight))
						{
							g.pageBreak(y);
							return ;
						}
					}
				}
			}

			
			this.backgroundImage = fillBackground(x, y, g, Width, this.backgroundImage, backgroundUnavailable);
			if (backgroundImage == null)
			{
				backgroundUnavailable = true;
			}
			
			int i = 0;
			IEnumerator i1 = ChildIterator;
			while (i1.MoveNext())
			{
				// paint the rows
				row = (TableRowElement) i1.Current;
				// Rows above the clip are skipped, and painting stops at the first row starting
				// below it, with a 2-unit tolerance. This relies on the rows being in
				// top-to-bottom order.
				if (y + row.OuterOffsetY + row.getOuterHeight() + 2 < clip.Y)
					continue;
				
				if (y + row.OuterOffsetY - 2 > clip.Y + clip.Height)
					break;
				// A row continued after a page break can move the device origin down by the amount
				// from handleBrokenTableCell.
				int tb = handleBrokenTableCell(row);
				if (tb > 0)
				{
					bool totalTableShift = true;
					// When table breaks are enabled and the first row is a header, the origin is
					// not shifted.
					if (this.Document.EnableTableBreaks)
					{
						TableRowElement fr = getRow(0);
						if (fr != null && fr.Header)
						{
							totalTableShift = false;
						}
					}
					if (totalTableShift)
						g.shiftOrigin(tb);
				}
				
				row.paint(x, y, clip, g);
			}
			i = 0;
			bool prevRowBreakFlag = false;
			i1 = ChildIterator;
			while (i1.MoveNext())
			{
				TableRowElement row1 = (TableRowElement) i1.Current;
				// A row after one whose cells caused a page break no longer counts as broken here.
				if (prevRowBreakFlag)
					row1.BrokenHere = false;
				
				// i is compared before it is incremented, so rows whose index is below
				// HeaderInsertedBefore are skipped. After the reset at the start of paint, no row
				// is skipped unless that value is set again.
				if (i++ < HeaderInsertedBefore)
					continue;
				// i is now the row's index plus one. For example, with tableBreakAt 3, rows 0 to 2
				// are painted and row 3 stops the pass.
				if (tableBreakAt > 0 && i > tableBreakAt)
					break;
				
				int n = 0;
				// The page-break count before painting a row's cells, so a break during them can
				// be detected.
				if (this.Document.PdfGeneration)
				{
					n = g.PageBreaksNr;
				}
				IEnumerator i2 = row1.ChildIterator;
				while (i2.MoveNext())
				{
					// paint the cells
					TableCellElement tce = (TableCellElement) i2.Current;
					if (g == null)
					{
						System.Console.Out.WriteLine(tce.ToString());
						continue;
					}
					if (y + tce.OuterOffsetY + tce.getOuterHeight() + 2 < clip.Y)
						continue;
					if (y + tce.OuterOffsetY - 2 > clip.Y + clip.Height)
						break;
					tce.paint(x, y, clip, g);
				}
				// A break inside the row removes the row limit and flags the following row.
				if (this.Document.PdfGeneration && n != g.PageBreaksNr)
				{
					TableBreakAt = -1;
					// in fact it's a new row to be reprinted
					prevRowBreakFlag = true;
				}
			}
			
			// Drawn after every row and cell, so the table border lies on top.
			drawBorders(x, y, g, Width);
		}
		
		/// <summary>
		/// Paints the leading header rows again at the given position and returns the tallest outer
		/// height of their cells. It returns 0 when no reprint is needed or when any header row or
		/// cell lies outside the clip.
		/// </summary>
		public virtual int reprintHead(int x, int y, Rectangle clip, PD4Device g, int insertedBefore)
		{
			int theight = 0;
			// Nothing is reprinted for position 0 or for the position already recorded in
			// HeaderInsertedBefore.
			if (insertedBefore == 0 || HeaderInsertedBefore == insertedBefore)
			{
				return theight;
			}
			IEnumerator i1 = ChildIterator;
			while (i1.MoveNext())
			{
				TableRowElement row = (TableRowElement) i1.Current;
				if (!row.Header)
				{
					break;
				}
				// A single header row outside the clip cancels the whole reprint.
				if (y + row.OuterOffsetY + row.getOuterHeight() + 2 < clip.Y)
					return 0;
				
				if (y + row.OuterOffsetY - 2 > clip.Y + clip.Height)
					return 0;
				
				row.paint(x, y, clip, g);
			}
			
			// As in paint, the rows are painted in one pass and their cells in a second.
			i1 = ChildIterator;
			while (i1.MoveNext())
			{
				TableRowElement row = (TableRowElement) i1.Current;
				if (!row.Header)
				{
					break;
				}
				IEnumerator i2 = row.ChildIterator;
				while (i2.MoveNext())
				{
					// paint the cells
					TableCellElement tce = (TableCellElement) i2.Current;
					if (g == null)
					{
						System.Console.Out.WriteLine(tce.ToString());
						continue;
					}
					if (y + tce.OuterOffsetY + tce.getOuterHeight() + 2 < clip.Y)
					{
						return 0;
					}
					if (y + tce.OuterOffsetY - 2 > clip.Y + clip.Height)
					{
						return 0;
					}
					
					tce.paint(x, y, clip, g);
					// Only cell heights count, so the result covers the tallest cell across all
					// header rows, not their combined height.
					theight = System.Math.Max(theight, tce.getOuterHeight());
				}
			}
			return theight;
		}


        #region Additions

        /// <summary>
        /// Checks whether given cell lies in the first column of this table
        /// </summary>
        /// <param name="cell">Cell to check</param>
        /// <returns></returns>
        internal virtual bool isInFirstColumn(TableCellElement cell)
        {
            for (int x = 0; x < cellGrid.Length; x++)
            {
                if (cellGrid[x][0] == cell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether given cell lies in the last column of this table
        /// </summary>
        /// <param name="cell">Cell to check</param>
        /// <returns></returns>
        internal virtual bool isInLastColumn(TableCellElement cell)
        {
            for (int x = 0; x < cellGrid.Length; x++)
            {
                if (cellGrid[x][cellGrid[x].Length - 1] == cell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether given cell lies in the last row of this table
        /// </summary>
        /// <param name="cell">Cell to check</param>
        /// <returns></returns>
        internal virtual bool isInLastRow(TableCellElement cell)
        {
            // Indexes the last grid row directly, so cellGrid must be built and non-empty.
            for (int x = 0; x < cellGrid[cellGrid.Length - 1].Length; x++)
            {
                if (cellGrid[cellGrid.Length - 1][x] == cell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether given cell lies in the first row of this table
        /// </summary>
        /// <param name="cell">Cell to check</param>
        /// <returns></returns>
        internal virtual bool isInFirstRow(TableCellElement cell)
        {
            for (int x = 0; x < cellGrid[0].Length; x++)
            {
                if (cellGrid[0][x] == cell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks, from the table's empty-cells attribute, whether empty cells are shown.
        /// The result is cached.
        /// </summary>
        /// <returns></returns>
        public virtual bool showEmptyCell()
        {
            // Reads the attribute once. It returns true only when empty-cells equals "off",
            // ignoring case; any other value or no attribute gives false.
            if (emptyCellsMode < 0)
            {
                string st = getAttributeValue("empty-cells", string.Empty, false);
                if ("off".ToUpper().Equals(st.ToUpper()))
                {
                    emptyCellsMode = 1;
                }
                else
                {
                    emptyCellsMode = 0;
                }
            }
            return emptyCellsMode > 0;
        }

        #endregion
	}
}
