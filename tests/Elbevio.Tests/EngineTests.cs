/*
 * Exercises the rendering engine end to end: each test writes an HTML document and any images into
 * a fresh temp directory, renders it, and inspects the output. PDF checks search the file as
 * Latin-1 text for object syntax, and search the page content returned by PdfTests.Contents for
 * drawing operators such as Tj and Do. Image checks decode the PNG or TIFF with System.Drawing and
 * sample pixels for expected colours. Render and RenderLatin1 build a new engine for each call and
 * apply the test's settings just before rendering, while Parse hands the same document to the HTML
 * parser for the image writers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
using org.dorterex.html.doc;
using Xunit;

// the engine keeps its caches (fonts, images) in statics and draws through libgdiplus: one rendering at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elbevio.Tests
{
    /// <summary>The engine's own entry points, from an HTML file to the PDF / page images.</summary>
    public class EngineTests
    {
        /// <summary>
        /// One document carries each feature the first test looks for: a red heading, wrapping
        /// text, a colspan table, an external link, an image drawn at 40x20 from a 4x2 PNG, and a
        /// page break holder whose pageformat starts a second, landscape page with characters
        /// outside Latin-1. It has no charset meta; WriteDocument adds one.
        /// </summary>
        private const string Html = "<html><head><title>Report</title><style>h1{color:#c00} td{border:1px solid #999}</style></head><body>"
            + "<h1>Heading One</h1><p>A paragraph long enough to wrap: lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do "
            + "eiusmod tempor incididunt ut labore et dolore magna aliqua, ut enim ad minim veniam, quis nostrud exercitation.</p>"
            + "<table><tr><td colspan=\"2\">Wide</td></tr><tr><td>a1</td><td>b1</td></tr></table>"
            + "<p><a href=\"http://example.com/\">example.com</a> <img src=\"pic.png\" width=\"40\" height=\"20\"></p>"
            + "<pd4mlpagebreakholder pageformat=\"rotate\"><h2>Second page</h2><p>\u010ce\u0161tina \u00df \u20ac</p></body></html>";

        /// <summary>Writes the HTML file (UTF-8, as its meta tag says) and the PNG it shows.</summary>
        private static Uri WriteDocument()
        {
            // A GUID-named directory per call keeps each test's files apart, so the relative
            // pic.png is found beside its own doc.html.
            string dir = Path.Combine(Path.GetTempPath(), "elbevio-engine-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var png = new Bitmap(4, 2))
            {
                // One red pixel gives the image some content; the rest of the new bitmap stays
                // transparent.
                png.SetPixel(0, 0, Color.Red);
                png.Save(Path.Combine(dir, "pic.png"), ImageFormat.Png);
            }
            string file = Path.Combine(dir, "doc.html");
            // File.WriteAllText writes UTF-8 by default, so the inserted meta tag states the
            // encoding the bytes actually use.
            File.WriteAllText(file, Html.Replace("<head>", "<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">"));
            // The absolute file URI also serves as the base for the relative image and watermark
            // URIs.
            return new Uri(file);
        }

        private static byte[] Render(Action<ELBEVIO> settings)
        {
            var engine = new ELBEVIO();
            engine.PageHeader = new PD4PageMark { TitleTemplate = "$title", AreaHeight = 20 };
            engine.PageFooter = new PD4PageMark { PageNumberTemplate = "$currentpage/$totalpages", AreaHeight = 20 };
            // Settings run after the defaults, so a test can replace PageHeader wholesale or add
            // options on top of these marks.
            settings(engine);
            var ms = new MemoryStream();
            engine.render(WriteDocument(), ms);
            return ms.ToArray();
        }

        [Fact]
        public void HtmlFileRendersToAPdfWithHeaderFooterLinkImageAndARotatedPage()
        {
            var pdf = Render(e => { });
            // Latin-1 maps each byte to exactly one char, so binary stream data survives the
            // conversion and plain string searches work on the object syntax.
            var text = Encoding.Latin1.GetString(pdf);
            Assert.StartsWith("%PDF-1.4", text);
            Assert.Contains("/Type/Pages/Count 2", text);
            Assert.Contains("/MediaBox[0 0 595 842]", text);
            // A4 portrait is 595x842 points; the rotated page swaps the two.
            Assert.Contains("/MediaBox[0 0 842 595]", text); // the page size a page break asks for
            Assert.Matches(@"/S/URI/URI\s*\(http://example.com/\)", text);
            Assert.Contains("/Subtype /Image", text);
            var contents = PdfTests.Contents(pdf);
            Assert.Contains("(Heading One) Tj", contents);
            Assert.Contains("(Second page) Tj", contents);
            Assert.Contains("(Report) Tj", contents);
            // The footer template expands to current/total, so the last of two pages shows 2/2;
            // the header's $title becomes the <title> text Report.
            Assert.Contains("(2/2) Tj", contents);
        }

        [Fact]
        public void AHeaderMarksAlignmentColourBackgroundAndWatermarkReachThePdf()
        {
            var pdf = Render(e => e.PageHeader = new PD4PageMark
            {
                TitleTemplate = "$title", AreaHeight = 20, TitleAlignment = PD4PageMark.ALIGNMENT_RIGHT, Color = Color.Red,
                PageBackgroundColor = Color.Yellow, WatermarkUrl = new Uri("pic.png", UriKind.Relative), WatermarkBounds = new Rectangle(100, 100, 50, 50)
            });

            var contents = PdfTests.Contents(pdf);
            Assert.Contains("1 1 0 rg 1 1 0 RG 0 0 595 842 re f", contents); // the yellow page background
            // The lazy gaps of at most 99 characters keep the colour, the flipped transform and
            // the title inside one text block; the capture is the transform's x translation.
            var title = Regex.Match(contents, @"1 0 0 rg 1 0 0 RG[\s\S]{0,99}?1 0 0 -1 (\d+) \d+ cm[\s\S]{0,99}?\(Report\) Tj"); // red, at the right edge
            // On a 595-point-wide page, an x above 400 puts the title in the right part. Passing
            // contents as the message prints the stream when the assertion fails.
            Assert.True(title.Success && int.Parse(title.Groups[1].Value) > 400, contents);
            // The matrix scales to 50x50 and translates to x=100, matching WatermarkBounds; the y
            // is left open.
            Assert.Matches(@"50 0 0 50 100 \d+ cm /G\d+ +Do", contents); // the watermark image in its bounds
        }

        [Fact]
        public void PasswordEncryptsTheRenderedPdf()
        {
            var pdf = Render(e => e.setPermissions("secret", PD4Constants.AllowPrint, true));
            Assert.Matches(@"/Encrypt \d+ 0 R", Encoding.Latin1.GetString(pdf));
            // Once the output is encrypted, the page content no longer reads as the heading text.
            Assert.DoesNotContain("Heading One", PdfTests.Contents(pdf));
        }

        /// <summary>Renders an HTML file of its own, beside an empty (so unreadable) empty.png; the PDF as Latin-1 text.</summary>
        private static string RenderLatin1(string html, Action<ELBEVIO> settings)
        {
            string dir = Path.Combine(Path.GetTempPath(), "elbevio-engine-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A zero-byte file exists on disk but cannot be decoded as an image.
            File.WriteAllBytes(Path.Combine(dir, "empty.png"), new byte[0]);
            File.WriteAllText(Path.Combine(dir, "doc.html"), html);
            var engine = new ELBEVIO();
            settings(engine);
            var ms = new MemoryStream();
            engine.render(new Uri(Path.Combine(dir, "doc.html")), ms);
            return Encoding.Latin1.GetString(ms.ToArray());
        }

        [Fact]
        public void AnEmptyImageAndAMissingWatermarkAreLeftOutOfThePage()
        {
            var pdf = RenderLatin1("<p>before <img src=\"empty.png\" width=\"10\" height=\"10\"> after</p>", e => e.PageHeader = new PD4PageMark
            {
                AreaHeight = 20, WatermarkUrl = new Uri("missing.png", UriKind.Relative), WatermarkBounds = new Rectangle(100, 100, 50, 50)
            });
            var contents = PdfTests.Contents(Encoding.Latin1.GetBytes(pdf));
            Assert.Contains("(before", contents);
            // With no Do operator, neither the image nor the watermark was drawn, while "(before"
            // shows the rest of the page still rendered.
            Assert.DoesNotContain(" Do", contents);
        }

        [Fact]
        public void FormFieldsWithoutANameStayApartEncryptWithAnEmptySelectAndOnlyResetClearsTheForm()
        {
            const string form = "<form action=\"x\"><input type=\"text\"><input type=\"text\"><select><option>a<option>b</select></form>";
            var names = Regex.Matches(RenderLatin1(form, e => e.generatePdfForms(true, null)), @"/T\((\w+)\)");
            // Two text inputs and one select, none of them named, must yield three distinct /T
            // names.
            Assert.Equal(3, names.Select(m => m.Groups[1].Value).Distinct().Count()); // each field its own name
            // Forms combined with encryption must still render and produce an /Encrypt entry.
            var encrypted = RenderLatin1(form, e => { e.generatePdfForms(true, null); e.setPermissions("secret", PD4Constants.AllowPrint, true); });
            Assert.Matches(@"/Encrypt \d+ 0 R", encrypted);
            var buttons = RenderLatin1("<form action=\"http://localhost/send\"><input type=\"submit\"><input type=\"reset\"></form>", e => e.generatePdfForms(true, null));
            // Exactly one /ResetForm, so the submit button's action is something other than a
            // reset.
            Assert.Single(Regex.Matches(buttons, "/ResetForm")); // only the reset button clears the form
        }

        [Fact]
        public void UseTtfEmbedsTheFacesWithTheirUnicodeText()
        {
            var pdf = Render(e =>
            {
                // The directory is a Linux DejaVu location, so this test needs those fonts
                // installed.
                e.useTTF("/usr/share/fonts/truetype/dejavu", true);
                e.addStyle("body{font-family:\"DejaVu Sans\"}", true);
            });
            var text = Encoding.Latin1.GetString(pdf);
            Assert.Contains("/CIDSystemInfo<</Registry (Adobe)/Ordering (Identity)", text);
            // The six capital letters and '+' form the PDF subset-tag prefix ahead of the face
            // name.
            Assert.Matches(@"\d+ 0 obj\n<</Type/Font/Subtype/Type0/BaseFont/[A-Z]{6}\+DejaVuSans/", text);
            Assert.Matches(@"/BaseFont/[A-Z]{6}\+DejaVuSans-Bold/", text); // the heading's own face
            Assert.Matches("<[0-9A-F]{4}> <010C>", PdfTests.Contents(pdf)); // ToUnicode maps a glyph back to Č
        }

        private static Document Parse()
        {
            // Builds the Document straight from the written file, without a PDF engine, for the
            // image writers.
            return new ELBEVIOHtmlParser(WriteDocument(), null, null, null, null, false, null, null, false, null, null, -1.0, false).buildDocument();
        }

        /// <summary>
        /// Samples every second pixel in each direction and returns on the first match, so a
        /// feature only one pixel wide or tall is seen only if it falls on even coordinates.
        /// </summary>
        private static bool HasColour(Bitmap page, Func<Color, bool> what)
        {
            for (int y = 0; y < page.Height; y += 2)
            {
                for (int x = 0; x < page.Width; x += 2)
                {
                    if (what(page.GetPixel(x, y)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [Fact]
        public void ImageWriterPaintsTheDocumentIntoAPng()
        {
            var ms = new MemoryStream();
            // The test does not fix the height; it only checks that the image grows past 200
            // pixels with the content.
            new ImageWriter().write(Parse(), "png", 640, -1, ms);
            // The stream is rewound so Bitmap decodes from the start of what was just written.
            ms.Position = 0;
            using var png = new Bitmap(ms);
            Assert.Equal(640, png.Width);
            Assert.True(png.Height > 200);
            Assert.True(HasColour(png, c => c.R > 180 && c.G < 40 && c.B < 40)); // the red heading
        }

        [Fact]
        public void ImageWriterPaintsTheBordersOfATableBorderAttributeAndAnHr()
        {
            // Parses a string, with the temp directory as its base URI, since nothing in it loads
            // a file.
            var doc = new ELBEVIOHtmlParser("<table border=\"1\"><tr><td>a</td></tr></table><hr>", new Uri(Path.GetTempPath()),
                null, null, null, null, false, null, null, false, null, null, -1.0, false).buildDocument();
            var ms = new MemoryStream();
            new ImageWriter().write(doc, "png", 200, -1, ms);
            ms.Position = 0;
            using var png = new Bitmap(ms);
            Assert.True(HasColour(png, c => c.R == 236 && c.G == 233 && c.B == 216)); // the 3D border's light side
            Assert.True(HasColour(png, c => c.R == 172 && c.G == 168 && c.B == 153)); // and its dark side
        }

        [Fact]
        public void TiffWriterWritesOnePagePerPageHeight()
        {
            var ms = new MemoryStream();
            // A 640x200 page size makes the document span at least two frames, each 640x200.
            new TIFFWriter().write(Parse(), 640, 200, true, ms, true);
            ms.Position = 0;
            using var tiff = Image.FromStream(ms);
            int pages = tiff.GetFrameCount(FrameDimension.Page);
            Assert.True(pages >= 2);
            Assert.Equal(new Size(640, 200), tiff.Size);
            // Frame index 1 is the second page.
            tiff.SelectActiveFrame(FrameDimension.Page, 1);
            using var second = new Bitmap(tiff);
            Assert.True(HasColour(second, c => c.R < 100 && c.G < 100 && c.B < 100)); // text, not a blank page
        }

        [Fact]
        public void AMissingFileIsReportedAsNotFound()
        {
            // The GUID name is never created, so the file surely does not exist.
            var missing = new Uri(Path.Combine(Path.GetTempPath(), "elbevio-missing-" + Guid.NewGuid().ToString("N") + ".html"));
            Assert.Throws<FileNotFoundException>(() => new ELBEVIO().render(missing, new MemoryStream()));
        }
    }
}
