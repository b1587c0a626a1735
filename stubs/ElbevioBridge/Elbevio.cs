// Stands in for the classes of ELBEVIO.jar that ElbevioNet's wrappers call for HTML to PDF and page images:
// com.elbevio.ELBEVIO, com.elbevio.PageSize, com.elbevio.PageMargins, com.elbevio.Dimensions$Units and the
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

        public void SetPermissions(string password, int permissions) => _engine.SetPermissions(password, permissions);

        public void ReadHTML(JavaUrl url) => _source = new HtmlSource { Url = url.Uri };

        public void ReadHTML(JavaUrl url, string encoding) => _source = new HtmlSource { Url = url.Uri, Encoding = encoding };

        public void ReadHTML(byte[] html) => _source = new HtmlSource { Html = html };

        public void ReadHTML(byte[] html, JavaUrl baseUrl) => _source = new HtmlSource { Html = html, Base = baseUrl?.Uri };

        public void ReadHTML(byte[] html, JavaUrl baseUrl, string encoding) =>
            _source = new HtmlSource { Html = html, Base = baseUrl?.Uri, Encoding = encoding };

        public void WritePDF(Stream output) => _engine.WritePdf(Source, output);

        /// <summary>One image per page, in the format asked for (PNG24: 24-bit PNG).</summary>
        public byte[][] RenderAsImages(string format)
        {
            if (format != ElbevioConstants.PNG24) throw new JavaThrowable("java.lang.IllegalArgumentException", "unsupported image format: " + format);
            return _engine.RenderPng(Source).ToArray();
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

    /// <summary>A page size in points (or in the units given).</summary>
    [Java("com.elbevio.PageSize", "java.lang.Object")]
    internal sealed class PageSize
    {
        internal const float PointsPerMm = 72f / 25.4f;

        public PageSize(float width, float height) : this(width, height, Units.PT)
        {
        }

        public PageSize(float width, float height, Units units)
        {
            Width = ToPoints(width, units);
            Height = ToPoints(height, units);
        }

        internal static float ToPoints(float value, Units units) =>
            units == Units.MM ? value * PointsPerMm : units == Units.PX ? value * 0.75f : value;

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

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        /// <summary>The engine's insets: top (x), left (y), right (width), bottom (height).</summary>
        internal Rectangle ToEngine() =>
            new Rectangle((int)Math.Round(Top), (int)Math.Round(Left), (int)Math.Round(Right), (int)Math.Round(Bottom));
    }

    /// <summary>The constants that the wrappers read for these jobs: the image format and the PDF permission bits.</summary>
    [Java("com.elbevio.Constants", "java.lang.Object")]
    internal sealed class ElbevioConstants
    {
        private ElbevioConstants()
        {
        }

        public const string PNG24 = "PNG24";

        // the user access permissions: the engine's own bits
        public const int AllowDegradedPrint = PD4Constants.AllowDegradedPrint;
        public const int AllowModify = PD4Constants.AllowModify;
        public const int AllowCopy = PD4Constants.AllowCopy;
        public const int AllowAnnotate = PD4Constants.AllowAnnotate;
        public const int AllowFillingForms = PD4Constants.AllowFillingForms;
        public const int AllowContentExtraction = PD4Constants.AllowContentExtraction;
        public const int AllowAssembly = PD4Constants.AllowAssembly;
        public const int AllowPrint = PD4Constants.AllowPrint;
    }
}
