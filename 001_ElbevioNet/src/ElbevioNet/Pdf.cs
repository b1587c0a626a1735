using System;
using System.Text.RegularExpressions;
using ElbevioNet.Dom;

namespace ElbevioNet
{
    /// <summary>High-level facade over the generated ELBEVIO wrappers: HTML-to-PDF and PDF I/O.</summary>
    public static class Pdf
    {
        // ---- HTML to PDF ----

        /// <summary>Renders an HTML page (local path or URL) to PDF bytes; <paramref name="spec"/> picks the on-the-fly security policy.</summary>
        public static byte[] HtmlToPdf(string pathOrUrl, PageSize? pageSize = null, PageMargins? margins = null,
            PdfSpec? spec = null)
        {
            var engine = Prepare(pageSize, margins);
            // The cast picks which ReadHTML overload the null binds to. A bare null could be
            // ambiguous.
            engine.ReadHTML(pathOrUrl, (string?)null);
            // No crypto cipher or signer is passed; encryption goes through a PdfSpec policy instead.
            return spec is not null ? engine.WritePDF(spec) : engine.WritePDF();
        }

        /// <summary>Renders in-memory HTML bytes to PDF; relative links resolve against <c>baseUrl</c>.</summary>
        public static byte[] HtmlToPdf(byte[] html, string? baseUrl = null, PageSize? pageSize = null,
            PageMargins? margins = null, PdfSpec? spec = null)
        {
            var engine = Prepare(pageSize, margins);
            engine.ReadHTML(html, baseUrl, (string?)null);
            return spec is not null ? engine.WritePDF(spec) : engine.WritePDF();
        }

        private static ELBEVIO Prepare(PageSize? pageSize, PageMargins? margins)
        {
            // Each call builds a fresh engine, so page settings never carry over between calls.
            var engine = new ELBEVIO();
            // Settings are applied only when given, and the engine keeps its own defaults
            // otherwise.
            if (pageSize is not null) engine.SetPageSize(pageSize);
            if (margins is not null) engine.SetPageMargins(margins);
            return engine;
        }

        // ---- PDF in / out (lossless round-trip — also the crypto/signature basis) ----

        /// <summary>Opens PDF bytes; a <paramref name="password"/> is required for an encrypted document.</summary>
        public static PdfDocument Open(byte[] pdf, string? password = null) => new(pdf, password);

        /// <summary>Opens a PDF from a stream the reader leaves open.</summary>
        public static PdfDocument Open(System.IO.Stream pdf, string? password = null) => new(pdf, password);

        /// <summary>Opens a PDF from a file path or URL; a <paramref name="password"/> is required for an encrypted document.</summary>
        public static PdfDocument Open(string pathOrUrl, string? password = null)
        {
            // A scheme followed by "://" marks a URL. Anything else, including "C:\dir\a.pdf", is
            // read fully into memory as a local file.
            if (!Regex.IsMatch(pathOrUrl, @"^[A-Za-z][A-Za-z0-9+.-]*://"))
                return new PdfDocument(System.IO.File.ReadAllBytes(pathOrUrl), password);
            return new PdfDocument(new Uri(pathOrUrl), password);
        }

        /// <summary>Writes a document to PDF bytes, re-encrypting with <paramref name="password"/> (granting <paramref name="permissions"/>) when given.</summary>
        public static byte[] Write(PdfDocument document, string? password = null, int? permissions = null)
        {
            using var ms = new System.IO.MemoryStream();
            if (password is null)
                document.Write(ms);
            else
                document.Write(ms, password, permissions ?? Constants.DefaultPermissions);
            return ms.ToArray();
        }

        /// <summary>Writes a document to a file, re-encrypting with <paramref name="password"/> (granting <paramref name="permissions"/>) when given.</summary>
        public static void Save(PdfDocument document, string path, string? password = null, int? permissions = null)
            => System.IO.File.WriteAllBytes(path, Write(document, password, permissions));

        /// <summary>Merges two PDFs end-to-end; the result opens one-shot, so it is returned as bytes.</summary>
        public static byte[] Merge(byte[] first, byte[] second)
        {
            using var a = new System.IO.MemoryStream(first);
            using var b = new System.IO.MemoryStream(second);
            using var ms = new System.IO.MemoryStream();
            PdfDocument.MergePDFs(a, b, ms);
            return ms.ToArray();
        }
    }
}
