// Stands in for the classes of ELBEVIO.jar that ElbevioNet's wrappers call for HTML to PDF and page images:
// com.elbevio.ELBEVIO, com.elbevio.PageSize, com.elbevio.PageMargins, com.elbevio.Dimensions (and its Units) and the
// com.elbevio.Constants they read. com.elbevio.ELBEVIO keeps what readHTML gave it and hands the rendering and
// the settings to this repository's engine (Engine.cs). The engine is ELBEVIO 3.2.4: its version is reported,
// a licence is never accepted and demo mode stays on; what 3.2.4 does not have is not here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using org.dorterex.elbevio.pdf;

namespace ElbevioBridge
{
    /// <summary>What readHTML gave: a URL, or bytes with an optional base URL; either with an optional encoding.</summary>
    internal sealed class HtmlSource
    {
        public Uri Url;
        public byte[] Html;
        public Uri Base;
        public string Encoding;
    }

    [Java("com.elbevio.ELBEVIO", "java.lang.Object")]
    internal sealed class Elbevio
    {
        private readonly EngineDocument _engine = new EngineDocument();
        private HtmlSource _source;
        private bool _generateForms, _bookmarksFromHeadings, _bookmarksFromAnchors, _hyperlinksDisabled;
        private string _formFont;
        private short _fitPageVertically = -1;

        public Elbevio()
        {
        }

        /// <summary>A licence given to the constructor is refused like one given to applyLicense.</summary>
        public Elbevio(string license)
        {
            ApplyLicense(license);
        }

        public static string GetVersion() => Engine.Version;

        public bool IsDemoMode() => Engine.DemoMode;

        /// <summary>No licence is accepted: the engine stays in demo mode.</summary>
        public bool ApplyLicense(string license) => false;

        public void SetHtmlWidth(int width) => _engine.SetHtmlWidth(width);

        public void SetPageSize(PageSize size) => _engine.SetPageSize(size.ToEngine());

        public void SetPageMargins(PageMargins margins) => _engine.SetPageInsets(margins.ToEngine());

        public void SetPageHeader(string htmlCode, int heightPx) => _engine.SetPageHeader(htmlCode, heightPx);

        public void SetPageFooter(string htmlCode, int heightPx) => _engine.SetPageFooter(htmlCode, heightPx);

        public void SetAuthorName(string name) => _engine.SetAuthorName(name);

        public void SetDocumentTitle(string title) => _engine.SetDocumentTitle(title);

        public void SetPermissions(string password, int permissions) => _engine.SetPermissions(password, permissions, true);

        /// <summary>RC4 128 bit is the engine's strong encryption, RC4 40 bit its weak one; 3.2.4 has no AES.</summary>
        public void SetPermissions(string password, int permissions, int encryptionMethod)
        {
            if (encryptionMethod != ElbevioConstants.RC4_40BIT && encryptionMethod != ElbevioConstants.RC4_128BIT)
                throw new JavaThrowable("java.lang.IllegalArgumentException", "unknown encryption method: " + encryptionMethod);
            _engine.SetPermissions(password, permissions, encryptionMethod == ElbevioConstants.RC4_128BIT);
        }

        public void UseTTF(string pathToFontDirs) => _engine.UseTTF(pathToFontDirs);

        public void UseTTF(string pathToFontDirs, bool generateFontMappingFileIfMissing) => _engine.UseTTF(pathToFontDirs);

        public void EmbedTTFs(bool embed, bool allGlyphs) => _engine.EmbedTTFs(embed);

        public void GenerateForms(bool enable, string useTtfFont)
        {
            _engine.GeneratePdfForms(enable, useTtfFont);
            (_generateForms, _formFont) = (enable, useTtfFont);
        }

        public bool IsGenerateForms() => _generateForms;

        public string GetFormFont() => _formFont;

        public void GenerateMulticolumn(int columns, int span, bool millimeters) => _engine.GenerateMulticolumn(columns, span, millimeters);

        /// <summary>The engine generates outlines from headings or from links; once on, they stay on.</summary>
        public void GenerateBookmarksFromHeadings(bool enable)
        {
            if (enable) _engine.GenerateOutlines(true);
            _bookmarksFromHeadings = enable;
        }

        public void GenerateBookmarksFromAnchors(bool enable)
        {
            if (enable) _engine.GenerateOutlines(false);
            _bookmarksFromAnchors = enable;
        }

        public bool GenerateBookmarksFromHeadings() => _bookmarksFromHeadings;

        public bool GenerateBookmarksFromAnchors() => _bookmarksFromAnchors;

        /// <summary>Hyperlinks are on by default; the engine can only turn them off.</summary>
        public void EnableHyperlinks(bool enable)
        {
            if (!enable) _engine.DisableHyperlinks();
            _hyperlinksDisabled |= !enable;
        }

        public bool IsHyperlinksDisabled() => _hyperlinksDisabled;

        public void AdjustHtmlWidth(bool adjust)
        {
            if (adjust) _engine.AdjustHtmlWidth();
        }

        public void FitPageVertically(int align)
        {
            _engine.FitPageVertically();
            _fitPageVertically = (short)align;
        }

        public short GetFitPageVertically() => _fitPageVertically;

        public void ProtectPhysicalUnitDimensions(bool keepPhysicalUnitDimensions)
        {
            if (keepPhysicalUnitDimensions) _engine.ProtectPhysicalUnitDimensions();
        }

        public void SetCookie(string name, string value) => _engine.SetCookie(name, value);

        public void AddStyle(JavaUrl stylesheet, bool overrideDocumentStyles) => _engine.AddStyle(stylesheet.Uri, overrideDocumentStyles);

        public void AddStyle(string stylesheet, bool overrideDocumentStyles) => _engine.AddStyle(stylesheet, overrideDocumentStyles);

        public void SetSessionID(string sessionID) => _engine.SetSessionID(sessionID);

        public void SetDynamicData(System.Collections.IDictionary map) => _engine.SetDynamicParams(map);

        public void SetInitialPageNumber(int initialPageNumber) => _engine.InitialPageNumber = initialPageNumber;

        /// <summary>Every page has the one page size and the margins that were set (or the engine's defaults).</summary>
        public PageSize GetPageSize(int pageNum) => new PageSize(_engine.PageSize.Width, _engine.PageSize.Height);

        public PageMargins GetPageMargins(int pageNum, bool imageGeneration) => PageMargins.FromEngine(_engine.Insets);

        public static float PredictScale(PageMargins pageMargins, PageSize pageSize, int userSpace) =>
            Engine.PredictScale(pageMargins.ToEngine(), pageSize.ToEngine(), userSpace);

        public static int PredictPageHeight(PageMargins pageMargins, PageSize pageSize, int userSpace) =>
            Engine.PredictPageHeight(pageMargins.ToEngine(), pageSize.ToEngine(), userSpace);

        public void ReadHTML(JavaUrl url) => _source = new HtmlSource { Url = url.Uri };

        public void ReadHTML(JavaUrl url, string encoding) => _source = new HtmlSource { Url = url.Uri, Encoding = encoding };

        public void ReadHTML(byte[] html) => _source = new HtmlSource { Html = html };

        public void ReadHTML(byte[] html, JavaUrl baseUrl) => _source = new HtmlSource { Html = html, Base = baseUrl?.Uri };

        public void ReadHTML(byte[] html, JavaUrl baseUrl, string encoding) =>
            _source = new HtmlSource { Html = html, Base = baseUrl?.Uri, Encoding = encoding };

        public void WritePDF(Stream output) => _engine.WritePdf(Source, output);

        /// <summary>The page images in the format asked for: PNG24 (24-bit PNG) one per page, TIFF and TIFF_COMPRESSED
        /// one image of the whole document, MULTIPAGE_TIFF and MULTIPAGE_TIFF_COMPRESSED one TIFF with a page per page.</summary>
        public byte[][] RenderAsImages(string format)
        {
            if (Array.IndexOf(ElbevioConstants.ImageFormats, format) < 0) throw new JavaThrowable("java.lang.IllegalArgumentException", "unsupported image format: " + format);
            return _engine.RenderImages(Source, format).ToArray();
        }

        /// <summary>Writes the images into dir: name.png / name.tif, numbered from 1 when there are several.</summary>
        public JavaFile RenderAsImages(string dir, string name, string format)
        {
            var images = RenderAsImages(format);
            var extension = format == ElbevioConstants.PNG24 ? ".png" : ".tif";
            Directory.CreateDirectory(dir);
            for (var i = 0; i < images.Length; i++)
                File.WriteAllBytes(Path.Combine(dir, name + (images.Length > 1 ? (i + 1).ToString() : "") + extension), images[i]);
            return new JavaFile(dir);
        }

        private HtmlSource Source => _source ?? throw new JavaThrowable("java.lang.IllegalStateException", "no document: call readHTML first");
    }

    [Java("com.elbevio.Dimensions$Units", "java.lang.Enum", "java.lang.Object")]
    internal enum Units
    {
        MM,
        PT,
        PX
    }

    /// <summary>The unit conversions: the engine's millimetres to points, and CSS pixels of 0.75 points.</summary>
    [Java("com.elbevio.Dimensions", "java.lang.Object")]
    internal static class Dimensions
    {
        public const float MM_PER_INCH = 25.4f;
        public const float POINTS_PER_MM = (float)PD4Constants.TRANSLATE_FACTOR;
        public const float POINTS_PER_INCH = 72f;
        public const float PIXELS_PER_POINT = 4f / 3f;
    }

    /// <summary>A page size in points (or in the units given).</summary>
    [Java("com.elbevio.PageSize", "java.lang.Object")]
    internal sealed class PageSize
    {
        public PageSize(float width, float height) : this(width, height, Units.PT)
        {
        }

        public PageSize(float width, float height, Units units)
        {
            Width = ToPoints(width, units);
            Height = ToPoints(height, units);
        }

        internal static float ToPoints(float value, Units units) =>
            units == Units.MM ? value * Dimensions.POINTS_PER_MM : units == Units.PX ? value / Dimensions.PIXELS_PER_POINT : value;

        public float Width { get; set; }
        public float Height { get; set; }
        public bool Rotated { get; set; }

        public PageSize Rotate() => new PageSize(Height, Width) { Rotated = !Rotated };

        internal Size ToEngine() => new Size((int)Math.Round(Width), (int)Math.Round(Height));

        // the paper sizes the engine has
        public static PageSize A0 => Paper("A0");
        public static PageSize A1 => Paper("A1");
        public static PageSize A2 => Paper("A2");
        public static PageSize A3 => Paper("A3");
        public static PageSize A4 => Paper("A4");
        public static PageSize A5 => Paper("A5");
        public static PageSize A6 => Paper("A6");
        public static PageSize A7 => Paper("A7");
        public static PageSize A8 => Paper("A8");
        public static PageSize A9 => Paper("A9");
        public static PageSize A10 => Paper("A10");
        public static PageSize ISOB0 => Paper("ISOB0");
        public static PageSize ISOB1 => Paper("ISOB1");
        public static PageSize ISOB2 => Paper("ISOB2");
        public static PageSize ISOB3 => Paper("ISOB3");
        public static PageSize ISOB4 => Paper("ISOB4");
        public static PageSize ISOB5 => Paper("ISOB5");
        public static PageSize HALFLETTER => Paper("HALFLETTER");
        public static PageSize LETTER => Paper("LETTER");
        public static PageSize TABLOID => Paper("TABLOID");
        public static PageSize LEDGER => Paper("LEDGER");
        public static PageSize NOTE => Paper("NOTE");
        public static PageSize LEGAL => Paper("LEGAL");

        private static PageSize Paper(string name)
        {
            var size = Engine.PaperSize(name);
            return new PageSize(size.Width, size.Height);
        }
    }

    /// <summary>Page margins in points (or in the units given).</summary>
    [Java("com.elbevio.PageMargins", "java.lang.Object")]
    internal sealed class PageMargins
    {
        public PageMargins(float left, float top, float right, float bottom) : this(left, top, right, bottom, Units.PT)
        {
        }

        public PageMargins(float left, float top, float right, float bottom, Units units)
        {
            Left = PageSize.ToPoints(left, units);
            Top = PageSize.ToPoints(top, units);
            Right = PageSize.ToPoints(right, units);
            Bottom = PageSize.ToPoints(bottom, units);
        }

        public static PageMargins DEFAULT_PAGE_MARGINS => FromEngine(EngineDocument.DefaultInsets);

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        /// <summary>The engine's insets: top (x), left (y), right (width), bottom (height).</summary>
        internal Rectangle ToEngine() =>
            new Rectangle((int)Math.Round(Top), (int)Math.Round(Left), (int)Math.Round(Right), (int)Math.Round(Bottom));

        internal static PageMargins FromEngine(Rectangle insets) => new PageMargins(insets.Y, insets.X, insets.Width, insets.Height);
    }

    /// <summary>The constants that the wrappers read for these jobs: the image formats, the PDF permission bits and
    /// the encryption methods that 3.2.4 has (RC4 only).</summary>
    [Java("com.elbevio.Constants", "java.lang.Object")]
    internal sealed class ElbevioConstants
    {
        private ElbevioConstants()
        {
        }

        public const string PNG24 = "PNG24";
        public const string TIFF = "TIFF";
        public const string TIFF_COMPRESSED = "TIFF_COMPRESSED";
        public const string MULTIPAGE_TIFF = "MULTIPAGE_TIFF";
        public const string MULTIPAGE_TIFF_COMPRESSED = "MULTIPAGE_TIFF_COMPRESSED";
        internal static readonly string[] ImageFormats = { PNG24, TIFF, TIFF_COMPRESSED, MULTIPAGE_TIFF, MULTIPAGE_TIFF_COMPRESSED };

        public const int RC4_40BIT = 40;
        public const int RC4_128BIT = 128;

        // the user access permissions: the engine's own bits
        public const int AllowDegradedPrint = PD4Constants.AllowDegradedPrint;
        public const int AllowModify = PD4Constants.AllowModify;
        public const int AllowCopy = PD4Constants.AllowCopy;
        public const int AllowAnnotate = PD4Constants.AllowAnnotate;
        public const int AllowFillingForms = PD4Constants.AllowFillingForms;
        public const int AllowContentExtraction = PD4Constants.AllowContentExtraction;
        public const int AllowAssembly = PD4Constants.AllowAssembly;
        public const int AllowPrint = PD4Constants.AllowPrint;
        public const int DefaultPermissions = PD4Constants.DefaultPermissions;
    }
}
