/*
 * Lays out a block's children inside a box of fixed height and maximum width. When they are too
 * tall, it lays them out in a proportionally larger area that is drawn shrunk back down, then
 * tries splitting the rows into several columns, and finally keeps enlarging at the maximum column
 * count until they fit. layout drives repeated calls to layoutPass and fit. layoutPass rebuilds
 * the shared rows list and floats for one trial width and height, and fit simulates the column
 * split over those rows. The chosen scale, column count, column width and column height are kept
 * in fields that paint reads, so layout must run before paint, and fit only measures what the
 * latest layoutPass produced.
 */
using System;
using System.Collections;
using org.dorterex.elbevio.pdf;
using org.dorterex.html.doc.view;
using org.dorterex.html.util;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace org.dorterex.html.doc
{

    /// Layout Box element implements automatic content scaling to fit its content into the box area.
    /// <br/>
    /// When downscaling alone does not help, the content is arranged in several columns.
    public class LayoutBoxElement:BlockElement
    {
        /* Maximum number of columns the content may be arranged in */
        private int maxCol;

        /* The 'ultimate' downscaling factor */
        private double scale = 1;

        /* Horizontal space among columns. Default value is 20 px. */
        private int horizontalSpace;

        /* 
        * Reciprocal of the minimum allowed downscaling factor. For instance, 0.75 means that 
        * the content can be requested to reduce size up to 75% of its width and height
        */
        private double scaleMin;


        /* Scale delta used to check possible downscaling options */
        private double scaleDelta;


        /* Number of columns of blocks */
        private int floatColumns = 1;

        /*
        * Blocks placed in floatColumns columns of 'floatWidth' width each.
        */
        private int floatWidth;

        /* 
        * Height available for each column of blocks
        */
        private int pageHeight;

        /// <summary>
        /// Reads the tuning attributes once. columns caps the column count, horizontal-space is the
        /// pixel gap between columns, scale-min bounds how far content may shrink, and scale-step
        /// is the increment between tried scales. Bad numbers fall back to their defaults instead
        /// of failing construction.
        /// </summary>
        public LayoutBoxElement(Element parent, Hashtable a, HtmlTag tag, Document document, Span span)
            : base(parent, a, tag, document, span)
        {

            // Without a columns attribute the box may use up to 4 columns, and a zero or negative
            // value is also replaced by 4 below, so maxCol is always at least 1 for the column
            // loops in layout.
            maxCol = getIntAttributeValue("columns", 4, false);
            if (maxCol < 1)
            {
                maxCol = 4;
            }
            // This is only a starting value; layout reads the attribute again before each run,
            // because a successful fit multiplies horizontalSpace by the chosen scale in place.
            horizontalSpace = getIntAttributeValue("horizontal-space", 20, false);

            string s;
            // This local is reused below for the scale-step value, so it holds two unrelated
            // numbers in turn before each is copied into a field.
            double scaleMin;
            s = getAttributeValue("scale-min", "0.75");
            try
            {
                // Parse failures and values of zero or less fall back to 0.75. Zero would make the
                // reciprocal taken below infinite, and a negative value would leave the loops in
                // layout, which start at 1 and run while below this limit, with nothing to try.
                scaleMin = SupportClass.ParseFloat(s);
                if (scaleMin <= 0)
                {
                    scaleMin = 0.75;
                }
            }
            catch (System.Exception e)
            {
                scaleMin = 0.75;
            }
            // layout enlarges the layout area instead of shrinking the content, so the limit is
            // stored as the largest enlargement factor. 0.75 becomes about 1.333: content may be
            // laid out in an area up to a third wider and taller, then drawn at 0.75 of that size.
            this.scaleMin = 1 / scaleMin;   // note we assign the reversed number here

            // scale-step becomes scaleDelta, the amount nextScale adds between attempts. With the
            // defaults 0.02 and 0.75, the single-column stage tries factors 1.00, 1.02, 1.04 and
            // so on while they stay below about 1.333, unless nextScale jumps further.
            s = getAttributeValue("scale-step", "0.02");
            try
            {
                scaleMin = SupportClass.ParseFloat(s);
                if (scaleMin <= 0)
                {
                    scaleMin = 0.02;
                }
            }
            catch (System.Exception e)
            {
                scaleMin = 0.02;
            }
            this.scaleDelta = scaleMin;
        }

        /// <summary>
        /// Draws borders and background at full size. Everything inside the box is drawn through a
        /// transform that shrinks it by 1/scale. The rows are dealt into floatColumns columns using
        /// the same column-break test as fit, with pageHeight as the limit, so the drawn split
        /// follows the one measured during layout.
        /// </summary>
        public override void paint(int x, int y, Rectangle clip, PD4Device g)
        {

            // Invisible boxes draw nothing at all, not even borders or background.
            if (Invisible)
            {
                return;
            }

            processPageBreaks(y, clip, g, 0);

            // x and y arrive as the parent's origin. Adding the layout offsets and the relative
            // shift gives this box's own top-left corner.
            x += OffsetX;
            y += OffsetY;
            x += RelativeLeftOffset;
            y += RelativeTopOffset;

            GraphicsPath previousClip = g.Clip;

            // A relatively positioned box that sets left or clip-y has its position recomputed as
            // an absolute offset. A clip-rect attribute, measured from the outer margin edge, then
            // replaces the device clip. previousClip is kept so it can be put back on every exit
            // path.
            if (Positioning == AbstractElement.RELATIVE)
            {
                if (this.getAttributeValue("left", default(string), false) != default(string)
                    ||
                    this.getAttributeValue("clip-y", default(string), false) != default(string)
                    )
                {

                    x = computeAbsoluteXOffset(x);
                    y = computeAbsoluteYOffset(y);

                    string clipRect;
                    RectangleF rectangle; 

                    clipRect = this.getAttributeValue("clip-rect", default(string), false);
                    if (clipRect != default(string))
                    {
                        BranchElement.getClipRectangle(x - LeftBorder - LeftPadding - LeftMargin, y - TopBorder - TopPadding - TopMargin, clipRect, out rectangle);
                        g.Clip = SupportClass.CreateGraphicsPath(rectangle);
                    }
                }
            }

            // When fillBackground returns null, backgroundImageNotFound is set, and that flag is
            // passed back into fillBackground on the next paint.
            backgroundImage = fillBackground(x, y, g, peakWidth, backgroundImage, backgroundImageNotFound);

            if (backgroundImage == null)
            {
                backgroundImageNotFound = true;
            }

            // valign shifts only the content. drawBorders at the end subtracts it again, so the
            // borders stay at the box's real top.
            y += valign;

            // From here on, drawing is clipped to the Width by Height rectangle of the box, so
            // content that still overflows after scaling is cut off at the box edge.
            Rectangle clp = new Rectangle(x, y, Width, Height);
            g.Clip = SupportClass.CreateGraphicsPath(clp);

            int prevX = x;
            int prevY = y;

            PD4Device device = g;
            // The matrix scales both axes by 1/scale and moves the origin to the box corner. With
            // scale 1.25, content laid out 750 px wide is drawn 600 px wide. A false result means
            // the box is outside the visible area: the saved clip is restored and no rows are
            // painted.
            if (!device.updateCTM(1.0 / scale, 0.0, 0.0, 1.0 / scale, x, y, -Width))
            {
                g.Clip = previousClip;
                return; // not in visible area
            }

            // x restarts at 0 because the transform has already moved the origin to the box
            // corner; rows are positioned relative to it.
            x = 0;
            // GET EXACT OFFSET FROM CURRENT TRANSFORMATION MATRIX
            y = device.CurrentOffset;

            if (rows != null && g != null)
            {
                // lastHeight is the total height of rows drawn in earlier columns; subtracting it
                // from y pulls each later column's first row up to the top of the box. hi adds up
                // every drawn row, heightSum only the current column's rows, and skip remembers
                // the last row drawn.
                int lastHeight = 0;
                int floatsLastHeight = 0;
                View skip = default(View);

                bool skipping = false;
                int hi = 0;
                int heightSum = 0;

                // Each column restarts the enumeration at the first row and discards rows until it
                // passes skip, the last row the previous column drew. The rows list is never
                // split, only walked again from the start.
                for (int i = 0; i < floatColumns; i++)
                {
                    floatsLastHeight = lastHeight;

                    System.Collections.IEnumerator ie = rows.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        View element = (View)ie.Current;

                        if (skipping)
                        {
                            if (skip == element)
                            {
                                skipping = false;
                            }
                            continue;
                        }

                        // Rows lying wholly above the clip are passed over, and the first row
                        // below it ends this column's walk, with a 2 px tolerance on each side.
                        // FIXED rows are never culled. Positions are tested at y - lastHeight, the
                        // shifted place they would be drawn at.
                        if (element.Positioning != AbstractElement.FIXED)
                        {
                            if (element.getBottomY(y - lastHeight) + 2 < clip.Top)
                            {
                                continue;
                            }
                            if (element.getTopY(y - lastHeight) - 2 > clip.Bottom)
                            {
                                break;
                            }
                        }

                        // A ContentRow contributes its AreaHeight and any other view its Height,
                        // the same measure fit uses.
                        int areaHeight = 0;

                        // it's a content box with areaHeight property
                        if (element is ContentRow)
                        {
                            areaHeight = ((ContentRow)element).AreaHeight;
                        }
                        else
                        {
                            areaHeight = element.Height;
                        }

                        // A row that would push the column past pageHeight starts the next column,
                        // except in the last column, which takes all remaining rows. The -1 lets a
                        // row end one pixel past the limit: with pageHeight 400, heightSum 350 and
                        // a 51 px row, 350 + 51 - 1 = 400 still fits. On a break, lastHeight
                        // becomes the total drawn so far and skipping makes the next column resume
                        // after skip.
                        if (i != floatColumns - 1 && heightSum + areaHeight - 1 > pageHeight)
                        {
                            heightSum = 0;
                            lastHeight = hi;
                            skipping = true;
                            break;
                        }

                        // next column starts at x + i*(floatWidth+horizontalSpace)
                        element.paint(x + i * (floatWidth + horizontalSpace), y - lastHeight, clip, g);

                        heightSum += areaHeight;
                        hi += areaHeight;
                        skip = element;
                    }
                    // The same floats object is painted on every column pass, each time at that
                    // column's x and shifted up by floatsLastHeight, the row height consumed
                    // before this column began.
                    if (floats != null)
                    {
                        // paint all floats of the i-th column
                        floats.paint(x + i * (floatWidth + horizontalSpace), y - floatsLastHeight, clip, g);
                    }
                }
            }
            // Restore is reached only when updateCTM succeeded, because the early return above
            // skips it. x and y are then put back to the unscaled corner, so drawBorders works at
            // full size.
            device.Restore();

            x = prevX;
            y = prevY;
            g.Clip = previousClip;

            drawBorders(x, y - valign, g, Width, 0, 0);
        }

        /// <summary>
        /// Simulates how paint would deal the current rows into columnsNr columns limited to
        /// requestedMaxHeight, and returns the tallest column's height; layout treats a result
        /// within the limit as a fit. Example, limit 100, two columns, rows of 60, 30 and 40: the
        /// first column takes 60 and 30; adding 40 gives 90 + 40 - 1 = 129, so 40 opens the second
        /// column. The result is 90. With no rows it returns the limit itself.
        /// </summary>
        public int fit(int columnsNr, int requestedMaxHeight)
        {
            int maxHeight = 0;
            if (rows != null)
            {
                int heightSum = 0;
                View skip = default(View);

                bool skipping = false;

                // Each column enumerates rows from the start and discards everything up to and
                // including skip, the last row already placed, mirroring the walk in paint.
                for (int i = 0; i < columnsNr; i++)
                {
                    System.Collections.IEnumerator ie = rows.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        View element = (View)ie.Current;

                        if (skipping)
                        {
                            if (skip == element)
                            {
                                skipping = false;
                            }
                            continue;
                        }

                        int areaHeight = 0;
                        if (element is ContentRow)
                        {
                            areaHeight = ((ContentRow)(element)).AreaHeight;
                        }
                        else
                        {
                            areaHeight = element.Height;
                        }

                        // Any column but the last closes when the next row would overshoot the
                        // limit by more than one pixel; its height is recorded and the next column
                        // starts from zero. The last column accepts every remaining row, so the
                        // result can exceed the limit, which is how a failed arrangement shows up.
                        if (i != columnsNr - 1 && heightSum + areaHeight - 1 > requestedMaxHeight)
                        {
                            maxHeight = Math.Max(maxHeight, heightSum);
                            heightSum = 0;
                            skipping = true;
                            break;
                        }

                        heightSum += areaHeight;
                        skip = element;
                    }
                }
                // The final column never takes the break branch, so its height is compared only
                // here.
                maxHeight = Math.Max(maxHeight, heightSum);
                return maxHeight;
            }
            return requestedMaxHeight;
        }
        /// <summary>
        /// Picks the scale and column count in three stages. Each stage calls layoutPass and stops
        /// at the first arrangement whose height fits rHeight scaled by the same factor. First a
        /// single column is enlarged in scaleDelta steps below scaleMin; then 2 to maxCol columns
        /// are tried over the same range; finally maxCol columns are used with no upper bound on
        /// the scale. Success stores scale, floatWidth, pageHeight and floatColumns for paint.
        /// </summary>
        public override void layout(Area parent, int mode)
        {

            // horizontalSpace is read again because an earlier layout may have multiplied it by
            // its scale; otherwise repeated layouts would compound that multiplication. scale and
            // floatColumns are reset for the same reason.
            horizontalSpace = getIntAttributeValue("horizontal-space", 20, false);

            scale = 1.0;  
            floatColumns = 1;

            if (BordersInit == false)
            {
                initBorders(this, false);
            }

            // The inner size is the height and max-width attributes minus borders and padding, and
            // both attributes default to -1 when missing. Example: height 400 with 10 px top and
            // bottom borders and 5 px top and bottom padding gives rHeight 400 - 30 = 370.
            int rHeight = this.getIntAttributeValue("height", -1, false) -
                        (TopBorder + BottomBorder + TopPadding + BottomPadding);
            int rWidth = getIntAttributeValue("max-width", -1, false) -
                        (LeftBorder + RightBorder + LeftPadding + RightPadding);

            Height = rHeight;
            // The parent area is widened to at least the box's inner width before the first pass.
            if (parent.Width < rWidth)
            {
                parent.Width = rWidth;
            }
            // The first pass lays out at natural size; if the result is no taller than rHeight,
            // neither scaling nor columns are used.
            int maxH = layoutPass(parent, mode, rWidth, rHeight);
            int newColumns = 1;
            double newScale = (double)maxH / rHeight;
            if (maxH <= rHeight)
            {
                // floatWidth and pageHeight describe one column at scale 1: the full inner width
                // and height.
                scale = 1.0;
                floatWidth = rWidth;
                pageHeight = rHeight;
            }
            else  // max height is greater than area height
            { 

                // now try downscaling only...

                double currScale = 1;
                // Each pass lays out in an area widened and heightened by currScale, so content
                // reflows into a bigger area that paint shrinks back by 1/currScale. The first
                // iteration repeats the unscaled size. Example: rWidth 600, rHeight 400, currScale
                // 1.1 lays out in 660 by 440, and fits if the content is at most 440 high.
                while (currScale < scaleMin)
                {
                    maxH = layoutPass(parent, mode, (int)(rWidth * currScale), (int)(rHeight * currScale));
                    if (maxH <= (int)(rHeight * currScale))
                    {  // now vertical size is the right one!!!!
                        scale = currScale;
                        floatWidth = (int)(rWidth * scale);
                        pageHeight = (int)(rHeight * scale);
                        // The gap is stored in enlarged units like floatWidth and pageHeight,
                        // since paint places columns inside the scaled coordinate space.
                        horizontalSpace = (int)(horizontalSpace * scale);
                        Width = rWidth;
                        return;
                    }
                    if (currScale < newScale)
                    {
                        newScale = currScale;
                    }
                    // nextScale gets the unscaled width and height so it can tell whether the next
                    // step would change the truncated pixel size at all.
                    currScale = nextScale(currScale, rWidth, rHeight);
                }

                // then try to arrange the content in several columns
                for (int i = 2; i <= maxCol; i++)
                {
                    // The column width is what remains after the i - 1 gaps, split evenly: with
                    // rWidth 600, horizontalSpace 20 and three columns, (600 - 40) / 3 = 186 px.
                    // Each column count again tries scales from 1 while below scaleMin.
                    int width = (rWidth - (horizontalSpace * (i - 1))) / i;
                    currScale = 1;
                    int totalH;
                    while (currScale < scaleMin)
                    {
                        // layoutPass must come first: it rebuilds rows for the narrower column
                        // width, and fit then measures how those rows spread over i columns of the
                        // scaled height. The pass's own return value is not used for the decision.
                        maxH = this.layoutPass(parent, mode, (int)(width * currScale), (int)(rHeight * currScale));
                        totalH = fit(i, (int)(rHeight * currScale));
                        if (totalH <= (int)(rHeight * currScale))
                        {   // now vertical size is the right one!!!!
                            scale = currScale;
                            floatWidth = (int)(width * scale);
                            pageHeight = (int)(rHeight * scale);
                            horizontalSpace = (int)(horizontalSpace * scale);
                            floatColumns = i;
                            Width = rWidth;
                            return;
                        }
                        if (currScale < newScale)
                        {
                            newColumns = i;
                            newScale = currScale;
                        }
                        currScale = nextScale(currScale, width, rHeight);
                    }
                }
                // fall back to the maximum number of columns and keep downscaling until the content fits
                newColumns = maxCol;
                // When nothing above fits, the box uses maxCol columns and keeps enlarging without
                // the scaleMin limit until fit succeeds. With maxCol 1 the column stage runs no
                // iterations and this loop lays out a single column of full rWidth. The loop does
                // not run when rHeight is not positive and stops once the scaled height passes
                // int.MaxValue; then scale and floatColumns keep the 1 and 1 set at the start.
                int answer = (rWidth - (horizontalSpace * (newColumns - 1))) / newColumns;
                currScale = 1;
                while (rHeight > 0 && rHeight * currScale <= int.MaxValue)
                {
                    maxH = this.layoutPass(parent, mode, (int)(answer * currScale), (int)(rHeight * currScale));
                    int totalH = fit(newColumns, (int)(rHeight * currScale));
                    if (totalH <= (int)(rHeight * currScale))
                    {   // now vertical size is the right one!!!!
                        scale = currScale;
                        floatWidth = (int)(answer * scale);
                        pageHeight = (int)(rHeight * scale);
                        horizontalSpace = (int)(horizontalSpace * scale);
                        floatColumns = newColumns;
                        break;
                    }
                    currScale = nextScale(currScale, answer, rHeight);
                }
            }
            // Each layoutPass leaves Width at its enlarged trial width, so every exit of layout
            // sets Width back to the unscaled inner width.
            Width = rWidth;
            return;
        }

        /// <summary>
        /// Returns the next enlargement factor, normally currScale + scaleDelta. If that step
        /// changes neither truncated pixel size, it jumps to the smallest multiple of scaleDelta
        /// that changes at least one, so no trial repeats the same area. Example, delta 0.02, width
        /// 40, height 30 at 1.0: 1.02 still gives 40 by 30; the targets are 41/40 = 1.025 and 31/30
        /// ≈ 1.033; (1.025 - 1) / 0.02 = 1.25 rounds up to 2 steps, giving 1.04, or 41 by 31.
        /// </summary>
        private double nextScale(double currScale, int width, int height)
        {
            double next = currScale + scaleDelta;
            if (width <= 0 || height <= 0 || (int)(width * next) != (int)(width * currScale) || (int)(height * next) != (int)(height * currScale))
            {
                return next;
            }
            double target = Math.Min((Math.Floor(width * currScale) + 1) / width, (Math.Floor(height * currScale) + 1) / height);
            return currScale + Math.Ceiling((target - currScale) / scaleDelta) * scaleDelta;
        }

        /// <summary>
        /// Lays out all children for one trial width and height and returns the content height. It
        /// rebuilds the rows list and the floats object that paint and fit read, and sets Width,
        /// OffsetX, OffsetY, peakWidth and the given parent area's Width, so each pass replaces the
        /// results of the one before. Children stack downwards with paddingX as the running
        /// vertical position. Inline content fills ContentRow objects, blocks get BlockRow objects,
        /// and left or right floats go into floats.
        /// </summary>
        public int layoutPass(Area parent, int mode, int requestedWidth, int requestedHeight)
        {
            // tagCode collects the text of content children, added only while it is shorter than
            // 256 characters, so the error log in the catch block can show roughly where a failure
            // happened.
            string tagCode = string.Empty;
            int maxH = 0;

            try
            {
                // The rows list is reused across passes and cleared, so fit and paint never see
                // rows from an earlier trial size.
                if (ChildCount > 0)
                {

                    if (rows == null)
                    {
                        rows = new System.Collections.ArrayList();
                    }
                    else
                    {
                        rows.Clear();
                    }
                }
                peakWidth = 0;
                OffsetY = TopMargin + TopBorder + TopPadding;


                // The content offsets are measured from the parent area's origin plus this box's
                // own margin, border and padding.
                BordersInit = false;
                OffsetX = parent.OffsetX + LeftMargin + LeftBorder + LeftPadding;
                OffsetY = parent.OffsetY + TopMargin + TopBorder + TopPadding;


                // Whitespace is kept as written for white-space pre or pre-wrap, unless the nowrap
                // attribute equals true, compared without case.
                string s1 = whiteSpace();
                bool preformat = "pre".Equals(s1.ToLower()) || "pre-wrap".Equals(s1.ToLower());

                string wrap = getAttributeValue(HtmlConstants.TAG_ATTR_NOWRAP, null, true);
                if (wrap == null)
                {
                    wrap = "";
                }
                if ("true".Equals(wrap.ToLower()))
                {
                    preformat = false;
                }

                // explicitAreaWidth is forced true here, so the container paddings below
                // contribute zero and the first row spans the whole requested width.
                explicitAreaWidth = true;

                peakWidth = requestedWidth;

                int leftContainerPadding = getParentLeftPadding(parent.OffsetY);
                int rightContainerPadding = getParentRightPadding(parent.OffsetY);
                // Both the parent's area and this box take the trial width, so children are laid
                // out as if the box were exactly requestedWidth wide.
                parent.Width = requestedWidth;

                string float_ = getAttributeValue(CSS.CSS_PROP_FLOAT, null, false);
                if (float_ != null)
                {
                    if ("left".Equals(float_.ToLower()) || "right".Equals(float_.ToLower()))
                    {
                        explicitAreaWidth = true;
                    }
                }

                Width = requestedWidth;
                Area area = new Area(0, 0, 0, 0);
                int H = 0;

                System.Collections.IEnumerator ie = default(System.Collections.IEnumerator);
                View element = default(View);
                if (ChildCount > 0)
                {
                    int paddingX = 0;
                    int leftCurrPadding = !explicitAreaWidth ? leftContainerPadding : 0;
                    int rightCurrPadding = !explicitAreaWidth ? rightContainerPadding : 0;
                    // A new Floats object is made on every pass, so floats placed at an earlier
                    // trial size do not carry over.
                    floats = new Floats(this, Width);
                    // A non-zero side padding gains a 3 px gap, and calc is true only when either
                    // padding exceeds that gap. The first row starts at vertical position 0, and
                    // Math.Max keeps its width from going negative.
                    leftCurrPadding += (leftCurrPadding <= 0) ? 0 : 3;
                    rightCurrPadding += (rightCurrPadding <= 0) ? 0 : 3;
                    bool calc = (leftCurrPadding > 3 || rightCurrPadding > 3);
                    ContentRow crow = new ContentRow(this, null, leftCurrPadding, paddingX, Math.Max(0, Width - rightCurrPadding - leftCurrPadding), calc);
                    crow.FirstRow = true;

                    int child;
                    Element e;

                    int h;
                    string align;

                    string floatAttr;
                    SideBox sb;
                    SideBox sbr;

                    for (child = 0; child < ChildCount; child++)
                    {

                        e = getChildAt(child);


                        if (e is ContentElement)
                        {

                            h = 0;
                            if (tagCode.Length < 256)
                                tagCode = tagCode + e.ToString() + "";

                            // An empty first row with floats beside it is pushed down. New rows
                            // are created at successive float bottom edges until one has room, or
                            // at once when Width is 0, and the last one keeps the FirstRow flag.
                            if (crow.FirstRow && floats.hasFloats(crow) && crow.Empty)
                            {
                                paddingX = finalizeCurrentRow(paddingX, crow);
                                int topFloatEdge = paddingX;
                                do
                                { // advance down to the nearest top float edge
                                    crow = createNewContentRow(topFloatEdge, crow);
                                    paddingX = topFloatEdge;
                                    topFloatEdge = floats.getBottomEdgeBetween(topFloatEdge, topFloatEdge + LineHeight);
                                } while (Width > 0 && crow.RemainingSpace == 0);
                                crow.FirstRow = true;
                            }

                            // add returns a non-negative value while part of the content element
                            // is left over; each time, the full row is finalized and the rest
                            // continues in a new row. A negative result means the element ended
                            // inside the current row.
                            while ((h = crow.@add(h, (ContentElement)e, preformat)) >= 0)
                            {
                                paddingX = finalizeCurrentRow(paddingX, crow);
                                crow = createNewContentRow(paddingX, crow);
                            }
                        }
                        else if (e is ImageElement)
                        {

                            align = e.getAttributeValue(HtmlConstants.TAG_ATTR_ALIGN, AbstractElement.DEFAULT_IMG_ALIGN, false);
                            floatAttr = e.getAttributeValue(CSS.CSS_PROP_FLOAT, null, false);
                            // Images aligned or floated left or right become side boxes in floats
                            // rather than inline content. If the floats together are wider than
                            // the box, the box widens to hold them.
                            if (SupportClass.EqIC("left", align) || SupportClass.EqIC("left", floatAttr))
                            {
                                sb = new SideBox(crow, true);
                                sb.@add((ImageElement)e);
                                floats.@add(sb);
                                if (floats.actualWidth > Width)
                                {
                                    Width = floats.actualWidth;
                                }
                            }
                            else if (SupportClass.EqIC("right", align) || SupportClass.EqIC("right", floatAttr))
                            {
                                sbr = new SideBox(crow, false);
                                sbr.@add((ImageElement)e);
                                floats.@add(sbr);
                                if (floats.actualWidth > Width)
                                {
                                    Width = floats.actualWidth;
                                }
                            }
                            else
                            {
                                // An inline image on an empty row beside floats moves down to the
                                // first position where the floats leave room for its outer width,
                                // and the new row keeps the FirstRow flag.
                                if (floats.hasFloats(crow) && crow.Empty)
                                {
                                    bool fr = crow.FirstRow;
                                    floats.arrangeFloats(crow);
                                    paddingX = Math.Max(paddingX, floats.getSuitableYPosition(paddingX, paddingX + e.LineHeight, e.getOuterWidth()));
                                    crow = createNewContentRow(paddingX, crow);
                                    if (fr)
                                    {
                                        crow.FirstRow = true;
                                    }
                                }
                                int leftPad = getParentLeftPadding(paddingX);
                                int rightPad = getParentRightPadding(paddingX);
                                ((EmptyBlockElement)e).ContainerWidth = Width - leftPad - rightPad;
                                // When the image does not fit the current row, the position moves
                                // past that row if it holds content, using the row height or, for
                                // a zero-height row, the image's line height. It then moves
                                // further down until floats leave room, and the image starts a new
                                // row.
                                if (!crow.@add((ImageElement)e, preformat, 0))
                                {
                                    floats.arrangeFloats(crow);
                                    int rowHeight = crow.Height;
                                    if (rowHeight == 0)
                                    {
                                        rowHeight = e.LineHeight;
                                    }
                                    if (!crow.Empty)
                                    {
                                        paddingX += rowHeight;
                                    }
                                    paddingX = Math.Max(paddingX, floats.getSuitableYPosition(paddingX - rowHeight, paddingX, e.getOuterWidth()));

                                    crow = createNewContentRow(paddingX, crow);
                                    crow.@add((ImageElement)e, preformat, 0);
                                }
                            }

                        }
                        else if (e is InputElement || e is TextAreaElement || e is Attachment)
                        {

                            // Form fields and attachments follow the same placement rules as
                            // inline images, without the container-width step.
                            if (floats.hasFloats(crow) && crow.Empty)
                            {
                                bool fr = crow.FirstRow;
                                floats.arrangeFloats(crow);
                                paddingX = Math.Max(paddingX, floats.getSuitableYPosition(paddingX, paddingX + e.LineHeight, e.getOuterWidth()));
                                crow = createNewContentRow(paddingX, crow);
                                if (fr)
                                {
                                    crow.FirstRow = true;
                                }
                            }

                            if (!crow.@add(e, preformat))
                            {
                                floats.arrangeFloats(crow);
                                int rowHeight = crow.Height;
                                if (rowHeight == 0)
                                {
                                    rowHeight = e.LineHeight;
                                }
                                if (!crow.Empty)
                                {
                                    paddingX += rowHeight;
                                }
                                paddingX = Math.Max(paddingX, floats.getSuitableYPosition(paddingX - rowHeight, paddingX, e.getOuterWidth()));
                                crow = createNewContentRow(paddingX, crow);
                                crow.@add(e, preformat);
                            }

                        }
                        else if (
                            e is PageBreakElement ||
                           (e is LineBreakElement && (
                             SupportClass.EqIC("always", e.getAttributeValue(HtmlConstants.TAG_ATTR_PAGE_BREAK_BEFORE, "none", false)) ||
                             SupportClass.EqIC("always", e.getAttributeValue(HtmlConstants.TAG_ATTR_PAGE_BREAK_AFTER, "none", false))
                             ))
                           )
                        { // force new page
                            // A line break with page-break-before or page-break-after set to
                            // always is replaced by a PageBreakElement, so both kinds are handled
                            // alike. The position moves below all floats and the current row, and
                            // the break gets a row of its own.
                            if (e is LineBreakElement)
                            {
                                e = new PageBreakElement(e.Parent, e.Attributes, Document);
                            }
                            floats.arrangeFloats(crow);
                            paddingX = Math.Max(floats.getMaxHeight(paddingX), paddingX + (crow.Empty ? 0 : crow.Height)); // to clear floats

                            crow = createNewContentRow(paddingX, crow);

                            crow.@add(e, preformat);

                            if (Document.PdfGeneration)
                            { // add the final page break to the list
                                // For PDF output, the break position becomes a document coordinate
                                // by adding the offset, margin, border and padding of each
                                // ancestor up to the root, and the value stored is one pixel past
                                // it. The loop casts every ancestor to BranchElement.
                                int p = TopMargin + TopBorder + TopPadding;
                                BranchElement tp = (BranchElement)Parent;
                                do
                                {
                                    p += tp.OffsetY + tp.TopMargin + tp.TopBorder + tp.TopPadding;
                                    tp = (BranchElement)tp.Parent;
                                } while (tp != null);
                                Document.pageBreaks.Add(paddingX + p + 1);
                            }
                            paddingX = finalizeCurrentRow(paddingX, crow);
                            crow = createNewContentRow(paddingX, crow);
                        }
                        else if (e is LineBreakElement)
                        {
                            // A line break ends a non-empty row and marks it LastRow. On an empty
                            // row it instead moves down to the next float bottom edge within the
                            // line height plus 3 px, keeping the FirstRow flag.
                            if (crow.Empty == false)
                            {
                                paddingX = finalizeCurrentRow(paddingX, crow);
                                crow.LastRow = true;
                                crow = createNewContentRow(paddingX, crow);
                            }
                            else
                            {
                                bool fix = crow.FirstRow;
                                floats.arrangeFloats(crow);
                                paddingX = floats.getBottomEdgeBetween(paddingX, paddingX + e.LineHeight + 3);
                                crow = createNewContentRow(paddingX, crow);
                                if (fix)
                                {
                                    crow.FirstRow = true;
                                }
                            }
                        }
                        else if (e is HrElement)
                        {
                            // A horizontal rule ends the current row, moves below the lower of the
                            // left and right floats, applies any clear attribute and gets its own
                            // BlockRow. If its outer width exceeds the space beside the floats, it
                            // is laid out again below all floats at full width.
                            paddingX = finalizeCurrentRow(paddingX, crow);
                            floats.arrangeFloats(crow);
                            paddingX = Math.Max(floats.getMaxFloatLeft(paddingX), floats.getMaxFloatRight(paddingX));
                            if (!crow.Empty)
                            {
                                rows.Add(crow);
                            }

                            paddingX = applyClearIfNeeded(paddingX, e);

                            int leftPad = getLeftPadding(paddingX);
                            int rightPad = getRightPadding(paddingX);
                            BlockRow rw = new BlockRow(this, crow);
                            area.setArea(leftPad, paddingX, Width - leftPad - rightPad, Height - paddingX);
                            e.layout(area, mode);
                            if (e.getOuterWidth() > (Width - leftPad - rightPad))
                            { // shift down
                                paddingX = floats.getMaxHeight(paddingX);
                                leftPad = getLeftPadding(paddingX);
                                rightPad = getRightPadding(paddingX);
                                calc = leftPad > 3 || rightPad > 3;
                                area.setArea(0, paddingX, Width, Height - paddingX);
                                rw.@add((BranchElement)e, area, mode);
                            }
                            else
                            {
                                rw.@add((BranchElement)e);
                            }
                            rows.Add(rw);

                            // Rules are centered by default. With 500 px free and a 300 px rule,
                            // centering shifts it (500 - 300) / 2 = 100 px, while right alignment
                            // shifts it the full 200.
                            int full = Width - leftPad - rightPad;
                            if (full > rw.Width)
                            { // there are some free space available
                                int delta = full - rw.Width;
                                string align_ = AbstractElement.DEFAULT_ALIGN;
                                align_ = "center"; // HR should be centered by default
                                string hrAlign = e.getAttributeValue(HtmlConstants.TAG_ATTR_ALIGN, align_);
                                if (SupportClass.EqIC("right", hrAlign))
                                {
                                    int shiftRight = delta;
                                    rw.shiftX(shiftRight);
                                }
                                else if (SupportClass.EqIC("center", hrAlign))
                                {
                                    int shiftCenter = delta / 2;
                                    rw.shiftX(shiftCenter);
                                }
                            }

                            // The next content row starts below the rule, with its side paddings
                            // recomputed for the floats at that height.
                            paddingX += rw.Height;

                            leftPad = getLeftPadding(paddingX);
                            rightPad = getRightPadding(paddingX);
                            calc = leftPad > 3 || rightPad > 3;
                            crow = new ContentRow(this, rw, leftPad, paddingX, Math.Max(0, Width - rightPad - leftPad), calc);

                        }
                        else if (e is FootnoteElement)
                        {
                            // A footnote is laid out just below the current row in an area as wide
                            // as the page body less its horizontal margins. Its row is added to
                            // rows but does not advance paddingX.
                            area = new Area(0, paddingX + crow.AreaHeight, Document.InitialUserSpaceWidth - Document.HorizontalBodyMargins, 8000);
                            FootnoteRow frow = new FootnoteRow(crow);
                            frow.@add((FootnoteElement)e, area, mode);
                            rows.Add(frow);
                        }
                        else if (e is BranchElement)
                        {
                            // For a block floated left or right, clear set to the same side or to
                            // both first closes the row and moves below the floats on that side.
                            // The child is then laid out beside the floats and added as a SideBox,
                            // without a row and without advancing paddingX. Any other float value
                            // falls through to normal block placement.
                            floatAttr = e.getAttributeValue(CSS.CSS_PROP_FLOAT, null, false);
                            int leftPad;
                            int rightPad;

                            if (floatAttr != null)
                            {
                                string clearAttr = e.getAttributeValue(CSS.CSS_PROP_CLEAR, null, false);

                                if (SupportClass.EqIC("left", floatAttr))
                                {
                                    bool cl = SupportClass.EqIC("left", clearAttr);
                                    if (!cl && SupportClass.EqIC("both", clearAttr))
                                    {
                                        cl = true;
                                    }
                                    if (cl)
                                    {
                                        paddingX = finalizeCurrentRow(paddingX, crow);
                                        paddingX = floats.getMaxHeightLeft(paddingX);
                                    }
                                }
                                else if (SupportClass.EqIC("right", floatAttr))
                                {
                                    bool cl = SupportClass.EqIC("right", clearAttr);
                                    if (!cl && SupportClass.EqIC("both", clearAttr))
                                    {
                                        cl = true;
                                    }
                                    if (cl)
                                    {
                                        paddingX = finalizeCurrentRow(paddingX, crow);
                                        paddingX = floats.getMaxHeightRight(paddingX);
                                    }
                                }

                                leftPad = getParentLeftPadding(paddingX);
                                rightPad = getParentRightPadding(paddingX);

                                area.setArea(leftPad, paddingX, Width - leftPad - rightPad, Height - paddingX);

                                if (SupportClass.EqIC("left", floatAttr))
                                {
                                    SideBox sbox = new SideBox(crow, true);
                                    sbox.@add((BranchElement)e, area, mode);
                                    if (e is LayoutBoxElement)
                                    {
                                        ((LayoutBoxElement)e).makeCompact();
                                    }
                                    floats.@add(sbox);
                                    if (floats.actualWidth > Width)
                                    {
                                        this.Width = floats.actualWidth;
                                    }
                                    continue;
                                }
                                else if (SupportClass.EqIC("right", floatAttr))
                                {
                                    SideBox sboxr = new SideBox(crow, false);
                                    sboxr.@add((BranchElement)e, area, mode);
                                    if (e is LayoutBoxElement)
                                    {
                                        ((LayoutBoxElement)e).makeCompact();
                                    }
                                    floats.@add(sboxr);
                                    if (floats.actualWidth > Width)
                                    {
                                        this.Width = floats.actualWidth;
                                    }
                                    continue;
                                }

                            }

                            // A non-floating block closes any open content row and applies its
                            // clear attribute before it is placed.
                            if (!crow.Empty)
                            {
                                paddingX = finalizeCurrentRow(paddingX, crow);
                                paddingX = applyClearIfNeeded(paddingX, e);
                                rows.Add(crow);
                            }
                            else
                            {
                                floats.arrangeFloats(crow);
                                paddingX = applyClearIfNeeded(paddingX, e);
                            }

                            leftPad = getLeftPadding(paddingX);
                            rightPad = getRightPadding(paddingX);
                            calc = leftPad > 3 || rightPad > 3;
                            BlockRow rw = new BlockRow(this, crow);
                            // Tables are laid out in the width left between floats; other blocks
                            // get the full box width starting at the left edge.
                            if (e.Tag == HtmlConstants.TABLE)
                            {
                                area.setArea(leftPad, paddingX, Width - leftPad - rightPad, Height - paddingX);
                            }
                            else
                            {
                                area.setArea(0, paddingX, Width, Height - paddingX);
                            }

                            // When floats narrow the line, a table or explicit-width block is laid
                            // out first and checked against the space beside the floats plus 3 px
                            // gaps. If it does not fit, it moves below all floats and is laid out
                            // again at full width.
                            if ((e.Tag == HtmlConstants.TABLE || ((BranchElement)e).ExplicitAreaWidth) && calc)
                            {
                                e.layout(area, mode);
                                int floatLeftPad = floats.getLeftPadding(paddingX);
                                int floatRightPad = floats.getRightPadding(paddingX);
                                floatLeftPad += (floatLeftPad <= 0) ? 0 : 3;
                                floatRightPad += (floatRightPad <= 0) ? 0 : 3;
                                if (floatLeftPad + floatRightPad + e.getOuterWidth() > Width)
                                {
                                    paddingX = finalizeCurrentRow(paddingX, crow);
                                    paddingX = floats.getMaxHeight(paddingX);
                                    leftPad = getLeftPadding(paddingX);
                                    rightPad = getRightPadding(paddingX);
                                    calc = leftPad > 3 || rightPad > 3;
                                    area.setArea(0, paddingX, Width, Height - paddingX);
                                    rw.@add((BranchElement)e, area, mode); // might help for small tables
                                }
                                else
                                {
                                    rw.@add((BranchElement)e);
                                }
                            }
                            else
                            {
                                rw.@add((BranchElement)e, area, mode);
                            }


                            bool addRow = false;
                            if (((AbstractElement)e).Positioning == AbstractElement.ABSOLUTE)
                            {
                                // Absolutely positioned blocks are inserted before the first row
                                // with a higher Zindex, so paint, which draws rows in list order,
                                // draws them under that row. If no row has a higher Zindex, the
                                // row is appended as usual.
                                int k = -1;
                                short newZindex = rw.Zindex;

                                ie = rows.GetEnumerator();
                                element = null;
                                while (ie.MoveNext())
                                {
                                    element = (View)ie.Current;
                                    k++;
                                    if (newZindex < element.Zindex)
                                    {
                                        rows.Insert(k, rw);
                                        addRow = true;
                                        break;
                                    }
                                }
                                ((BranchElement)e).informParentsAboutRepositionedChild();
                            }


                            if (!addRow)
                            {                                   // add as usual
                                rows.Add(rw);
                            }
                            // Free space is measured from the left edge, or from the left padding
                            // for tables. A table centers on its own align attribute; otherwise
                            // this box's align attribute, not the child's, decides right or center
                            // shifting.
                            int rightRest = Width - rightPad - ((e.Tag != HtmlConstants.TABLE) ? 0 : leftPad);
                            if (rightRest > rw.Width)
                            {
                                int delta = rightRest - rw.Width;
                                string align_ = AbstractElement.DEFAULT_ALIGN;
                                if (e.Tag == HtmlConstants.TABLE && SupportClass.EqIC("center", e.getAttributeValue(HtmlConstants.TAG_ATTR_ALIGN, align_, false)))
                                {
                                    int shiftCenter = delta / 2;
                                    rw.shiftX(shiftCenter);
                                }
                                else

                                if (SupportClass.EqIC("right", getAttributeValue(HtmlConstants.TAG_ATTR_ALIGN, align_)))
                                {
                                    int shiftRight = delta;
                                    rw.shiftX(shiftRight);
                                }
                                else if (SupportClass.EqIC("center", getAttributeValue(HtmlConstants.TAG_ATTR_ALIGN, align_)))
                                {
                                    int shiftCenter = delta / 2;
                                    rw.shiftX(shiftCenter);
                                }
                            } // alignment

                            // Later content starts below the block, in a row flagged FirstRow.
                            paddingX += rw.Height;

                            leftPad = getLeftPadding(paddingX);
                            rightPad = getRightPadding(paddingX);
                            calc = leftPad > 3 || rightPad > 3;
                            crow = new ContentRow(this, rw, leftPad, paddingX, Math.Max(0, Width - rightPad - leftPad), calc);
                            crow.FirstRow = true;
                        }// else

                    }// for()
                    // The last open row is kept only if it has content; otherwise floats are still
                    // arranged around it.
                    if (!crow.Empty)
                    {
                        rows.Add(crow);
                        paddingX = finalizeCurrentRow(paddingX, crow);
                    }
                    else
                    {
                        floats.arrangeFloats(crow);
                    }

                    // Trailing whitespace is trimmed from the last non-empty ContentRow, scanning
                    // back from the end and stopping at the first row of another kind.
                    object[] rlist = rows.ToArray();
                    for (int k = rlist.Length - 1; k >= 0; k--)
                    {
                        if (rlist[k] is ContentRow)
                        {
                            ContentRow prev = (ContentRow)rlist[k];
                            if (!prev.Empty)
                            {
                                prev.trimWhitespaces();
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // One walk over rows sets peakWidth to the widest row, with widths above 31767
                    // counted as 1. It sets H to the bottom of the last row in the list. It also
                    // marks LastRow on every ContentRow followed by a row of another kind, and on
                    // the final ContentRow.
                    ContentRow cur = null;
                    ie = rows.GetEnumerator();
                    element = null;
                    while (ie.MoveNext())
                    {
                        element = (View)ie.Current;
                        int width = element.Width;
                        if (width > 31767)
                        {
                            width = 1;
                        }
                        peakWidth = Math.Max(peakWidth, Math.Abs(width));
                        H = element.getTopY(0) + element.Height;
                        if (element is ContentRow)
                        {
                            cur = (ContentRow)element;
                        }
                        else if (cur != null)
                        {
                            cur.LastRow = true;
                            cur = null;
                        }
                    }
                    if (cur != null)
                    {
                        cur.LastRow = true;
                        cur = null;
                    }
                    // H is extended to the bottom of any float reaching lower, so the returned
                    // height covers floats too.
                    H = floats.getMaxHeight(H);

                    peakWidth = Math.Max(peakWidth, floats.PeakWidth);
                }

                // A box that is not empty reports at least 1 px.
                if (H < 1 && Empty == false)
                {
                    H = 1;
                }

                maxH = H;
                // page-break-before puts the break at the box top and page-break-after at its
                // bottom; when both are set, after wins because it is assigned second. The
                // position becomes a document coordinate by adding each ancestor's OffsetY.
                if (Document.PdfGeneration)
                { // create potential page break after this row
                    int pagebreakPos = -1;
                    if (SupportClass.EqIC("always", getAttributeValue(HtmlConstants.TAG_ATTR_PAGE_BREAK_BEFORE, "none", false)))
                    {
                        pagebreakPos = OffsetY + TopMargin;
                    }
                    if (SupportClass.EqIC("always", getAttributeValue(HtmlConstants.TAG_ATTR_PAGE_BREAK_AFTER, "none", false)))
                    {
                        pagebreakPos = OffsetY + H;
                    }
                    if (pagebreakPos >= 0)
                    {
                        BranchElement par = (BranchElement)Parent;
                        do
                        {
                            pagebreakPos += par.OffsetY;
                            par = (BranchElement)par.Parent;
                        } while (par != null);
                        Document.pageBreaks.Add(pagebreakPos + 1);
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failing pass is written to standard error with the element and the collected
                // content text. maxH stays 0 if the failure came before the height was computed.
                System.Console.Error.WriteLine(ToString() + "" + tagCode);
                SupportClass.WriteStackTrace(e, System.Console.Error);
            }
            // An empty Floats object is dropped, and paint skips float painting when floats is
            // null.
            if (floats != null && floats.Empty)
            {
                floats = null;
            }

            return maxH;
        }

        /// <summary>
        /// A non-negative integer height attribute is returned directly. Otherwise a raw double
        /// value is truncated, and a SizeConverter value is scaled against the parent's
        /// PredefinedHeight. A missing attribute or any other value gives -1.
        /// </summary>
        public override int PredefinedHeight
        {
            get
            {
                int h = getIntAttributeValue("height", -1, false);


                if (h >= 0)
                {
                    return h;
                }
                object h1 = attributes["height"];
                if (h1 == null)
                {
                    return -1;
                }
                if (h1 is double)
                {
                    return (int)((double)h1);
                }
                if (h1 is System.Drawing.SizeConverter)
                {
                    int parentHeight = ((BlockElement)Parent).PredefinedHeight;
                    h = getScaledAttributeValue("height", parentHeight, -1);
                    if (h >= 0)
                    {
                        return h;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Used by the error log in layoutPass: the tag name, then the id in parentheses when
        /// present, then the attributes.
        /// </summary>
        public override string ToString()
        {
            return "" + Tag + ((id != null) ? "(" + id + ")" : string.Empty) + SupportClass.ToString(attributes);
        }
    }

}
