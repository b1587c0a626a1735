/*
 * Wraps the Java class com.elbevio.ELBEVIO, the HTML renderer. Each instance member forwards to
 * the Java method of the same name through Invoke and turns the result into a .NET type with
 * Conv.To. Static members go through InvokeStatic, GetStatic or SetStatic against JavaName, so
 * they need no instance. Setters and getters that share a Java name differ only in their argument
 * count. The constructors that pick a layout engine, and the read and write methods, belong to the
 * same partial class and use these same helpers.
 */
using System;
using System.Collections.Generic;
using ElbevioNet.Dom;

namespace ElbevioNet
{
    [JavaClassName("com.elbevio.ELBEVIO")]
    public partial class ELBEVIO : JavaWrapper
    {
        /// <summary>The Java class name of the ELBEVIO (ELBEVIO.jar).</summary>
        internal const string JavaName = "com.elbevio.ELBEVIO";

        /// <summary>The layout engine selected when none is given.</summary>
        public const string DefaultEngine = "v42";

        /// <summary>
        /// Set to 1 by the first constructor that finds no layout engines, through
        /// Interlocked.Exchange. Only the call that sees the old value 0 traces the warning, so it
        /// appears once per process even when threads race. It is never reset.
        /// </summary>
        private static int _warnedNoEngines;

        /// <summary>Wraps an existing ELBEVIO Java object.</summary>
        protected internal ELBEVIO(JavaObject java, Wrap wrap) : base(java) { }

        /// <summary>
        /// Reads and writes a static value of the Java class, not of this object. A change applies
        /// to every ELBEVIO created afterwards in the same Java runtime.
        /// </summary>
        public static bool disableBatik
        {
            // The Java value comes back as an object and Conv.To turns it into a bool.
            get => Conv.To<bool>(GetStatic(JavaName, "disableBatik"));
            set    => SetStatic(JavaName, "disableBatik", value);
        }

        /// <summary>
        /// Like disableBatik, this is a class-wide switch kept on the Java side, so it affects all
        /// instances.
        /// </summary>
        public static bool disableMathML
        {
            get => Conv.To<bool>(GetStatic(JavaName, "disableMathML"));
            set  => SetStatic(JavaName, "disableMathML", value);
        }

        /// <summary>
        /// Returns whatever boolean the Java side reports for the license. The constructor that
        /// takes a license passes it to the Java constructor instead.
        /// </summary>
        public bool ApplyLicense(string license)
            => Conv.To<bool>(Invoke("applyLicense", license));

        public bool IsDemoMode()
            => Conv.To<bool>(Invoke("isDemoMode"));

        public bool IsPro()
            => Conv.To<bool>(Invoke("isPro"));

        /// <summary>
        /// Static, so the version can be read before any ELBEVIO is constructed.
        /// </summary>
        public static string GetVersion()
            => Conv.To<string>(InvokeStatic(JavaName, "getVersion"));

        /// <summary>
        /// Returned as a raw JavaObject; no conversion to a .NET date is done here.
        /// </summary>
        public static JavaObject GetVersionBuildDate()
            => Conv.To<JavaObject>(InvokeStatic(JavaName, "getVersionBuildDate"));

        /// <summary>
        /// The PdfDocument wrapper and the page numbers are passed straight to the Java merge. Any
        /// check of the page range is left to the Java side.
        /// </summary>
        public void Merge(PdfDocument pdf, int fromPage, int toPage, bool append) => Invoke("merge", pdf, fromPage, toPage, append);

        /// <summary>
        /// Forwards terminate to the Java object; TestTermination below forwards the matching
        /// check.
        /// </summary>
        public void Terminate() => Invoke("terminate");

        public void SetLogLevel(int level) => Invoke("setLogLevel", level);

        public void SetErrorPolicy(ErrorPolicy policy) => Invoke("setErrorPolicy", policy);

        public void UseTTF(string pathToFontDirs) => Invoke("useTTF", pathToFontDirs);

        /// <summary>
        /// Overloads of useTTF are told apart on the Java side by the type and count of the
        /// arguments: a bool here, a string filter in the next one.
        /// </summary>
        public void UseTTF(string pathToFontDirs, bool generateFontMappingFileIfMissing) => Invoke("useTTF", pathToFontDirs, generateFontMappingFileIfMissing);

        public void UseTTF(string pathToFontDirs, string fontFileNameFilter) => Invoke("useTTF", pathToFontDirs, fontFileNameFilter);

        public void EmbedTTFs(bool embed, bool allGlyphs) => Invoke("embedTTFs", embed, allGlyphs);

        public void GenerateForms(bool enable, string useTtfFont) => Invoke("generateForms", enable, useTtfFont);

        public void GenerateForms(bool enable, string useTtfFont, string formFontCharRange) => Invoke("generateForms", enable, useTtfFont, formFontCharRange);

        public bool IsGenerateForms() => Conv.To<bool>(Invoke("isGenerateForms"));

        public string GetFormFont() => Conv.To<string>(Invoke("getFormFont"));

        public string GetFormFontCharRange() => Conv.To<string>(Invoke("getFormFontCharRange"));

        public void GenerateMulticolumn(int columns, int span, bool millimeters) => Invoke("generateMulticolumn", columns, span, millimeters);

        public void UseHttpRequest(object httpRequest, object httpResponse) => Invoke("useHttpRequest", httpRequest, httpResponse);

        public void AddCustomResourceProvider(string customProviderClassName) => Invoke("addCustomResourceProvider", customProviderClassName);

        public void AddCustomTagHandler(string customTagName, ElbevioNet.CustomTag implementation) => Invoke("addCustomTagHandler", customTagName, implementation);

        public void GenerateBookmarksFromHeadings(bool enable) => Invoke("generateBookmarksFromHeadings", enable);

        public void GenerateBookmarksFromAnchors(bool enable) => Invoke("generateBookmarksFromAnchors", enable);

        /// <summary>
        /// The overloads without an argument read the setting back, while the ones taking a bool
        /// set it.
        /// </summary>
        public bool GenerateBookmarksFromHeadings() => Conv.To<bool>(Invoke("generateBookmarksFromHeadings"));

        public bool GenerateBookmarksFromAnchors() => Conv.To<bool>(Invoke("generateBookmarksFromAnchors"));

        public void SetSessionID(string sessionID) => Invoke("setSessionID", sessionID);

        public void OverrideDocumentEncoding(string encoding) => Invoke("overrideDocumentEncoding", encoding);

        public void EnableHyperlinks(bool enable) => Invoke("enableHyperlinks", enable);

        /// <summary>
        /// The sense is inverted compared to EnableHyperlinks: it returns true when links are off.
        /// </summary>
        public bool IsHyperlinksDisabled() => Conv.To<bool>(Invoke("isHyperlinksDisabled"));

        public bool IsGenerateTooltips() => Conv.To<bool>(Invoke("isGenerateTooltips"));

        public void SetPageHeader(string htmlCode, int heightPx) => Invoke("setPageHeader", htmlCode, heightPx);

        /// <summary>
        /// The scope overload hands the scope string to Java as is; the two-argument form calls the
        /// Java method without one.
        /// </summary>
        public void SetPageHeader(string htmlCode, int heightPx, string scope) => Invoke("setPageHeader", htmlCode, heightPx, scope);

        public void SetPageFooter(string htmlCode, int heightPx) => Invoke("setPageFooter", htmlCode, heightPx);

        public void SetPageFooter(string htmlCode, int heightPx, string scope) => Invoke("setPageFooter", htmlCode, heightPx, scope);

        public void SetWatermark(string htmlCode, float left, float top, float opacity, float angle, float scale, bool screen, bool print, string scope) => Invoke("setWatermark", htmlCode, left, top, opacity, angle, scale, screen, print, scope);

        public void SetPageBackground(string htmlCode) => Invoke("setPageBackground", htmlCode);

        public void SetPageBackground(string htmlCode, string scope) => Invoke("setPageBackground", htmlCode, scope);

        public void SetPermissions(string password, int permissions) => Invoke("setPermissions", password, permissions);

        public void SetPermissions(string password, int permissions, int encryptionMethod) => Invoke("setPermissions", password, permissions, encryptionMethod);

        public void SetCookie(string name, string value) => Invoke("setCookie", name, value);

        public void SetHttpOptions(string proxy, string basicAuthentication) => Invoke("setHttpOptions", proxy, basicAuthentication);

        public void AddDocumentActionHandler(string actionType, string javaScript) => Invoke("addDocumentActionHandler", actionType, javaScript);

        public JavaObject GetActionHandlers() => Conv.To<JavaObject>(Invoke("getActionHandlers"));

        public void SetPageSize(ElbevioNet.PageSize d, string scope) => Invoke("setPageSize", d, scope);

        public void SetPageSize(ElbevioNet.PageSize d) => Invoke("setPageSize", d);

        /// <summary>
        /// The Java PageSize result is wrapped as the .NET PageSize by Conv.To.
        /// </summary>
        public ElbevioNet.PageSize GetPageSize(int pageNum) => Conv.To<ElbevioNet.PageSize>(Invoke("getPageSize", pageNum));

        public void SetPageMargins(ElbevioNet.PageMargins margins) => Invoke("setPageMargins", margins);

        public void SetPageMargins(ElbevioNet.PageMargins margins, string scope) => Invoke("setPageMargins", margins, scope);

        public ElbevioNet.PageMargins GetPageMargins(int pageNum, bool imageGeneration) => Conv.To<ElbevioNet.PageMargins>(Invoke("getPageMargins", pageNum, imageGeneration));

        /// <summary>
        /// The constructor also calls setHtmlWidth when no layout engine is used but a width was
        /// given.
        /// </summary>
        public void SetHtmlWidth(int width) => Invoke("setHtmlWidth", width);

        public void AdjustHtmlWidth(bool adjust) => Invoke("adjustHtmlWidth", adjust);

        public void FitPageVertically(int align) => Invoke("fitPageVertically", align);

        /// <summary>
        /// Converted to short because that is the type this wrapper exposes for the alignment read
        /// back.
        /// </summary>
        public short GetFitPageVertically() => Conv.To<short>(Invoke("getFitPageVertically"));

        public void SetAuthorName(string name) => Invoke("setAuthorName", name);

        public void SetDocumentTitle(string title) => Invoke("setDocumentTitle", title);

        public void SetInitialPageNumber(int initialPageNumber) => Invoke("setInitialPageNumber", initialPageNumber);

        /// <summary>
        /// An absolute Uri is passed by AbsoluteUri and a relative one by OriginalString, then
        /// turned into a Java URL by Runtime.ToUrl, as ReadHTML(Uri) does. The string overload
        /// below skips ToUrl and passes the text itself.
        /// </summary>
        public void AddStyle(Uri stylesheet, bool overrideDocumentStyles) => Invoke("addStyle", Runtime.ToUrl(stylesheet.IsAbsoluteUri ? stylesheet.AbsoluteUri : stylesheet.OriginalString), overrideDocumentStyles);

        public void AddStyle(string stylesheet, bool overrideDocumentStyles) => Invoke("addStyle", stylesheet, overrideDocumentStyles);

        public void InjectHtml(string htmlSnippet, bool prependBodyContent) => Invoke("injectHtml", htmlSnippet, prependBodyContent);

        public bool IsKeepTrailingBlankPages() => Conv.To<bool>(Invoke("isKeepTrailingBlankPages"));

        public void TestTermination() => Invoke("testTermination");

        /// <summary>
        /// Asks the Java side for the document height at the given width.
        /// </summary>
        public int GetHeight(int width) => Conv.To<int>(Invoke("getHeight", width));

        public string GetDocumentTitle() => Conv.To<string>(Invoke("getDocumentTitle"));

        /// <summary>
        /// The Java layout result is wrapped as a Dom.Layout; GetDocument below does the same for
        /// the document tree.
        /// </summary>
        public ElbevioNet.Dom.Layout Layout() => Conv.To<ElbevioNet.Dom.Layout>(Invoke("layout"));

        public ElbevioNet.Dom.Document GetDocument() => Conv.To<ElbevioNet.Dom.Document>(Invoke("getDocument"));

        public void SetRenderingHints(IDictionary<string, string> hints) => Invoke("setRenderingHints", hints);

        public string Dump(int mode) => Conv.To<string>(Invoke("dump", mode));

        public void ProtectPhysicalUnitDimensions(bool keepPhysicalUnitDimensions) => Invoke("protectPhysicalUnitDimensions", keepPhysicalUnitDimensions);

        /// <summary>
        /// Static; the conversion is done by the Java class, not in .NET.
        /// </summary>
        public static float TranslateToPt(float mm) => Conv.To<float>(InvokeStatic(JavaName, "translateToPt", mm));

        /// <summary>
        /// Static, so a scale can be predicted from margins, size and user space without a loaded
        /// document.
        /// </summary>
        public static float PredictScale(PageMargins pageMargins, PageSize pageSize, int userSpace) => Conv.To<float>(InvokeStatic(JavaName, "predictScale", pageMargins, pageSize, userSpace));

        public static int PredictPageHeight(PageMargins pageMargins, PageSize pageSize, int userSpace) => Conv.To<int>(InvokeStatic(JavaName, "predictPageHeight", pageMargins, pageSize, userSpace));

        /// <summary>
        /// The dictionary is passed to Java for conversion to a map of string to string.
        /// </summary>
        public void SetDynamicData(IDictionary<string, string> map) => Invoke("setDynamicData", map);

        public void AddAllowedResourceLocation(string locations) => Invoke("addAllowedResourceLocation", locations);

        public void SetParam(string key, string value) => Invoke("setParam", key, value);

        public void OutputRange(string description) => Invoke("outputRange", description);

        public void AddMetadata(string key, string value, bool hide) => Invoke("addMetadata", key, value, hide);

        public void AddMetadata(string namespaceURI, string prefix, string key, string value) => Invoke("addMetadata", namespaceURI, prefix, key, value);

        public void ApplyKerning(bool enable) => Invoke("applyKerning", enable);

        public void EnableLigatures(bool enable) => Invoke("enableLigatures", enable);

        /// <summary>
        /// The cache is exposed only as a plain object; SetCache below passes an object of the same
        /// kind back to Java.
        /// </summary>
        public object GetCache() => Conv.To<object>(Invoke("getCache"));

        public void SetCache(object fontCache) => Invoke("setCache", fontCache);

        /// <summary>
        /// Only the pool size is given here; creating and running the threads is done on the Java
        /// side.
        /// </summary>
        public void AsyncResourceLoader(int threadPoolSize) => Invoke("asyncResourceLoader", threadPoolSize);

    }
}
