using System;
using System.Collections;

namespace org.dorterex.html.doc.util
{
	/// <summary>
	/// Column widths of a table from its measured cells: each cell (laid out by TableCellElement.layoutMin/layoutMax)
	/// gives rules for the columns it spans - its minimal and maximal width, a width in pixels or percent - and a
	/// <see cref="ColumnWidthCalculator"/> balances them within the width the table has.
	/// Positions are relative to the content box of the table; TableWidth is the width of that content box.
	/// </summary>
	public class FineColumnWidthCalculator
	{
		private ArrayList[] cols;
		private TableCellElement[][] cellGrid;
		private ColumnWidthCalculator calculator;
		private int columnsCount;
		private int cellSpacing;
		
		/// <param name="cols">for each row, the cells that start in it</param>
		/// <param name="cellGrid">the cell of each row and column</param>
		/// <param name="columnsCount">number of columns</param>
		/// <param name="width">width inside the table borders (content plus the cell spacing around it)</param>
		/// <param name="parentWidth">width of the area the table is put in</param>
		/// <param name="horizontalMargins">left plus right margin of the table</param>
		/// <param name="tableChromeHorizontal">left plus right border of the table</param>
		/// <param name="cellSpacing">space between the cells and around them</param>
		/// <param name="autoWidth">true if the table has no width of its own</param>
		/// <param name="mode">layout mode of the table (1: as wide as the content needs)</param>
		public FineColumnWidthCalculator(ArrayList[] cols, TableCellElement[][] cellGrid, int columnsCount, int width, int parentWidth, int horizontalMargins, int tableChromeHorizontal, int cellSpacing, bool autoWidth, int mode)
		{
			this.cols = cols;
			this.cellGrid = cellGrid;
			this.columnsCount = columnsCount;
			this.cellSpacing = cellSpacing;
			int specified = Math.Max(0, width - 2 * cellSpacing);
			int limit = Math.Max(0, parentWidth - horizontalMargins - tableChromeHorizontal - 2 * cellSpacing);
			calculator = new ColumnWidthCalculator(columnsCount, specified, limit, cellSpacing, autoWidth, mode);
		}
		
		/// <summary>Width of the table content box.</summary>
		public virtual int TableWidth
		{
			get
			{
				return calculator.TableWidth;
			}
			
		}
		
		/// <summary>Turns the measures of the cells into rules and works out the column borders.
		/// The minimal and maximal widths of the cells that span several columns are shared out among those
		/// columns (in proportion to their maximal widths) so that the spanned columns grow together.</summary>
		public virtual void  balanceColumnWidths()
		{
			long[] cmin = new long[columnsCount];
			long[] cmax = new long[columnsCount];
			bool[] sized = new bool[columnsCount];
			ArrayList spans = new ArrayList();
			for (int i = 0; i < cols.Length; i++)
			{
				TableCellElement[] row = cellGrid[i];
				IEnumerator it = cols[i].GetEnumerator();
				while (it.MoveNext())
				{
					TableCellElement tce = (TableCellElement) it.Current;
					int j = Array.IndexOf(row, tce);
					if (j < 0)
					{
						continue;
					}
					int k = Array.LastIndexOf(row, tce);
					
					int insets = tce.LeftBorder + tce.RightBorder + tce.LeftPadding + tce.RightPadding;
					int hardWidth = tce.HardcodedOuterWidth;
					if (hardWidth > 0)
					{
						calculator.addWidthRule(j, k + 1, hardWidth);
					}
					org.dorterex.html.doc.css.CssRuntime.SizeConverter wc = tce.getSizeConverter(HtmlAttribute.WIDTH);
					if (wc != null && !wc.FontDependent)
					{
						calculator.addProportionRule(j, k + 1, wc.Factor, insets);
					}
					// content that cannot overflow keeps the cell at least as wide as it
					int max = hardWidth > 0?Math.Max(hardWidth, tce.MinWidth):tce.MaxWidth;
					calculator.addMaxWidthRule(j, k + 1, max);
					calculator.addMinWidthRule(j, k + 1, tce.MinWidth);
					if (j == k)
					{
						cmin[j] = Math.Max(cmin[j], tce.MinWidth);
						cmax[j] = Math.Max(cmax[j], max);
						sized[j] |= hardWidth > 0 || (wc != null && !wc.FontDependent);
					}
					else
					{
						spans.Add(new long[]{k - j, j, k, tce.MinWidth, max});
					}
				}
			}
			// narrow spans first: the wider ones then see the columns they already widened
			spans.Sort(new SpanComparer());
			for (int s = 0; s < spans.Count; s++)
			{
				long[] sp = (long[]) spans[s];
				int j = (int) sp[1], k = (int) sp[2];
				share(cmin, cmax, sized, j, k, sp[3]);
				share(cmax, cmax, sized, j, k, sp[4]);
			}
			for (int j = 0; j < columnsCount; j++)
			{
				if (cmax[j] > 0 || cmin[j] > 0)
				{
					calculator.addMaxWidthRule(j, j + 1, Math.Max(cmin[j], cmax[j]));
					calculator.addMinWidthRule(j, j + 1, cmin[j]);
				}
			}
			calculator.recompute();
		}
		
		/// <summary>Widens the columns j..k so that together (with the spacing between them) they take width:
		/// the extra goes to the columns without a width of their own, in proportion to their maximal widths.</summary>
		private void  share(long[] widths, long[] weights, bool[] sized, int j, int k, long width)
		{
			long have = (k - j) * (long) cellSpacing;
			for (int c = j; c <= k; c++)
			{
				have += widths[c];
			}
			long extra = width - have;
			if (extra <= 0)
			{
				return ;
			}
			bool anyFree = false;
			for (int c = j; c <= k; c++)
			{
				anyFree |= !sized[c];
			}
			long total = 0;
			int n = 0;
			for (int c = j; c <= k; c++)
			{
				if (!anyFree || !sized[c])
				{
					total += weights[c];
					n++;
				}
			}
			long given = 0;
			int last = - 1;
			for (int c = j; c <= k; c++)
			{
				if (anyFree && sized[c])
				{
					continue;
				}
				long part = total > 0?extra * weights[c] / total:extra / n;
				widths[c] += part;
				given += part;
				last = c;
			}
			widths[last] += extra - given;
		}
		
		private class SpanComparer : IComparer
		{
			public virtual int Compare(object a, object b)
			{
				return ((long[]) a)[0].CompareTo(((long[]) b)[0]);
			}
		}
		
		/// <summary>Outer width of the cell: the columns it spans and the spacing between them.</summary>
		public virtual int getCellWidth(TableCellElement tce, int rowIndex)
		{
			return calculator.getCellWidth(cellGrid[rowIndex], tce);
		}
		
		/// <summary>x of the outer box of the cell.</summary>
		public virtual int getCellPosition(TableCellElement tce, int rowIndex)
		{
			return calculator.getCellPosition(cellGrid[rowIndex], tce);
		}
	}
}
