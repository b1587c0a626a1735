/*
 * Exercises the ElbevioNet client against a BridgeServer on the loopback address. The class
 * fixture starts one server for the whole class and points the shared bridge connection at its
 * port. The tests then convert HTML through ELBEVIO and Pdf and check the returned bytes. PDFs are
 * checked as Latin-1 text, PNG and TIFF by their binary headers. Other tests check that Java
 * exceptions come back as JavaException with the Java class name, that unreachable handles are
 * dropped, that Shutdown forces a new connection, and that proxies call back into .NET delegates.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using ElbevioBridge;
using ElbevioNet;
using Xunit;

namespace Elbevio.Tests
{
    /// <summary>The stand-in bridge on a free port of 127.0.0.1, with ElbevioNet pointed at it.</summary>
    public sealed class StandInBridge : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the server is listening and its
        /// Port is known by the time the constructor configures the address.
        /// </summary>
        private readonly BridgeServer _server = BridgeServer.Start(0);

        public StandInBridge()
        {
            // Drops any connection opened earlier with other settings, so the next call connects
            // using the address configured below.
            Bridge.Shutdown();
            Bridge.Configure(o => o.Server = "tcp://127.0.0.1:" + _server.Port);
        }

        /// <summary>
        /// Shuts the client connection before disposing the server it talks to.
        /// </summary>
        public void Dispose()
        {
            Bridge.Shutdown();
            _server.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one fixture for every test in this class and disposes it after the last one, so
    /// all tests share one server and one configured bridge.
    /// </summary>
    public class BridgeTests : IClassFixture<StandInBridge>
    {
        /// <summary>
        /// A Guid in "N" format gives 32 hex digits with no hyphens, so parallel or repeated runs
        /// never share a file; the caller deletes it.
        /// </summary>
        private static string HtmlFile(string html)
        {
            var path = Path.Combine(Path.GetTempPath(), "elbevio-bridge-" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(path, html);
            return path;
        }

        [Fact]
        public void AnHtmlFileBecomesAPdfThroughPdfHtmlToPdf()
        {
            var path = HtmlFile("<html><body><h1>Bridge</h1><table border=\"1\"><tr><td>one</td><td>two</td></tr></table></body></html>");

            // Latin-1 maps each byte to exactly one char, so binary PDF bytes survive as a string
            // whose ASCII markers can be searched.
            var pdf = Encoding.Latin1.GetString(Pdf.HtmlToPdf(path, PageSize.A4));
            // Deleted only after HtmlToPdf has returned, because the engine reads the file by its
            // path.
            File.Delete(path);

            // A PDF starts with the "%PDF-" header and ends with an "%%EOF" marker, so both
            // together show a complete file.
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("%%EOF", pdf);
        }

        [Fact]
        public void PageSizeMarginsAndTitleGoToTheEngine()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<p>letter</p>");
            elbevio.SetPageSize(PageSize.LETTER);
            elbevio.SetPageMargins(new PageMargins(72, 36, 36, 36));
            elbevio.SetDocumentTitle("Bridge title");

            var pdf = Encoding.Latin1.GetString(elbevio.WritePDF());

            // 612 by 792 points is US Letter (8.5 by 11 inches at 72 points per inch), so the page
            // size setting reached the engine.
            Assert.Contains("/MediaBox[0 0 612 792]", pdf);
            // The title is expected as a hex string; Convert.ToHexString yields uppercase, hence
            // the case-insensitive compare.
            Assert.Contains(Convert.ToHexString(Encoding.ASCII.GetBytes("Bridge title")), pdf, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void APasswordWithPermissionsEncryptsThePdf()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<p>secret</p>");
            elbevio.SetPermissions("password", Constants.AllowPrint);

            Assert.Contains("/Encrypt", Encoding.Latin1.GetString(elbevio.WritePDF()));
        }

        [Fact]
        public void AnHtmlStringBecomesPngPages()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<html><body><p>page one</p></body></html>");

            var pages = elbevio.RenderPng();

            Assert.NotEmpty(pages);
            // The range copies the first four bytes of the first page, which must match the start
            // of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, pages[0][..4]);
            // 640 pixels wide (the html width), as high as the printable part of an A4 page (20pt margins) at that scale
            Assert.Equal(640, BinaryPrimitives.ReadInt32BigEndian(pages[0].AsSpan(16)));
            // IHDR stores width at byte 16 and height at byte 20, big-endian. For example, (842 -
            // 40) * 640 / (595 - 40) = 513280 / 555, which is 924 after integer division.
            Assert.Equal((842 - 40) * 640 / (595 - 40), BinaryPrimitives.ReadInt32BigEndian(pages[0].AsSpan(20)));
        }

        [Fact]
        public void FontOutlineAndHyperlinkSettingsReachThePdf()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<h1>Chapter</h1><p><a href=\"http://example.com/\">link</a></p>");
            elbevio.UseTTF("/usr/share/fonts/truetype/dejavu");
            elbevio.AddStyle("body{font-family:\"DejaVu Sans\"}", false);
            elbevio.GenerateBookmarksFromHeadings(true);
            elbevio.EnableHyperlinks(false);

            var pdf = Encoding.Latin1.GetString(elbevio.WritePDF());

            Assert.Contains("/Outlines", pdf);
            Assert.Matches(@"/BaseFont/[A-Z]{6}\+DejaVuSans", pdf);
            Assert.DoesNotContain("/URI", pdf);
        }

        [Fact]
        public void TheEncryptionMethodPicksTheEnginesStrengthAndAesIsUnknown()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<p>secret</p>");
            elbevio.SetPermissions("password", Constants.DefaultPermissions, Constants.RC4_40BIT);

            // V 1 with R 2 is the 40-bit RC4 standard security handler, so the method constant
            // picked the engine's strength.
            Assert.Contains("/Filter/Standard /P -4 /V 1 /R 2 ", Encoding.Latin1.GetString(elbevio.WritePDF()));
            Assert.Equal("java.lang.IllegalArgumentException",
                Assert.Throws<JavaException>(() => elbevio.SetPermissions("password", Constants.DefaultPermissions, 256)).JavaClass);
            // Reading the property itself throws, hence the lambda around a plain field access.
            Assert.Equal("java.lang.NoSuchFieldException", Assert.Throws<JavaException>(() => Constants.AES_128BIT).JavaClass);
        }

        [Fact]
        public void AMultipageTiffHasAPagePerPage()
        {
            var elbevio = new ELBEVIO();
            // A 2000px-tall div makes the render span several pages, which the count comparison
            // below needs.
            elbevio.ReadHtmlString("<div style=\"height:2000px\">tall</div>");
            var pngPages = elbevio.RenderPng().Length;

            var tiff = Assert.Single(elbevio.RenderAsImages(Constants.MULTIPAGE_TIFF));

            Assert.Equal("II*\0", Encoding.ASCII.GetString(tiff, 0, 4));
            var pages = 0;
            // Standard TIFF layout: the first IFD offset is at byte 4, and each IFD holds a 2-byte
            // entry count, 12 bytes per entry, then the 4-byte offset of the next IFD, where 0
            // ends the chain. For example, an IFD at 8 with 15 entries has its next offset at 8 +
            // 2 + 180 = 190.
            for (var ifd = BinaryPrimitives.ReadInt32LittleEndian(tiff.AsSpan(4)); ifd != 0; pages++)
                ifd = BinaryPrimitives.ReadInt32LittleEndian(tiff.AsSpan(ifd + 2 + 12 * BinaryPrimitives.ReadInt16LittleEndian(tiff.AsSpan(ifd))));
            Assert.True(pages > 1);
            // The multipage TIFF and the PNG render must agree page for page.
            Assert.Equal(pngPages, pages);
        }

        [Fact]
        public void TheRuntimeIsTheEnginesVersionInDemoModeAndRefusesEveryLicence()
        {
            Assert.Equal(org.dorterex.elbevio.ELBEVIO.Version, ELBEVIO.GetVersion());
            // The licence string passed here still leaves the engine in demo mode, as does
            // ApplyLicense below.
            var elbevio = new ELBEVIO("any licence");
            Assert.True(elbevio.IsDemoMode());
            Assert.False(elbevio.ApplyLicense("x"));
            Assert.True(elbevio.IsDemoMode());
        }

        [Fact]
        public void AJavaExceptionComesBackAsJavaExceptionWithItsClass()
        {
            var error = Assert.Throws<JavaException>(() => Java.Class("java.net.URL").New("no-protocol"));

            Assert.Equal("java.net.MalformedURLException", error.JavaClass);
            // In Java, MalformedURLException extends IOException, so IsInstanceOf follows the Java
            // class hierarchy rather than only the exact class.
            Assert.True(error.IsInstanceOf("java.io.IOException"));
            Assert.Contains("no protocol", error.JavaMessage);
        }

        [Fact]
        public void TheThreeTwoFourRuntimeHasNoLayoutEnginesAndNoMarkdown()
        {
            Assert.False(Runtime.HasLayoutEngines);

            var error = Assert.Throws<InvalidOperationException>(() => new ELBEVIO().WriteMarkdown());

            Assert.Contains("4.2.0", error.Message);
            Assert.Equal("java.lang.NoSuchMethodException", Assert.IsType<JavaException>(error.InnerException).JavaClass);
        }

        [Fact]
        public void JavaObjectsAreReachedThroughJavaClassAndCall()
        {
            // java.io.File needs no existing file, so the path is only ever turned into a URL
            // here.
            var path = Path.Combine(Path.GetTempPath(), "page.html");

            var file = Java.Class("java.io.File").New(path);
            // Call returns object, so each step is cast back to JavaObject before the next call.
            var url = (JavaObject)((JavaObject)file.Call("toURI")).Call("toURL");

            Assert.Equal("java.net.URL", url.JavaClassName);
            // The Java URL must print exactly as .NET's file URI for the same path.
            Assert.Equal(new Uri(path).AbsoluteUri, url.ToString());
            Assert.True(url.IsInstanceOf("java.io.Serializable"));
        }

        /// <summary>
        /// NoInlining keeps the JavaObject local inside this frame, so nothing in the caller's
        /// frame keeps it alive when the test collects garbage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static (int, WeakReference) AFileNobodyKeeps()
        {
            var file = Java.Class("java.io.File").New("kept-nowhere");
            // Handle is non-public, so reflection reads the raw id that the raw request below can
            // reuse without holding the object.
            var handle = (int)typeof(JavaObject).GetProperty("Handle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(file);
            return (handle, new WeakReference(file));
        }

        /// <summary>
        /// Sends a call request by raw handle through Bridge.Default, so no JavaObject is created
        /// that would keep the handle alive.
        /// </summary>
        private static object ToStringOf(int handle) => Bridge.Default.Request(new Dictionary<string, object>
        {
            ["op"] = "call", ["ref"] = handle, ["method"] = "toString", ["args"] = Array.Empty<object>()
        });

        [Fact]
        public void ReleasedHandlesAreSentWithTheNextRequest()
        {
            var (handle, file) = AFileNobodyKeeps();
            Assert.Equal("kept-nowhere", ToStringOf(handle));

            // WaitForPendingFinalizers lets finalizers of the collected JavaObject run before the
            // next request is sent.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.False(file.IsAlive);
            // After collection, the engine no longer knows the handle and rejects the call with
            // IllegalArgumentException.
            Assert.Equal("java.lang.IllegalArgumentException", Assert.Throws<JavaException>(() => ToStringOf(handle)).JavaClass);
        }

        [Fact]
        public void ShutdownClosesTheConnectionAndTheNextCallOpensAFreshOne()
        {
            var before = Bridge.Default;
            var file = Java.Class("java.io.File").New("before");

            Bridge.Shutdown();

            Assert.False(Bridge.IsStarted);
            // An object from the closed connection can no longer be used; it fails on the .NET
            // side as a BridgeException.
            Assert.Throws<BridgeException>(() => file.ToString());
            // The first call after Shutdown connects again on its own, giving a new
            // Bridge.Default.
            Assert.Equal("after", Java.Class("java.io.File").New("after").ToString());
            Assert.NotSame(before, Bridge.Default);
        }

        [Fact]
        public void ProxiesCallBackIntoDotNet()
        {
            var runs = 0;
            // Calling run on the Java proxy runs the delegate once; the closure's counter shows
            // it.
            Java.Proxy("java.lang.Runnable", _ => { runs++; }).Call("run");
            Assert.Equal(1, runs);

            Assert.Equal("from .NET", Java.Proxy("java.util.concurrent.Callable", _ => "from .NET").Call("call"));

            var failing = Java.Proxy("java.util.concurrent.Callable", new Func<IList<object>, object>(_ => throw new InvalidOperationException("refused")));
            // An exception thrown in the delegate reaches the caller as a JavaException whose
            // message keeps the .NET message.
            Assert.Contains("refused", Assert.Throws<JavaException>(() => failing.Call("call")).JavaMessage);
        }

        [Fact]
        public void APdfIsOpenedRetitledWrittenWithAPasswordAndMerged()
        {
            var elbevio = new ELBEVIO();
            elbevio.ReadHtmlString("<h1>Opened</h1><p>again</p>");
            var document = Pdf.Open(elbevio.WritePDF());
            var pages = document.GetNumberOfPages();
            document.SetTitle("Retitled");

            // The same opened document is written twice, once encrypted with a password and once
            // plain, and the plain copy is merged below.
            var encrypted = Pdf.Write(document, "secret", Constants.AllowPrint);
            var plain = Pdf.Write(document);

            Assert.Contains("/Encrypt", Encoding.Latin1.GetString(encrypted));
            // Without the password, opening the encrypted bytes fails with a Java IOException.
            Assert.Equal("java.io.IOException", Assert.Throws<JavaException>(() => Pdf.Open(encrypted)).JavaClass);
            var reopened = Pdf.Open(encrypted, "secret");
            Assert.Equal("Retitled", reopened.GetTitle());
            Assert.Equal(pages, reopened.GetNumberOfPages());
            // PDFsharp always grants extraction for accessibility (as PDF 2.0 asks)
            Assert.Equal(Constants.AllowPrint | Constants.AllowContentExtraction, reopened.GetPermissions());
            // Merging the plain copy with itself must give exactly twice the source page count.
            Assert.Equal(2 * pages, Pdf.Open(Pdf.Merge(plain, plain)).GetNumberOfPages());
        }
    }
}
