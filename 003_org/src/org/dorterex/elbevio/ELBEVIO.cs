namespace org.dorterex.elbevio
{
    using System;
    using System.Collections;
    using System.Text;
    using org.dorterex.cache;
    using com.elbevio.util;
    using org.dorterex.html.doc;
    using org.dorterex.html.util;
    using org.dorterex.html.doc.view;
    using org.dorterex.elbevio.pdf;

    /// <summary> ELBEVIO. HTML to PDF converter.</summary>
    public partial class ELBEVIO : PD4Constants
    {
        /* Public constants */
        /// <summary> Constants for common encodings.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public const string ISO8859_1 = "ISO8859-1"; // NOI18N

        public const string FILE_ENCODING = "file.encoding"; // NOI18N

        /// <summary>
        /// Length of the moreStyles array. addStyle throws once all slots are filled.
        /// </summary>
        private const int MAX_ADDITIONAL_STYLES = 40;

        private static string version = "3.2.4"; // NOI18N

        private System.IO.StreamReader in_Renamed;
        private System.IO.StreamWriter out_Renamed;
        private System.Uri base_;
        private System.Uri[] urls;
        private System.Drawing.Size pageSize;
        private System.Drawing.Rectangle insets;
        private bool adjustVirtualPageWidth;
        private bool fitVirtualPageHeight;
        private bool protectPhysicalUnit;
        private bool imageInterpolation;
        private string authorName;
        private string documentTitle;
        private PD4PageMark header;
        private PD4PageMark footer;
        private string password;
        private int permissions;
        private bool tableBreaks;
        private IDictionary dynamicParams;
        private string fontPath;
        private string serifTTF;
        private string sansserifTTF;
        private string monospaceTTF;
        private bool generateForms;
        private string formFont;
        private StringBuilder sb;
        private bool debugMode;
        private bool isProfile;
        private string encoding;
        private Hashtable dynamicParamsLess;
        private bool generateHeadingsOutlines;
        private bool generateLinksOutlines;
        private bool disableHyperlinkSupport;
        internal ELBEVIOHtmlParser.AdditionalStyle[] moreStyles;
        private string dynamicJsessionID;
        private CookieManager cookieManager;
        private object servletContext;
        private bool inheritDocumentBaseStyle;
        private int span_Renamed;
        private int htmlWidth = 640;
        private bool imgSplit = true;
        private bool isStrong = true;
        private int columnCount = 1;

        /// <summary>
        /// Each setter below appends a tagged " XX[...]" line to sb, and doRenderReal hands sb to
        /// the output device as its call parameters.
        /// </summary>
        public ELBEVIO()
        {
            init();
            sb.Append(" VE[" + Version + "]\n");
            sb.Append(" OS[" + System.Environment.GetEnvironmentVariable("OS") + "]\n");
            sb.Append(" PA[" + System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + ", ");
            sb.Append(System.Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") + "]\n");
            try
            {
                // An unset variable concatenates as an empty string, so the line is still written.
                sb.Append(" FE[" + System.Environment.GetEnvironmentVariable("file.encoding") + "]\n");
            }
            catch (System.Exception)
            {
            }
            cookieManager = new CookieManager();
            try
            {
                string debugStyles = System.Environment.GetEnvironmentVariable("elbevio.debug");
                // When elbevio.debug is unset, debugStyles is null, ToUpper throws and the catch
                // ignores it. Only "true", in any letter case, adds the red dotted outline style.
                if ("true".ToUpper().Equals(debugStyles.ToUpper()))
                {
                    addStyle("*{border:1px dotted #f00}", false);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>Service method of the library.</summary>
        /// <returns> The library version.
        /// </returns>
        public static string Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>Service method of the library.</summary>
        /// <returns> 'true' if the demonstration mode is signalled by the library.
        /// </returns>
        public static bool DemoMode
        {
            get
            {
                return PD4OutputStream.Mode;
            }
        }

        /// <summary>Sets the session ID passed along with the requests for the document resources.
        /// </summary>
        public virtual string SessionID
        {
            set
            {
                // Only the length is recorded, never the ID itself.
                sb.Append(" SI[" + (value != null ? value.Length : 0) + "]\n");
                dynamicJsessionID = value;
            }
        }

        /// <summary> Sets the html width.
        /// Determines how much wide the pages
        /// should be layouted when computing the actual page and
        /// image down/up/horizontal scaling. The default
        /// initial width value corresponds CSS1 layout width, ie. 640.
        /// 
        /// </summary>
        /// <param name="value">Initial page width to layout (pixels)
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual int HtmlWidth
        {
            set
            {
                if (value <= 0)
                {
                    throw new System.ArgumentException("html width fault"); // NOI18N
                }
                sb.Append(" HI[" + value + "]\n");
                htmlWidth = value;
            }
        }

        /// <summary>Sets author name.
        /// The document author name is embedded in the pdf output.
        /// 
        /// </summary>
        /// <param name="value">Author name
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual string AuthorName
        {
            set
            {
                if (value != null)
                {
                    // Only the length is recorded, and a null name is stored without a log line.
                    sb.Append(" AU[" + value.Length + "]\n");
                }
                authorName = value;
            }
        }

        /// <summary>Sets document title.
        /// The title is embedded in the PDF document and overrides
        /// the HTML &lt;title&gt; element (if any).
        /// 
        /// </summary>
        /// <param name="value">PDF document title
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual string DocumentTitle
        {
            set
            {
                if (value != null)
                {
                    sb.Append(" DT[" + value.Length + "]\n");
                }
                documentTitle = value;
            }
        }

        /// <summary>Substitutes placeholders in the source HTML code with the given values.
        /// 
        /// </summary>
        /// <param name="value">Key-value pair mapping.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual System.Collections.IDictionary DynamicParams
        {
            set
            {
                dynamicParams = value;
                // The full map is kept for placeholder substitution. dynamicParamsLess gets only
                // the four exact keys below, with their values turned into strings.
                if (dynamicParams != null)
                {
                    IEnumerator enu = dynamicParams.Keys.GetEnumerator();
                    Hashtable less = new Hashtable();
                    while (enu.MoveNext())
                    {
                        Object key = enu.Current;
                        if ("$dynamic$".Equals(key))
                        {
                            // Values become text through concatenation, so a null value gives an
                            // empty string.
                            less.Add(key, string.Empty + dynamicParams[key]);
                        }
                        else if ("$$dynamic$".Equals(key))
                        {
                            less.Add(key, string.Empty + dynamicParams[key]);
                        }
                        else if ("$$dynamic$$".Equals(key))
                        {
                            less.Add(key, string.Empty + dynamicParams[key]);
                        }
                        else if ("$$$dynamic$$$".Equals(key))
                        {
                            less.Add(key, string.Empty + dynamicParams[key]);
                        }
                    }
                    // If none of the four keys is present, or the map is null, dynamicParamsLess
                    // keeps its previous value.
                    if (less.Count > 0)
                    {
                        dynamicParamsLess = less;
                    }
                }
            }

        }

        /// <summary>Sets page header.
        /// The argument expect filled up PD4PageMark object that describe
        /// both textual and graphical header content.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual PD4PageMark PageHeader
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("page header undefined"); // NOI18N
                }
                sb.Append(" HE[" + value.ToString() + "]\n");
                // Set first, then validated. On failure the previous header is restored before
                // rethrowing, so the state is unchanged apart from the log line already written.
                PD4PageMark origin = header;
                header = value;
                try
                {
                    checkTitleSpace();
                }
                catch (System.ArgumentException ex)
                {
                    header = origin;
                    throw ex;
                }
            }
        }

        /// <summary>Sets page footer.
        /// The argument expect filled up PD4PageMark object that describe
        /// both textual and graphical footer content.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual PD4PageMark PageFooter
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("page footer undefined"); // NOI18N
                }
                sb.Append(" FO[" + value.ToString() + "]\n");
                // Same set, check and restore order as PageHeader.
                PD4PageMark origin = footer;
                footer = value;
                try
                {
                    checkTitleSpace();
                }
                catch (System.ArgumentException ex)
                {
                    footer = origin;
                    throw ex;
                }
            }
        }

        /// <summary>Sets page size in milimeters. The physical or
        /// final page dimension. Choose one of the predefined values
        /// or provide size/width in milimeters.
        /// 
        /// </summary>
        /// <since> 3.2
        /// 
        /// </since>
        /// <seealso cref="PD4Constants">
        /// </seealso>
        public virtual System.Drawing.Size PageSizeMM
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("page size undefined"); // NOI18N
                }
                // The predefined constants pass through unchanged. Any other size is treated as
                // millimetres and converted with translate, and a custom size equal to a constant
                // is not converted.
                if (value == A10 || value == A9 || value == A8 || value == A7 || value == A6 || value == A5 || value == A4 || value == A3 || value == A2 || value == A1 || value == A0 || value == ISOB5 || value == ISOB4 || value == ISOB3 || value == ISOB2 || value == ISOB1 || value == ISOB0 || value == HALFLETTER || value == LETTER || value == TABLOID || value == LEDGER || value == NOTE || value == LEGAL)
                {
                    PageSize = value;
                    return;
                }
                System.Drawing.Size r = new System.Drawing.Size(translate(value.Width), translate(value.Height));
                PageSize = r;
            }

        }

        /// <summary>Sets page size The physical or final page dimension: the
        /// dimension when printed or viewed in the final form.
        /// 
        /// </summary>
        /// <since> 3.2
        /// 
        /// </since>
        /// <seealso cref="PD4Constants">
        /// </seealso>
        public virtual System.Drawing.Size PageSize
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("page size undefined"); // NOI18N
                }
                if (value.Width <= 0)
                {
                    throw new System.ArgumentException("page width undefined"); // NOI18N
                }
                if (value.Height <= 0)
                {
                    throw new System.ArgumentException("page height undefined"); // NOI18N
                }
                // Y and Width are the left and right insets, X and Height the top and bottom. A
                // width of 300 with insets of 20 and 20 leaves 260, while a width of 40 or less is
                // rejected.
                if (value.Width - insets.Y - insets.Width <= 0)
                {
                    throw new System.ArgumentException("page width fault: " + insets.Y + " + " + insets.Width + " > " + "current width");   // NOI18N
                }
                if (value.Height - insets.X - insets.Height <= 0)
                {
                    throw new System.ArgumentException("page height fault: " + insets.X + " + " + insets.Height + " > " + "current height");  // NOI18N
                }
                sb.Append(" IS[" + value.ToString() + "]\n");
                // Same restore-on-failure pattern; checkTitleSpace also counts header and footer
                // height.
                System.Drawing.Size r = pageSize;
                pageSize = value;
                try
                {
                    checkTitleSpace();
                }
                catch (System.ArgumentException ex)
                {
                    pageSize = r;
                    throw ex;
                }
            }

        }

        /// <summary>Sets page insets in milimeters.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual System.Drawing.Rectangle PageInsetsMM
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("null page insets"); // NOI18N
                }
                // Each field is converted on its own, keeping PageInsets' top, left, right, bottom
                // mapping.
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(translate(value.X), translate(value.Y), translate(value.Width), translate(value.Height));
                PageInsets = r;
            }
        }

        /// <summary>Sets page insets (in pixels): top (x data member), left (y data member),
        /// right (width data member) and bottom (height data member).
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual System.Drawing.Rectangle PageInsets
        {
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("null page insets"); // NOI18N
                }
                if (value.X < 0 || value.Height < 0 || value.Width < 0 || value.Y < 0)
                {
                    throw new System.ArgumentException("negative insets!"); // NOI18N
                }
                // Checked against the current page size, which sets an order for changes. When
                // shrinking the page, set smaller insets first; when enlarging insets, set the
                // larger page first.
                if (pageSize.Width - value.Y - value.Width <= 0)
                {
                    throw new System.ArgumentException("page width fault: " + pageSize.Width + " <= 0"); // NOI18N
                }
                if (pageSize.Height - value.X - value.Height <= 0)
                {
                    throw new System.ArgumentException("page height fault: " + pageSize.Height + " <= 0"); // NOI18N
                }
                sb.Append(" RT[" + value.ToString() + "]\n");
                System.Drawing.Rectangle r = insets;
                insets = value;
                try
                {
                    checkTitleSpace();
                }
                catch (System.ArgumentException ex)
                {
                    insets = r;
                    throw ex;
                }
            }
        }


        /// <summary>Parse the html source input from Reader.
        /// 
        /// </summary>
        /// <param name="isr">The Reader for the html code input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.IO.StreamReader isr, System.IO.StreamWriter os)
        {
            if (isr == null)
            {
                throw new System.ArgumentException("isr is null"); // NOI18N
            }
            if (os == null)
            {
                throw new System.ArgumentException("os is null"); // NOI18N
            }
            // Reader and writer stay in fields until the next render, and doRenderReal reads from
            // them.
            in_Renamed = isr;
            out_Renamed = os;
            // Replaces any earlier encoding with the reader's own, e.g. "utf-8".
            encoding = isr.CurrentEncoding.WebName;

            doRender();
        }

        /// <summary>Parse the html input to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="isr">The stream for the HTML input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.IO.StreamReader isr, System.IO.Stream os)
        {
            // The new StreamWriter is not flushed or closed here.
            render(isr, new System.IO.StreamWriter(os));
        }

        public virtual void render(System.IO.MemoryStream isr, System.IO.Stream os)
        {
            render(new System.IO.StreamReader(isr), new System.IO.StreamWriter(os));
        }

        public virtual void render(System.IO.MemoryStream isr, System.IO.StreamWriter os)
        {
            render(new System.IO.StreamReader(isr), os);
        }



        /// <summary>Parse the html input to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="isr">The stream for the HTML input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// </param>
        /// <param name="base_Renamed">The base URL of the html document. This URL
        /// will be used to resolve all relative URLs.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.IO.StreamReader isr, System.IO.StreamWriter os, System.Uri base_Renamed)
        {
            if (base_Renamed == null)
            {
                throw new System.ArgumentException("base_ is null"); // NOI18N
            }
            this.base_ = base_Renamed;
            // render(isr, os) sets the same value again from the same reader.
            encoding = isr.CurrentEncoding.WebName;
            render(isr, os);

        }

        /// <summary>Parse the html data to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="isr">The stream for the HTML input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// </param>
        /// <param name="base_Renamed">The base URL of the html document. This URL
        /// will be used to resolve all relative URLs.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.IO.StreamReader isr, System.IO.Stream os, System.Uri base_Renamed)
        {
            render(isr, new System.IO.StreamWriter(os), base_Renamed);
        }

        public virtual void render(System.IO.MemoryStream isr, System.IO.Stream os, System.Uri base_Renamed)
        {
            render(new System.IO.StreamReader(isr), new System.IO.StreamWriter(os), base_Renamed);
        }

        public virtual void render(System.IO.MemoryStream isr, System.IO.StreamWriter os, System.Uri base_Renamed)
        {
            render(new System.IO.StreamReader(isr), os, base_Renamed);
        }

        /// <param name="encoding">Encoding value used to decode HTML content: ISO8859_1, "UTF-8" or 
        ///                      some other known encoding. To autodetect it pass
        ///                      FILE_ENCODING.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.IO.MemoryStream isr, System.IO.StreamWriter os, System.Uri base_Renamed, string encoding)
        {
            // encoding must not be null, since ToUpper is called on it. The match with
            // "file.encoding" ignores case.
            if (FILE_ENCODING.ToUpper().Equals(encoding.ToUpper()))
            {
                try
                {
                    // When the variable is unset, ISO8859-1 is used.
                    this.encoding = System.Environment.GetEnvironmentVariable("file.encoding");
                    if (this.encoding == null)
                    {
                        this.encoding = ISO8859_1;
                    }
                }
                catch (System.Exception)
                {
                    this.encoding = ISO8859_1;
                }
            }
            else
            {
                this.encoding = encoding;
            }
            // The called overload then replaces this.encoding with the reader's
            // CurrentEncoding.WebName.
            render(new System.IO.StreamReader(isr, SupportClass.getEncoding(this.encoding)), os, base_Renamed);
        }

        public virtual void render(System.IO.MemoryStream isr, System.IO.Stream os, System.Uri base_Renamed, string encoding)
        {
            render(isr, new System.IO.StreamWriter(os), base_Renamed, encoding);
        }

        /// <summary>Parse the URL source to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="textUrl">The URL input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(string textUrl, System.IO.Stream os)
        {
            render(new System.Uri(textUrl), new System.IO.StreamWriter(os));
        }

        /// <summary>Parse the url source to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="url">The url input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.Uri url, System.IO.Stream os)
        {
            render(url, new System.IO.StreamWriter(os));
        }

        /// <summary>Parse the url source to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="url">The url input.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.Uri url, System.IO.StreamWriter os)
        {
            if (url == null)
            {
                throw new System.ArgumentException("url is null"); // NOI18N
            }
            if (os == null)
            {
                throw new System.ArgumentException("os is null"); // NOI18N
            }
            sb.Append(" BW\n");
            // A one-element urls array. Clearing in_Renamed makes doRenderReal read from urls
            // rather than from a reader left by an earlier render.
            urls = new System.Uri[1];
            urls[0] = url;
            base_ = url;
            in_Renamed = null;
            out_Renamed = os;
            doRender();
        }

        /// <summary>Parses multiple URL's source (or base documents) to produce
        /// collated pdf output.
        /// </summary>
        /// <param name="urls">The URL's.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.Uri[] urls, System.IO.Stream os)
        {
            render(urls, new System.IO.StreamWriter(os));
        }

        /// <summary>Parses multiple URL's source (or base documents) to produce
        /// collated pdf output.
        /// </summary>
        /// <param name="urls">The URL's.
        /// </param>
        /// <param name="os">The stream to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.Uri[] urls, System.IO.StreamWriter os)
        {
            // An empty array is rejected the same way as null, and every element is checked before
            // any state changes.
            if (urls == null || urls.Length == 0)
            {
                throw new System.ArgumentException("urls is null"); // NOI18N
            }
            if (os == null)
            {
                throw new System.ArgumentException("os is null"); // NOI18N
            }
            for (int i = 0; i < urls.Length; i++)
            {
                if (urls[i] == null)
                {
                    throw new System.ArgumentException("url #" + i + " is null"); // NOI18N
                }
            }
            sb.Append(" CM\n");
            this.urls = urls;
            in_Renamed = null;
            out_Renamed = os;
            doRender();
        }

        /// <summary>Parse the url source to produce the pdf output.
        /// 
        /// </summary>
        /// <param name="url">The url input.
        /// </param>
        /// <param name="os">The Writer to receive the output.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void render(System.Uri url, System.IO.TextWriter os)
        {
            render(url, new TextWriterOutputStream(os));
        }




        /// <summary>Produces a detailed debug information.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual void enableDebugInfo()
        {
            debugMode = true;
        }

        /// <summary>Specify TTF font directories.</summary>
        /// <deprecated></deprecated>
        public virtual void useTTF(System.String pathToFontDirs, bool embed)
        {
            sb.Append(" TT[" + pathToFontDirs + "]\n");
            fontPath = pathToFontDirs;
        }

        /// <summary>Generates PDF FORM mode based on html FORM tags.
        /// 
        /// </summary>
        /// <param name="enable">Whether to switch on/off forms generation when conversion runs.
        /// </param>
        /// <param name="useTtfFont">TTF file pathname to use for printing in forms
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void generatePdfForms(bool enable, System.String useTtfFont)
        {
            sb.Append(" GF[" + enable + "," + useTtfFont + "]\n");
            generateForms = enable;
            formFont = useTtfFont;
        }

        /// <summary> Creates multicolumn PDF version output by setting this number bigger than 1.
        /// 
        /// </summary>
        /// <param name="columns">Number of columns on one PdfPage
        /// </param>
        /// <param name="span">Conveys distance between columns. It is either millimitres or pixels.
        /// </param>
        /// <param name="millimeters">Sets whatever span argument means.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void generateMulticolumn(int columns, int span, bool millimeters)
        {
            sb.Append(" MC[" + columns + "," + span + (!millimeters ? " pix" : " mm") + "]\n");
            columnCount = columns;
            // A span given in millimetres is converted with translate; a pixel span is kept as
            // given.
            if (millimeters)
            {
                span_Renamed = translate(span);
            }
            else
            {
                span_Renamed = span;
            }
        }

        /// <summary>Specify custom context object passed to the HTML parser.
        /// 
        /// </summary>
        /// <param name="ctx">Context object
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void useServletContext(Object ctx)
        {
            sb.Append(" CC\n");
            servletContext = ctx;
        }

        /// <summary>Changes page's orientation.</summary>
        public virtual System.Drawing.Size changePageOrientation(System.Drawing.Size d)
        {
            // Returns the swapped size only; pass it to PageSize for it to take effect. For
            // example, 595x842 becomes 842x595.
            System.Drawing.Size d2 = new System.Drawing.Size(d.Height, d.Width);
            return d2;
        }

        /// <summary>Specify default fonts. Each statement overrides builtin settings.
        /// Any value can be null.
        /// 
        /// </summary>
        /// <param name="serif">Serif font path-file name or null
        /// </param>
        /// <param name="sansserif">sansSerif font path-file or null
        /// </param>
        /// <param name="monospace">Monospace font path-file or null
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>

        public virtual void setDefaultTTFs(System.String serif, System.String sansserif, System.String monospace)
        {
            sb.Append(" DF[" + serif + "," + sansserif + "," + monospace + "]\n");
            monospaceTTF = monospace;
            sansserifTTF = sansserif;
            serifTTF = serif;
        }

        /// <summary>Records the rendering patch request in the call parameters.
        /// 
        /// </summary>
        /// <param name="patch">Whether to patch layout&amp;rendering code
        /// 
        /// </param>
        /// <since> 3.5
        /// </since>
        public virtual void enableRenderingPatch(bool patch)
        {
            sb.Append(" PT[" + patch + "]\n");
        }

        /// <summary>Records the request to use Adobe Reader standard font metrics in the call parameters.
        /// </summary>
        /// <param name="use">If true then Adobe Reader standard fonts will be used
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void useAdobeFontMetrics(bool use)
        {
            sb.Append(" AM[" + use + "]\n");
        }

        /// <summary>Generates PDF outlines (bookmarks)
        /// 
        /// </summary>
        /// <param name="fromHeadings">Whether to produce outline entries from H1..6 tags
        /// or from links.
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void generateOutlines(bool fromHeadings)
        {
            sb.Append(" PO[" + fromHeadings + "]\n");
            // Calls add up: each sets one flag and never clears the other, so both kinds of
            // outline can be on at once.
            if (fromHeadings)
            {
                generateHeadingsOutlines = true;
            }
            else
            {
                generateLinksOutlines = true;
            }
        }

        /// <summary>Disables HTML hyperlinks in the output.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual void disableHyperlinks()
        {
            sb.Append(" DU\n");
            disableHyperlinkSupport = true;
        }

        /// <summary>Toggles image splitting ability. By default ELBEVIO splits large images spread over two pages.
        /// 
        /// </summary>
        /// <param name="split">Whether to split or not to split large images over two succeeding pages
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void enableImgSplit(bool split)
        {
            sb.Append(" MI[" + split + "]\n");
            imgSplit = split;
        }

        /// <summary>Toggles whatever to avoid breaking table rows across the page end.
        /// 
        /// </summary>
        /// <param name="enable">
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void enableTableBreaks(bool enable)
        {
            sb.Append(" MR[" + enable + "]\n");
            tableBreaks = enable;
            // Disabling does not remove the style, and each enabling call takes another of the 40
            // style slots.
            if (enable)
            {
                addStyle("span.PD4TABLEROW{page-break-inside:avoid}", false);
            }
        }

        /// <summary>Protect generated output document. If not specified
        /// the PD4 document is created unprotected.
        /// 
        /// </summary>
        /// <param name="password">User password string or null if
        /// the document should have no user password.
        /// 
        /// </param>
        /// <param name="permissions">Document permissions to print or modify or
        /// extract data.
        /// 
        /// </param>
        /// <param name="isStrong">Whether to apply strong encryption
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public virtual void setPermissions(string password, int permissions, bool isStrong)
        {
            if (password != null && password.Trim().Length == 0)
            {
                this.password = null;   // This explicitly resets the user password to the document
            }
            else
            {
                this.password = password;
            }
            // Only the permissions value is recorded, never the password.
            sb.Append(" DP[" + permissions + "]\n");
            this.permissions = permissions;
            this.isStrong = isStrong;
        }

        /// <summary> Stores a client cookie sent along with the requests for the document resources.
        /// 
        /// </summary>
        /// <param name="name">Cookie name</param>
        /// <param name="value">Cookie value</param>
        /// <since> 3.2
        /// </since>
        public virtual void setCookie(string name, string value)
        {
            // Only the cookie name is recorded.
            sb.Append(" CO[" + name + "]\n");
            cookieManager.addCookie(name, value);
        }

        /// <summary> CHecks whatever the space reserved for page header and footer does not
        /// clash with the physical page dimension.
        /// 
        /// </summary>

        private void checkTitleSpace()
        {
            int s1 = 0;
            if (header != null)
            {
                // Only title or page-number templates for page 1 count. An HTML template alone
                // reserves no height in this check.
                if (header.getTitleTemplate(1) != null || header.getPageNumberTemplate(1) != null)
                { //NOI18N

                    s1 = header.AreaHeight;
                }
            }
            int s2 = 0;
            if (footer != null)
            {
                if (footer.getTitleTemplate(1) != null || footer.getPageNumberTemplate(1) != null)
                {  //NOI18N

                    s2 = footer.AreaHeight;
                }
            }
            // For example, a page height of 100 with top and bottom insets of 20, and a header and
            // footer of 30 each, leaves 0 and is rejected.
            if (pageSize.Height - s1 - s2 - insets.X - insets.Height <= 0)
            {
                throw new System.ArgumentException("page height fault: reduce page heading space"); // NOI18N
            }
        }

        /// <summary>Toggles whatever to adjust the user space width to the document width.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual void adjustHtmlWidth()
        {
            sb.Append(" AJ\n");
            adjustVirtualPageWidth = true;
        }

        /// <summary>Makes ELBEVIO to scale the page content to fit it on one physical page.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual void fitPageVertically()
        {
            sb.Append(" FV\n");
            fitVirtualPageHeight = true;
        }

        /// <summary>
        /// Protect physical unit dimensions from scaling.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public virtual void protectPhysicalUnitDimensions()
        {
            sb.Append(" PP\n");
            protectPhysicalUnit = true;
        }

        /// <summary>Enables interpolation mode for images scaling to improve the output
        /// picture quality.
        /// 
        /// </summary>
        /// <param name="mode">Pass true to switch on the interpolation mode
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public void interpolateImages(bool mode)
        {
            sb.Append(" IP[" + mode + "]\n");
            imageInterpolation = mode;
        }

        /// <summary>Applies additional CSS
        /// 
        /// </summary>
        /// <param name="stylesheet">Stylesheet URL
        /// </param>
        /// <param name="overrideDocumentStyles">If true will override
        /// styles specified within the document
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public void addStyle(System.Uri stylesheet, bool overrideDocumentStyles)
        {
            ELBEVIOHtmlParser.AdditionalStyle style = new ELBEVIOHtmlParser.AdditionalStyle(stylesheet, overrideDocumentStyles);
            // Styles fill the first free slot, so used slots stay contiguous from index 0.
            // resetAddedStyles relies on that when it stops at the first null.
            for (int i = 0; i < MAX_ADDITIONAL_STYLES; i++)
            {
                if (moreStyles[i] == null)
                {
                    moreStyles[i] = style;
                    return;
                }
            }
            throw new System.ArgumentException("too many additional styles, max: " + MAX_ADDITIONAL_STYLES); // NOI18N
        }

        /// <summary>Applies additional inline CSS
        /// 
        /// </summary>
        /// <param name="stylesheet">Inline content or STYLESHEET_IS_BASE_DOCUMENT, which
        /// makes the document inherit the base document styles.
        /// 
        /// </param>
        /// <param name="overrideDocumentStyles">If true will override styles specified within the document
        /// 
        /// </param>
        /// <since> 3.2
        /// </since>
        public void addStyle(System.String stylesheet, bool overrideDocumentStyles)
        {
            // This marker sets a flag and takes no slot, and resetAddedStyles does not clear the
            // flag.
            if (STYLESHEET_IS_BASE_DOCUMENT.Equals(stylesheet))
            {
                inheritDocumentBaseStyle = true;
                return;
            }
            ELBEVIOHtmlParser.AdditionalStyle style = new ELBEVIOHtmlParser.AdditionalStyle(stylesheet, overrideDocumentStyles);
            for (int i = 0; i < MAX_ADDITIONAL_STYLES; i++)
            {
                if (moreStyles[i] == null)
                {
                    moreStyles[i] = style;
                    return;
                }
            }
            throw new System.ArgumentException("too many additional styles, max: " + MAX_ADDITIONAL_STYLES); // NOI18N
        }

        /// <summary> Removes all additional styles.
        /// 
        /// </summary>
        /// <since> 3.2
        /// </since>
        public void resetAddedStyles()
        {
            for (int i = 0; i < MAX_ADDITIONAL_STYLES; i++)
            {
                if (moreStyles[i] == null)
                {
                    break;
                }
                moreStyles[i] = null;
            }
        }

        /*
		* Main rendering engine - the core
		*/
        private void doRender()
        {
            System.Globalization.CultureInfo oldLocale = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo oldLocale2 = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Number and text formatting during rendering follow en-US regardless of the caller's
            // culture. The finally block restores both cultures even when rendering throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                doRenderReal();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = oldLocale;
                System.Threading.Thread.CurrentThread.CurrentUICulture = oldLocale2;
            }
        }

        private void doRenderReal()
        {
            // Increased before every inline header or footer layout, and passed along to
            // substitutePlaceholders.
            int generation = 0;
            sb.Append(" BR\n");
            // render sets this from the reader. When it is still null, as for URL input, it falls
            // back to file.encoding and then ISO8859-1.
            if (encoding == null)
            {
                try
                {
                    encoding = System.Environment.GetEnvironmentVariable("file.encoding");
                    if (encoding == null)
                    {
                        encoding = ISO8859_1;
                    }
                }
                catch (System.Exception)
                {
                    encoding = ISO8859_1;
                }
            }

            // One resource cache is passed from each parser to the next, so headers, footers and
            // documents share loaded resources.
            ResourceCache cache = null;
            System.Drawing.Rectangle pi = insets;
            // pi2 starts as a copy of the page insets and grows by the header height (X, top) and
            // footer height (Height, bottom). It marks the content area, while insets marks the
            // full page.
            System.Drawing.Rectangle pi2 = new System.Drawing.Rectangle(pi.Location, pi.Size);

            if (header != null)
            {
                if (header.getTitleTemplate(1) != null || header.getHtmlTemplate(1) != null || header.getPageNumberTemplate(1) != null)
                {
                    // A negative AreaHeight means not yet measured. The result is stored on the
                    // PD4PageMark, so later renders reuse it.
                    if (header.AreaHeight < 0)
                    {
                        if (header.getHtmlTemplate(1) != null)
                        {
                            System.String headerHtmlTemplate = PD4IOBase.replaceString(header.getHtmlTemplate(1), "$T$", this.documentTitle);
                            ELBEVIOHtmlParser hp = new ELBEVIOHtmlParser(headerHtmlTemplate, base_, fontPath, serifTTF, sansserifTTF, monospaceTTF, false, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, - 1.0D, inheritDocumentBaseStyle);
                            hp.MoreStyles = moreStyles;
                            hp.Encoding = encoding;
                            Document hd = (hp.buildDocument());
                            hd.layout(htmlWidth);
                            cache = hp.Cache;
                            // Converts HTML pixels to page units. A page width of 595 with insets
                            // of 20 and 20 gives 555 / 640 ≈ 0.867, so a 100-pixel header takes
                            // 86.
                            float scale = predictScale(insets, pageSize, htmlWidth);
                            int height = hd.Root.getOuterHeight();
                            header.AreaHeight = (int) (scale * height);
                        }
                        else
                        {
                            header.AreaHeight = 0;
                        }
                    }
                    pi2.X += header.AreaHeight;
                }
            }
            if (footer != null)
            {
                if (footer.getTitleTemplate(1) != null || footer.getHtmlTemplate(1) != null || footer.getPageNumberTemplate(1) != null)
                {
                    if (footer.AreaHeight < 0)
                    {
                        if (footer.getHtmlTemplate(1) != null)
                        {
                            System.String footerHtmlTemplate = PD4IOBase.replaceString(footer.getHtmlTemplate(1), "$T$", this.documentTitle);
                            ELBEVIOHtmlParser fp = new ELBEVIOHtmlParser(footerHtmlTemplate, base_, fontPath, serifTTF, sansserifTTF, monospaceTTF, true, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, - 1.0D, inheritDocumentBaseStyle);
                            fp.MoreStyles = moreStyles;
                            fp.Encoding = encoding;
                            Document fd = (fp.buildDocument());
                            fd.layout(htmlWidth);
                            cache = fp.Cache;
                            float scale = predictScale(insets, pageSize, htmlWidth);
                            int height = fd.Root.getOuterHeight();
                            footer.AreaHeight = (int) (scale * height);
                        }
                        else
                        {
                            footer.AreaHeight = 0;
                        }
                    }
                    pi2.Height += footer.AreaHeight;
                }
            }

            // The device gets pi2 for the content and insets for the full page.
            PD4Device gd = new PD4Device(out_Renamed, pageSize, pi2, insets, htmlWidth, columnCount, dynamicParamsLess, span_Renamed, false);
            gd.CallParameters = sb;
            gd.setPassword(password, permissions, isStrong);
            gd.enableImgSplit(imgSplit);
            gd.interpolateImages(imageInterpolation);
            gd.embedFontsFrom(fontPath);
            if (authorName != null)
            {
                gd.AuthorName = authorName;
            }

            int bufHeight = 0;
            int bufBase = 0;
            int pageNo = 0;
            int lastHeight = 0;
            ELBEVIOHtmlParser hp2 = null;
            System.String documentEncoding = null;
            System.String documentTitle = null;
            System.Uri documentBase = null;
            System.Collections.IDictionary pageHeaders = new System.Collections.Hashtable();
            System.Collections.IDictionary pageFooters = new System.Collections.Hashtable();
            System.Collections.IDictionary pageTitles = new System.Collections.Hashtable();
            // Stays -1 unless protectPhysicalUnit is set; then the device's scale factor is handed
            // to every document parser.
            double fpd4ml_scale = -1;
            if (protectPhysicalUnit)
            {
                fpd4ml_scale = gd.getScaleFactor();
            }

            // Inline headers and footers are capped at a third of the user-space page height.
            int minvheight = gd.UserSpaceHeight / 3;

            // With a reader the condition stays true, and the break below ends the loop after one
            // document. With URLs there is one pass per URL.
            for (int docseqno = 0; in_Renamed != null || docseqno < urls.Length; docseqno++)
            {
                gd.processNewDocument();
                if (in_Renamed != null)
                {
                    hp2 = new ELBEVIOHtmlParser(in_Renamed, base_, fontPath, serifTTF, sansserifTTF, monospaceTTF, true, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, fpd4ml_scale, inheritDocumentBaseStyle);
                }
                else
                {
                    hp2 = new ELBEVIOHtmlParser(urls[docseqno], fontPath, serifTTF, sansserifTTF, monospaceTTF, true, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, fpd4ml_scale, inheritDocumentBaseStyle);
                }
                // Takes over this parser's cache for the next parser.
                cache = hp2.Cache;
                hp2.MoreStyles = moreStyles;
                hp2.Encoding = encoding;
                hp2.Profile = isProfile;
                Document doc = hp2.buildDocument();
                doc.DisableHyperlinks = disableHyperlinkSupport;
                doc.GenerateBookmarksFromAnchors = generateLinksOutlines;
                doc.GenerateBookmarksFromHeadings = generateHeadingsOutlines;
                doc.InitialUserSpaceWidth = htmlWidth;
                doc.setInitialPageSize(pageSize.Width, pageSize.Height);
                doc.EnableTableBreaks = tableBreaks;
                doc.GenerateForms = generateForms;
                doc.FormFont = formFont;

                if (dynamicParams != null)
                {
                    doc.substitutePlaceholders(dynamicParams, generation);
                }
                doc.layout(htmlWidth);

                // pick up the directly specified author name attribute
                if (authorName == null)
                {
                    System.String au = doc.getMeta(HTML_AUTHOR_META);
                    if (au != null)
                    {
                        gd.AuthorName = au;
                    }
                }
                System.String desc = doc.getMeta(HTML_DESCRIPTION_META);
                if (desc != null)
                {
                    gd.Description = desc;
                }
                desc = doc.getMeta(HTML_KEYWORDS_META);
                if (desc != null)
                {
                    gd.Keywords = desc;
                }
                // The table of contents is switched off when several URLs are collated.
                if (urls != null && urls.Length > 1)
                {
                    doc.TocDefined = false;
                    doc.TocTable = null;
                }

                hp2.profile("document built");
                gd.DataCache = doc.DataCache;
                if (this.documentTitle != null)
                {
                    gd.DocumentTitle = this.documentTitle;
                    documentTitle = this.documentTitle;
                }
                else
                {
                    gd.DocumentTitle = doc.Title; // optional
                    documentTitle = doc.Title;
                }

                gd.Rtl = doc.Rtl;

                // lastHeight is the offset at which this document starts, after the pages of
                // earlier documents.
                bufHeight = lastHeight + doc.Root.getOuterHeight();
                debug("bufHeight:" + bufHeight);
                debug("userSpaceHeight:" + htmlWidth + "x:y=x*" + gd.UserSpaceHeight);
                debug("++bufHeight:" + bufHeight);

                int pageWidth = 0;
                // pick up any smaller width
                if (adjustVirtualPageWidth)
                {
                    // The width is adjusted only when there is a single document.
                    if (in_Renamed != null || urls.Length == 1)
                    {
                        pageWidth = doc.Root.getRightEdge(0);
                        gd.UserSpaceWidth = pageWidth;
                        htmlWidth = pageWidth;
                    }
                }

                // Widens the user space until the whole document fits one page height, including
                // header, footer and 10 more units.
                if (fitVirtualPageHeight && bufHeight > gd.UserSpaceHeight)
                {
                    int tImg = 0, bImg = 0;
                    PageHeaderElement ph = doc.getHeader(bufBase, 8, 1);
                    if (ph != null)
                    {
                        // Header and footer are capped here at a third of the document height, not
                        // of the page.
                        tImg = inlineHtmlHeaderHeight(ph, documentTitle, pageNo, dynamicParams, bufHeight / 3, htmlWidth, ++generation);
                    }
                    PageHeaderElement pf = doc.getFooter(bufBase, 8, 1);
                    if (pf != null)
                    {
                        bImg = inlineHtmlHeaderHeight(pf, documentTitle, pageNo, dynamicParams, bufHeight / 3, htmlWidth, ++generation);
                    }
                    int nSF = gd.computeWidthByHeight(bufHeight + tImg + bImg + 10);
                    htmlWidth = nSF;
                    gd.UserSpaceWidth = nSF;
                    debug("userSpaceHeight:" + nSF + "x:y=x*" + gd.UserSpaceHeight);
                }

                gd.ActualDocumentHeight = bufHeight;

                // usualy pretty reasonable document height
                int docHeight = gd.UserSpaceHeight;

                hp2.profile("layout done");
                if (doc.TocDefined)
                {
                    // Paints the document once into a device that writes no PDF, to learn the page
                    // numbers for the table of contents. The table is then laid out again before
                    // the real pass.
                    System.IO.MemoryStream mybaston = new System.IO.MemoryStream();
                    PD4Device tocgd = new PD4Device(new System.IO.StreamWriter(mybaston), pageSize, pi2, insets, htmlWidth, columnCount, dynamicParamsLess, span_Renamed, true /*no PDF*/);
                    tocgd.CallParameters = sb;
                    tocgd.enableImgSplit(imgSplit);
                    tocgd.embedFontsFrom(fontPath);
                    tocgd.DataCache = doc.DataCache;
                    tocgd.Rtl = doc.Rtl;
                    if (adjustVirtualPageWidth)
                    {
                        pageWidth = doc.Root.getRightEdge(0);
                        tocgd.UserSpaceWidth = pageWidth;
                    }
                    tocgd.ActualDocumentHeight = bufHeight;

                    // Generate additional TOC page
                    int tocpage = 0;
                    int tocbase = 0;
                    do
                    {
                        if (tocpage > 0)
                        {
                            tocgd.startNewPage();
                            tocbase = tocgd.CurrentOffset;
                        }
                        int uswidth = tocgd.UserSpaceWidth;
                        PageHeaderElement hf = doc.getHeader(tocbase, tocbase + 10, tocpage + 1);
                        if (hf != null)
                        {
                            int headerHeight = inlineHtmlHeaderHeight(hf, documentTitle, tocpage, dynamicParams, minvheight, uswidth, ++generation);
                            tocgd.allocateHeaderSpace(headerHeight);
                        }
                        PageHeaderElement ff = doc.getFooter(tocbase, tocbase + 10, tocpage + 1);
                        if (ff != null)
                        {
                            int footerHeight = inlineHtmlHeaderHeight(ff, documentTitle, tocpage, dynamicParams, minvheight, uswidth, ++generation);
                            tocgd.allocateFooterSpace(footerHeight);
                        }
                        doc.paint(0, lastHeight, new System.Drawing.Rectangle(0, tocbase, htmlWidth, docHeight), tocgd);
                        tocpage = tocgd.CurrentPageNumber;
                    }
                    while (tocgd.NewPageNeeded);

                    mybaston.Close();
                    doc.TocTable.reLayout();
                    hp2.profile("toc generation pass done");
                }
                // Cleared so the real pass does not repeat the table-of-contents pass.
                doc.TocDefined = false;

                // Generate all the rest
                do
                {
                    // Only the very first page skips startNewPage. Every later page, in any
                    // document, starts one and reads its offset.
                    if (pageNo > 0)
                    {
                        gd.startNewPage();
                        bufBase = gd.CurrentOffset;
                    }
                    int uswidth = gd.UserSpaceWidth;
                    int usheight = gd.UserSpaceHeight;
                    int header_height = 0;
                    PageHeaderElement hf = doc.getHeader(bufBase, bufBase + 15, pageNo + 1);
                    if (hf != null)
                    {
                        header_height = inlineHtmlHeaderHeight(hf, documentTitle, pageNo, dynamicParams, minvheight, uswidth, ++generation);
                    }
                    int footer_height = 0;
                    PageHeaderElement ff = doc.getFooter(bufBase, bufBase + 15, pageNo + 1);
                    if (ff != null)
                    {
                        footer_height = inlineHtmlHeaderHeight(ff, documentTitle, pageNo, dynamicParams, minvheight, uswidth, ++generation);
                    }

                    bool hasContent = false;
                    // True when the rest of the document fits on this page and no page break
                    // follows, i.e. this is its last page. Headers and footers whose page
                    // attribute contains "NB" then get no space.
                    if ((bufHeight - bufBase <= usheight - footer_height - header_height) && !doc.arePageBreaksBelow(bufBase + 1))
                    {
                        hasContent = true;
                    }
                    if (hasContent == false)
                    {
                        if (hf != null)
                        {
                            gd.allocateHeaderSpace(header_height);
                            pageHeaders["" + pageNo] = hf;
                        }
                        if (ff != null)
                        {
                            gd.allocateFooterSpace(footer_height);
                            pageFooters["" + pageNo] = ff;
                        }
                    }
                    else
                    {
                        if (hf != null && hf.getAttributeValue(AT_PAGE, string.Empty, false).IndexOf("NB") < 0)
                        {
                            gd.allocateHeaderSpace(header_height);
                            pageHeaders["" + pageNo] = hf;
                        }
                        if (ff != null && ff.getAttributeValue(AT_PAGE, string.Empty, false).IndexOf("NB") < 0)
                        {
                            gd.allocateFooterSpace(footer_height);
                            pageFooters["" + pageNo] = ff;
                        }
                    }
                    // Titles are kept per page index for the header and footer passes after
                    // content generation.
                    pageTitles["" + pageNo] = documentTitle;
                    gd.printHeaderAndFooter(header, footer);
                    // Paints the window that starts at bufBase and is one user-space page high.
                    doc.paint(0, lastHeight, new System.Drawing.Rectangle(0, bufBase, gd.UserSpaceWidth, gd.UserSpaceHeight), gd);
                    gd.printWatermarks(header, footer, hp2.DocumentBase, debugMode);
                    pageNo = gd.CurrentPageNumber;
                    hp2.profile("page " + pageNo + ": pdf pass done");
                }
                while (gd.NewPageNeeded);

                documentEncoding = doc.Encoding;
                documentTitle = doc.Title;
                documentBase = doc.Base;
                if (in_Renamed != null)
                {
                    break;
                }
                // The next document starts on a page boundary. pageNo counts the pages of all
                // documents so far, so 3 pages of height 900 put the next document at 2700.
                lastHeight = docHeight * pageNo;
            }

            // End of content generation
            gd.contentGenerationDone();
            // After content, image splitting is back on and no header or footer space is reserved
            // for the page passes below.
            gd.enableImgSplit(true);
            gd.allocateHeaderSpace(0);
            gd.allocateFooterSpace(0);
            if (header != null && (header.getHtmlTemplate(pageNo + header.InitialPageNumber) != null || header.getPageBackgroundColor(pageNo + header.InitialPageNumber) != null || header.getPageBackgroundImageUrl(pageNo + header.InitialPageNumber) != null) || footer != null && (footer.getHtmlTemplate(pageNo + footer.InitialPageNumber) != null || footer.getPageBackgroundColor(pageNo + footer.InitialPageNumber) != null || footer.getPageBackgroundImageUrl(pageNo + footer.InitialPageNumber) != null))
            {
                // HTML headers, footers and backgrounds are painted against the full-page insets,
                // and pi2 is restored afterwards.
                gd.updateInsets(insets);
                for (int i = 0; i < pageNo; i++)
                {
                    // Uses the title recorded for this page during content generation.
                    documentTitle = (System.String) pageTitles["" + i];
                    printHtmlHeaderAndFooter(gd, header, footer, documentTitle, documentBase, htmlWidth, pageNo, i, documentEncoding, cache, fpd4ml_scale);
                    hp2.profile("page " + (i + 1) + ": phf pass done");
                }
                gd.updateInsets(pi2);
            }

            // Paint page headers and footers
            gd.updateInsets(insets);
            for (int i = 0; i < pageNo; i++)
            {
                PageHeaderElement ph = (PageHeaderElement) pageHeaders["" + i];
                gd.selectPage(i);
                int uswidth = gd.UserSpaceWidth;
                documentTitle = (System.String) pageTitles["" + i];
                if (ph != null)
                {
                    // Do not display "NB" headers on the last page
                    if ((i < pageNo - 1 || ph.getAttributeValue(AT_PAGE, string.Empty, false).IndexOf("NB") < 0))
                    {
                        printInlineHtmlHeaderOrFooter(gd, false, ph, documentTitle, pageNo, i, dynamicParams, minvheight, uswidth, ++generation);
                    }
                }
                PageHeaderElement pf = (PageHeaderElement) pageFooters["" + i];
                if (pf != null)
                {
                    // Do not display "NB" footers on the last page
                    if ((i < pageNo - 1 || pf.getAttributeValue(AT_PAGE, string.Empty, false).IndexOf("NB") < 0))
                    {
                        printInlineHtmlHeaderOrFooter(gd, true, pf, documentTitle, pageNo, i, dynamicParams, minvheight, uswidth, ++generation);
                    }
                }
                hp2.profile("page " + (i + 1) + ": inline header/footer pass done");
            }
            // Restores the content insets after the inline header and footer pass.
            gd.updateInsets(pi2);

            gd.MyDispose();

            // that's it
            if (hp2 != null)
            {
                hp2.profile("conversion done");
            }
        }

        /* Generates inline html header/footer document and paints it diretly
		   to the passed gd PD4Device.
		*/
        protected internal virtual void printInlineHtmlHeaderOrFooter(PD4Device gd, bool isFooter, PageHeaderElement inlineHeader, System.String title, int totalPages, int pageNumber, IDictionary data, int maxHeight, int htmlWidth, int generation)
        {

            gd.startHtmlHeaderFooterObject(pageNumber);
            gd.resetOrigin();
            inlineHeader.HeaderPrintingMode = true;
            // When data is the caller's dynamicParams, $T$, $B$ and $E$ are written into that map
            // and stay there after rendering.
            if (data == null)
            {
                data = new Hashtable();
            }
            data["$T$"] = title;
            // pageNumber is zero-based. Index 0 with initialPageNumber 1 gives "1", and 5 pages
            // give $E$ = "5".
            data["$B$"] = string.Empty + (pageNumber + inlineHeader.initialPageNumber);
            data["$E$"] = string.Empty + (totalPages + inlineHeader.initialPageNumber - 1);
            // The height of 100000 leaves layout unbounded; the result is then cut to maxHeight.
            Area a = new Area(0, 0, htmlWidth, 100000);
            inlineHeader.substitutePlaceholders(data, generation);
            inlineHeader.layout(a, 0);
            if (inlineHeader.AreaHeight > maxHeight)
            {
                inlineHeader.AreaHeight = maxHeight;
            }
            if (isFooter)
            {
                int area = 0;
                if (footer != null)
                {
                    // The footer area counts only when the page mark has a template for this page,
                    // and a negative height counts as 0.
                    area = (footer.getHtmlTemplate(pageNumber) == null && footer.getTitleTemplate(pageNumber) == null && footer.getPageNumberTemplate(pageNumber) == null) ? 0 : footer.AreaHeight;
                    area = System.Math.Max(0, area);
                }
                gd.shiftOriginToBottom(area, inlineHeader.AreaHeight);
                inlineHeader.paint(0, 0, new System.Drawing.Rectangle(0, 0, htmlWidth, inlineHeader.AreaHeight), gd);
            }
            else
            {
                int area = 0;
                if (header != null)
                {
                    // The header area height is divided by the page's scale factor to get
                    // user-space units.
                    area = (header.getHtmlTemplate(pageNumber) == null && header.getTitleTemplate(pageNumber) == null && header.getPageNumberTemplate(pageNumber) == null) ? 0 : (int) (header.AreaHeight / gd.getScaleFactor(pageNumber));
                    area = System.Math.Max(0, area);
                }
                inlineHeader.paint(0, area, new System.Drawing.Rectangle(0, 0, htmlWidth, inlineHeader.AreaHeight + area), gd);
            }
        }

        protected internal virtual int inlineHtmlHeaderHeight(PageHeaderElement header, System.String title, int pageNumber, IDictionary data, int maxHeight, int htmlWidth, int generation)
        {

            if (data == null)
            {
                data = new Hashtable();
            }
            // Same as printInlineHtmlHeaderOrFooter: these keys stay in the caller's map.
            data["$T$"] = title;
            data["$B$"] = System.Convert.ToString(pageNumber + header.initialPageNumber);
            data["$E$"] = "888";
            Area a = new Area(0, 0, htmlWidth, 100000);
            header.substitutePlaceholders(data, generation);
            header.layout(a, 3);
            if (header.AreaHeight > maxHeight)
            {
                header.AreaHeight = maxHeight;
            }
            return header.AreaHeight;
        }

        protected internal virtual void printHtmlHeaderAndFooter(PD4Device gd, PD4PageMark header, PD4PageMark footer, System.String title, System.Uri base_, int userSpaceWidth, int totalPages, int pageNumber, System.String encoding, ResourceCache cache, double scaleFactor)
        {

            gd.startHtmlHeaderFooterObject(pageNumber);
            if (header != null)
            {
                System.String imageSrc = header.getPageBackgroundImageUrl(pageNumber + header.InitialPageNumber);
                System.Drawing.Color bgColor = header.getPageBackgroundColor(pageNumber + header.InitialPageNumber);
                paintBackground(gd, base_, cache, imageSrc, bgColor);
            }
            if (footer != null)
            {
                System.String imageSrc = footer.getPageBackgroundImageUrl(pageNumber + footer.InitialPageNumber);
                System.Drawing.Color bgColor = footer.getPageBackgroundColor(pageNumber + footer.InitialPageNumber);
                paintBackground(gd, base_, cache, imageSrc, bgColor);
            }

            gd.resetOrigin();
            System.String template;
            ELBEVIOHtmlParser hp;
            Document doc;
            ELBEVIOHtmlParser fp;
            Document fd;

            if (header != null)
            {
                template = header.getHtmlTemplate(pageNumber + header.InitialPageNumber);
                // Pages with an index below PagesToSkip get no HTML header.
                if (template != null && header.PagesToSkip <= pageNumber)
                {
                    // $E$ and $P$ both give the last page number, and $B$ and $b$ the current one.
                    // 12 pages with InitialPageNumber 1 give "12", and index 0 gives "1". The
                    // title is inserted after $E$ and $B$, so any $P$ or $b$ inside it is replaced
                    // too.
                    template = PD4IOBase.replaceString(template, "$E$", "" + (totalPages + header.InitialPageNumber - 1));
                    template = PD4IOBase.replaceString(template, "$B$", "" + (pageNumber + header.InitialPageNumber));
                    template = PD4IOBase.replaceString(template, "$T$", title);
                    template = PD4IOBase.replaceString(template, "$P$", "" + (totalPages + header.InitialPageNumber - 1));
                    template = PD4IOBase.replaceString(template, "$b$", "" + (pageNumber + header.InitialPageNumber));
                    template = PD4IOBase.replaceString(template, "$t$", title);
                    hp = new ELBEVIOHtmlParser(template, base_, fontPath, serifTTF, sansserifTTF, monospaceTTF, true, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, scaleFactor, inheritDocumentBaseStyle);
                    hp.MoreStyles = moreStyles;
                    hp.Encoding = encoding;
                    doc = (hp.buildDocument());
                    doc.layout(userSpaceWidth);
                    // AreaHeight is in page units; dividing by the scale factor gives the clip
                    // height in user space.
                    doc.paint(0, 0, new System.Drawing.Rectangle(0, 0, userSpaceWidth, (int)(header.AreaHeight / gd.getScaleFactor(pageNumber))), gd);
                }
            }
            if (footer != null)
            {
                template = footer.getHtmlTemplate(pageNumber + footer.InitialPageNumber);
                if (template != null && footer.PagesToSkip <= pageNumber)
                {
                    template = PD4IOBase.replaceString(template, "$E$", "" + (totalPages + footer.InitialPageNumber - 1));
                    template = PD4IOBase.replaceString(template, "$B$", "" + (pageNumber + footer.InitialPageNumber));
                    template = PD4IOBase.replaceString(template, "$T$", title);
                    template = PD4IOBase.replaceString(template, "$P$", "" + (totalPages + footer.InitialPageNumber - 1));
                    template = PD4IOBase.replaceString(template, "$b$", "" + (pageNumber + footer.InitialPageNumber));
                    template = PD4IOBase.replaceString(template, "$t$", title);
                    fp = new ELBEVIOHtmlParser(template, base_, fontPath, serifTTF, sansserifTTF, monospaceTTF, true, dynamicJsessionID, cookieManager, debugMode, cache, servletContext, scaleFactor, inheritDocumentBaseStyle);
                    fp.MoreStyles = moreStyles;
                    fp.Encoding = encoding;
                    fd = (fp.buildDocument());
                    fd.layout(userSpaceWidth);
                    // Moves the origin down by the footer area so the footer paints at the page
                    // bottom.
                    gd.shiftOriginToBottom(footer.AreaHeight, 0);
                    fd.paint(0, 0, new System.Drawing.Rectangle(0, 0, userSpaceWidth, (int)(footer.AreaHeight / gd.getScaleFactor(pageNumber))), gd);
                }
            }
        }

        private void paintBackground(PD4Device gd, System.Uri base_, ResourceCache cache, System.String imageSrc, System.Drawing.Color bgColor)
        {
            if (bgColor != null)
            {
                gd.paintBackground(bgColor);
            }
            if (imageSrc != null)
            {
                PD4ImageWrapper iw = null;
                // file: URLs go to the cache as given. Others are resolved against base_, and a
                // malformed one is skipped.
                if (imageSrc.ToLower().StartsWith("file:"))
                {
                    iw = cache.getImage(imageSrc);
                }
                else
                {
                    try
                    {
                        System.Uri ui = new System.Uri(base_, imageSrc);
                        iw = cache.getImage(ui.ToString());
                    }
                    catch (System.UriFormatException)
                    {
                        debug("Bad image URI: " + imageSrc);
                    }
                }
                if (iw != null)
                {
                    // Embeddable data is embedded directly, otherwise the decoded image is drawn.
                    // Both are stretched over the whole page.
                    if (iw.Embeddable)
                    {
                        gd.embedPageBackgroundImage(iw.ImageData, iw.PdfImageHeader, iw.Path, 0, 0, pageSize.Width, pageSize.Height, iw.width, iw.height, iw.Path, iw.Grayscale);
                    }
                    else if (iw.Img != null)
                    {
                        gd.drawPageBackgroundImage(iw.Img, 0, 0, pageSize.Width, pageSize.Height, imageSrc);
                    }
                }
            }
        }


        /// <summary>Debug output hook.</summary>
        public static void debug(string str)
        {
        }
        /// <summary> Transform the measure unit mm to pt.
        /// 
        /// </summary>
        /// <param name="i">mm size
        /// </param>
        /// <returns> pt
        /// </returns>
        public static int translate(int i)
        {
            // Adding 0.5 before truncating rounds non-negative results to the nearest integer: 2.4
            // gives 2, 2.5 gives 3.
            return (int)(i * TRANSLATE_FACTOR + 0.5);
        }

        /// <summary>Predicts the scale factor from the usable page width and the user space width.
        /// </summary>
        public static float predictScale(System.Drawing.Rectangle pageInsets, System.Drawing.Size pageSize, int userSpace)
        {
            int width = pageSize.Width - pageInsets.Y - pageInsets.Width;
            // Clamped to 1 so a page taken up entirely by insets gives a tiny scale instead of
            // zero or a negative one.
            if (width < 1)
            {
                width = 1;
            }
            // Float division, so a userSpace of 0 gives infinity rather than an exception.
            return width / ((float)userSpace);
        }

        /// <summary>Predicts the page height in user space units.
        /// </summary>
        public static int predictPageHeight(System.Drawing.Rectangle pageInsets, System.Drawing.Size pageSize, int userSpace)
        {
            // width holds the usable height here. For example, 842 minus insets of 20 and 20 is
            // 802, which at scale 0.867 gives about 925 user-space units.
            int width = pageSize.Height - pageInsets.X - pageInsets.Height;
            if (width < 1)
            {
                width = 1;
            }
            float fScale = predictScale(pageInsets, pageSize, userSpace);
            if (fScale != 0)
            {
                return (int) (width / fScale);
            }
            return 0;
        }

    }
}
