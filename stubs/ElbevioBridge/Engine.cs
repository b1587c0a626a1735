// Stands in for the rendering inside ELBEVIO.jar (what com.elbevio.ELBEVIO hands its work to).
// The one place where the stand-in bridge calls this repository's engine (003_org): org.dorterex.elbevio.ELBEVIO
// (its setters and render) makes the PDF, ELBEVIOHtmlParser and org.dorterex.elbevio.pdf.ImageWriter the page images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using com.elbevio.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
using org.dorterex.html.doc;
using EngineElbevio = org.dorterex.elbevio.ELBEVIO;

namespace ElbevioBridge
{
    /// <summary>
    /// Engine forwards static queries to the repository's engine class: the version, demo mode,
    /// scale and page-height prediction, and named paper sizes, where an unknown name throws
    /// NoSuchFieldException. EngineDocument wraps one engine instance, and its setters pass each
    /// value through while also keeping the page size, insets, html width, header and footer marks
    /// and font settings for later steps. WritePdf holds Engine.Lock, converts the header and
    /// footer pixel heights to points at the predicted scale, then picks a render overload by which
    /// of URL, bytes, base URL and encoding were given. RenderImages, also under the lock, parses
    /// the source itself and makes one TIFF or one PNG per predicted page.
    /// </summary>
    internal static class Engine
    {
        // the engine keeps caches in statics: one rendering at a time
        internal static readonly object Lock = new object();

        internal static string Version => EngineElbevio.Version;

        internal static bool DemoMode => EngineElbevio.DemoMode;

        internal static float PredictScale(Rectangle insets, Size pageSize, int userSpace) => EngineElbevio.predictScale(insets, pageSize, userSpace);

        internal static int PredictPageHeight(Rectangle insets, Size pageSize, int userSpace) => EngineElbevio.predictPageHeight(insets, pageSize, userSpace);

        internal static Size PaperSize(string name)
        {
            switch (name)
            {
                case "A0": return EngineElbevio.A0;
                case "A1": return EngineElbevio.A1;
                case "A2": return EngineElbevio.A2;
                case "A3": return EngineElbevio.A3;
                case "A4": return EngineElbevio.A4;
                case "A5": return EngineElbevio.A5;
                case "A6": return EngineElbevio.A6;
                case "A7": return EngineElbevio.A7;
                case "A8": return EngineElbevio.A8;
                case "A9": return EngineElbevio.A9;
                case "A10": return EngineElbevio.A10;
                case "ISOB0": return EngineElbevio.ISOB0;
                case "ISOB1": return EngineElbevio.ISOB1;
                case "ISOB2": return EngineElbevio.ISOB2;
                case "ISOB3": return EngineElbevio.ISOB3;
                case "ISOB4": return EngineElbevio.ISOB4;
                case "ISOB5": return EngineElbevio.ISOB5;
                case "HALFLETTER": return EngineElbevio.HALFLETTER;
                case "LETTER": return EngineElbevio.LETTER;
                case "TABLOID": return EngineElbevio.TABLOID;
                case "LEDGER": return EngineElbevio.LEDGER;
                case "NOTE": return EngineElbevio.NOTE;
                case "LEGAL": return EngineElbevio.LEGAL;
                default: throw new JavaThrowable("java.lang.NoSuchFieldException", name);
            }
        }
    }

    /// <summary>One engine ELBEVIO with its settings; what it was given is kept for the page images, header heights and getters.</summary>
    internal sealed class EngineDocument
    {
        internal static readonly Rectangle DefaultInsets = new Rectangle(20, 20, 20, 20); // the engine's own default (ELBEVIO.init)

        private readonly EngineElbevio _engine = new EngineElbevio();
        private Size _pageSize = EngineElbevio.A4;
        private Rectangle _insets = DefaultInsets;
        private int _htmlWidth = 640;
        private (PD4PageMark Mark, int HeightPx)? _header, _footer;
        private string _fontDirs;
        private bool _embedFonts = true;

        internal Size PageSize => _pageSize;

        internal Rectangle Insets => _insets;

        internal int InitialPageNumber { get; set; } = 1;

        internal void SetHtmlWidth(int width)
        {
            _engine.HtmlWidth = width;
            _htmlWidth = width;
        }

        internal void SetPageSize(Size size)
        {
            _engine.PageSize = size;
            _pageSize = size;
        }

        internal void SetPageInsets(Rectangle insets)
        {
            _engine.PageInsets = insets;
            _insets = insets;
        }

        internal void SetAuthorName(string name) => _engine.AuthorName = name;

        internal void SetDocumentTitle(string title) => _engine.DocumentTitle = title;

        internal void SetPermissions(string password, int permissions, bool isStrong) => _engine.setPermissions(password, permissions, isStrong);

        internal void UseTTF(string fontDirs) => _engine.useTTF(_fontDirs = fontDirs, _embedFonts);

        internal void EmbedTTFs(bool embed)
        {
            _embedFonts = embed;
            if (_fontDirs != null) _engine.useTTF(_fontDirs, embed);
        }

        internal void GeneratePdfForms(bool enable, string ttfFont) => _engine.generatePdfForms(enable, ttfFont);

        internal void GenerateMulticolumn(int columns, int span, bool millimeters) => _engine.generateMulticolumn(columns, span, millimeters);

        internal void GenerateOutlines(bool fromHeadings) => _engine.generateOutlines(fromHeadings);

        internal void DisableHyperlinks() => _engine.disableHyperlinks();

        internal void AdjustHtmlWidth() => _engine.adjustHtmlWidth();

        internal void FitPageVertically() => _engine.fitPageVertically();

        internal void ProtectPhysicalUnitDimensions() => _engine.protectPhysicalUnitDimensions();

        internal void SetCookie(string name, string value) => _engine.setCookie(name, value);

        internal void AddStyle(Uri stylesheet, bool overrideDocumentStyles) => _engine.addStyle(stylesheet, overrideDocumentStyles);

        internal void AddStyle(string stylesheet, bool overrideDocumentStyles) => _engine.addStyle(stylesheet, overrideDocumentStyles);

        internal void SetSessionID(string sessionID) => _engine.SessionID = sessionID;

        internal void SetDynamicParams(System.Collections.IDictionary map) => _engine.DynamicParams = map;

        internal void SetPageHeader(string html, int heightPx)
        {
            var mark = Mark(html);
            _engine.PageHeader = mark;
            _header = (mark, heightPx);
        }

        internal void SetPageFooter(string html, int heightPx)
        {
            var mark = Mark(html);
            _engine.PageFooter = mark;
            _footer = (mark, heightPx);
        }

        private static PD4PageMark Mark(string html)
        {
            var mark = new PD4PageMark();
            mark.HtmlTemplate = html;
            mark.AreaHeight = -1;
            return mark;
        }

        internal void WritePdf(HtmlSource source, Stream output)
        {
            lock (Engine.Lock)
            {
                // a header's height in HTML pixels becomes page points at the current scale; none: the engine measures it
                var scale = EngineElbevio.predictScale(_insets, _pageSize, _htmlWidth);
                foreach (var (mark, heightPx) in new[] { _header, _footer }.OfType<(PD4PageMark, int)>())
                {
                    mark.AreaHeight = heightPx > 0 ? (int)Math.Ceiling(heightPx * scale) : -1;
                    mark.InitialPageNumber = InitialPageNumber;
                }

                if (source.Html == null && source.Encoding == null) _engine.render(source.Url, output);
                else if (source.Html == null) _engine.render(new MemoryStream(Fetch(source.Url)), output, source.Url, source.Encoding);
                else if (source.Base != null && source.Encoding != null) _engine.render(new MemoryStream(source.Html), output, source.Base, source.Encoding);
                else if (source.Base != null) _engine.render(new MemoryStream(source.Html), output, source.Base);
                else _engine.render(Reader(source), output);
            }
        }

        /// <summary>The document laid out at the html width and painted: as PNG page by page (pages of the page size's
        /// proportions), or through TIFFWriter as one TIFF, of the whole document or (MULTIPAGE_) with a page per page.</summary>
        internal List<byte[]> RenderImages(HtmlSource source, string format)
        {
            lock (Engine.Lock)
            {
                var parser = source.Html == null && source.Encoding == null
                    ? new ELBEVIOHtmlParser(source.Url, null, null, null, null, false, null, new CookieManager(), false, null, null, -1.0, false)
                    : new ELBEVIOHtmlParser(Reader(source), source.Base ?? source.Url, null, null, null, null, false, null, new CookieManager(), false, null, null, -1.0, false);
                if (source.Encoding != null) parser.Encoding = source.Encoding;
                var document = parser.buildDocument();
                var pageHeight = EngineElbevio.predictPageHeight(_insets, _pageSize, _htmlWidth);
                var images = new List<byte[]>();
                if (format != ElbevioConstants.PNG24)
                {
                    var multipage = format.StartsWith("MULTIPAGE_");
                    using (var tiff = new MemoryStream())
                    {
                        new TIFFWriter().write(document, _htmlWidth, multipage ? pageHeight : -1, multipage, tiff, format.EndsWith("_COMPRESSED"));
                        images.Add(tiff.ToArray());
                    }
                    return images;
                }
                foreach (Bitmap page in new ImageWriter().multiLayoutAndPaint(document, _htmlWidth, pageHeight, false))
                {
                    using (page)
                    using (var png = new MemoryStream())
                    {
                        page.Save(png, ImageFormat.Png);
                        images.Add(png.ToArray());
                    }
                }
                return images;
            }
        }

        private static StreamReader Reader(HtmlSource source)
        {
            var bytes = source.Html ?? Fetch(source.Url);
            return source.Encoding == null
                ? new StreamReader(new MemoryStream(bytes))
                : new StreamReader(new MemoryStream(bytes), System.Text.Encoding.GetEncoding(source.Encoding));
        }

        internal static byte[] Fetch(Uri url)
        {
            if (url.IsFile) return File.ReadAllBytes(url.LocalPath);
            using (var http = new HttpClient()) return http.GetByteArrayAsync(url).GetAwaiter().GetResult();
        }
    }
}
