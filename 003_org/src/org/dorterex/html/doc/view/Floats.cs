/*
 * Lays out the floated side boxes of a block. add queues each box and widens actualWidth to hold
 * it. arrangeFloats, called with the content row the boxes follow, places every queued box on the
 * left or right and then empties the queue. Placed boxes are grouped into FloatsRow objects kept
 * in two lists, rows for the left side and rrows for the right, each created on first use.
 * Placement asks the owning BlockElement for the padding at a given y, while the padding, shifter,
 * height and edge queries report what the placed rows occupy.
 */
using System;
using System.Collections;
using System.Drawing;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc.view
{
	public sealed class Floats
	{
	    /// <summary>
	    /// Block whose getLeftPaddingZ and getRightPaddingZ give the space taken at a y; it is used
	    /// both to test fit and to position boxes.
	    /// </summary>
	    private BlockElement owner;
		/// <summary>
		/// Full width that boxes are placed within. add raises it to at least each queued box's
		/// width, and right-side boxes are positioned from it.
		/// </summary>
		public int actualWidth;
		/// <summary>
		/// Left-side rows in placement order. It stays null until the first left box is placed, so
		/// every reader checks for null.
		/// </summary>
		ArrayList rows = null;
		/// <summary>
		/// Right-side rows, kept the same way as rows.
		/// </summary>
		ArrayList rrows = null;
		/// <summary>
		/// Boxes queued by add and not yet placed; arrangeFloats empties it.
		/// </summary>
		ArrayList boxes;
		
		public Floats(BlockElement owner, int initialWidth)
		{
			this.actualWidth = initialWidth;
			this.owner = owner;
			this.boxes = new ArrayList();
		}

		public bool Empty
		{
		    get 
		    {
		        // A list holding only rows that never received a box still counts as not empty.
		        return (rows == null || rows.Count == 0) && (rrows == null || rrows.Count == 0);
		    }
		}

		public int PeakWidth
		{
		    get 
		    {
		        // Takes the largest Width of a left row, which is the right edge of its latest
		        // box, and the largest right edge of the first box in each right row.
		        int pw = 0;
		        if (rows != null)
		        {
		            foreach(FloatsRow r in rows)
		            {
		                pw = Math.Max(pw, r.Width);
		            }
		        }
		        if (rrows != null)
		        {
		            foreach(FloatsRow r in rrows)
		            {
		                pw = Math.Max(pw, r.RightEdge);
		            }
		        }
		        return pw;
		    }
		}

		public void arrangeFloats(ContentRow v)
		{
			// Both cursors start at the bottom of the content row. y tracks the left side and yr
			// the right, so the two sides stack independently.
			int y = v.BoxY + v.Height;
			int yr = y;
            foreach (SideBox box in  boxes)
            {
				View prev = box.prev;
				// A box that follows the same view as an existing row on its side joins that row;
				// otherwise a fresh row starts at the side's cursor.
				var row = this.getRelative(prev, box.left);
				if (row == null)
				{
					row = new FloatsRow(this, prev, box.left ? y : yr, box.left);
					if (box.left)
					{
						if (rows == null)
						{
							rows = new ArrayList();
						}
						rows.Add(row);
					}
					else
					{
						if (rrows == null)
						{
							rrows = new ArrayList();
						}
						rrows.Add(row);
					}

				}
				var clear = box.Clear;
				bool forceNewLine = false;
				// clears the float in the direction it was set
                if (box.left)
                {
                    // The clear value is compared case-insensitively, so Both or BOTH also force a
                    // new line. A null attribute compares as an empty string and forces nothing.
                    forceNewLine = "left".ToUpper().Equals((clear != null ? clear.ToUpper() : string.Empty));
                    if (!forceNewLine)
                    {
                        if ("both".ToUpper().Equals((clear != null ? clear.ToUpper() : string.Empty)))
                        {
                            forceNewLine = true;
                        }
                    }
                }
                else
                {
                    forceNewLine = "right".ToUpper().Equals((clear != null ? clear.ToUpper() : string.Empty));
                    if (!forceNewLine)
                    {
                        if ("both".ToUpper().Equals((clear != null ? clear.ToUpper() : string.Empty)))
                        {
                            forceNewLine = true;
                        }
                    }
				}

				int maxX = 0;
                if (!forceNewLine)
                {
				    // Free width at the side's cursor is actualWidth minus the owner's left and
				    // right padding there. For example, 600 - 200 - 0 gives 400, so a 450-wide box
				    // does not fit.
				    maxX = this.getMaxLineEdge(box.left ? y : yr);
				}
                if (forceNewLine || maxX < box.Width)
                {
					// A box as wide as actualWidth can share no line with another float, so both
					// cursors drop below every float on both sides and the new row starts at the
					// lower of the two.
					if (box.Width >= actualWidth)
					{
						y = getMaxHeightLeft(y);
						yr = getMaxHeightRight(yr);
						row = new FloatsRow(this, prev, Math.Max(y, yr), box.left);
					}
					else
					{
                        if (forceNewLine)
                        {
                            if (box.left)
                            {
                                // A cleared box goes below every float already on its own side.
                                y = getMaxHeightLeft(y);
                            }
                            else
                            {
                                yr = getMaxHeightRight(yr);
                            }
                        } 
                        else 
                        {
							if (box.left)
							{
								// Otherwise the box goes to the first float bottom where enough
								// width opens, falling back to the bottom of this side's floats.
								y = adjustBoxY(y, getMaxHeightLeft(y), box);
							}
							else
							{
								yr = adjustBoxY(yr, getMaxHeightRight(yr), box);
							}
						}
						row = new FloatsRow(this, prev, box.left ? y : yr, box.left);
					}
					// A row created above for this box stays in the list with no boxes; such rows
					// are why other methods test boxes for null.
					if (box.left)
					{
						rows.Add(row);
					}
					else
					{
						rrows.Add(row);
					}
				}
				// Adding moves the box to the row's position and grows the row's height and width.
				row.add(box);
			}
			// Each queued box is placed once; a later call places only boxes added since.
			boxes.Clear();
		}
		
		public void add(SideBox box)
		{
			boxes.Add(box);
			// Example: an initial width of 500 and a 520-wide box raise actualWidth to 520.
			actualWidth = Math.Max(actualWidth, box.Width);
		}

		public bool hasFloats(ContentRow currentRow)
		{
			return boxes.Count != 0;
		}

		/// <summary>
		/// Returns the y where box first fits. It collects float bottoms from this side's rows,
		/// walking back from the newest, and adds the bottoms of the opposite side's newest row. It
		/// then sorts them and tests the free width at each in turn.
		/// </summary>
		private int adjustBoxY(int a, int b, SideBox box)
		{
			ArrayList list, rlist;
			if (box.left)
			{
				list = rows;
				rlist = rrows;
			}
			else
			{
				list = rrows;
				rlist = rows;
			}

			FloatsRow row;
			ArrayList allEdges = null;
			row = null;
            if (list != null && list.Count != 0)
			{
				object[] oa = list.ToArray();
				for (int k = oa.Length - 1; k >= 0; k--)
				{
					row = (FloatsRow) oa[k];
					if (row.boxes != null)
					{
						if (row.YOffset < a)
						{
							// The backward walk ends at the first row that starts above a, so
							// older rows are not searched.
							break;
						}
                        if (allEdges == null)
						{
							allEdges = row.Edges;
						}
                        else 
                        {
							allEdges.AddRange(row.Edges);
							SupportClass.CollectionsManager.Sort(allEdges, null);
						}
					}
				}
			}

			FloatsRow wpRow = null;
            if (rlist != null && rlist.Count != 0)
			{
				wpRow = (FloatsRow) rlist[rlist.Count - 1];
                if (allEdges == null)
                {
                    allEdges = wpRow.Edges;
				}
                else 
                {
					allEdges.AddRange(wpRow.Edges);
					SupportClass.CollectionsManager.Sort(allEdges, null);
				}
			}
            if (allEdges == null)
            {
                // With no bottoms to test, b, the bottom of this side's floats, is used.
                return b;
            }

			int r  = 0;
            foreach (int y in allEdges)
            {
				r = y;
                int mw = this.getMaxLineEdge(r);
                if (mw >= box.Width)
                {
					return r;
				}
			}

			// If no bottom gives enough width, the last one tested is returned.
			return r;
		}
		
		/// <summary>
		/// Finds a y below y where width fits, using the bottoms of all placed floats on both
		/// sides. Bottoms at or above y are skipped, the first with enough free width wins, and if
		/// none fits the last one tested is kept. Example: with bottoms 150 and 220 and y 160, 220
		/// is returned whether or not it fits. With y 230, or with no floats, y2 is returned.
		/// </summary>
		public int getSuitableYPosition(int y, int y2, int width)
		{
			ArrayList edgesAll = new ArrayList();
			FloatsRow row = null;
            if (rows != null && rows.Count != 0)
            {
                foreach(FloatsRow fr in rows)
                {
					row = fr;
					if (row.boxes != null)
					{
						edgesAll.AddRange(row.Edges);
					}
				}
			}

            if (rrows != null && rrows.Count != 0)
			{
                foreach(FloatsRow fr in rrows)
                {
					row = fr;
					if (row.boxes != null)
					{
						edgesAll.AddRange(row.Edges);
					}
				}
			}
			if (edgesAll.Count == 0)
			{
				return y2;
			}

			SupportClass.CollectionsManager.Sort(edgesAll, null);
			
			int r = 0;
            foreach (int yi in edgesAll)
            {
				r = yi;
				if (r <= y)
				{
					continue;
				}
                int mw = this.getMaxLineEdge(r);
                if (mw >= width)
                {
					break;
				}
			}
			return r > y ? r : y2;
		}

        private int getMaxLineEdge(int a)
        {
		    int lpd = owner.getLeftPaddingZ(a);
			int rpd = owner.getRightPaddingZ(a);
			// Example: actualWidth 600, left padding 150 and right padding 100 leave 350.
			return actualWidth - rpd - lpd;
		}
		
		/// <summary>
		/// Width taken from the left at y: the largest allocation among left rows whose span covers
		/// y, or 0 when none does. A row with no boxes has Height 0, so the span test never passes
		/// for it and getAllocatedWidth never sees a null list.
		/// </summary>
		public int getLeftPadding(int y)
		{
            if (rows == null)
            {
                return 0;
            }
            int a = 0;

            foreach(FloatsRow row in rows)
            {
                if (y >= row.YOffset && y < row.YOffset + row.Height)
                {
                    a = Math.Max(a, row.getAllocatedWidth(y));
                }
            }
			
			return a;
		}
		
		/// <summary>
		/// Mirrors getLeftPadding over the right rows.
		/// </summary>
		public int getRightPadding(int y)
		{
		    if (rrows == null)
		    {
		        return 0;
		    }
		    int a = 0;

            foreach(FloatsRow row in rrows)
            {
                if (y >= row.YOffset && y < row.YOffset + row.Height)
                {
                    a = Math.Max(a, row.getAllocatedWidth(y));
                }
            }
			return a;
		}
		
		/// <summary>
		/// Returns the top of the first left row whose span covers y, or y itself when none does.
		/// </summary>
		public int getLeftShifterTop(int y)
		{
		    if (rows == null)
		    {
		        return y;
		    }

            foreach(FloatsRow row in rows)
            {
                if (y >= row.YOffset &&
				   	y < row.Height + row.YOffset)
                {
                    return row.YOffset;
                }
            }

			return y;
		}
		
		public int getRightShifterTop(int y)
		{
		    if (rrows == null)
		    {
		        return y;
		    }

            foreach(FloatsRow row in rrows)
            {
                if (y >= row.YOffset &&
				   	y < row.Height + row.YOffset)
                {
                    return row.YOffset;
                }
            }

			return y;
		}

	    /// <summary>
	    /// Returns the last row on the given side whose preceding view is the same object as prev,
	    /// or null.
	    /// </summary>
	    private FloatsRow getRelative(View prev, bool left)
		{
			ArrayList list;
			if (left)
			{
				list = rows;
			}
			else
			{
				list = rrows;
			}
			FloatsRow r = null;
			if (list != null)
			{
                foreach(FloatsRow row in list)
                {
                    if (row.isRelative(prev))
                    {
                        r = row;
                    }
                }
			}

			return r;
		}
		
		/// <summary>
		/// Lowest float bottom on the left, never less than y. For example, rows ending at 180 and
		/// 240 with y 200 give 240.
		/// </summary>
		public int getMaxHeightLeft(int y)
		{
			int a = 0;
			if (rows != null)
			{
                foreach(FloatsRow row in rows)
                {
                    a = Math.Max(a, row.YOffset + row.Height);
                }
			}
			return Math.Max(y, a);
		}
		
		public int getMaxHeightRight(int y)
		{
			int a = 0;
			if (rrows != null)
			{
                foreach(FloatsRow row in rrows)
                {
                    a = Math.Max(a, row.YOffset + row.Height);
                }
			}
			return Math.Max(y, a);
		}
		
		/// <summary>
		/// Same as getMaxHeightLeft, but it uses row tops instead of bottoms.
		/// </summary>
		public int getMaxFloatLeft(int y)
		{
			int a = 0;
			if (rows != null)
			{
                foreach(FloatsRow row in rows)
                {
                    a = Math.Max(a, row.YOffset);
                }				
			}
			return Math.Max(y, a);
		}
		
		public int getMaxFloatRight(int y)
		{
			int a = 0;
			if (rrows != null)
			{
                foreach(FloatsRow row in rrows)
                {
                    a = Math.Max(a, row.YOffset);
                }
			}
			return Math.Max(y, a);
		}
		
		public int getMaxHeight(int y)
		{
			return Math.Max(y, Math.Max(getMaxHeightLeft(y), getMaxHeightRight(y)));
		}
		
		/// <summary>
		/// Chooses a float bottom strictly between min and max, or else max. Only the newest left
		/// row is asked, every right row is asked, and the smallest answer wins.
		/// </summary>
		public int getBottomEdgeBetween(int min, int max)
		{
		    int r = max;
			if (rows != null && rows.Count != 0)
			{
				FloatsRow row = (FloatsRow)rows[rows.Count - 1];
				r = row.getLastBottomEdge(min, max);
			}
			if (rrows != null && rrows.Count != 0)
			{
                foreach(FloatsRow row in rrows)
                {
                    int i = row.getLastBottomEdge(min, max);
                    r = Math.Min(r, i);
                }
			}
			return r;
		}

		public void paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (rows != null)
			{
                foreach(FloatsRow r in rows)
                {
					r.paint(x, y, clip, g);
				}
			}
			if (rrows != null)
			{
                foreach(FloatsRow r in rrows)
                {
					r.paint(x, y, clip, g);
				}
			}
		}
		
		/// <summary>
		/// One line of floats on one side, anchored at rowY. Boxes are appended by add and all
		/// share that top.
		/// </summary>
		public class FloatsRow
		{
			private Floats owner;
			internal ArrayList boxes;
			internal int minX;
			internal int rowY;
			internal int height;
			internal int width;
            private View prev;
			private bool left;

			public FloatsRow(Floats enclosingInstance, View prev, int y, bool left)
			{
                InitBlock(enclosingInstance);
                this.prev = prev;
			    this.left = left;
				rowY = y;
			}

		    private void InitBlock(Floats enclosingInstance)
			{
				this.owner = enclosingInstance;
			}

            public virtual ArrayList Edges
            {
                get
                {
                    ArrayList all = new ArrayList();
                    if (boxes != null && boxes.Count != 0)
                    {
                        // Walks from the newest box back and records each bottom while the values
                        // keep increasing, so the list is strictly ascending. Example: rowY 100
                        // with box heights 120 then 50 gives 150, 220. Heights 50 then 120 give
                        // only 220, since 150 does not exceed it.
                        int highest = 0;
                        object[] o = boxes.ToArray();
                        for (int i = o.Length - 1; i >= 0; i--)
                        {
                            SideBox box = (SideBox)o[i];
                            int r = rowY + box.Height;
                            if (r <= highest)
                            {
                                break;
                            }
                            highest = r;
                            all.Add(r);
                        }
                    }
                    return all;
                }
            }

            public virtual int RightEdge
            {
                get
                {
                    int r = 0;
                    if (boxes != null && boxes.Count != 0)
                    {
                        // The first box's right edge stands for the row; a row without boxes
                        // reports 0.
                        SideBox box = (SideBox)boxes[0];
                        r = box.BoxX + box.Width;
                    }
                    return r;
                }

			}

			public virtual int Height
			{
				get
				{
					return height;
				}
				
			}

			public virtual int Width
			{
				get
				{
					return width;
				}
				
			}

			public virtual int YOffset
			{
				get
				{
					return rowY;
				}
				
			}

			public virtual int XOffset
			{
				get
				{
					return minX;
				}
				
			}

			public Floats Enclosing_Instance
			{
				get
				{
					return owner;
				}
				
			}

			/// <summary>
			/// Scans from the newest box back and uses the first one whose bottom lies below y. A
			/// left box takes up to its right edge. A right box takes from its left edge to
			/// actualWidth, so BoxX 450 in a 600 width gives 150. Returns 0 if every box ends at or
			/// above y.
			/// </summary>
			public virtual int getAllocatedWidth(int y)
			{
				object[] oa = boxes.ToArray();
				for (int k = oa.Length - 1; k >= 0; k--)
				{
					SideBox box = (SideBox) oa[k];
					if (rowY + box.Height > y)
					{
						if (box.left)
						{
							return box.BoxX + box.Width;
						}
						// this is correct, the border corresponds to the box of the body element
						return Enclosing_Instance.actualWidth - box.BoxX;
					}
				}
				return 0;
			}

		    /// <summary>
		    /// Example: rowY 100, newest box 50 tall, row height 120, min 0 and max 200 return 150.
		    /// With min 160, the row bottom 220 is not below 200, so max is returned.
		    /// </summary>
		    public virtual int getLastBottomEdge(int min, int max)
			{
				if (boxes != null && boxes.Count != 0)
				{
					SideBox box = (SideBox) boxes[boxes.Count - 1];
					int r = rowY + box.Height;
					if (r > min && r < max)
					{
						return r;
					}
					r = rowY + height;
					if (r > min && r < max)
					{
						return r;
					}
				}
				return max;
			}
			
			/// <summary>
			/// Left boxes sit at the owner's left padding at rowY, and the row width becomes that
			/// box's right edge. Right boxes sit so their right edge meets actualWidth less the
			/// right padding, for example 600 - 0 - 150 gives x 450, and their widths add up.
			/// </summary>
			public virtual void add(SideBox box)
			{
                if (boxes == null)
                {
					boxes = new ArrayList();
				}
				int mx;
				if (left)
				{
					mx = Enclosing_Instance.owner.getLeftPaddingZ(rowY);
					width = mx + box.Width;
				}
				else
				{
					mx = Enclosing_Instance.actualWidth - Enclosing_Instance.owner.getRightPaddingZ(rowY) - box.Width;
					width += box.Width;
				}
				box.move(mx, rowY);
				height = Math.Max(height, box.Height);
				minX = Math.Min(minX, mx);
				boxes.Add(box);
			}

			public virtual void paint(int x, int y, Rectangle clip, PD4Device g)
			{
				if (boxes == null)
				{
					return ;
				}

                foreach(SideBox box in boxes)
                {
					box.paint(x, y, clip, g);
				}
			}

			/// <summary>
			/// Reference comparison, so only the same view instance matches.
			/// </summary>
			public virtual bool isRelative(View test)
			{
				return test == prev;
			}
		}
	}
}
