using System;

namespace ElbevioNet
{
    /// <summary>
    /// Each constructor creates a new com.elbevio.PdfDocument on the Java side from bytes, a
    /// stream, a URL or a writer. The password is passed on unchanged, null included.
    /// </summary>
    [JavaClassName("com.elbevio.PdfDocument")]
    public class PdfDocument : PdfDocumentBase
    {
        /// <summary>The Java class name of the PdfDocument (ELBEVIO.jar).</summary>
        internal const string JavaName = "com.elbevio.PdfDocument";

        /// <summary>Wraps an existing PdfDocument Java object.</summary>
        protected internal PdfDocument(JavaObject java, Wrap wrap) : base(java, wrap) { }

        /// <summary>
        /// Constructs a PdfDocument from the given bytes.
        /// </summary>
        public PdfDocument(byte[] bytes, string password) : base(NewObject(JavaName, bytes, password), Wrap.Instance) { }

        /// <summary>
        /// Constructs a PdfDocument from the given stream.
        /// </summary>
        public PdfDocument(System.IO.Stream stream, string password) : base(NewObject(JavaName, stream, password), Wrap.Instance) { }

        /// <summary>
        /// Constructs a PdfDocument from the given URL.
        /// </summary>
        public PdfDocument(Uri url, string password) : base(NewObject(JavaName, url, password), Wrap.Instance) { }

        /// <summary>
        /// Constructs a PdfDocument from the given Java writer object.
        /// </summary>
        /// <param name="writer">the writer Java object.</param>
        public PdfDocument(JavaObject writer) : base(NewObject(JavaName, writer), Wrap.Instance) { }

        /// <summary>
        /// Merges the PDF documents read from the given streams; the result is written into the given
        /// output.
        /// </summary>
        public static void MergePDFs(System.IO.Stream pdf1, System.IO.Stream pdf2, OutputStreamArg result)
            => InvokeStaticWithStreams(JavaName, "mergePDFs", pdf1, pdf2, result);
    }
}
