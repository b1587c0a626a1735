namespace ElbevioNet
{
    /// <summary>
    /// This is the common base for pdf documents. Every member forwards to the Java object of the
    /// same method name and converts the result with Conv. No state is kept on this side, so values
    /// always reflect the Java object. Write alone goes through InvokeWithStreams, because its
    /// target is an output stream rather than a plain value.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.PdfDocumentBase")]
    public abstract class PdfDocumentBase : JavaWrapper
    {
        /// <summary>The Java class name of the PdfDocumentBase (ELBEVIO.jar).</summary>
        internal const string JavaName = "com.elbevio.pdf.PdfDocumentBase";

        /// <summary>Wraps an existing PdfDocumentBase Java object.</summary>
        protected internal PdfDocumentBase(JavaObject java, Wrap wrap) : base(java) { }

        /// <summary>
        /// Writes the pdf to the specified OutputStream.
        /// </summary>
        public void Write(OutputStreamArg @out) => InvokeWithStreams("write", @out);

        /// <summary>
        /// Writes the pdf to the specified OutputStream.
        /// </summary>
        public void Write(OutputStreamArg @out, string password, int permissions) => InvokeWithStreams("write", @out, password, permissions);

        /// <summary>
        /// Appends the given document to this one.
        /// </summary>
        public void Append(PdfDocumentBase toMerge) => Invoke("append", toMerge);

        /// <summary>
        /// Overlays the given pdf onto this one.
        /// </summary>
        public void Overlay(PdfDocumentBase anotherDoc, int opacity) => Invoke("overlay", anotherDoc, opacity);

        /// <summary>
        /// Overlays the given pdf scope onto this pdf scope.
        /// </summary>
        /// <param name="anotherDoc">the pdf to overlay.</param>
        /// <param name="srcScope">a pdf page range of the other document.</param>
        /// <param name="destScope">a pdf page range of this document.</param>
        /// <param name="opacity">stamp opacity.</param>
        public void Overlay(PdfDocumentBase anotherDoc, string srcScope, string destScope, int opacity) => Invoke("overlay", anotherDoc, srcScope, destScope, opacity);

        /// <summary>
        /// Underlays the given pdf beneath this one.
        /// </summary>
        public void Underlay(PdfDocumentBase anotherDoc, int opacity) => Invoke("underlay", anotherDoc, opacity);

        /// <summary>
        /// Underlays the given pdf scope beneath this pdf scope.
        /// </summary>
        /// <param name="anotherDoc">the pdf to underlay.</param>
        /// <param name="srcScope">a pdf page range of the other document.</param>
        /// <param name="destScope">a pdf page range of this document.</param>
        /// <param name="opacity">stamp opacity.</param>
        public void Underlay(PdfDocumentBase anotherDoc, string srcScope, string destScope, int opacity) => Invoke("underlay", anotherDoc, srcScope, destScope, opacity);

        /// <summary>
        /// Returns number of pages in this <c>PdfDocument</c>.
        /// </summary>
        public int GetNumberOfPages() => Conv.To<int>(Invoke("getNumberOfPages"));

        /// <summary>
        /// Returns the permission flags.
        /// </summary>
        public int GetPermissions() => Conv.To<int>(Invoke("getPermissions"));

        /// <summary>
        /// Returns the document title.
        /// </summary>
        public string GetTitle() => Conv.To<string>(Invoke("getTitle"));

        /// <summary>
        /// Sets the document title.
        /// </summary>
        public void SetTitle(string title) => Invoke("setTitle", title);

        /// <summary>
        /// Returns the document author.
        /// </summary>
        public string GetAuthor() => Conv.To<string>(Invoke("getAuthor"));

        /// <summary>
        /// Sets the document author
        /// </summary>
        public void SetAuthor(string author) => Invoke("setAuthor", author);

        /// <summary>
        /// Returns this document PDF format.
        /// </summary>
        public string GetPdfFormatVersion() => Conv.To<string>(Invoke("getPdfFormatVersion"));

        /// <summary>
        /// The metadata is returned as a string, as the Java side produces it. It is not parsed
        /// here.
        /// </summary>
        public string GetMetadata() => Conv.To<string>(Invoke("getMetadata"));

        /// <summary>
        /// The date stays the string the Java side returns, not a DateTime, so its format is
        /// whatever that string holds.
        /// </summary>
        public string GetCreationDate() => Conv.To<string>(Invoke("getCreationDate"));

        /// <summary>
        /// The outlines come back as one string, the way the Java side dumps them.
        /// </summary>
        public string DumpOutlines() => Conv.To<string>(Invoke("dumpOutlines"));

        /// <summary>
        /// Returns document keyword(s).
        /// </summary>
        public string GetKeywords() => Conv.To<string>(Invoke("getKeywords"));

        /// <summary>
        /// Sets the document's keyword(s).
        /// </summary>
        public void SetKeywords(string keywords) => Invoke("setKeywords", keywords);

        /// <summary>
        /// Returns the document creator.
        /// </summary>
        public string GetCreator() => Conv.To<string>(Invoke("getCreator"));

        /// <summary>
        /// Sets the document creator.
        /// </summary>
        public void SetCreator(string creator) => Invoke("setCreator", creator);

        /// <summary>
        /// Returns document producer.
        /// </summary>
        public string GetProducer() => Conv.To<string>(Invoke("getProducer"));

        /// <summary>
        /// Returns document subject.
        /// </summary>
        public string GetSubject() => Conv.To<string>(Invoke("getSubject"));

        /// <summary>
        /// Sets document subject.
        /// </summary>
        public void SetSubject(string subject) => Invoke("setSubject", subject);

        /// <summary>
        /// Sets the time of last document modification.
        /// </summary>
        public void SetModDate() => Invoke("setModDate");

        /// <summary>
        /// Returns the date when document was last modified.
        /// </summary>
        public string GetModDate() => Conv.To<string>(Invoke("getModDate"));

        /// <summary>
        /// Returns page Size.
        /// </summary>
        public PageSize GetPageSize(int pageIndex) => Conv.To<PageSize>(Invoke("getPageSize", pageIndex));

        /// <summary>
        /// Gets the specified page box.
        /// </summary>
        public float[] GetPageBox(int pageIndex, string boxName) => Conv.To<float[]>(Invoke("getPageBox", pageIndex, boxName));

        /// <summary>
        /// Parses the pdf.
        /// </summary>
        public void Read() => Invoke("read");

        /// <summary>
        /// Returns the page content stream of the pdf.
        /// </summary>
        public string GetPageContent(int pageIndex) => Conv.To<string>(Invoke("getPageContent", pageIndex));

        /// <summary>
        /// Deletes the specified page of the pdf.
        /// </summary>
        /// <param name="pageNumber">The number of the page to delete.</param>
        public int DeletePage(int pageNumber) => Conv.To<int>(Invoke("deletePage", pageNumber));

        /// <summary>
        /// Returns an array of booleans, one for each page, where true means the page is in the given
        /// scope.
        /// </summary>
        public static bool[] ComputeScope(string scope, int pageNum) => Conv.To<bool[]>(InvokeStatic(JavaName, "computeScope", scope, pageNum));
    }
}
