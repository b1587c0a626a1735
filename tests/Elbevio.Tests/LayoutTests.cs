/*
 * Lays out small HTML documents at fixed widths and checks the box geometry of elements found by
 * id: offsets, widths, heights, borders and baselines. Layout parses with a file: base URI, then
 * runs Document.layout at the given width. Id, Right and AbsY turn the laid-out tree into numbers
 * that can be compared. The last test also renders a file and counts the page objects in the
 * output, to show that a page break takes effect.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using org.dorterex.elbevio;
using org.dorterex.html.doc;
using Xunit;

namespace Elbevio.Tests
{
    /// <summary>The document model as ELBEVIO.doRenderReal joins it: ELBEVIOHtmlParser.buildDocument(), then Document.layout(width).
    /// Positions: OffsetX/OffsetY is the content origin relative to the parent's (table cells: to the table's).</summary>
    public class LayoutTests
    {
        private static Document Layout(string html, int width)
        {
            var hp = new ELBEVIOHtmlParser(html, new Uri("file:///tmp/"), null, null, null, null, true, null, null, false, null, null, -1.0, false);
            Document doc = hp.buildDocument();
            // Set before layout(width) so that both see the same width.
            doc.InitialUserSpaceWidth = width;
            doc.layout(width);
            return doc;
        }

        private static AbstractElement Id(Document doc, string id) => (AbstractElement)doc.getElementByID(id);

        /// <summary>
        /// The right edge of the outer box. Two cells that end at the same column give equal
        /// values.
        /// </summary>
        private static int Right(AbstractElement e) => e.BoxX + e.getOuterWidth();

        /// <summary>y of the content origin in document coordinates (cells count from their table).</summary>
        private static int AbsY(Element e)
        {
            int y = 0;
            // Walks up the tree summing OffsetY while the node is an AbstractElement, and stops at
            // the first ancestor of another type.
            for (; e is AbstractElement a; e = e.Parent)
            {
                y += a.OffsetY;
                if (e is TableCellElement)
                {
                    // Stepping over the row means the next offset added is the table's. For
                    // example, a cell at OffsetY 30 in a table at OffsetY 50 gives 80 plus the
                    // offsets above the table; the row's own offset is never counted.
                    e = e.Parent; // the row: cells are placed relative to the table
                }
            }
            return y;
        }

        /// <summary>
        /// The tests double this sentence so that a paragraph overflows one line at both 600 and
        /// 300 pixels.
        /// </summary>
        private const string Text = "The quick brown fox jumps over the lazy dog and keeps running through the long grass of the field. ";

        [Fact]
        public void NestedBlocksTakeTheirInsetsAndMarginsAndAParagraphWrapsIntoMoreLinesWhenNarrower()
        {
            string html = "<html><body style='margin:0'><div id='o' style='margin:10px;border:3px solid black;padding:5px'>"
                + "<p id='p' style='margin:4px 0;line-height:20px'>" + Text + Text + "</p><div id='i' style='padding:2px'>end</div>"
                + "<div id='m' style='width:100px;margin:0 auto'>centred</div></div></body></html>";
            // The same markup at two widths. The box rules below must hold for both, and only the
            // paragraph height differs.
            Document wide = Layout(html, 600), narrow = Layout(html, 300);
            foreach (Document doc in new[] { wide, narrow })
            {
                AbstractElement o = Id(doc, "o"), p = Id(doc, "p"), i = Id(doc, "i"), m = Id(doc, "m");
                int width = doc.Root.Width;
                // Margin 10, border 3 and padding 5 put o's content origin 18 pixels in from the
                // body's.
                Assert.Equal(10 + 3 + 5, o.OffsetX);
                // Both sides lose 18, so a root 600 wide leaves 564 for o's content.
                Assert.Equal(width - 2 * (10 + 3 + 5), o.Width);
                Assert.Equal(4, p.OffsetY);
                Assert.Equal(0, p.Height % 20); // whole lines of the line-height
                // The 2 is i's own top padding, because OffsetY is the content origin and not the
                // box top.
                Assert.Equal(p.getOuterHeight() + 2, i.OffsetY); // the next block starts below the paragraph's margin
                // With o 564 wide, (564 - 100) / 2 = 232.
                Assert.Equal((o.Width - 100) / 2, m.OffsetX); // auto margins centre a block of a given width
                // o is exactly as high as the three children's outer heights stacked, with nothing
                // between them.
                Assert.Equal(p.getOuterHeight() + i.getOuterHeight() + m.getOuterHeight(), o.Height);
                Assert.Equal(o.getOuterHeight(), doc.Height);
            }
            Assert.True(Id(narrow, "p").Height > Id(wide, "p").Height, "the narrower paragraph has more lines");
            Assert.True(Id(wide, "p").Height >= 40, "the text does not fit one line");
        }

        [Fact]
        public void FloatsPushTheLinesBesideThemAndClearGoesBelow()
        {
            Document doc = Layout("<html><body style='margin:0'><div id='f' style='float:left;width:100px;height:60px'>x</div>"
                + "<p id='p' style='margin:0;line-height:20px'>" + Text + Text + "</p><div id='c' style='clear:left;float:none'>c</div></body></html>", 400);
            AbstractElement f = Id(doc, "f"), p = Id(doc, "p"), c = Id(doc, "c");
            // A left float 100 by 60 shortens the paragraph lines beside it, so the paragraph runs
            // on past 60 pixels.
            Assert.Equal(0, f.OffsetX);
            Assert.Equal(100, f.Width);
            Assert.True(p.Height > 60, "the paragraph runs on below the float");
            Assert.True(c.OffsetY >= Math.Max(60, p.OffsetY + p.Height), "clear puts the block below the float");
        }

        [Fact]
        public void ColspanCellIsAsWideAsItsColumnsAndRowspanCellAsHighAsItsRows()
        {
            // cellspacing 4 puts a 4 pixel gap between adjacent cells, which the width sums below
            // include.
            Document doc = Layout("<html><body><table cellspacing='4'><tr><td id='s' colspan='2'>a cell spanning two columns</td>"
                + "<td id='r' rowspan='2'>1<br>2<br>3<br>4<br>5</td></tr><tr><td id='a'>a</td><td id='b'>b</td></tr></table></body></html>", 640);
            AbstractElement s = Id(doc, "s"), a = Id(doc, "a"), b = Id(doc, "b"), r = Id(doc, "r");
            Assert.Equal(a.BoxX, s.BoxX);
            Assert.Equal(Right(b), Right(s));
            // The spanning cell covers both columns and the one gap between them: a + 4 + b.
            Assert.Equal(a.getOuterWidth() + 4 + b.getOuterWidth(), s.getOuterWidth());
            Assert.InRange(a.getOuterWidth() - b.getOuterWidth(), -1, 1); // the span's width is shared, not given to the last column
            Assert.Equal(Right(b) + 4, r.BoxX);
            // Content y minus top padding and top border is the top of each cell's box, and it is
            // the same for the first-row cells s and r.
            Assert.Equal(AbsY(s) - s.TopPadding - s.TopBorder, AbsY(r) - r.TopPadding - r.TopBorder);
            // The bottom of content plus padding matches, so the row-spanning cell ends with the
            // second row.
            Assert.Equal(AbsY(a) + a.Height + a.BottomPadding, AbsY(r) + r.Height + r.BottomPadding);
            // Five lines at 16 pixels each, as the test counts them, make 80.
            Assert.True(r.Height >= 5 * 16, "the row span holds its five lines");
        }

        [Fact]
        public void WideTableSharesTheRestByContentWidthAndKeepsFixedAndPercentColumns()
        {
            // Three tables: 100% of 600 with a fixed 50 pixel column, 100% with a 25% column
            // beside wrapping text, and no width with a 50% cell.
            Document doc = Layout("<html><body style='margin:0'><table id='t' width='100%' cellspacing='0' cellpadding='0'>"
                + "<tr><td id='x'>xx</td><td id='y'>yyyy yyyy</td><td id='w' width='50'>w</td></tr></table>"
                + "<table width='100%' cellspacing='0' cellpadding='0'><tr><td id='q' width='25%'>q</td><td>" + Text + Text + "</td></tr></table>"
                + "<table cellspacing='0' cellpadding='0'><tr><td id='h' width='50%'>a</td><td id='g'>bbbbbbbbbb</td></tr></table></body></html>", 600);
            AbstractElement t = Id(doc, "t"), x = Id(doc, "x"), y = Id(doc, "y"), w = Id(doc, "w");
            // 25% of 600 is 150, with one pixel allowed either way for rounding.
            Assert.InRange(Id(doc, "q").Width, 149, 151); // a percentage column keeps it beside text that wraps
            // The table with no width must grow until the 50% cell is half of it, so the two cells
            // come out equal within a pixel.
            Assert.InRange(Id(doc, "h").Width - Id(doc, "g").Width, -1, 1); // a table of no width grows to give 50% its half
            Assert.Equal(600, t.getOuterWidth());
            Assert.Equal(50, w.Width);
            // With no spacing or padding the three cell widths add up to 600, so x and y share the
            // 550 left after w.
            Assert.Equal(600, x.Width + y.Width + w.Width);
            // The 550 is split in the ratio of the cells' MaxWidth values. For example, max widths
            // 20 and 80 would give about 110 and 440.
            double ratio = (double)y.Width / x.Width, content = (double)((TableCellElement)y).MaxWidth / ((TableCellElement)x).MaxWidth;
            Assert.InRange(ratio, content * 0.95, content * 1.05);
        }

        [Fact]
        public void TableAttributesGiveBordersPaddingAndVerticalAlignment()
        {
            Document doc = Layout("<html><body><table id='t' border='2' cellpadding='6'><tr><td id='h'>1<br>2<br>3</td>"
                + "<td id='top' valign='top'>t</td><td id='mid'>m</td><td id='bot' style='vertical-align:bottom'>b</td><td id='own' style='padding:0'>o</td></tr>"
                + "<tr style='height:40px'><td id='tall'>x</td></tr></table></body></html>", 640);
            AbstractElement t = Id(doc, "t"), h = Id(doc, "h"), own = Id(doc, "own");
            Assert.Equal(2, t.LeftBorder);
            Assert.Equal(1, h.LeftBorder); // border=N draws 1px cell borders
            Assert.Equal(6, h.LeftPadding);
            Assert.Equal(0, own.LeftPadding); // the cell's own style wins over cellpadding
            Assert.Equal(40, Id(doc, "tall").getOuterHeight()); // the row's height
            // the baseline of the first line: cells of one row, one font; the first cell is three lines high
            int top = ((BlockElement)Id(doc, "top")).Origin, mid = ((BlockElement)Id(doc, "mid")).Origin, bot = ((BlockElement)Id(doc, "bot")).Origin;
            // Origin is the baseline of the first line. A top-aligned cell shares it with the
            // three-line cell h.
            Assert.Equal(((BlockElement)h).Origin, top);
            // A middle-aligned cell sits halfway between the top and bottom placements, so its
            // baseline is their mean.
            Assert.Equal(top + (bot - top) / 2, mid);
            // The bottom-aligned cell's single line drops by two of h's three lines, 2 * 16
            // pixels.
            Assert.Equal(top + 2 * 16, bot);
        }

        [Fact]
        public void ContentAfterAPageBreakStartsOnTheNextPage()
        {
            string html = "<html><body><table id='t'><tr><td colspan='2'>x</td></tr><tr><td>a</td><td>b</td></tr></table>"
                + "<div id='n' style='page-break-before:always'>next page</div></body></html>";
            Document doc = Layout(html, 640);
            // Both values come from AbsY, so they are document y coordinates that can be compared
            // with pageBreaks entries.
            int tableBottom = AbsY(Id(doc, "t")) + Id(doc, "t").Height, next = AbsY(Id(doc, "n"));
            // One break must lie below the table and at most one pixel below where the next div
            // starts.
            Assert.Contains(doc.pageBreaks.ToArray(), b => (int)b > tableBottom && (int)b <= next + 1);

            // render takes a URI, so the markup is written to a file whose name is unique to this
            // run.
            string file = Path.Combine(Path.GetTempPath(), "layout-break-" + Guid.NewGuid() + ".html");
            File.WriteAllText(file, html);
            try
            {
                var pdf = new MemoryStream();
                new ELBEVIO().render(new Uri(file), pdf);
                // The \b stops the pattern from matching /Pages, so two matches mean two pages.
                Assert.Equal(2, Regex.Matches(Encoding.Latin1.GetString(pdf.ToArray()), @"/Type\s*/Page\b").Count);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
