using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ElbevioNet
{
    public partial class ELBEVIO
    {
        /// <summary>
        /// Constructs a <c>com.elbevio.ELBEVIO</c> without a license.
        /// </summary>
        public ELBEVIO() : this((string)null) { }

        /// <summary>
        /// Constructs a <c>com.elbevio.ELBEVIO</c>. With no engine given, the default engine is selected
        /// when the runtime provides layout engines; otherwise the runtime's own engine is used and a
        /// warning is traced once.
        /// </summary>
        /// <param name="license">the license, or <c>null</c>.</param>
        /// <param name="htmlWidth">the html width, in pixels.</param>
        /// <param name="engine">the layout engine name.</param>
        public ELBEVIO(string license, int? htmlWidth = null, string engine = null) : base(license == null
            ? NewObject(ELBEVIO.JavaName)
            : NewObject(ELBEVIO.JavaName, license))
        {
            // Only a null engine triggers selection. An explicit "" skips it and keeps the
            // runtime's own engine even when layout engines exist.
            if (engine == null)
            {
                if (Runtime.HasLayoutEngines)
                    engine = DefaultEngine;
                else
                {
                    // The empty name marks "runtime's own engine", so the check below skips
                    // UseHtmlRenderer, which would throw on this runtime.
                    engine = "";
                    // The flag is static and swapped atomically, so the warning is traced once per
                    // process, not once per instance, even when several threads construct at the
                    // same time.
                    if (Interlocked.Exchange(ref _warnedNoEngines, 1) == 0)
                        Trace.TraceWarning("ELBEVIO " + Runtime.Version + " has no v42 layout engine (from 4.2): its own engine is used");
                }
            }

            // With the runtime's own engine the width has to be set on its own. Otherwise
            // UseHtmlRenderer carries it. A non-empty engine name on a runtime without layout
            // engines throws InvalidOperationException here, through RequireEngines.
            if (engine.Length > 0)
            {
                UseHtmlRenderer(engine, htmlWidth, null);
            }
            else if (htmlWidth.HasValue)
                Invoke("setHtmlWidth", htmlWidth.Value);
        }

        /// <summary>
        /// Constructs a <c>com.elbevio.ELBEVIO</c> using the given <see cref="LayoutEngine"/>.
        /// </summary>
        public ELBEVIO(LayoutEngine engine) : this(null, null, "")
        {
            // The chained constructor gets "" so it selects no engine and sets no width. The given
            // engine is applied only here.
            UseHtmlRenderer(engine);
        }

        /// <summary>The layout engine in use, or <c>null</c> for the ELBEVIO default</summary>
        public string Engine { get; private set; }

        /// <summary>
        /// Forces a specific layout engine by name (e.g. <c>"v42"</c>).
        /// </summary>
        public void UseHtmlRenderer(string engine, int? htmlWidth = null, IDictionary<string, string> parameters = null)
        {
            // RequireEngines runs before the lookup, so a runtime without engines throws
            // InvalidOperationException rather than ArgumentException. An unknown name yields
            // ArgumentException.
            UseHtmlRenderer(LayoutEngine.ValueOf(RequireEngines(engine))
                ?? throw new ArgumentException("no layout engine " + engine, nameof(engine)),
                htmlWidth, parameters);
        }

        /// <summary>Forces a specific layout engine.</summary>
        public void UseHtmlRenderer(LayoutEngine engine, int? htmlWidth = null, IDictionary<string, string> parameters = null)
        {
            // This check comes before any Java call, so nothing is sent to a runtime that has no
            // layout engines.
            RequireEngines(engine.EnumName ?? "");
            // When parameters are given without a width, -1 takes the width's place, so the
            // four-argument form is always used with parameters.
            if (parameters != null)
                Invoke("useHtmlRenderer", engine, htmlWidth ?? -1, parameters);
            else if (htmlWidth != null)
                Invoke("useHtmlRenderer", engine, htmlWidth.Value);
            else
                Invoke("useHtmlRenderer", engine);
            // This is set only after the Java call returns, so a failed call leaves the previous
            // Engine value.
            Engine = engine.EnumName;
        }

        // A layout engine can only be chosen when the runtime provides layout engines.
        private static string RequireEngines(string engine)
        {
            // Thrown for any name, including a valid one, because the choice itself is
            // unavailable.
            if (!Runtime.HasLayoutEngines)
                throw new InvalidOperationException("ELBEVIO " + Runtime.Version + " has no layout engines to choose from (Constants.LayoutEngine is new in 4.2)");
            return engine;
        }

        /// <summary>
        /// Reads HTML from a file (path or URL).
        /// </summary>
        public void ReadHTML(string pathOrUrl, string encoding = null)
        {
            var url = Runtime.ToUrl(pathOrUrl);
            if (encoding == null)
                Invoke("readHTML", url);
            else
                Invoke("readHTML", url, encoding);
        }

        /// <summary>Reads HTML from a URL.</summary>
        public void ReadHTML(Uri url, string encoding = null)
        {
            // A relative Uri has no AbsoluteUri (reading it throws), so its OriginalString is
            // passed on instead.
            ReadHTML(url.IsAbsoluteUri ? url.AbsoluteUri : url.OriginalString, encoding);
        }

        /// <summary>Reads HTML from a file.</summary>
        public void ReadHTML(FileInfo file, string encoding = null)
        {
            ReadHTML(file.FullName, encoding);
        }

        /// <summary>
        /// Reads HTML from the given source.
        /// </summary>
        /// <param name="html">the source to read.</param>
        /// <param name="baseUrl">the base url, used to resolve relative urls.</param>
        /// <param name="encoding">the encoding of the source (when not the platform default).</param>
        public void ReadHTML(byte[] html, string baseUrl = null, string encoding = null)
        {
            // A null base url stays null and is passed as such when only an encoding is given.
            var url = baseUrl == null ? null : Runtime.ToUrl(baseUrl);
            // The Java side has three overloads. An encoding with no base url still uses the
            // three-argument form, with a null url.
            if (baseUrl == null && encoding == null)
                Invoke("readHTML", html);
            else if (encoding == null)
                Invoke("readHTML", html, url);
            else
                Invoke("readHTML", html, url, encoding);
        }

        /// <summary>Reads HTML from a stream.</summary>
        public void ReadHTML(Stream html, string baseUrl = null, string encoding = null)
        {
            // The stream is read from its current position to its end and is neither rewound nor
            // disposed. It stays the caller's.
            using (var buffer = new MemoryStream())
            {
                html.CopyTo(buffer);
                ReadHTML(buffer.ToArray(), baseUrl, encoding);
            }
        }

        /// <summary>
        /// Reads HTML from a string. Equivalent to
        /// <c>ReadHTML(Encoding.UTF8.GetBytes(html), baseUrl, "UTF-8")</c>.
        /// </summary>
        public void ReadHtmlString(string html, string baseUrl = null)
        {
            // The encoding is named explicitly, so the UTF-8 bytes are not read with the platform
            // default.
            ReadHTML(System.Text.Encoding.UTF8.GetBytes(html), baseUrl, "UTF-8");
        }

        /// <summary>Reads an HTML e-mail (.eml) from a file (path or URL).</summary>
        public void ReadEML(string pathOrUrl)
        {
            Invoke("readEML", Runtime.ToUrl(pathOrUrl));
        }

        /// <summary>Reads an HTML e-mail (.eml) from a URL.</summary>
        public void ReadEML(Uri url) => ReadEML(url.IsAbsoluteUri ? url.AbsoluteUri : url.OriginalString);

        /// <summary>Reads an HTML e-mail (.eml) from a file.</summary>
        public void ReadEML(FileInfo file) => ReadEML(file.FullName);

        /// <summary>Reads an HTML e-mail from memory.</summary>
        public void ReadEML(byte[] message)
        {
            Invoke("readEML", message);
        }

        /// <summary>Reads an HTML e-mail from a stream.</summary>
        public void ReadEML(Stream message) => ReadEML(ReadAll(message));

        /// <summary>Reads an MHT web archive (.mht) from a file (path or URL).</summary>
        public void ReadMHT(string pathOrUrl)
        {
            Invoke("readMHT", Runtime.ToUrl(pathOrUrl));
        }

        /// <summary>Reads an MHT web archive (.mht) from a URL.</summary>
        public void ReadMHT(Uri url) => ReadMHT(url.IsAbsoluteUri ? url.AbsoluteUri : url.OriginalString);

        /// <summary>Reads an MHT web archive (.mht) from a file.</summary>
        public void ReadMHT(FileInfo file) => ReadMHT(file.FullName);

        /// <summary>Reads an MHT web archive from memory.</summary>
        public void ReadMHT(byte[] page)
        {
            Invoke("readMHT", page);
        }

        /// <summary>Reads an MHT web archive from a stream.</summary>
        public void ReadMHT(Stream page) => ReadMHT(ReadAll(page));

        /// <summary>
        /// This reads from the current position to the end. The stream stays open and belongs to
        /// the caller.
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Renders the current document as PDF bytes.
        /// </summary>
        public byte[] WritePDF() => Capture("writePDF");

        /// <summary>Renders the current document as PDF (<c>writePDF(spec)</c>) bytes.</summary>
        public byte[] WritePDF(PdfSpec spec) => Capture("writePDF", spec);

        /// <summary>Renders the current document as PDF into a file.</summary>
        public void WritePDF(string path, PdfSpec spec = null)
        {
            // The whole PDF is rendered before the file is opened, so a rendering failure leaves
            // an existing file untouched. A successful render overwrites it.
            File.WriteAllBytes(path, spec == null ? WritePDF() : WritePDF(spec));
        }

        /// <summary>Renders the current document as PDF into a stream.</summary>
        public void WritePDF(Stream target, PdfSpec spec = null)
        {
            var bytes = spec == null ? WritePDF() : WritePDF(spec);
            // Bytes go in at the stream's current position. The stream is neither flushed nor
            // closed.
            target.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Renders the current document as DOCX bytes.</summary>
        public byte[] WriteDOCX() => Capture("writeDOCX");

        /// <summary>Renders the current document as DOCX into a file.</summary>
        public void WriteDOCX(string path)
        {
            File.WriteAllBytes(path, WriteDOCX());
        }

        /// <summary>Renders the current document as DOCX into a stream.</summary>
        public void WriteDOCX(Stream target)
        {
            var bytes = WriteDOCX();
            target.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Renders the current document as RTF bytes, optionally embedding the images as WMF.</summary>
        public byte[] WriteRTF(bool rtfWmf = false) => CaptureWith("writeRTF", rtfWmf);

        /// <summary>Renders the current document as RTF into a file.</summary>
        public void WriteRTF(string path, bool rtfWmf = false)
        {
            File.WriteAllBytes(path, WriteRTF(rtfWmf));
        }

        /// <summary>Renders the current document as RTF into a stream.</summary>
        public void WriteRTF(Stream target, bool rtfWmf = false)
        {
            var bytes = WriteRTF(rtfWmf);
            target.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Renders the current document as Markdown bytes. ELBEVIO 4.2.0 and newer.</summary>
        public byte[] WriteMarkdown(bool pageMarkers = false)
        {
            // Older runtimes lack writeMarkdown. Only that missing-method error is translated, and
            // other Java errors pass through unchanged.
            try { return CaptureWith("writeMarkdown", pageMarkers); }
            catch (JavaException e) when (e.JavaClass == "java.lang.NoSuchMethodException")
            {
                throw new InvalidOperationException("WriteMarkdown needs ELBEVIO 4.2.0 or newer (this is " + Runtime.Version + "): run 'elbevio install' to update", e);
            }
        }

        /// <summary>Renders the current document as Markdown into a file. ELBEVIO 4.2.0 and newer.</summary>
        public void WriteMarkdown(string path, bool pageMarkers = false)
        {
            File.WriteAllBytes(path, WriteMarkdown(pageMarkers));
        }

        /// <summary>Renders the current document as Markdown into a stream. ELBEVIO 4.2.0 and newer.</summary>
        public void WriteMarkdown(Stream target, bool pageMarkers = false)
        {
            var bytes = WriteMarkdown(pageMarkers);
            target.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The current document as Markdown.</summary>
        public string ToMarkdown(bool pageMarkers = false)
        {
            // An empty capture gives an empty string, not null.
            return System.Text.Encoding.UTF8.GetString(WriteMarkdown(pageMarkers));
        }

        /// <summary>
        /// Renders the current document as page images, one <c>byte[]</c> per page, in the given
        /// format, e.g. <see cref="Constants.PNG24"/>.
        /// </summary>
        public byte[][] RenderAsImages(string format)
        {
            return Conv.To<byte[][]>(Invoke("renderAsImages", format));
        }

        /// <summary>
        /// Renders the current document as page images, one <see cref="JavaObject"/> per page.
        /// </summary>
        public JavaObject[] RenderAsImages()
        {
            return Conv.To<JavaObject[]>(Invoke("renderAsImages"));
        }

        /// <summary>
        /// Renders the current document as one image file per page into the given directory. Returns
        /// the directory holding the images.
        /// </summary>
        public DirectoryInfo RenderAsImages(string directory, string name, string format)
        {
            // A relative directory is resolved against this process's current directory before it
            // reaches Java.
            var returned = Conv.To<JavaObject>(Invoke("renderAsImages", new FileInfo(Path.GetFullPath(directory)), name, format));
            var output = returned?.ToString();
            // When Java returns nothing or an empty path, the resolved input directory is
            // returned.
            return new DirectoryInfo(output != null && output.Length > 0 ? output : Path.GetFullPath(directory));
        }

        /// <summary>Renders the current document as PNG (24 bit) page images.</summary>
        public byte[][] RenderPng() => RenderAsImages(Constants.PNG24);

        // Output methods get a byte target (see Output) as their first argument; its bytes are the result.
        private byte[] Capture(string method, params object[] extra)
        {
            // The array is passed on as is, not wrapped again, so Capture and CaptureWith send the
            // same arguments.
            return CaptureWith(method, extra);
        }

        private byte[] CaptureWith(string method, params object[] extra)
        {
            // The byte target always goes first and the extra arguments follow in order, e.g.
            // writeRTF(target, rtfWmf).
            var args = new object[] { new Output(0) }.Concat(extra).ToArray();
            B.Call(Java, method, args, out IList<byte[]> outputs);
            // When no bytes come back, the result is an empty array, never null. The file and
            // stream writers then write zero bytes.
            return outputs.Count > 0 && outputs[0] != null ? outputs[0] : Array.Empty<byte>();
        }

        /// <summary>
        /// Monitors the rendering progress with the given callback, called through a
        /// <c>com.elbevio.ProgressListener</c> proxy.
        /// </summary>
        public void MonitorProgressWith(Action<int, int, string, long> listener)
        {
            // Arguments are converted by position. A null number converts to 0, and a non-string
            // third argument becomes null.
            var proxy = Java.Bridge.Proxy("com.elbevio.ProgressListener",
                new Action<IList<object>>(args => listener(
                    Convert.ToInt32(args[0]),
                    Convert.ToInt32(args[1]),
                    args[2] as string,
                    Convert.ToInt64(args[3]))));
            Invoke("monitorProgressWith", proxy);
        }

        /// <summary>
        /// Monitors the rendering progress with the given Java <c>com.elbevio.ProgressListener</c> object.
        /// </summary>
        public void MonitorProgressWith(JavaObject listener)
        {
            Invoke("monitorProgressWith", listener);
        }

        /// <summary>
        /// Returns information on the last rendering for the given key; the PDF/A status is returned
        /// as status messages.
        /// </summary>
        /// <param name="key">a key from the <see cref="Constants"/> (e.g. <see cref="Constants.ELBEVIO_PDFA_STATUS"/>).</param>
        public object GetLastRenderInfo(string key)
        {
            var value = Invoke("getLastRenderInfo", key);
            // Only the PDF/A status key, and only with a non-null value, is turned into
            // StatusMessage[]. Every other key is returned as converted by Conv.
            if (key == Constants.ELBEVIO_PDFA_STATUS && value != null)
                return Conv.To<StatusMessage[]>(value);
            return Conv.To<object>(value);
        }
    }
}
