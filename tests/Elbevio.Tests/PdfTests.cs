/*
 * Drives the PDF output device directly and checks the bytes it writes; a separate test checks
 * right-to-left reordering in BidiText. Render repeats the page loop of a renderer: set up the
 * device, then paint the header, the text lines and the watermarks, starting a new page while
 * NewPageNeeded stays true. Contents inflates the Flate streams in the file so the tests can
 * search the page operators. The encrypted output must leave no readable page text.
 */
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using org.dorterex.cache;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
using org.dorterex.html.doc.bidi;
using Xunit;

namespace Elbevio.Tests
{
    public class PdfTests
    {
        /// <summary>Drives PD4Device as ELBEVIO.doRenderReal does: a 2000 pixel high document of text lines
        /// with a text page header, painted page by page.</summary>
        private static byte[] Render(string password, int permissions)
        {
            var ms = new MemoryStream();
            var header = new PD4PageMark { TitleTemplate = "$title", PageNumberTemplate = "$currentpage/$totalpages", AreaHeight = 20 };
            var insets = new Rectangle(20, 20, 20, 20);
            // Rectangle is a struct, so pi2 is a copy, and widening its X by the header height
            // leaves insets unchanged.
            var pi2 = insets;
            pi2.X += header.AreaHeight;
            var gd = new PD4Device(new StreamWriter(ms), PD4Constants.A4, pi2, insets, 640, 1, null, 0, false);
            gd.CallParameters = new StringBuilder(" BR\n");
            gd.setPassword(password, permissions, true);
            gd.enableImgSplit(true);
            gd.interpolateImages(false);
            gd.embedFontsFrom(null);
            var cache = new ResourceCache(null, null, null, null, null, null, null, null, null, null, false, false);
            var fm = cache.getFontMetrics(new[] { "Helvetica" }, FontStyle.Regular, 12, true, "Line");
            gd.processNewDocument();
            gd.DataCache = cache;
            gd.DocumentTitle = "Report";
            gd.Rtl = false;
            gd.ActualDocumentHeight = 2000;
            int pageNo = 0;
            // The first pass paints page one without startNewPage, and every later pass starts a
            // page first. Each pass draws the same lines at absolute y values from 100 to 1900.
            do
            {
                if (pageNo > 0)
                {
                    gd.startNewPage();
                }
                gd.printHeaderAndFooter(header, null);
                gd.setFont(fm);
                for (int y = 100; y < 2000; y += 100)
                {
                    gd.DrawString("Line " + y, fm.Font, Brushes.Black, 10, y);
                }
                gd.printWatermarks(header, null, null, false);
                // After the first pass pageNo is above zero, which is what makes the next pass
                // call startNewPage.
                pageNo = gd.CurrentPageNumber;
            }
            while (gd.NewPageNeeded);
            // contentGenerationDone finishes the output before MyDispose, and the stream is read
            // only after both.
            gd.contentGenerationDone();
            gd.MyDispose();
            return ms.ToArray();
        }

        /// <summary>The page content of the Flate streams that inflate (encrypted ones do not).</summary>
        internal static string Contents(byte[] pdf)
        {
            var sb = new StringBuilder();
            // Singleline lets . match newlines inside binary stream data, and the lazy match stops
            // at the first endstream.
            foreach (Match m in Regex.Matches(Encoding.Latin1.GetString(pdf), "stream\r?\n(.*?)\r?\nendstream", RegexOptions.Singleline))
            {
                try
                {
                    // Latin1 maps each char back to one byte, so the stream's bytes reach
                    // ZLibStream unchanged.
                    using var z = new ZLibStream(new MemoryStream(Encoding.Latin1.GetBytes(m.Groups[1].Value)), CompressionMode.Decompress);
                    sb.Append(new StreamReader(z, Encoding.Latin1).ReadToEnd());
                }
                catch (InvalidDataException)
                {
                }
                catch (IOException) // ZLibException: a stream of another filter (an ASCIIHex image mask)
                {
                }
            }
            return sb.ToString();
        }

        [Fact]
        public void DevicePaintsPagesOfAReadablePdf()
        {
            var pdf = Render(null, 0);
            var text = Encoding.Latin1.GetString(pdf);
            Assert.StartsWith("%PDF-1.4", text);
            // startxref must be followed by a byte offset and %%EOF at the very end. The next
            // check confirms that the offset points at the xref table.
            var startxref = Regex.Match(text, @"startxref\n(\d+)\n%%EOF\s*$");
            Assert.True(startxref.Success);
            Assert.StartsWith("xref", text.Substring(int.Parse(startxref.Groups[1].Value)));
            // Three pages, so the $currentpage/$totalpages template renders 3/3 on the last page.
            Assert.Contains("/Type/Pages/Count 3", text);
            var contents = Contents(pdf);
            Assert.Contains("(Line 100) Tj", contents);
            Assert.Contains("(Line 1900) Tj", contents);
            Assert.Contains("(Report) Tj", contents);
            Assert.Contains("(3/3) Tj", contents);
        }

        [Fact]
        public void PasswordAndPermissionsEncryptTheOutput()
        {
            var text = Encoding.Latin1.GetString(Render("secret", PD4Constants.AllowPrint));
            Assert.Matches(@"/Encrypt \d+ 0 R", text);
            // The exact encryption dictionary written for this password and AllowPrint.
            Assert.Contains("/Filter/Standard /P -1852 /V 2 /Length 128 /R 3", text);
            // Encrypted streams fail to inflate and are skipped, so Contents finds none of the
            // page text.
            Assert.DoesNotContain("Line 100", Contents(Encoding.Latin1.GetBytes(text)));
        }

        [Fact]
        public void BidiTextReordersRightToLeftRunsOfALine()
        {
            // The Hebrew run between the two Latin words is reversed as a whole: the order of its
            // two words and the letters within each flip.
            var bidi = new BidiText("abc \u05d0\u05d1\u05d2 \u05d3\u05d4 xyz", false);
            Assert.Equal("abc \u05d4\u05d3 \u05d2\u05d1\u05d0 xyz", bidi.ProcessedText);
            // The indexes are logical. Positions 4 to 7 of the input are the first Hebrew word,
            // which comes back reordered, although those positions in ProcessedText hold other
            // characters.
            Assert.Equal("\u05d2\u05d1\u05d0", bidi.substring(4, 7));
            // With the second argument true, the number 12 comes first and the letters inside the
            // brackets are reversed.
            Assert.Equal("12 (\u05d1\u05d0)", new BidiText("(\u05d0\u05d1) 12", true).ProcessedText);
            Assert.Equal("1 (2) \u05d1\u05d0", new BidiText("1 (2) \u05d0\u05d1", false).ProcessedText); // numbers in left-to-right text
        }
    }
}
