namespace org.dorterex.html.doc.util {

    using System;
    using System.Collections;
    using System.Text;

    // Helps to layout table rows with respect to additional
    // constraints caused by cell spanning.
    public class ColumnHeightCalculator {
        /// <summary>Periodic </summary>
        private BorderPosition[] borders;

        private int cellSpacing;

        private int specifiedHeight;

        /// <summary> Measured in pixels </summary>
        private long tableHeight;

        /// <summary>
        /// borders holds rowCount + 1 row borders. Index 0 is the top edge and index i is the
        /// bottom of row i. Only border 0 exists up front; the others appear when a rule ends at
        /// them or during recompute. Every rule height carries one cellspacing per row. The
        /// requested height gets one more spacing, so it compares directly with tableHeight.
        /// </summary>
        public ColumnHeightCalculator(int rowCount, int cellspacing, int height) {
            borders = new BorderPosition[rowCount + 1];
            borders[0] = new BorderPosition(this, 0);
            // each measurement (j) from table edge to row j involves bottom edge cellspacing
            cellSpacing = cellspacing;
            // requested height (including cellspacing)
            specifiedHeight = height + cellspacing;
        }

        public virtual int TableHeight {
            get {
                // tableHeight carries the extra cellspacing added in recompute, and it is removed
                // here. Example: last border 120, spacing 2 → tableHeight 122 → 120.
                return (int)(tableHeight - cellSpacing);
            }
        }

        /// <summary>
        /// Cell height rule that defines minimal height.
        /// </summary>
        /// <param name="from">number of a row that starts a cell</param>
        /// <param name="to">number of a row that ends a cell</param>
        /// <param name="height">minimal height of the cell</param>
        public virtual void addHeightRule(int from, int to, long height) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            // Type 0 marks a minimal height. Each border keeps one rule per (type, from) pair. A
            // later rule replaces it only when the stored height, which already includes
            // cellspacing, is smaller than the new value. Rules must be added before the first
            // recompute, because Max is cached once read.
            borders[to].addRule(0, from, height);
        }

        /// <summary>
        /// Cell height rule that defines predefined height.
        /// </summary>
        /// <param name="from">number of a row that starts a cell</param>
        /// <param name="to">number of a row that ends a cell</param>
        /// <param name="height">predefined height of the cell</param>
        public virtual void addPredefinedHeightRule(int from, int to, long height) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            // Type 1 marks the row as fixed, so stretch leaves this border alone unless forced.
            borders[to].addRule(1, from, height);
        }

        /// <summary>
        /// Recalculates heights of rows according to the rules.
        /// </summary>
        public virtual void recompute() {
            // Borders are recomputed in ascending order because each one reads the Position of the
            // border before it. Borders with no rule are created here and get only the 1-pixel
            // minimum.
            for (int i = 0; i < borders.Length; i++) {
                if (borders[i] == null) {
                    borders[i] = new BorderPosition(this, i);
                    borders[i].recompute();
                }
                else {
                    borders[i].recompute();
                }
            }

            tableHeight = borders[borders.Length - 1].Position + cellSpacing;
            // Extra height is handed out in steps of (specified − current) / rowCount, at least 1.
            // tableHeight is checked after every single stretch, so it never passes the target.
            // Example: 4 rows, 100 of 110 requested: one pass with step 2 gives 108, then step 1
            // twice reaches 110. With no rows nothing can stretch, and the loop gives up after the
            // forced pass.
            if (specifiedHeight > tableHeight) {
                // table can be enlarged, giving an extra space for contents
                // distribute extra space between rows
                long step = (borders.Length != 1) ? Math.Max(1, (specifiedHeight - tableHeight) / (borders.Length - 1)) : 1;
                bool force = false;

                // The first pass skips rows with a predefined height. Only if nothing could grow
                // is a forced pass made over all borders. If even the forced pass adds nothing,
                // the loop ends with the table shorter than requested.
                while (specifiedHeight != tableHeight) {

                    bool fits = false;
                    for (int i = 1; i < borders.Length; i++) {
                        // stretch returns either step or 0. The same amount then moves every later
                        // border, so only row i grows.
                        long available = borders[i].stretch(step, force);
                        if (available > 0) {
                            fits = true;
                            // move range of borders [i+1, N)
                            for (int k = i + 1; k < borders.Length; k++) {
                                borders[k].move(available);
                            }
                            tableHeight = borders[borders.Length - 1].Position + cellSpacing;
                            if (tableHeight == specifiedHeight) {
                                break;
                            }
                        }
                    }
                    if (!fits && force != false) {
                        break;
                    }
                    if (!fits) {
                        force = true;
                        // and then cycle once more
                    }
                    step = (borders.Length != 1) ? Math.Max(1, (specifiedHeight - tableHeight) / (borders.Length - 1)) : 1;
                }
            }

            tableHeight = borders[borders.Length - 1].Position + cellSpacing;
        }

        /// <summary>
        /// Returns the rows the cell spans from row, -1 when the cell started in a higher row, and
        /// 1 when templCell is not in this row. Cells are compared with ==. Every matrix row must
        /// be at least as long as matrix[row].
        /// </summary>
        public virtual int getRowSpan(TableCellElement[][] matrix, int row, TableCellElement templCell) {

            for (int i = 0; i < matrix[row].Length; i++) {
                TableCellElement cell = matrix[row][i];
                if (cell == templCell) {
                    // first, find the start index and check this is not a continuation of cell from a higher row
                    int first = 0;
                    // Top-down scan in the cell's first column finds the row where it starts.
                    for (int r = 0; r <= row; r++) {
                        TableCellElement c = matrix[r][i];
                        if (c == cell) {
                            first = r;
                            break;
                        }
                    }
                    if (first != row) {
                        return -1; // to indicate this is a continuation cell
                    }

                    // Bottom-up scan takes the lowest row holding the cell in that column; rows in
                    // between are counted without being checked. Example: cell in rows 2 and 4,
                    // row 2 → 3.
                    for (int j = (matrix.Length - 1); j >= row; j--) {
                        TableCellElement c = matrix[j][i];

                        if (c == cell) {
                            return j - first + 1;
                        }
                    }

                    return 1;
                }
            }

            return 1;
        }

        /// <summary>
        /// Distance from the border above rowIndex to the border below its last spanned row, less
        /// one cellspacing. Needs recompute first and rowIndex + rowSpan ≤ rowCount. Example:
        /// borders 10 and 45, spacing 2 → 33. If templCell is not in the row, -cellspacing is
        /// returned.
        /// </summary>
        public virtual int getCellHeight(TableCellElement[][] matrix, int rowIndex, int rowSpan, TableCellElement templCell) {

            long cellHeight = 0;
            for (int j = 0; j < matrix[rowIndex].Length; j++) {

                TableCellElement cell = matrix[rowIndex][j];

                // if any match, then  we will be using the height of that row as the base
                if (cell == templCell) {
                    cellHeight = borders[rowIndex + rowSpan].Position - borders[rowIndex].Position;
                }
            }
            return (int)(cellHeight - cellSpacing);
        }

        /// <summary>
        /// Returns the top border of rowIndex, or 0 when templCell is not in the row. rowSpan is
        /// not used.
        /// </summary>
        public virtual int getCellPosition(TableCellElement[][] matrix, int rowIndex, int rowSpan, TableCellElement templCell) {
            long cellHeight = 0;
            for (int j = 0; j < matrix[rowIndex].Length; j++) {

                TableCellElement cell = matrix[rowIndex][j];

                // if any match, then  we will be using the position of that row as the base
                if (cell == templCell) {
                    cellHeight = borders[rowIndex].Position;
                }
            }
            return (int)(cellHeight);
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder("HeightBorders[");
            for (int i = 0; i < borders.Length; i++) {
                if (borders[i] == null) {
                    sb.Append(" null");
                }
                else {
                    sb.Append(borders[i].ToString());
                }
            }
            sb.Append("]");
            return sb.ToString();
        }

        public virtual void dump() {
            // Writes without a trailing newline.
            Console.Write(ToString());
        }

        /// <summary>
        /// Represents position of a row border.
        /// <p/>
        /// A row border is a horizontal line that separates one row from the
        /// another.  Each border has a periodic structure depending on its position:
        /// it is a summary of  all the top and bottom lines of all cells in the row.
        /// <pre>
        ///   #
        ///          from #1          from #5
        ///     |--------------||---------------------|
        ///     1 __/- -  bottom border of the first row
        ///     2  \__/-          "     "    "   second "
        ///     3   \__/-         "     "    "   third  "
        ///     4    \__/-        "     "    "   fourth "
        ///     5     \__/-       "     "    "   fifth  "
        ///     6      \__/-      "     "    "   sixth  "
        ///     7       \__/-     "     "    "   seventh"
        ///     8        \__/- -  top border of the eighth row
        /// </pre>
        /// </summary>
        public class BorderPosition {
            private ColumnHeightCalculator enclosingInstance;
            private Hashtable rules;
            internal int columnIndex;
            /// <summary>
            /// maxPos caches Max, with -1 meaning not yet computed. pos stays -1 until recompute.
            /// </summary>
            internal long maxPos = -1;
            private long pos = -1;

            public BorderPosition(ColumnHeightCalculator enclosingInstance, int index)
                : base() {
                InitBlock(enclosingInstance);
                this.columnIndex = index;
            }

            private void InitBlock(ColumnHeightCalculator enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
                rules = new Hashtable();
            }

            /// <summary>
            /// Lowest position the rules alone allow: for each rule, the Max of the border it
            /// starts at plus the rule height, floored at 0. This recurses through lower borders
            /// and is cached after the first read.
            /// </summary>
            public virtual long Max {
                get {
                    if (maxPos >= 0) {
                        return maxPos;
                    }

                    maxPos = -1;
                    IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        String ruleKey = (String)ruleIter.Current;
                        HeightRule rule = (HeightRule)rules[ruleKey];
                        long h = rule.Height;
                        // borders[rule.columnIndex] must exist here. In recompute every lower
                        // border is created before this one is read.
                        BorderPosition leftBorder = enclosingInstance.borders[rule.columnIndex];
                        long leftMax = leftBorder.Max;
                        maxPos = Math.Max(leftMax + h, maxPos);
                    }
                    maxPos = Math.Max(0, maxPos);
                    return maxPos;
                }
            }

            public virtual long Position {
                get {
                    return pos;
                }

                set {
                    pos = value;
                }
            }
            public ColumnHeightCalculator Enclosing_Instance {
                get {
                    return enclosingInstance;
                }
            }
            /// <summary>Pushes the position down by i pixels.  </summary>
            public virtual void move(long i) {
                pos += i;
            }

            /// <summary>
            /// Increases height of row by specified amount of pixels.
            /// </summary>
            /// <param name="step">number of pixels to increase height</param>
            /// <param name="force">ignores rule type if <see langword="true" /></param>
            /// <returns>height that has been actually added</returns>
            public virtual long stretch(long step, bool force) {
                // absolute height is set. we cannot rearrange it
                bool absoluteHeightSet = false;
                IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                while (ruleIter.MoveNext()) {
                    String ruleKey = (String)ruleIter.Current;
                    HeightRule rule = (HeightRule)rules[ruleKey];
                    // Any predefined-height rule blocks stretching, whatever row it starts from.
                    if (rule.xType == 1) {
                        absoluteHeightSet = true;
                    }
                }

                // Equivalent to force || !absoluteHeightSet.
                if ((!force && !absoluteHeightSet) || force) {
                    // we are free to increase height
                    pos += step;
                    return step;
                }

                // absolute height is set, do not increase it
                return 0;
            }

            /// <summary>
            /// Adds pixel height rule.
            /// <p/>
            /// This rule refers to rule definition between rows
            /// <i>from</i> and <i>to</i>,
            /// where <i>to</i> is the row this border belongs to.
            /// </summary>
            /// <param name="type">either 0 (minimal height) or 1 (predefined height)</param>
            /// <param name="from">index of the row to measure from</param>
            /// <param name="height">height in pixels</param>
            public virtual void addRule(int type, int from, long height) {
                String key = type + ":" + from;
                HeightRule rule = (HeightRule)rules[key];
                if (rule == null || rule.Height < height) {
                    HeightRule newRule = new HeightRule(enclosingInstance, type, from, height);
                    SupportClass.PutElement(rules, key, newRule);
                }
            }

            public virtual void recompute() {
                long leftBorder = 0;
                // Each border sits at least 1 pixel below the previous one, so positions strictly
                // increase and a row with no rule is 1 pixel high.
                if (columnIndex > 0) {
                    leftBorder = enclosingInstance.borders[columnIndex - 1].Position + 1;
                }

                pos = Math.Max(leftBorder, this.Max);
            }

            public override String ToString() {
                return " border:" + Position + "px";
            }
        }

        /// <summary>Represents a height rule of a cell. Rule is one of: minimal height,
        /// predefined height. </summary>
        public class HeightRule {
            private ColumnHeightCalculator enclosingInstance;
            internal long height;
            internal int columnIndex;
            internal int type;

            public HeightRule(ColumnHeightCalculator enclosingInstance, int type, int from, long height)
                : base() {
                InitBlock(enclosingInstance);
                // Stored height includes cellspacing, so chained rules count one spacing per row.
                // Example: height 20, spacing 2 → 22.
                this.height = height + Enclosing_Instance.cellSpacing;
                this.columnIndex = from;
                this.type = type;
            }

            /// <returns> Returns the Height considering table cellspacing</returns>
            public virtual long Height {
                get {
                    return height;
                }
            }

            private void InitBlock(ColumnHeightCalculator enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }
            public virtual int xType {
                get {
                    return type;
                }
            }
            public ColumnHeightCalculator Enclosing_Instance {
                get {
                    return enclosingInstance;
                }
            }
            public override String ToString() {
                return " height:" + height;
            }
        }
    }
}
