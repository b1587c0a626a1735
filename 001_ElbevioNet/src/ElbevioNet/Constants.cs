/*
 * Exposes the static fields of the JVM Constants class to .NET as read-only static properties.
 * Each getter passes JavaName and a quoted field name, spelled exactly like the property, to
 * StaticConstant. It then converts the result with Conv.To to double, int or string, so the .NET
 * type comes only from that type argument. No value is stored on the .NET side: every read goes
 * back through StaticConstant. The public constructor creates a JVM instance, but every member
 * below is static and never uses it.
 */
using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>Configuration keys and constant values used by ELBEVIO.</summary>
[JavaClassName("com.elbevio.Constants")]
	public class Constants : JavaWrapper {
		/// <summary>
		/// Hides the base JavaName with new. Every property passes this exact string, so it must
		/// stay identical to the Java class name for any lookup to reach its field.
		/// </summary>
		internal new const string JavaName = "com.elbevio.Constants";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal Constants(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Creates the wrapper; instantiates the JVM constants holder.</summary>
		public Constants() : base(NewObject("com.elbevio.Constants")) { }

/// <summary>
/// The only member converted to double; the others use int or string. It is expression-bodied, so
/// reading it in a loop repeats the lookup each time; keep a local copy when it is used often.
/// </summary>
public static double TRANSLATE_FACTOR => Conv.To<double>(StaticConstant(JavaName, "TRANSLATE_FACTOR"));
/// <summary>
/// Property names mirror the Java field names letter for letter, including this mixed-case one and
/// the Allow* names. The compiler does not check the quoted string, so only a run-time read can
/// reveal a typo.
/// </summary>
public static int DefaultPermissions => Conv.To<int>(StaticConstant(JavaName, "DefaultPermissions"));
/// <summary>
/// The Allow* members are read as int, each by its own lookup; nothing here combines or checks
/// them.
/// </summary>
public static int AllowDegradedPrint => Conv.To<int>(StaticConstant(JavaName, "AllowDegradedPrint"));
public static int AllowModify => Conv.To<int>(StaticConstant(JavaName, "AllowModify"));
public static int AllowCopy => Conv.To<int>(StaticConstant(JavaName, "AllowCopy"));
public static int AllowAnnotate => Conv.To<int>(StaticConstant(JavaName, "AllowAnnotate"));
public static int AllowFillingForms => Conv.To<int>(StaticConstant(JavaName, "AllowFillingForms"));
public static int AllowContentExtraction => Conv.To<int>(StaticConstant(JavaName, "AllowContentExtraction"));
public static int AllowAssembly => Conv.To<int>(StaticConstant(JavaName, "AllowAssembly"));
public static int AllowPrint => Conv.To<int>(StaticConstant(JavaName, "AllowPrint"));
/// <summary>
/// The ELBEVIO_ members return the Java field's string value, which need not equal the property
/// name, so pass the property itself instead of typing its name as a literal.
/// </summary>
public static String ELBEVIO_MAX_CACHE_ENTRIES => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_MAX_CACHE_ENTRIES"));
public static String ELBEVIO_MAX_CACHE_SIZE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_MAX_CACHE_SIZE"));
public static String ELBEVIO_MAX_CACHE_VOLUME => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_MAX_CACHE_VOLUME"));
public static String ELBEVIO_IDS_AS_DESTINATIONS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_IDS_AS_DESTINATIONS"));
public static String ELBEVIO_EXTRA_RESOURCE_LOADERS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_EXTRA_RESOURCE_LOADERS"));
public static String ELBEVIO_DOCUMENT_VIEW_MODE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DOCUMENT_VIEW_MODE"));
public static String ELBEVIO_DOCUMENT_DATE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DOCUMENT_DATE"));
public static String ELBEVIO_DOCUMENT_XMP_DATE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DOCUMENT_XMP_DATE"));
public static String ELBEVIO_FAKE_BROWSER => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_FAKE_BROWSER"));
public static String ELBEVIO_CACHE_ENABLE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_CACHE_ENABLE"));
public static String ELBEVIO_SESSIONID_APPEND => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_SESSIONID_APPEND"));
/// <summary>
/// Typed String although the name suggests a duration. The property yields the field's string, not
/// a number, and a numeric reading would need a different Conv.To target.
/// </summary>
public static String ELBEVIO_SOCKET_TIMEOUT => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_SOCKET_TIMEOUT"));
public static String ELBEVIO_PRINT_DIALOG_POPUP => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_PRINT_DIALOG_POPUP"));
public static String ELBEVIO_MEDIA_TYPE_PRINT => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_MEDIA_TYPE_PRINT"));
public static String ELBEVIO_CSS_IMPORT_DIRECTIVE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_CSS_IMPORT_DIRECTIVE"));
public static String ELBEVIO_SESSIONID_VARNAME => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_SESSIONID_VARNAME"));
public static String ELBEVIO_INITIAL_PAGE_NUMBER => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_INITIAL_PAGE_NUMBER"));
public static String ELBEVIO_HTML_IN_DYNAMIC_DATA => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_HTML_IN_DYNAMIC_DATA"));
public static String ELBEVIO_ALLOWED_RESOURCE_LOCATION => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_ALLOWED_RESOURCE_LOCATION"));
public static String ELBEVIO_DISABLE_EXTERNAL_ATTACHMENTS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DISABLE_EXTERNAL_ATTACHMENTS"));
public static String ELBEVIO_GENERATE_TOOLTIPS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_GENERATE_TOOLTIPS"));
public static String ELBEVIO_CACHE_IMAGES_IN_TMP_DIR => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_CACHE_IMAGES_IN_TMP_DIR"));
public static String ELBEVIO_HTTP_REQUEST_DISPATCHER => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_HTTP_REQUEST_DISPATCHER"));
public static String ELBEVIO_PDFA_STATUS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_PDFA_STATUS"));
/// <summary>
/// The same holds for the pixel and page-count names here, since all of them are fetched with
/// Conv.To&lt;string&gt;.
/// </summary>
public static String ELBEVIO_DOCUMENT_HEIGHT_PX => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DOCUMENT_HEIGHT_PX"));
public static String ELBEVIO_RIGHT_EDGE_PX => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_RIGHT_EDGE_PX"));
public static String ELBEVIO_TOTAL_PAGES => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_TOTAL_PAGES"));
public static String ELBEVIO_INFO_AUTHOR => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_INFO_AUTHOR"));
public static String ELBEVIO_INFO_TITLE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_INFO_TITLE"));
public static String ELBEVIO_FORCE_RTL => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_FORCE_RTL"));
public static String ELBEVIO_BACKGROUND_AS_PATTERNS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_BACKGROUND_AS_PATTERNS"));
/// <summary>
/// ELBEVIO_CONFIG_FILE and ELBEVIO_CONFIG_HANDLER_CLASS are plain string lookups too; nothing here
/// reads a file or loads a class.
/// </summary>
public static String ELBEVIO_CONFIG_FILE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_CONFIG_FILE"));
public static String ELBEVIO_CONFIG_HANDLER_CLASS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_CONFIG_HANDLER_CLASS"));
public static String ELBEVIO_IMAGE_REPOSITORY => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_IMAGE_REPOSITORY"));
public static String ELBEVIO_FIX20130116 => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_FIX20130116"));
public static String ELBEVIO_STYLESHEETS_TO_OMIT => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_STYLESHEETS_TO_OMIT"));
public static String ELBEVIO_ENABLE_HTTP_ERRORS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_ENABLE_HTTP_ERRORS"));
public static String ELBEVIO_OMIT_DEFAULT_STYLE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_OMIT_DEFAULT_STYLE"));
public static String ELBEVIO_DUMP_DEFAULT_STYLE => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DUMP_DEFAULT_STYLE"));
public static String ELBEVIO_HEADER_HEIGHT_LIMIT => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_HEADER_HEIGHT_LIMIT"));
public static String ELBEVIO_KEEP_TRAILING_BLANK_PAGES => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_KEEP_TRAILING_BLANK_PAGES"));
public static String ELBEVIO_DISABLE_WOFF => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DISABLE_WOFF"));
public static String ELBEVIO_DISABLE_WOFF2 => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DISABLE_WOFF2"));
public static String ELBEVIO_PDF_BROTLI => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_PDF_BROTLI"));
/// <summary>
/// PDF through MULTIPAGE_TIFF_COMPRESSED are string constants without the ELBEVIO_ prefix, fetched
/// the same way, and only the JVM decides their values.
/// </summary>
public static String PDF => Conv.To<string>(StaticConstant(JavaName, "PDF"));
public static String PDFA => Conv.To<string>(StaticConstant(JavaName, "PDFA"));
public static String PDFUA => Conv.To<string>(StaticConstant(JavaName, "PDFUA"));
public static String DOCX => Conv.To<string>(StaticConstant(JavaName, "DOCX"));
public static String MARKDOWN => Conv.To<string>(StaticConstant(JavaName, "MARKDOWN"));
/// <summary>
/// This one carries the ELBEVIO_ prefix although it sits among the format names. Member order has
/// no effect, since each property does its own independent lookup.
/// </summary>
public static String ELBEVIO_DOCX_EMBED_FONTS => Conv.To<string>(StaticConstant(JavaName, "ELBEVIO_DOCX_EMBED_FONTS"));
public static String RTF => Conv.To<string>(StaticConstant(JavaName, "RTF"));
public static String RTF_WMF => Conv.To<string>(StaticConstant(JavaName, "RTF_WMF"));
public static String PNG8 => Conv.To<string>(StaticConstant(JavaName, "PNG8"));
public static String PNG24 => Conv.To<string>(StaticConstant(JavaName, "PNG24"));
public static String TIFF => Conv.To<string>(StaticConstant(JavaName, "TIFF"));
public static String TIFF_COMPRESSED => Conv.To<string>(StaticConstant(JavaName, "TIFF_COMPRESSED"));
public static String MULTIPAGE_TIFF => Conv.To<string>(StaticConstant(JavaName, "MULTIPAGE_TIFF"));
public static String MULTIPAGE_TIFF_COMPRESSED => Conv.To<string>(StaticConstant(JavaName, "MULTIPAGE_TIFF_COMPRESSED"));
/// <summary>
/// The three alignment members are ints, so compare them by value; each read calls StaticConstant
/// afresh.
/// </summary>
public static int LEFT_ALIGN => Conv.To<int>(StaticConstant(JavaName, "LEFT_ALIGN"));
public static int CENTER_ALIGN => Conv.To<int>(StaticConstant(JavaName, "CENTER_ALIGN"));
public static int RIGHT_ALIGN => Conv.To<int>(StaticConstant(JavaName, "RIGHT_ALIGN"));
/// <summary>
/// The RC4 and AES members are ints as well; this class only reads them and sets no encryption
/// itself.
/// </summary>
public static int RC4_40BIT => Conv.To<int>(StaticConstant(JavaName, "RC4_40BIT"));
public static int RC4_128BIT => Conv.To<int>(StaticConstant(JavaName, "RC4_128BIT"));
public static int AES_128BIT => Conv.To<int>(StaticConstant(JavaName, "AES_128BIT"));
public static int AES_256BIT => Conv.To<int>(StaticConstant(JavaName, "AES_256BIT"));
/// <summary>
/// The last three members switch back to strings; this class adds no null or range check to any
/// value it returns.
/// </summary>
public static String ISO8859_1 => Conv.To<string>(StaticConstant(JavaName, "ISO8859_1"));
public static String WINDOWS_1252 => Conv.To<string>(StaticConstant(JavaName, "WINDOWS_1252"));
public static String UTF8 => Conv.To<string>(StaticConstant(JavaName, "UTF8"));
}
}
