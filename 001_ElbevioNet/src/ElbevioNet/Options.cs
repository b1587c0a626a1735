/*
 * C# wrappers that mirror Java classes one for one, each holding a Java object and forwarding its
 * members to that object by Java method name. A wrapper gets its Java instance in one of two ways:
 * its public constructor asks NewObject for a new object of the class named in JavaName, or its
 * protected internal constructor binds an object that already exists. Instance calls go through
 * Invoke and static calls through InvokeStatic, and Conv turns each returned value into a C#
 * string, number, array, list, dictionary or another wrapper. The XFDF types work as one flow:
 * XfdfExporter turns a PDF into XFDF bytes, XfdfReader parses such bytes into an XfdfDocument of
 * XfdfField and XfdfAnnotation objects, XfdfWriter serialises a document back, and XfdfImporter
 * applies XFDF to a PDF and reports counts in an XfdfImportResult. InstallOptions alone is plain
 * C# with no Java object behind it.
 */
using System.Collections.Generic;
using System.IO;

namespace ElbevioNet
{
    /// <summary>
    /// Signature settings held entirely by the Java object; the class has no fields of its own, so
    /// each getter makes a new Java call and each setter changes the Java object directly.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.sign.SigningOptions")]
    public class SigningOptions : JavaWrapper
    {
        /// <summary>
        /// Repeats the string in the JavaClassName attribute; the constructors and static calls in
        /// this class read this constant, not the attribute, so the two are kept identical.
        /// </summary>
        internal const string JavaName = "com.elbevio.pdf.sign.SigningOptions";

        /// <summary>
        /// Binds this wrapper to a Java object that already exists instead of creating a new one.
        /// </summary>
        protected internal SigningOptions(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        /// <summary>
        /// Creates a new Java instance with no arguments, so every setting starts at whatever the
        /// Java constructor gives it.
        /// </summary>
        public SigningOptions() : base(NewObject(JavaName))
        {
        }

        public string GetReason()
        {
            return Conv.To<string>(Invoke("getReason"));
        }

        public SigningOptions SetReason(string reason)
        {
            // Each setter returns the Java method's result converted to SigningOptions, which lets
            // calls be chained, e.g. new
            // SigningOptions().SetReason(r).SetLocation(l).SetFieldName(f).
            return Conv.To<SigningOptions>(Invoke("setReason", reason));
        }

        public string GetLocation()
        {
            return Conv.To<string>(Invoke("getLocation"));
        }

        public SigningOptions SetLocation(string location)
        {
            return Conv.To<SigningOptions>(Invoke("setLocation", location));
        }

        public string GetContactInfo()
        {
            return Conv.To<string>(Invoke("getContactInfo"));
        }

        public SigningOptions SetContactInfo(string contactInfo)
        {
            return Conv.To<SigningOptions>(Invoke("setContactInfo", contactInfo));
        }

        public string GetSignerName()
        {
            return Conv.To<string>(Invoke("getSignerName"));
        }

        public SigningOptions SetSignerName(string signerName)
        {
            return Conv.To<SigningOptions>(Invoke("setSignerName", signerName));
        }

        public DigestAlgorithm GetDigestAlgorithm()
        {
            return Conv.To<DigestAlgorithm>(Invoke("getDigestAlgorithm"));
        }

        public SigningOptions SetDigestAlgorithm(DigestAlgorithm digestAlgorithm)
        {
            // The DigestAlgorithm wrapper is passed to Invoke as it is; no name or number is
            // extracted on the C# side.
            return Conv.To<SigningOptions>(Invoke("setDigestAlgorithm", digestAlgorithm));
        }

        public CertificationLevel GetCertificationLevel()
        {
            return Conv.To<CertificationLevel>(Invoke("getCertificationLevel"));
        }

        public SigningOptions SetCertificationLevel(CertificationLevel certificationLevel)
        {
            return Conv.To<SigningOptions>(Invoke("setCertificationLevel", certificationLevel));
        }

        public string GetTsaUrl()
        {
            return Conv.To<string>(Invoke("getTsaUrl"));
        }

        public SigningOptions SetTsaUrl(string tsaUrl)
        {
            return Conv.To<SigningOptions>(Invoke("setTsaUrl", tsaUrl));
        }

        public string GetTsaUsername()
        {
            return Conv.To<string>(Invoke("getTsaUsername"));
        }

        public string GetTsaPassword()
        {
            return Conv.To<string>(Invoke("getTsaPassword"));
        }

        /// <summary>
        /// Username and password go to Java together in one call, while GetTsaUsername and
        /// GetTsaPassword read them back separately.
        /// </summary>
        public SigningOptions SetTsaCredentials(string username, string password)
        {
            return Conv.To<SigningOptions>(Invoke("setTsaCredentials", username, password));
        }

        public VisibleSignatureOptions GetVisibleSignatureOptions()
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("getVisibleSignatureOptions"));
        }

        public SigningOptions SetVisibleSignatureOptions(VisibleSignatureOptions visibleSignatureOptions)
        {
            // Attaches a separately built VisibleSignatureOptions wrapper; it is passed to Invoke
            // as is.
            return Conv.To<SigningOptions>(Invoke("setVisibleSignatureOptions", visibleSignatureOptions));
        }

        public string GetFieldName()
        {
            return Conv.To<string>(Invoke("getFieldName"));
        }

        public SigningOptions SetFieldName(string fieldName)
        {
            return Conv.To<SigningOptions>(Invoke("setFieldName", fieldName));
        }

        public int GetSignaturePlaceholderSize()
        {
            return Conv.To<int>(Invoke("getSignaturePlaceholderSize"));
        }

        /// <summary>
        /// The size is forwarded unchanged; C# performs no range check on it.
        /// </summary>
        public SigningOptions SetSignaturePlaceholderSize(int signaturePlaceholderSize)
        {
            return Conv.To<SigningOptions>(Invoke("setSignaturePlaceholderSize", signaturePlaceholderSize));
        }
    }

    /// <summary>
    /// Pairs two byte arrays on the Java side; the public constructor passes the signed PDF first
    /// and the CMS signature second, matching the order of the two getters.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.sign.pdf.SignResult")]
    public class SignResult : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.sign.pdf.SignResult";

        protected internal SignResult(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public SignResult(byte[] signedPdf, byte[] cmsSignature) : base(NewObject(JavaName, signedPdf, cmsSignature))
        {
        }

        public byte[] GetSignedPdf()
        {
            return Conv.To<byte[]>(Invoke("getSignedPdf"));
        }

        public byte[] GetCmsSignature()
        {
            return Conv.To<byte[]>(Invoke("getCmsSignature"));
        }
    }

    /// <summary>
    /// Status message built from a numeric type, a numeric id and text; IsError and IsWarning ask
    /// the Java object instead of comparing the type here.
    /// </summary>
    [JavaClassName("com.elbevio.StatusMessage")]
    public class StatusMessage : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.StatusMessage";
        /// <summary>
        /// Expression-bodied, so each access calls StaticConstant again and reads the Java static
        /// field anew; nothing is cached.
        /// </summary>
        public static int WARNING => Conv.To<int>(StaticConstant(JavaName, "WARNING"));
        public static int ERROR => Conv.To<int>(StaticConstant(JavaName, "ERROR"));

        protected internal StatusMessage(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        /// <summary>
        /// Argument order is type, id, message, as passed on to the Java constructor.
        /// </summary>
        public StatusMessage(int type, int id, string message) : base(NewObject(JavaName, type, id, message))
        {
        }

        /// <summary>
        /// Static factory from an id and details; it can share the name GetMessage with the
        /// instance method because the parameter lists differ.
        /// </summary>
        public static StatusMessage GetMessage(int id, string details)
        {
            return Conv.To<StatusMessage>(InvokeStatic(JavaName, "getMessage", id, details));
        }

        /// <summary>
        /// The message collection is passed as a raw JavaObject rather than a wrapper, and the Java
        /// method's boolean answer is returned unchanged.
        /// </summary>
        public static bool AddUniqueMessage(JavaObject statusMessages, StatusMessage message)
        {
            return Conv.To<bool>(InvokeStatic(JavaName, "addUniqueMessage", statusMessages, message));
        }

        public string GetDetails()
        {
            return Conv.To<string>(Invoke("getDetails"));
        }

        /// <summary>
        /// Unlike the SigningOptions setters this returns nothing, so calls cannot be chained.
        /// </summary>
        public void SetDetails(string details)
        {
            Invoke("setDetails", details);
        }

        public bool IsError()
        {
            return Conv.To<bool>(Invoke("isError"));
        }

        public bool IsWarning()
        {
            return Conv.To<bool>(Invoke("isWarning"));
        }

        public string GetMessage()
        {
            return Conv.To<string>(Invoke("getMessage"));
        }
    }

    /// <summary>
    /// Wraps a Java enum nested in Dimensions, using the JVM binary name with $ for the nested
    /// class. There is no public constructor, so callers outside the assembly get instances only
    /// from MM, PT, PX, Values or ValueOf.
    /// </summary>
    [JavaClassName("com.elbevio.Dimensions$Units")]
    public class Units : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.Dimensions$Units";
        /// <summary>
        /// Re-exposes the base class's EnumName as a public member of Units.
        /// </summary>
        public string EnumName => base.EnumName;
        public static Units MM => Conv.To<Units>(StaticConstant(JavaName, "MM"));
        public static Units PT => Conv.To<Units>(StaticConstant(JavaName, "PT"));
        public static Units PX => Conv.To<Units>(StaticConstant(JavaName, "PX"));

        protected internal Units(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public static Units[] Values()
        {
            return Conv.To<Units[]>(InvokeStatic(JavaName, "values"));
        }

        /// <summary>
        /// Java's enum valueOf accepts only a name that matches a constant exactly, case included,
        /// and rejects any other.
        /// </summary>
        public static Units ValueOf(string name)
        {
            return Conv.To<Units>(InvokeStatic(JavaName, "valueOf", name));
        }
    }

    /// <summary>
    /// Placement and content of a visible signature, held by the Java object; each setter returns a
    /// converted wrapper so settings can be chained.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.sign.VisibleSignatureOptions")]
    public class VisibleSignatureOptions : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.sign.VisibleSignatureOptions";

        protected internal VisibleSignatureOptions(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public VisibleSignatureOptions() : base(NewObject(JavaName))
        {
        }

        public int GetPage()
        {
            return Conv.To<int>(Invoke("getPage"));
        }

        public VisibleSignatureOptions SetPage(int page)
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("setPage", page));
        }

        public float GetLowerLeftX()
        {
            return Conv.To<float>(Invoke("getLowerLeftX"));
        }

        public float GetLowerLeftY()
        {
            return Conv.To<float>(Invoke("getLowerLeftY"));
        }

        public float GetWidth()
        {
            return Conv.To<float>(Invoke("getWidth"));
        }

        public float GetHeight()
        {
            return Conv.To<float>(Invoke("getHeight"));
        }

        /// <summary>
        /// The rectangle is given as a lower-left corner plus a size, not as two corners: for a box
        /// from (50, 50) to (250, 130), pass 50, 50, 200, 80.
        /// </summary>
        public VisibleSignatureOptions SetRectangle(float lowerLeftX, float lowerLeftY, float width, float height)
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("setRectangle", lowerLeftX, lowerLeftY, width, height));
        }

        /// <summary>
        /// The stream goes through plain Invoke as an ordinary argument; the FileInfo overload
        /// below differs only in the argument type.
        /// </summary>
        public VisibleSignatureOptions SetSignatureImage(Stream signatureImage)
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("setSignatureImage", signatureImage));
        }

        public VisibleSignatureOptions SetSignatureImage(FileInfo imageFile)
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("setSignatureImage", imageFile));
        }

        public string GetVisibleText()
        {
            return Conv.To<string>(Invoke("getVisibleText"));
        }

        public VisibleSignatureOptions SetVisibleText(string visibleText)
        {
            return Conv.To<VisibleSignatureOptions>(Invoke("setVisibleText", visibleText));
        }
    }

    /// <summary>
    /// One XFDF annotation whose type is fixed at construction, with no setter for it; every other
    /// property has a void setter, so calls here cannot be chained.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfAnnotation")]
    public class XfdfAnnotation : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfAnnotation";

        protected internal XfdfAnnotation(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public XfdfAnnotation(string type) : base(NewObject(JavaName, type))
        {
        }

        /// <summary>
        /// This has the same signature as object.GetType, so through a variable typed
        /// XfdfAnnotation it returns the Java type string, while through an object reference the
        /// framework method runs and returns a System.Type.
        /// </summary>
        public string GetType()
        {
            return Conv.To<string>(Invoke("getType"));
        }

        public IReadOnlyDictionary<string, string> GetAttributes()
        {
            // Conv.ToDictionary returns a read-only view; attributes are changed only through
            // SetAttribute.
            return Conv.ToDictionary(Invoke("getAttributes"));
        }

        public string GetAttribute(string name)
        {
            return Conv.To<string>(Invoke("getAttribute", name));
        }

        public void SetAttribute(string name, string value)
        {
            Invoke("setAttribute", name, value);
        }

        public string GetName()
        {
            return Conv.To<string>(Invoke("getName"));
        }

        public void SetName(string name)
        {
            Invoke("setName", name);
        }

        public int GetPage()
        {
            return Conv.To<int>(Invoke("getPage"));
        }

        public void SetPage(int page)
        {
            Invoke("setPage", page);
        }

        public float[] GetRect()
        {
            return Conv.To<float[]>(Invoke("getRect"));
        }

        /// <summary>
        /// The array is forwarded as is; C# checks neither its length nor its contents.
        /// </summary>
        public void SetRect(float[] rect)
        {
            Invoke("setRect", rect);
        }

        public string GetContents()
        {
            return Conv.To<string>(Invoke("getContents"));
        }

        public void SetContents(string contents)
        {
            Invoke("setContents", contents);
        }

        public string GetContentsRichText()
        {
            return Conv.To<string>(Invoke("getContentsRichText"));
        }

        public void SetContentsRichText(string contentsRichText)
        {
            Invoke("setContentsRichText", contentsRichText);
        }

        public string GetDefaultAppearance()
        {
            return Conv.To<string>(Invoke("getDefaultAppearance"));
        }

        public void SetDefaultAppearance(string defaultAppearance)
        {
            Invoke("setDefaultAppearance", defaultAppearance);
        }

        public float[] GetVertices()
        {
            return Conv.To<float[]>(Invoke("getVertices"));
        }

        public void SetVertices(float[] vertices)
        {
            Invoke("setVertices", vertices);
        }

        public float[] GetQuadPoints()
        {
            return Conv.To<float[]>(Invoke("getQuadPoints"));
        }

        public void SetQuadPoints(float[] quadPoints)
        {
            Invoke("setQuadPoints", quadPoints);
        }

        /// <summary>
        /// Each entry is the point array of one gesture; AddGesture adds another, so an ink list is
        /// built one stroke at a time.
        /// </summary>
        public IReadOnlyList<float[]> GetInkList()
        {
            return Conv.ToList<float[]>(Invoke("getInkList"));
        }

        public void AddGesture(float[] points)
        {
            Invoke("addGesture", points);
        }

        public XfdfAnnotation GetPopup()
        {
            return Conv.To<XfdfAnnotation>(Invoke("getPopup"));
        }

        /// <summary>
        /// The popup is itself an XfdfAnnotation wrapper passed to Java directly.
        /// </summary>
        public void SetPopup(XfdfAnnotation popup)
        {
            Invoke("setPopup", popup);
        }

        /// <summary>
        /// Static helpers run on the Java class; expectedLength is handed to Java, which alone
        /// decides what a count mismatch does.
        /// </summary>
        public static float[] ParseFloatList(string csv, int expectedLength)
        {
            return Conv.To<float[]>(InvokeStatic(JavaName, "parseFloatList", csv, expectedLength));
        }

        /// <summary>
        /// The caller chooses the separator, so the same values can be joined with a comma or with
        /// a space.
        /// </summary>
        public static string FormatFloatList(float[] values, string separator)
        {
            return Conv.To<string>(InvokeStatic(JavaName, "formatFloatList", values, separator));
        }

        public static string FormatFloat(float value)
        {
            return Conv.To<string>(InvokeStatic(JavaName, "formatFloat", value));
        }
    }

    /// <summary>
    /// Holds the fields and annotations of one XFDF document plus the PDF reference;
    /// XfdfReader.Read produces it and XfdfWriter.Write consumes it.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfDocument")]
    public class XfdfDocument : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfDocument";

        protected internal XfdfDocument(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public XfdfDocument() : base(NewObject(JavaName))
        {
        }

        /// <summary>
        /// Converted into a read-only list; this class has no method that adds fields or
        /// annotations.
        /// </summary>
        public IReadOnlyList<XfdfField> GetFields()
        {
            return Conv.ToList<XfdfField>(Invoke("getFields"));
        }

        public IReadOnlyList<XfdfAnnotation> GetAnnotations()
        {
            return Conv.ToList<XfdfAnnotation>(Invoke("getAnnotations"));
        }

        public string GetPdfHref()
        {
            return Conv.To<string>(Invoke("getPdfHref"));
        }

        public void SetPdfHref(string pdfHref)
        {
            Invoke("setPdfHref", pdfHref);
        }
    }

    /// <summary>
    /// Export overloads take the PDF as bytes, a FileInfo or a Stream, each alone, with a password
    /// or with options; nine of them return the XFDF as bytes, and the last two send it to a stream
    /// or a file instead.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfExporter")]
    public class XfdfExporter : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfExporter";

        protected internal XfdfExporter(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public static byte[] Export(byte[] pdfBytes)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfBytes));
        }

        /// <summary>
        /// The nullable annotation admits null as the password; what Java does with it is decided
        /// there.
        /// </summary>
        public static byte[] Export(byte[] pdfBytes, string? password)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfBytes, password));
        }

        public static byte[] Export(byte[] pdfBytes, XfdfExportOptions options)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfBytes, options));
        }

        public static byte[] Export(FileInfo pdfFile)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfFile));
        }

        public static byte[] Export(FileInfo pdfFile, string? password)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfFile, password));
        }

        public static byte[] Export(FileInfo pdfFile, XfdfExportOptions options)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", pdfFile, options));
        }

        public static byte[] Export(Stream @in)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", @in));
        }

        public static byte[] Export(Stream @in, string password)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", @in, password));
        }

        public static byte[] Export(Stream @in, XfdfExportOptions options)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "export", @in, options));
        }

        public static void Export(byte[] pdfBytes, XfdfExportOptions options, Stream @out)
        {
            InvokeStaticWithStreams(JavaName, "export", pdfBytes, options, (OutputStreamArg)@out);
        }

        /// <summary>
        /// Here the output target is a FileInfo, so plain InvokeStatic is used, unlike the stream
        /// variant above.
        /// </summary>
        public static void Export(FileInfo pdfFile, XfdfExportOptions options, FileInfo xfdfOutputFile)
        {
            InvokeStatic(JavaName, "export", pdfFile, options, xfdfOutputFile);
        }
    }

    /// <summary>
    /// Builder for export settings; each method returns the converted Java result so settings can
    /// be chained.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfExporter$Options")]
    public class XfdfExportOptions : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfExporter$Options";

        protected internal XfdfExportOptions(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public XfdfExportOptions() : base(NewObject(JavaName))
        {
        }

        public XfdfExportOptions Password(string password)
        {
            return Conv.To<XfdfExportOptions>(Invoke("password", password));
        }

        /// <summary>
        /// Types and ids are passed as one comma-separated string, not an array, and the signature
        /// admits null.
        /// </summary>
        public XfdfExportOptions Types(string? typesCsv)
        {
            return Conv.To<XfdfExportOptions>(Invoke("types", typesCsv));
        }

        public XfdfExportOptions Ids(string? idsCsv)
        {
            return Conv.To<XfdfExportOptions>(Invoke("ids", idsCsv));
        }
    }

    [JavaClassName("com.elbevio.pdf.xfdf.XfdfField")]
    public class XfdfField : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfField";

        protected internal XfdfField(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        /// <summary>
        /// The parent is another XfdfField, so fields form a tree; GetQualifiedName comes from the
        /// Java object and is not assembled here.
        /// </summary>
        public XfdfField(string name, XfdfField parent) : base(NewObject(JavaName, name, parent))
        {
        }

        public string GetName()
        {
            return Conv.To<string>(Invoke("getName"));
        }

        public XfdfField GetParent()
        {
            return Conv.To<XfdfField>(Invoke("getParent"));
        }

        public string GetQualifiedName()
        {
            return Conv.To<string>(Invoke("getQualifiedName"));
        }

        public IReadOnlyList<string> GetValues()
        {
            return Conv.ToList<string>(Invoke("getValues"));
        }

        /// <summary>
        /// Values are added one at a time and read back as a read-only list through GetValues;
        /// GetSingleValue is a separate Java call.
        /// </summary>
        public void AddValue(string value)
        {
            Invoke("addValue", value);
        }

        public string GetSingleValue()
        {
            return Conv.To<string>(Invoke("getSingleValue"));
        }
    }

    /// <summary>
    /// ImportInto overloads take PDF and XFDF as bytes, files or streams, optionally with options
    /// and an output target, and every one returns an XfdfImportResult.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfImporter")]
    public class XfdfImporter : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfImporter";

        protected internal XfdfImporter(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public static XfdfImportResult ImportInto(byte[] pdfBytes, byte[] xfdfBytes)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfBytes, xfdfBytes));
        }

        public static XfdfImportResult ImportInto(byte[] pdfBytes, byte[] xfdfBytes, XfdfImportOptions options)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfBytes, xfdfBytes, options));
        }

        public static XfdfImportResult ImportInto(FileInfo pdfFile, FileInfo xfdfFile)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfFile, xfdfFile));
        }

        public static XfdfImportResult ImportInto(FileInfo pdfFile, FileInfo xfdfFile, XfdfImportOptions options)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfFile, xfdfFile, options));
        }

        /// <summary>
        /// Input streams are passed through plain InvokeStatic; only the overload with an output
        /// stream uses InvokeStaticWithStreams.
        /// </summary>
        public static XfdfImportResult ImportInto(Stream pdfIn, Stream xfdfIn, XfdfImportOptions options)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfIn, xfdfIn, options));
        }

        public static XfdfImportResult ImportInto(byte[] pdfBytes, byte[] xfdfBytes, XfdfImportOptions options, Stream @out)
        {
            return Conv.To<XfdfImportResult>(InvokeStaticWithStreams(JavaName, "importInto", pdfBytes, xfdfBytes, options, (OutputStreamArg)@out));
        }

        public static XfdfImportResult ImportInto(FileInfo pdfFile, FileInfo xfdfFile, XfdfImportOptions options, FileInfo outputFile)
        {
            return Conv.To<XfdfImportResult>(InvokeStatic(JavaName, "importInto", pdfFile, xfdfFile, options, outputFile));
        }
    }

    /// <summary>
    /// Builder for import settings; each method returns the converted Java result so settings can
    /// be chained.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfImporter$Options")]
    public class XfdfImportOptions : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfImporter$Options";

        protected internal XfdfImportOptions(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public XfdfImportOptions() : base(NewObject(JavaName))
        {
        }

        public XfdfImportOptions Password(string password)
        {
            return Conv.To<XfdfImportOptions>(Invoke("password", password));
        }

        public XfdfImportOptions UpdateIfExists(bool updateIfExists)
        {
            return Conv.To<XfdfImportOptions>(Invoke("updateIfExists", updateIfExists));
        }

        public XfdfImportOptions Types(string? typesCsv)
        {
            return Conv.To<XfdfImportOptions>(Invoke("types", typesCsv));
        }

        public XfdfImportOptions Ids(string? idsCsv)
        {
            return Conv.To<XfdfImportOptions>(Invoke("ids", idsCsv));
        }

        public XfdfImportOptions OptimizeOutput(bool optimizeOutput)
        {
            return Conv.To<XfdfImportOptions>(Invoke("optimizeOutput", optimizeOutput));
        }

        /// <summary>
        /// Two overloads: one takes the user and owner passwords directly, the other a
        /// PdfEncryptorOptions wrapper.
        /// </summary>
        public XfdfImportOptions EncryptOutput(string userPassword, string ownerPassword)
        {
            return Conv.To<XfdfImportOptions>(Invoke("encryptOutput", userPassword, ownerPassword));
        }

        public XfdfImportOptions EncryptOutput(PdfEncryptorOptions options)
        {
            return Conv.To<XfdfImportOptions>(Invoke("encryptOutput", options));
        }
    }

    /// <summary>
    /// Outcome of one import: the PDF bytes, three counters and the names of fields that were not
    /// found.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfImporter$Result")]
    public class XfdfImportResult : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfImporter$Result";

        protected internal XfdfImportResult(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public byte[] GetPdf()
        {
            return Conv.To<byte[]>(Invoke("getPdf"));
        }

        public int GetAnnotationsAdded()
        {
            return Conv.To<int>(Invoke("getAnnotationsAdded"));
        }

        public int GetAnnotationsUpdated()
        {
            return Conv.To<int>(Invoke("getAnnotationsUpdated"));
        }

        public int GetFieldsUpdated()
        {
            return Conv.To<int>(Invoke("getFieldsUpdated"));
        }

        /// <summary>
        /// Converted into a read-only list of field names.
        /// </summary>
        public IReadOnlyList<string> GetFieldsNotFound()
        {
            return Conv.ToList<string>(Invoke("getFieldsNotFound"));
        }
    }

    /// <summary>
    /// Parses XFDF bytes into an XfdfDocument wrapper in one static call.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfReader")]
    public class XfdfReader : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfReader";

        protected internal XfdfReader(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public static XfdfDocument Read(byte[] xfdfBytes)
        {
            return Conv.To<XfdfDocument>(InvokeStatic(JavaName, "read", xfdfBytes));
        }
    }

    /// <summary>
    /// Serialises an XfdfDocument back to bytes, the reverse of XfdfReader.Read.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.xfdf.XfdfWriter")]
    public class XfdfWriter : JavaWrapper
    {
        internal const string JavaName = "com.elbevio.pdf.xfdf.XfdfWriter";

        protected internal XfdfWriter(JavaObject java, JavaWrapper.Wrap wrap) : base(java)
        {
        }

        public static byte[] Write(XfdfDocument document)
        {
            return Conv.To<byte[]>(InvokeStatic(JavaName, "write", document));
        }
    }

    /// <summary>
    /// Plain settings object with no Java counterpart; each default comes from its initializer.
    /// </summary>
    public sealed class InstallOptions
    {
        /// <summary>
        /// Copies Installer.Repository when the object is constructed; later changes to that value
        /// do not reach objects already made.
        /// </summary>
        public string Repository { get; set; } = Installer.Repository;
        public bool Snapshots { get; set; }
        /// <summary>
        /// The only flag that defaults to true; Snapshots, Jakarta, Force and Quiet start as false.
        /// </summary>
        public bool BouncyCastle { get; set; } = true;
        public bool Jakarta { get; set; }
        /// <summary>
        /// Nullable and unset by default, unlike Repository, which always starts with a value.
        /// </summary>
        public string? Home { get; set; }
        public bool Force { get; set; }
        public bool Quiet { get; set; }
    }
}
