using System;
using System.Text;

namespace org.dorterex.html.doc.util {
    /// <summary>
    /// Calculates actual column width by using constraints given by TRs and COLs.
    /// </summary>
    public class ColumnWidthCalculator {
        private BorderPosition[] borders;

        private long maxWidth;

        private int cellSpacing;

        private long tableWidth;

        private bool widthNotSpecified;

        private bool multiPropRuleExists = false;

        private bool widthRuleExists;

        private int tableLayoutMode;

        /// <summary>sum of the maximal widths of the columns that have no width of their own</summary>
        private long freeMaxWidth;

        /// <summary>
        /// borders has columnsCount + 1 entries. Index 0 is the left table edge and index i the
        /// right edge of column i. maxWidth is the width limit when no table width is given,
        /// otherwise the given width. Either way it gets one cellspacing added, so it compares with
        /// border positions, which carry one spacing per column.
        /// </summary>
        public ColumnWidthCalculator(int columnsCount, int specifiedTableWidth, int widthLimit, int cellspacing,
            bool widthNotSpecified, int mode) {
            borders = new BorderPosition[columnsCount + 1];
            borders[0] = new BorderPosition(this, 0);
            // each measurement (j) from table edge to column j involves right edge cellspacing
            if (widthNotSpecified) {
                maxWidth = widthLimit + cellspacing;
            }
            else {
                maxWidth = specifiedTableWidth + cellspacing;
            }

            this.widthNotSpecified = widthNotSpecified;
            this.tableLayoutMode = mode;
            this.cellSpacing = cellspacing;
        }

        public virtual int TableWidth {
            get {
                // tableWidth carries one trailing cellspacing, and it is removed here.
                return (int)(tableWidth - cellSpacing);
            }
        }

        /// <summary>
        /// Cell width rule that defines minimal width.
        /// </summary>
        /// <param name="from">number of a column that starts a cell in a row</param>
        /// <param name="to">number of a column that ends a cell in a row</param>
        /// <param name="width">minimal width of the cell</param>
        public virtual void addMinWidthRule(int from, int to, long width) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            // Rules are stored on the border where the cell ends and keyed by type and start
            // column.
            borders[to].addRule((int)(WidthRule.MINIMAL_WIDTH), from, width);
        }

        /// <summary>
        /// Cell width rule that defines maximal width.
        /// </summary>
        /// <param name="from">number of a column that starts a cell in a row</param>
        /// <param name="to">number of a column that ends a cell in a row</param>
        /// <param name="width">maximal width of the cell</param>
        public virtual void addMaxWidthRule(int from, int to, long width) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            borders[to].addRule((int)(WidthRule.MAXIMAL_WIDTH), from, width);
        }

        public virtual void addWidthRule(int from, int to, long width) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            borders[to].addRule((int)(WidthRule.HARDCODED_WIDTH), from, width);
            // widthRuleExists and multiPropRuleExists decide whether a table without a given width
            // is laid out as wide as needed (mode 2) or spreads its extra space.
            widthRuleExists = true;
        }

        public virtual void addProportionRule(int from, int to, double proportion, int horizontalInsets) {
            if (borders[to] == null) {
                borders[to] = new BorderPosition(this, to);
            }
            // Only the first proportion for a given start column is kept.
            borders[to].addRule((int)(from), proportion, horizontalInsets);
            multiPropRuleExists = true;
        }

        /// <summary>
        /// Recalculations widths of columns according to the rules.
        /// </summary>
        public virtual void recompute() {
            long max = 0;
            long min = 0;

            // borders[last] must already exist, so at least one rule has to end at the last column
            // before recompute. max and min are the widths if every column took its maximal or
            // minimal width.
            max = borders[borders.Length - 1].Max;
            min = borders[borders.Length - 1].Min;

            // A maximum below the minimum is raised to it.
            max = Math.Max(max, min);
            bool maxWidthLayouting = false;
            // Mode 1 is max layouting: the table sizes to content maxima, and hardcoded widths
            // yield to them. Mode 2 only sets the same flag for the border recompute.
            if (1 == tableLayoutMode) {
                maxWidthLayouting = true;
            }
            // mode 0 spreads extra space, 1 takes minimal widths and 2 maximal widths. debt is the
            // space above the minimal widths, and allowance is the spread between minimal and
            // maximal widths. Both reach the borders as W and D.
            int mode = 0;
            long debt = 0;
            long allowance = 0;

            if (max <= maxWidth) {
                //striving for maxWidth with using predefined widths
                if (widthNotSpecified || maxWidthLayouting) {
                    // Base on widest components.
                    tableWidth = max;
                    // rel is pixels per percent. Each percentage column with a minimal width may
                    // raise rel so its share still covers that minimum. Example: minimum 60 at 25%
                    // needs 2.4 px per percent, which makes a table of 240.
                    double rel = tableWidth / 100.0;
                    for (int i = 1; i < borders.Length; i++) {
                        double nRel = borders[i] != null ? borders[i].getMaxPixToPercentRel(rel) : rel;
                        rel = Math.Max(nRel, rel);

                    }
                    tableWidth = Math.Max(tableWidth, (int)(rel * 100.0));
                    // the columns with a percentage leave the rest of the table to the others: wide enough for
                    // their maximal widths, within the width available
                    double percent = 0;
                    long others = 0;
                    // Percentage columns count only their spacing in others, while the rest count
                    // their maximal width. The table then gets others / (1 − percent), capped at
                    // maxWidth. Example: others 200 with 50% in percentages → 400. A total of 100%
                    // or more is skipped, which avoids a zero divisor.
                    for (int i = 1; i < borders.Length; i++) {
                        if (borders[i] != null) {
                            double prop = borders[i].Proportion;
                            percent += prop;
                            others += prop > 0 ? cellSpacing : borders[i].SingleMax;
                        }
                    }
                    if (percent > 0 && percent < 1) {
                        tableWidth = Math.Max(tableWidth, Math.Min(maxWidth, (long)(others / (1 - percent))));
                    }
                    if (multiPropRuleExists == false && widthRuleExists == false || maxWidthLayouting) {
                        // no rules exist
                        mode = 2; // as wide as necessary
                    }
                    else {
                        // use all the space. Calculate allowance.
                        debt = (int)(this.tableWidth) - min;
                        allowance = max - min;
                    }
                }
                else {
                    // A width is given, so the table takes it, or the sum of the minima if that is
                    // larger.
                    tableWidth = Math.Max(this.maxWidth, min);
                    // Use all the width. Calculate allowance.
                    debt = (int)(this.maxWidth) - min;
                    allowance = max - min;
                    // allowance 0 means minima equal maxima. It is then set to -max, which sends
                    // the borders to the branch that shares debt in proportion to maximal widths.
                    if (allowance == 0)
                        allowance = -max;
                }
            }

            else if (min >= maxWidth) {
                // Even the minimal widths do not fit, so the table overflows its limit at min.
                tableWidth = min;
                mode = 1; // use min widths

            }
            else {
                // Here min < maxWidth < max, so allowance is positive and debt is shared by each
                // column's spread.
                tableWidth = (int)(this.maxWidth);
                // Use all the width. Calculate allowance.
                debt = (int)(this.maxWidth) - min;
                allowance = max - min;
                if (allowance == 0)
                    allowance = -max;
            }

            // freeMaxWidth must be summed before the borders recompute, because the branch for
            // tables wider than all maxima reads it.
            freeMaxWidth = 0;
            for (int i = 1; i < borders.Length; i++) {
                if (borders[i] != null) {
                    freeMaxWidth += borders[i].FreeMax;
                }
            }
            // Ascending order matters: each border is placed from the already recomputed positions
            // of its left neighbour and of the borders its rules start at.
            for (int i = 0; i < borders.Length; i++) {
                if (borders[i] == null) {
                    borders[i] = new BorderPosition(this, i);
                }
                else {
                    borders[i].recompute(mode, debt, allowance, tableWidth,
                        maxWidthLayouting || tableLayoutMode == 2);
                }
            }

            long tableMaxWidth = borders[borders.Length - 1].Position;
            // The borders may still end past tableWidth. Shrinking goes right to left in steps of
            // excess / columnsCount, at least 1. No shrink exceeds its step, so the target is
            // never passed. An unforced pass keeps hardcoded and percentage widths, and a forced
            // pass keeps only minimal widths. If the forced pass frees nothing, tableWidth takes
            // the width reached.
            if (tableMaxWidth > tableWidth) {
                // compress slices
                if (borders.Length == 1) {
                    borders[borders.Length - 1].Position = tableWidth;
                    return;
                }
                long step = Math.Max(1, (tableMaxWidth - tableWidth) / (borders.Length - 1));
                bool force = false;

                while (tableMaxWidth != tableWidth) {
                    bool fits = false;
                    for (int i = borders.Length - 1; i > 0; i--) {
                        long p = borders[i].shrink(step, force);
                        if (p > 0) {
                            fits = true;
                            // move range of borders [i+1, N)
                            for (int k = i + 1; k < borders.Length; k++) {
                                // Moving every border right of i by the freed amount keeps the
                                // columns to the right at their widths.
                                borders[k].move(-p);
                            }
                            tableMaxWidth = borders[borders.Length - 1].Position;
                            if (tableMaxWidth == tableWidth) {
                                break;
                            }
                        }
                    }
                    if (fits != true && force != false) {
                        break;
                    }
                    if (!fits) {
                        force = true;
                        // and then cycle once more
                    }
                    step = Math.Max(1, (tableMaxWidth - tableWidth) / (borders.Length - 1));
                }
                tableWidth = tableMaxWidth;
            }
            else if (tableMaxWidth < tableWidth) {
                // widen slices
                if (borders.Length == 1) {
                    borders[borders.Length - 1].Position = tableWidth;
                    return;
                }
                // Widening goes left to right, and percentage columns are skipped until a forced
                // pass. A forced stretch always adds its step, so the loop ends with the last
                // border exactly at tableWidth.
                long step = Math.Max(1, (tableWidth - tableMaxWidth) / (borders.Length - 1));
                bool force = false;

                while (tableMaxWidth != tableWidth) {
                    bool fits = false;
                    for (int i = 1; i < borders.Length; i++) {
                        long stretched = borders[i].stretch(step, force);
                        if (stretched > 0) {
                            fits = true;
                            // move range of borders [i+1, N)
                            for (int k = i + 1; k < borders.Length; k++) {
                                borders[k].move(stretched);
                            }
                            tableMaxWidth = borders[borders.Length - 1].Position;
                            if (tableMaxWidth == tableWidth) {
                                break;
                            }
                        }
                    }
                    if (!fits) {
                        force = true;
                        // and then cycle once more
                    }
                    step = Math.Max(1, (tableWidth - tableMaxWidth) / (borders.Length - 1));
                }
            }
        }

        /// <summary>
        /// Returns the number of rows spanned by the cell, counting from the given row.
        /// </summary>
        /// <param name="row">       index of the row</param>
        /// <param name="templCell"> cell of the row</param>
        /// <returns> number of rows the cell spans, 1 if it does not span further rows
        /// </returns>
        public virtual int getCellRowspan(TableCellElement[][] matrix, int row, TableCellElement templCell) {

            int i;
            int rowspan = 1;

            // This does not detect continuation cells. It counts from row to the lowest later row
            // holding the cell in that column, so rows in between are assumed to hold it. It
            // returns 1 when no later row holds the cell.
            for (i = 0; i < matrix[row].Length; i++) {
                TableCellElement cell = matrix[row][i];
                if (cell == templCell) {
                    //
                    // scan forward - to see if we have contiguous cells
                    //
                    for (int k = matrix.Length - 1; k > row; k--) {
                        TableCellElement cell2 = matrix[k][i];

                        if (cell2 == cell) {
                            //matched
                            return k - row + 1;

                        }

                    }

                }
            }

            return rowspan;
        }

        /// <summary>
        /// Returns width of cell given by corresponding border positions of
        /// the cell.
        /// 
        /// </summary>
        /// <param name="row">       represents a row of column indices</param>
        /// <param name="templCell"> reference to a cell of the row</param>
        /// <returns> width of the cell</returns>
        public virtual int getCellWidth(TableCellElement[] row, TableCellElement templCell) {
            // Starting at cellspacing makes a cell missing from the row yield 0. The width runs
            // from the left border of the cell's first slot to the right border of its last slot,
            // less one spacing. Example: slots 2..4, borders[2] = 50, borders[5] = 170, spacing 2
            // → 118.
            long cellWidth = cellSpacing;
            for (int i = 0; i < row.Length; i++) {
                TableCellElement c = row[i];
                if (c == templCell) {
                    int j = i;
                    for (int k = row.Length - 1; k >= i; k--) {
                        TableCellElement c2 = row[k];
                        if (c2 == c) {
                            j = k;
                            break;
                        }
                    }

                    cellWidth = borders[j + 1].Position - borders[i].Position;
                    break;
                }
            }
            return (int)(cellWidth - cellSpacing);
        }

        public virtual int getCellPosition(TableCellElement[] row, TableCellElement templCell) {
            long cellWidth = 0;
            for (int i = 0; i < row.Length; i++) {
                TableCellElement c = row[i];
                if (c == templCell) {
                    // Left border of the cell's first slot, or 0 if the cell is not in the row.
                    cellWidth = borders[i].Position;
                    break;
                }
            }
            return (int)(cellWidth);
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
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
            Console.Write(ToString());
        }

        /// <summary>
        /// Represents position of a column border.
        /// <p/>
        /// A column border is a vertical line that separates one column from the
        /// another. Each border has a periodic structure depending on its position:
        /// it is a summary of all the left and right lines of all cells in
        /// the column.
        /// <pre>
        ///   #
        ///          from #1          from #5
        ///     |--------------||---------------------|
        ///     1 __/--|  left border of the first column
        ///     2  \__/|       "    "    "  "  second  "
        ///     3   \__/|      "    "    "  "  third   "
        ///     4    \__/|     "    "    "  "  fourth  "
        ///     5     \__/|    "    "    "  "  fifth   "
        ///     6      \__/|   "    "    "  "  sixth   "
        ///     7       \__/|  "    "    "  "  seventh "
        ///     8        \__/--|right border of the eighth column
        /// </pre>
        /// </summary>
        public class BorderPosition {
            private ColumnWidthCalculator enclosingInstance;
            private System.Collections.Hashtable rules;
            internal int columnIndex;
            private long pos = -1;
            private long maxPos = -1;
            /// <summary>
            /// All three start at -1. Max and Min are cached once read, so rules must be added
            /// before recompute.
            /// </summary>
            private long minPos = -1;

            public BorderPosition(ColumnWidthCalculator enclosingInstance, int index)
                : base() {
                InitBlock(enclosingInstance);
                columnIndex = index;
            }

            private void InitBlock(ColumnWidthCalculator enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
                rules = new System.Collections.Hashtable();
            }

            /// <summary>
            /// Right-most position the maximal rules allow: for each one, the Max of its start
            /// border plus its width. This recurses through lower borders and is 0 when there is no
            /// maximal rule.
            /// </summary>
            public virtual long Max {
                get {
                    if (maxPos >= 0) {
                        return maxPos;
                    }

                    // reset
                    maxPos = 0;
                    System.Collections.IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        String ruleKey = (String)ruleIter.Current;
                        WidthRule rule = (WidthRule)rules[ruleKey];
                        if ((int)(rule.Type) == (int)(WidthRule.MAXIMAL_WIDTH)) {
                            long w = rule.width;
                            ColumnWidthCalculator.BorderPosition leftBorder = Enclosing_Instance.borders[rule.columnIndex];
                            long leftMax = leftBorder.Max;
                            maxPos = Math.Max(leftMax + w, maxPos);
                        }
                    }
                    return maxPos;
                }
            }
            /// <summary>
            /// Same as Max, but built from minimal rules only.
            /// </summary>
            public virtual long Min {
                get {
                    if (minPos >= 0) {
                        return minPos;
                    }

                    // reset
                    minPos = 0;
                    System.Collections.IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        String ruleKey = (String)ruleIter.Current;
                        WidthRule rule = (WidthRule)rules[ruleKey];
                        if ((int)(rule.Type) == (int)(WidthRule.MINIMAL_WIDTH)) {
                            long w = rule.width;
                            BorderPosition leftBorder = enclosingInstance.borders[rule.columnIndex];
                            long leftMin = leftBorder.Min;
                            minPos = Math.Max(leftMin + w, minPos);
                        }
                    }
                    return minPos;
                }
            }

            /// <summary>The percentage (0..1) given to the column left of this border, 0 if none.</summary>
            public virtual double Proportion {
                get {
                    // Only a cell starting in the column left of this border, one column wide,
                    // counts.
                    WidthRule rule = (WidthRule)rules[WidthRule.PROPORTION + ":" + (columnIndex - 1)];
                    return rule != null ? rule.proportion : 0;
                }
            }

            /// <summary>Maximal width of the column left of this border, with the cell spacing.</summary>
            public virtual long SingleMax {
                get {
                    WidthRule rule = (WidthRule)rules[WidthRule.MAXIMAL_WIDTH + ":" + (columnIndex - 1)];
                    // A column with no maximal rule counts as one cellspacing.
                    return rule != null ? rule.width : Enclosing_Instance.cellSpacing;
                }
            }

            /// <summary>Maximal width of the column left of this border if no width is given to it, else 0.</summary>
            public virtual long FreeMax {
                get {
                    long max = 0;
                    // Only rules of the single column left of this border count. A hardcoded width
                    // or percentage on it returns 0 at once, whatever other rules exist.
                    System.Collections.IEnumerator ruleIter = rules.Values.GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        WidthRule rule = (WidthRule)ruleIter.Current;
                        if (rule.columnIndex != columnIndex - 1) {
                            continue;
                        }
                        if (rule.Type == WidthRule.HARDCODED_WIDTH || rule.Type == WidthRule.PROPORTION) {
                            return 0;
                        }
                        if (rule.Type == WidthRule.MAXIMAL_WIDTH) {
                            max = rule.width - Enclosing_Instance.cellSpacing;
                        }
                    }
                    return max;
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
            public ColumnWidthCalculator Enclosing_Instance {
                get {
                    return enclosingInstance;
                }
            }
            /// <summary>
            /// For each minimal rule that has a percentage from the same start column, computes the
            /// pixels per percent that percentage needs to hold the minimum without spacing.
            /// Returns the largest of these and rel.
            /// </summary>
            public virtual double getMaxPixToPercentRel(double rel) {
                double propRel = 0.0;
                System.Collections.IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                while (ruleIter.MoveNext()) {
                    String ruleKey = (String)ruleIter.Current;
                    WidthRule rule = (WidthRule)rules[ruleKey];
                    if (rule.Type == WidthRule.MINIMAL_WIDTH) {
                        long minCWidth = rule.width - Enclosing_Instance.cellSpacing;
                        double prop = 0.0;
                        System.Collections.IEnumerator ruleIter2 = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                        while (ruleIter2.MoveNext()) {
                            String ruleKey2 = (String)ruleIter2.Current;
                            WidthRule rule2 = (WidthRule)rules[ruleKey2];
                            if (rule2.Type == WidthRule.PROPORTION && rule2.columnIndex == rule.columnIndex) {
                                prop = rule2.proportion;
                            }
                        }
                        if (prop != 0) {
                            propRel = Math.Max(propRel, minCWidth / (prop * 100.0));
                        }
                    }
                }
                return Math.Max(rel, propRel);
            }

            /// <summary>
            /// Tries to increase width of the slice from left up to the
            /// specified amount of pixels.
            /// </summary>
            /// <param name="step">number of pixels to increase</param>
            /// <param name="force">force to increase despite width rule</param>
            /// <returns>number of pixels that have been increased. It is either non negative
            /// and not larger than <code>step</code>  if width is increased or 0 if width was left untouched</returns>
            public virtual long stretch(long step, bool force) {
                // proportional width is set. we cannot rearrange it
                bool absoluteWidthSet = false;
                System.Collections.IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                while (ruleIter.MoveNext()) {
                    String ruleKey = (String)ruleIter.Current;
                    WidthRule rule = (WidthRule)rules[ruleKey];
                    switch (rule.Type) {
                        // Only a percentage rule blocks stretching; hardcoded widths may grow.
                        case WidthRule.PROPORTION:
                        absoluteWidthSet = true;
                        break;
                    }
                }
                if ((!force && !absoluteWidthSet) || force) {
                    // we are free to increase width
                    // or forced to do this by layout mechanism
                    pos += step;
                    return step;
                }

                // absolute width is set, do not increase it
                return 0;
            }

            /// <summary>
            /// Tries to narrow a slice from right by the specified amount of
            /// pixels.
            /// 
            /// </summary>
            /// <param name="step">  initial width attempt to free</param>
            /// <param name="force"> force narrowing the slice</param>
            /// <returns> number of pixels that have been freed. It should be either
            /// 0 if unable to free space, or non negative but smaller or equal
            /// to the <code>step</code> value.
            /// </returns>
            public virtual long shrink(long step, bool force) {
                // Lower bound for this border: 1 pixel right of its neighbour, and for every
                // minimal rule, the start border plus the rule width. Unless forced, hardcoded
                // widths and percentage widths at the current tableWidth bound it too.
                long pMin = Enclosing_Instance.borders[columnIndex - 1].Position + 1;
                System.Collections.IEnumerator ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                while (ruleIter.MoveNext()) {
                    String ruleKey = (String)ruleIter.Current;
                    WidthRule rule = (WidthRule)rules[ruleKey];
                    switch (rule.Type) {
                        case WidthRule.MINIMAL_WIDTH:
                        pMin = Math.Max(pMin, rule.width + Enclosing_Instance.borders[rule.columnIndex].Position);
                        break;
                    }
                }
                if (!force) {
                    ruleIter = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        String ruleKey = (String)ruleIter.Current;
                        WidthRule rule = (WidthRule)rules[ruleKey];
                        switch (rule.Type) {
                            case WidthRule.HARDCODED_WIDTH:
                            pMin = Math.Max(pMin, rule.width + Enclosing_Instance.borders[rule.columnIndex].Position);
                            break;
                            case WidthRule.PROPORTION:
                            // a column with a percentage keeps it, as stretch() does
                            pMin = Math.Max(pMin, rule.getWidth((int)Enclosing_Instance.tableWidth) + Enclosing_Instance.borders[rule.columnIndex].Position);
                            break;
                        }
                    }
                }
                // Gives back at most step and never goes below pMin. It returns 0 when the border
                // is already at or below pMin.
                long maxAllowedShrink = Math.Max(0, pos - pMin);
                if (step <= maxAllowedShrink) {
                    pos -= step;
                    return step;
                }
                pos -= maxAllowedShrink;
                return maxAllowedShrink;
            }

            /// <summary>
            /// Pushes the right hand edge of this border by
            /// the specified amount of pixels.
            /// 
            /// </summary>
            /// <param name="i">number of pixels to push</param>
            public virtual void move(long i) {
                pos += i;
            }

            public virtual void addRule(int from, double width, int horizontalInsets) {
                String key = WidthRule.PROPORTION + ":" + from;
                if (rules[key] == null) {
                    WidthRule newRule = new WidthRule(enclosingInstance, from, width, horizontalInsets);
                    SupportClass.PutElement(rules, key, newRule);
                }
            }

            /// <summary>
            /// Adds pixel wide width rule.
            /// <p/>
            /// This rule refers to rule definition between columns
            /// <i>from</i> and <i>to</i>,
            /// where <i>to</i> ix to which column the left border of this object belongs.
            /// </summary>
            /// <param name="type">one of .MINIMAL_WIDTH, .MAXIMAL_WIDTH or .HARDCODED_WIDTH</param>
            /// <param name="from">index of the column to measure from</param>
            /// <param name="width">width in pixels</param>
            public virtual void addRule(int type, int from, long width) {
                String key = "" + type + ":" + from;
                WidthRule rule = (WidthRule)rules[key];
                // Reads as rule == null || (type != HARDCODED_WIDTH && rule.width < width). The
                // first hardcoded width for a start column stays. Min and max rules are replaced
                // when the stored width, which includes cellspacing, is smaller than the new
                // value.
                if (rule == null || type != WidthRule.HARDCODED_WIDTH && rule.width < width) {
                    WidthRule newRule = new WidthRule(enclosingInstance, type, from, width);
                    SupportClass.PutElement(rules, key, newRule);
                }
            }

            /// <summary>
            /// W is the debt and D the allowance, and limit is tableWidth. This must run after all
            /// borders to the left.
            /// </summary>
            public virtual void recompute(int mode, long W, long D, long limit, bool maxLayouting) {
                long leftBorder = 0;
                if (columnIndex > 0) {
                    leftBorder = Enclosing_Instance.borders[columnIndex - 1].Position + 1;
                }
                // mode 2 combined with maxLayouting falls through to the general branch below.
                if (mode == 2 && maxLayouting == false) {
                    // uses all width
                    this.pos = Math.Max(leftBorder, Max);
                }
                else if (mode == 1) {
                    this.pos = Math.Max(leftBorder, Min); // use minimum
                }
                else {
                    // Here only maximal rules place the border. Each one sets a width for its
                    // span, and the border takes the farthest resulting right edge.
                    long position = 0;
                    System.Collections.IEnumerator ruleIter =
                        (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                    while (ruleIter.MoveNext()) {
                        String ruleKey = (String)ruleIter.Current;
                        WidthRule rule = (WidthRule)rules[ruleKey];
                        switch ((int)(rule.Type)) {
                            case WidthRule.MAXIMAL_WIDTH:
                            long maxCWidth = rule.width - Enclosing_Instance.cellSpacing;
                            long minCWidth = 0; // min
                            long wCWidth = 0;
                            double prop = 0.0;
                            System.Collections.IEnumerator ruleIter2 = (new SupportClass.SetSupport(rules.Keys)).GetEnumerator();
                            while (ruleIter2.MoveNext()) {
                                String ruleKey2 = (String)ruleIter2.Current;
                                WidthRule rule2 = (WidthRule)rules[ruleKey2];
                                if ((int)(rule2.Type) == (int)(WidthRule.MINIMAL_WIDTH) && rule2.columnIndex == rule.columnIndex) {
                                    minCWidth = rule2.width - Enclosing_Instance.cellSpacing;
                                }
                                if ((int)(rule2.Type) == (int)(WidthRule.HARDCODED_WIDTH) && rule2.columnIndex == rule.columnIndex) {
                                    wCWidth = rule2.width - Enclosing_Instance.cellSpacing;
                                }
                                if ((int)(rule2.Type) == (int)(WidthRule.PROPORTION) && rule2.columnIndex == rule.columnIndex) {
                                    prop = rule2.proportion;
                                }
                            }

                            long myWidth = minCWidth;
                            bool stop = false;

                            // A percentage overrides the distribution below. It applies to
                            // tableWidth, which still carries one cellspacing. Example: 25% of 402
                            // → 100.
                            if (prop > 0) {
                                long p = (long)(prop * Enclosing_Instance.tableWidth);
                                if (p > myWidth) {
                                    myWidth = p;
                                }
                                stop = true;
                            }
                            // A hardcoded width counts only when it is positive, narrower than the
                            // maximum and no wider than the table. In max layouting it ends the
                            // search; otherwise the distribution may still widen the column.
                            if (wCWidth > 0 && wCWidth < maxCWidth && wCWidth <= Enclosing_Instance.tableWidth) {
                                myWidth = Math.Max(myWidth, wCWidth);
                                if (maxLayouting) {
                                    // strive for skipping max widths and using exact widths instead these are not defined in standard, so exact widths lose in MAX layouting
                                    stop = true;
                                }
                            }
                            if (!stop) {
                                // With max layouting and no percentage or accepted hardcoded
                                // width, the column takes its maximum.
                                if (maxLayouting) {
                                    myWidth = maxCWidth;
                                    stop = true;
                                }
                            }

                            if (!stop) {
                                // D < 0 only when allowance was 0 and set to -max. Debt is then
                                // shared by each maximum over the table maximum. Example: min 50,
                                // maximum 50, W 100, max 400 → 62. A column with no positive
                                // maximum keeps its minimum.
                                if (D < 0) {
                                    // column would gain debt
                                    long lmc = maxCWidth;

                                    if (lmc > 0) {
                                        // we know max width of the column
                                        long lWid = (long)(minCWidth + (double)lmc * (double)W / (-D));
                                        myWidth = Math.Max(myWidth, lWid);
                                    }
                                    else {
                                        long lmc2 = (long)(minCWidth + (double)maxCWidth * (double)W / (-D));
                                        myWidth = Math.Max(myWidth, lmc2);
                                    }
                                }
                                else if (W > D) {
                                    // wider than all the maximal widths: each column gets its maximum, and the columns
                                    // without a width of their own share the rest in proportion to their maximal widths
                                    long free = Enclosing_Instance.freeMaxWidth;
                                    long lWid = maxCWidth;
                                    // With no free columns, free becomes limit − (W − D), which
                                    // equals the table maximum, so every column shares by maximal
                                    // width. Columns with a hardcoded width get no share while
                                    // free columns exist. Example: W − D = 200, free 300, maximum
                                    // 100 → 100 + 66 = 166.
                                    if (free <= 0) {
                                        free = limit - (W - D); // all the columns have widths: they all share
                                    }
                                    if (free > 0 && (wCWidth <= 0 || Enclosing_Instance.freeMaxWidth <= 0)) {
                                        lWid += (long)((double)maxCWidth * (double)(W - D) / free);
                                    }
                                    myWidth = Math.Max(myWidth, lWid);
                                }
                                else {
                                    // Here 0 ≤ W ≤ D, so each column gets its minimum plus the
                                    // same fraction W / D of its spread. Example: min 40, max 100,
                                    // W 90, D 180 → 70.
                                    long lac = maxCWidth - minCWidth;
                                    if (lac > 0) {
                                        // CASE: limit is spread more proportionally - multilayouting
                                        long lWid = (long)(minCWidth + (double)lac * (double)W / D);
                                        myWidth = Math.Max(myWidth, lWid);

                                    }
                                    else {
                                        long lWid = minCWidth; // the column is as wide as its content can be
                                        myWidth = Math.Max(myWidth, lWid);
                                    }
                                }
                            }
                            // myWidth excludes spacing, so the right edge is the start border plus
                            // the width plus one cellspacing.
                            long pos = myWidth + Enclosing_Instance.borders[rule.columnIndex].Position + Enclosing_Instance.cellSpacing;
                            position = Math.Max(position, pos);
                            break;
                        }
                    }
                    // Never less than 1 pixel right of the neighbour, and a border with no maximal
                    // rule ends exactly there.
                    this.pos = Math.Max(leftBorder, position);
                }
            }

            public override String ToString() {
                long position = Position;
                return " border:" + position + "px";
            }
        }

        /// <summary>Represents a rule of the col element. Rule is one of: minimal width, maximal width, hardcoded width, proportion. </summary>
        public class WidthRule {
            /// <summary>
            /// These values form part of the "type:from" rule keys built by addRule and looked up
            /// in Proportion and SingleMax.
            /// </summary>
            public const int HARDCODED_WIDTH = 1;
            public const int MINIMAL_WIDTH = 2;
            public const int PROPORTION = 3;
            public const int MAXIMAL_WIDTH = 4;
            private ColumnWidthCalculator enclosingInstance;
            private int type;
            internal long width;
            internal double proportion;
            internal int horizontalInsets;
            internal int columnIndex;
            public WidthRule(ColumnWidthCalculator enclosingInstance, int type, int from, long width)
                : base() {
                InitBlock(enclosingInstance);
                this.type = type;
                // Stored with one cellspacing added, so chained widths hold one spacing per
                // column. Readers of a content width subtract it again.
                this.width = width + Enclosing_Instance.cellSpacing;
                columnIndex = from;
            }
            public WidthRule(ColumnWidthCalculator enclosingInstance, int from, double width, int horizontalInsets)
                : base() {
                InitBlock(enclosingInstance);
                type = WidthRule.PROPORTION;
                proportion = width;
                columnIndex = from;
                this.horizontalInsets = horizontalInsets;
            }

            private void InitBlock(ColumnWidthCalculator enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }

            public virtual int Type {
                get {
                    return type;
                }
            }
            public ColumnWidthCalculator Enclosing_Instance {
                get {
                    return enclosingInstance;
                }
            }

            public virtual long getWidth(int tableWidth) {
                if (type == WidthRule.PROPORTION) {
                    // Example: 25%, tableWidth 402, spacing 2, insets 10 → 100 + 10 + 2 = 112.
                    return (int)(proportion * (tableWidth - Enclosing_Instance.cellSpacing)) + horizontalInsets + Enclosing_Instance.cellSpacing;
                }

                return width;
            }

            public override string ToString() {
                switch (type) {
                    case PROPORTION:
                    // The percentage is truncated, e.g. 0.337 → 33%.
                    return "" + (int)(proportion * 100.0) + "%";
                    case MINIMAL_WIDTH:
                    return " minimum:" + width;
                    case MAXIMAL_WIDTH:
                    return " maximum:" + width;
                    case HARDCODED_WIDTH:
                    return " width:" + width;
                }

                return "";
            }
        }
    }
}
