/*
 * Holds one HTML document's element tree, its rendering settings and the per-document tables that
 * layout and painting consult. Layout, painting, placeholder substitution and ID lookup all pass
 * straight to the root element; with no root set they do nothing, or return 0 or null. Page
 * headers and footers are kept in sets, each element carrying a Position. getHeader and getFooter
 * pick the closest one to a position range and filter it through the element's pnum page list.
 * Meta values, table-of-contents entries and page-break positions are kept in tables for other
 * code to fill and query, and a static name table backs getEncodingName and charsetsEqual.
 */
using System;
using System.Collections;
using org.dorterex.cache;
using org.dorterex.html.doc;
using org.dorterex.html.util;
using org.dorterex.elbevio.pdf;
namespace org.dorterex.html.doc
{
	
	public class Document
	{
		/// <summary>
		/// Full height of the laid-out tree, taken from the root's outer height; a document without
		/// a root reports 0 instead of failing.
		/// </summary>
		virtual public int Height
		{
			get
			{
				if (root == null)
				{
					return 0;
				}
				return Root.getOuterHeight();
			}
			
		}
		virtual public System.Uri Base
		{
			get
			{
				return baseUri;
			}
			
			set
			{
				baseUri = value;
			}
			
		}
		virtual public string Encoding
		{
			get
			{
				return encoding;
			}
			
			set
			{
				encoding = value;
			}
			
		}
		virtual public bool Rtl
		{
			get
			{
				return rtl;
			}
			
			set
			{
				rtl = value;
			}
			
		}
		virtual public BranchElement Root
		{
			get
			{
				return root;
			}
			
			set
			{
				root = value;
			}
			
		}
		virtual public System.Collections.ArrayList Stylesheet
		{
			get
			{
				return stylesheet;
			}
			
			set
			{
				stylesheet = value;
			}
			
		}
		virtual public string Title
		{
			get
			{
				return title;
			}
			
			set
			{
				title = value;
			}
			
		}
		virtual public bool DebugOn
		{
			get
			{
				return debugOn;
			}
			
			set
			{
				debugOn = value;
			}
			
		}
		/// <summary>
		/// Read-only: the cache is supplied to the constructor and no setter replaces it.
		/// </summary>
		virtual public ResourceCache DataCache
		{
			get
			{
				return resourceCache;
			}
			
		}
		/// <summary>
		/// Fixed by the constructor's pdfGeneration argument; no setter changes it later.
		/// </summary>
		virtual public bool PdfGeneration
		{
			get
			{
				return isPdfGeneration;
			}
			
		}
		virtual public bool DisableHyperlinks
		{
			get
			{
				return disableHyperlinks;
			}
			
			set
			{
				disableHyperlinks = value;
			}
			
		}
		virtual public bool GenerateBookmarksFromAnchors
		{
			get
			{
				return generateBookmarksFromAnchors;
			}
			
			set
			{
				generateBookmarksFromAnchors = value;
			}
			
		}
		virtual public bool GenerateBookmarksFromHeadings
		{
			get
			{
				return generateBookmarksFromHeadings;
			}
			
			set
			{
				generateBookmarksFromHeadings = value;
			}
			
		}
		virtual public bool TocDefined
		{
			get
			{
				return tocDefined;
			}
			
			set
			{
				tocDefined = value;
			}
			
		}
		virtual public TableElement TocTable
		{
			get
			{
				return tocTable;
			}
			
			set
			{
				tocTable = value;
			}
			
		}
		virtual public int TocPageNumberCorrection
		{
			get
			{
				return tocPageNumberCorrection;
			}
			
			set
			{
				tocPageNumberCorrection = value;
			}
			
		}
		virtual public int InitialUserSpaceWidth
		{
			get
			{
				return initialUserSpaceWidth;
			}
			
			set
			{
				initialUserSpaceWidth = value;
			}
			
		}
		virtual public double ActualScaleToProtectPhysicalDimensions
		{
			get
			{
				return actualScaleToProtectPhysicalDimensions;
			}
			
			set
			{
				actualScaleToProtectPhysicalDimensions = value;
			}
			
		}
		virtual public bool EnableTableBreaks
		{
			get
			{
				return enableTableBreaks;
			}
			
			set
			{
				enableTableBreaks = value;
			}
			
		}
		/// <summary>
		/// Constant value with no backing field or setter, so every document reports the same base
		/// size.
		/// </summary>
		virtual public int BaseFontSize
		{
			get
			{
				return 16;
			}
			
		}
		/// <summary>
		/// Constant face name with no setter, shared by every document.
		/// </summary>
		virtual public System.String BaseFontFace
		{
			get
			{
				return "Times New Roman";
			}
			
		}
		/// <summary>image painted over a background image that is split into tiles</summary>
		virtual public System.String DefaultSplitterImageURL
		{
			get
			{
				// Built by prefixing the PD4Constants image protocol to a fixed resource path, so
				// the image is fetched through that protocol rather than as an ordinary URL.
				return org.dorterex.elbevio.pdf.PD4Constants.IMAGE_PROTOCOL + "elbevio_resources/html/splitter.gif";
			}
			
		}
		virtual public string FormFont
		{
			get
			{
				return formFont;
			}
			
			set
			{
				formFont = value;
			}
			
		}
		virtual public bool GenerateForms
		{
			get
			{
				return generateForms;
			}
			
			set
			{
				generateForms = value;
			}
			
		}
		/// <summary>true if footnotes are painted (FootnoteElement)</summary>
		virtual public bool FootnoteGeneration
		{
			get
			{
				return footnoteGeneration;
			}
			
		}
		/// <summary>x of the content box of BODY in document coordinates: footnotes are painted from there</summary>
		virtual public int LeftBodyMargin
		{
			get
			{
				// Without a tree there is no body position to measure, so 0 is returned.
				if (root == null)
				{
					return 0;
				}
				// Only the root's direct children are scanned, and the first child that is BODY
				// and an AbstractElement wins; a BODY nested deeper is not found.
				for (int i = 0; i < root.ChildCount; i++)
				{
					Element e = root.getChildAt(i);
					// The AbstractElement check guards the cast below, since only that type
					// exposes OffsetX here.
					if (e.Tag == HtmlConstants.BODY && e is AbstractElement)
					{
						// Body offset is relative to the root, so the root offset is added: root
						// at 8 and BODY at 12 gives 20.
						return root.OffsetX + ((AbstractElement) e).OffsetX;
					}
				}
				// No qualifying BODY child, so the root's own offset is used alone.
				return root.OffsetX;
			}
			
		}
		
		/// <summary>
		/// Top of the element tree; null until Root is set, and every method that walks the tree
		/// checks it first.
		/// </summary>
		private BranchElement root;
		private bool footnoteGeneration;
		private System.String title;
		private System.String encoding;
		private System.Uri baseUri;
		private int initialUserSpaceWidth;
		/// <summary>
		/// Starts at -1 rather than 0 until a caller sets it.
		/// </summary>
		private double actualScaleToProtectPhysicalDimensions = - 1;
		/// <summary>
		/// Null until setInitialPageSize is called; then a "widthxheight" string.
		/// </summary>
		private System.String initialPageSize;
		/// <summary>
		/// Created by initialize, so addTocPageEntry and getTocPageEntry can use it right after
		/// construction.
		/// </summary>
		private System.Collections.Hashtable tocPageEntries;
		private bool tocDefined;
		private TableElement tocTable;
        private int tocPageNumberCorrection;
		private bool rtl;
        private System.Collections.ArrayList stylesheet;
		/// <summary>
		/// Created lazily by addMeta; getMeta returns null while it is still null.
		/// </summary>
		private System.Collections.Hashtable metas;
        /// <summary>
        /// Created lazily on the first addHeader call; getHeader returns null until then. The
        /// footers set below follows the same rule with addFooter and getFooter.
        /// </summary>
        private SupportClass.HashSetSupport headers;
		private SupportClass.HashSetSupport footers;
		private bool isPdfGeneration;
		private bool generateBookmarksFromHeadings;
		private bool generateBookmarksFromAnchors;
		private bool disableHyperlinks;
		private bool enableTableBreaks;
        private bool generateForms;
		private System.String formFont;
		/// <summary>
		/// Set only by the constructor and exposed through DataCache.
		/// </summary>
		private ResourceCache resourceCache;
		private bool debugOn;
		
		/// <summary>
		/// Runs once, before first use of the class, and fills the static table that
		/// getEncodingName reads. Most calls map a charset name to itself; a few entries map a name
		/// to a different one.
		/// </summary>
		static Document()
		{
			encodingAliases = new System.Collections.Hashtable();

            SupportClass.PutElement(encodingAliases, "hz-gb-2312", "hz-gb-2312");

            SupportClass.PutElement(encodingAliases, "BOCU-1", "BOCU-1");
            SupportClass.PutElement(encodingAliases, "CESU-8", "CESU-8");
            SupportClass.PutElement(encodingAliases, "GB18030", "GB18030");
            SupportClass.PutElement(encodingAliases, "ISO-8859-1", "ISO-8859-1");
            SupportClass.PutElement(encodingAliases, "ISO-8859-2", "ISO-8859-2");
            SupportClass.PutElement(encodingAliases, "ISO-8859-3", "ISO-8859-3");
            SupportClass.PutElement(encodingAliases, "ISO-8859-4", "ISO-8859-4"); 
            SupportClass.PutElement(encodingAliases, "ISO-8859-5", "ISO-8859-5"); 
            SupportClass.PutElement(encodingAliases, "ISO-8859-6", "ISO-8859-6"); 
            SupportClass.PutElement(encodingAliases, "ISO-8859-7", "ISO-8859-7"); 
            SupportClass.PutElement(encodingAliases, "ISO-8859-8", "ISO-8859-8");
            SupportClass.PutElement(encodingAliases, "ISO-8859-9", "ISO-8859-9");
            SupportClass.PutElement(encodingAliases, "ISO-8859-10", "ISO-8859-10");
            SupportClass.PutElement(encodingAliases, "ISO-8859-13", "ISO-8859-13");
            SupportClass.PutElement(encodingAliases, "ISO-8859-14", "ISO-8859-14");
            SupportClass.PutElement(encodingAliases, "ISO-8859-15", "ISO-8859-15");
            SupportClass.PutElement(encodingAliases, "ISO-8859-16", "ISO-8859-16");
            SupportClass.PutElement(encodingAliases, "JIS_X0201", "JIS_X0201");
            SupportClass.PutElement(encodingAliases, "JIS_X0212-1990", "JIS_X0212-1990");
            SupportClass.PutElement(encodingAliases, "KOI8-R", "KOI8-R");
            SupportClass.PutElement(encodingAliases, "KOI8-U", "KOI8-U");
            SupportClass.PutElement(encodingAliases, "US-ASCII", "US-ASCII");
            SupportClass.PutElement(encodingAliases, "UTF-16", "UTF-16");
            SupportClass.PutElement(encodingAliases, "UTF-16BE", "UTF-16BE");
            SupportClass.PutElement(encodingAliases, "UTF-16LE", "UTF-16LE");
            SupportClass.PutElement(encodingAliases, "UTF-32", "UTF-32");
            SupportClass.PutElement(encodingAliases, "UTF-32BE", "UTF-32BE");
            SupportClass.PutElement(encodingAliases, "UTF-32LE", "UTF-32LE");
            SupportClass.PutElement(encodingAliases, "UTF-7", "UTF-7");
            SupportClass.PutElement(encodingAliases, "UTF-8", "UTF-8");
            SupportClass.PutElement(encodingAliases, "windows-1250", "windows-1250");
            SupportClass.PutElement(encodingAliases, "windows-1251", "windows-1251");
            SupportClass.PutElement(encodingAliases, "windows-1252", "windows-1252");
            SupportClass.PutElement(encodingAliases, "windows-1253", "windows-1253");
            SupportClass.PutElement(encodingAliases, "windows-1254", "windows-1254");
            SupportClass.PutElement(encodingAliases, "windows-1255", "windows-1255");
            SupportClass.PutElement(encodingAliases, "windows-1256", "windows-1256");
            SupportClass.PutElement(encodingAliases, "windows-1257", "windows-1257");
            SupportClass.PutElement(encodingAliases, "windows-1258", "windows-1258");
            SupportClass.PutElement(encodingAliases, "windows-874", "windows-874");
            SupportClass.PutElement(encodingAliases, "x-EUC-CN", "x-EUC-CN");
            SupportClass.PutElement(encodingAliases, "x-EUC-JP", "x-EUC-JP");
            SupportClass.PutElement(encodingAliases, "x-EUC-JP-LINUX", "x-EUC-JP-LINUX");
            SupportClass.PutElement(encodingAliases, "x-EUC-TW", "x-EUC-TW");
            SupportClass.PutElement(encodingAliases, "x-IBM1383", "x-IBM1383");
            SupportClass.PutElement(encodingAliases, "x-IBM856", "x-IBM856");
            SupportClass.PutElement(encodingAliases, "x-ISCII91", "x-ISCII91");
            SupportClass.PutElement(encodingAliases, "x-ISO2022-CN-CNS", "x-ISO2022-CN-CNS");
            SupportClass.PutElement(encodingAliases, "x-ISO2022-CN-GB", "x-ISO2022-CN-GB");
            SupportClass.PutElement(encodingAliases, "x-JIS0208", "x-JIS0208");
            SupportClass.PutElement(encodingAliases, "x-JISAutoDetect", "x-JISAutoDetect");
            SupportClass.PutElement(encodingAliases, "x-Johab", "x-Johab");
            SupportClass.PutElement(encodingAliases, "x-MS932_0213", "x-MS932_0213");
            SupportClass.PutElement(encodingAliases, "x-MS950-HKSCS", "x-MS950-HKSCS");
            SupportClass.PutElement(encodingAliases, "x-MacArabic", "x-MacArabic");
            SupportClass.PutElement(encodingAliases, "x-MacCentralEurope", "x-MacCentralEurope");
            SupportClass.PutElement(encodingAliases, "x-MacCroatian", "x-MacCroatian");
            SupportClass.PutElement(encodingAliases, "x-MacCyrillic", "x-MacCyrillic");
            SupportClass.PutElement(encodingAliases, "x-MacDingbat", "x-MacDingbat");
            SupportClass.PutElement(encodingAliases, "x-MacGreek", "x-MacGreek");
            SupportClass.PutElement(encodingAliases, "x-MacHebrew", "x-MacHebrew");
            SupportClass.PutElement(encodingAliases, "x-MacIceland", "x-MacIceland");
            SupportClass.PutElement(encodingAliases, "x-MacRoman", "x-MacRoman");
            SupportClass.PutElement(encodingAliases, "x-MacRomania", "x-MacRomania");
            SupportClass.PutElement(encodingAliases, "x-MacSymbol", "x-MacSymbol");
            SupportClass.PutElement(encodingAliases, "x-MacThai", "x-MacThai");
            SupportClass.PutElement(encodingAliases, "x-MacTurkish", "x-MacTurkish");
            SupportClass.PutElement(encodingAliases, "x-MacUkraine", "x-MacUkraine");
            SupportClass.PutElement(encodingAliases, "x-ms950-hkscs", "x-ms950-hkscs");

            // From here a group of prefixed names is mapped onto different ISO-2022 names rather
            // than onto themselves.
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp", "ISO-2022-JP-1");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp:2004", "ISO-2022-JP-2004");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp:jisx02131997", "ISO-2022-JP-X-0213");

            SupportClass.PutElement(encodingAliases, "x-windows-iso2022kr", "ISO-2022-KR");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp", "ISO-2022-JP");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp:2004", "ISO-2022-JP-2004");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022jp:jisx02131997", "ISO-2022-JP-X-0213");


            SupportClass.PutElement(encodingAliases, "x-windows-iso2022cn", "ISO-2022-CN-EXT");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022cn:cns", "ISO-2022-CN-EXT");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022cn:gb", "ISO-2022-CN-EXT");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022cn:cns", "ISO-2022-CN-EXT");
            SupportClass.PutElement(encodingAliases, "x-windows-iso2022cn:gb", "ISO-2022-CN");

            // Both spellings of this code page are mapped to the IBM-Thai name.
            SupportClass.PutElement(encodingAliases, "cp864", "IBM-Thai");
            SupportClass.PutElement(encodingAliases, "ibm-864", "IBM-Thai");

            SupportClass.PutElement(encodingAliases, "TIS-620", "TIS-620");
			
			SupportClass.PutElement(encodingAliases, "ASCII", "ASCII");
			SupportClass.PutElement(encodingAliases, "Big5-HKSCS", "Big5-HKSCS");
			SupportClass.PutElement(encodingAliases, "Big5", "Big5");
			SupportClass.PutElement(encodingAliases, "Big5Plus", "Big5Plus");
			
			SupportClass.PutElement(encodingAliases, "CP1047", "CP1047");
			SupportClass.PutElement(encodingAliases, "CP1097", "CP1097");
			SupportClass.PutElement(encodingAliases, "CP1098", "CP1098");
			SupportClass.PutElement(encodingAliases, "CP1112", "CP1112");
			SupportClass.PutElement(encodingAliases, "CP1122", "CP1122");
			SupportClass.PutElement(encodingAliases, "CP1123", "CP1123");
			SupportClass.PutElement(encodingAliases, "CP1124", "CP1124");
			SupportClass.PutElement(encodingAliases, "CP1140", "CP1140");
			SupportClass.PutElement(encodingAliases, "CP1141", "CP1141");
			SupportClass.PutElement(encodingAliases, "CP1142", "CP1142");
			SupportClass.PutElement(encodingAliases, "CP1143", "CP1143");
			SupportClass.PutElement(encodingAliases, "CP1144", "CP1144");
			SupportClass.PutElement(encodingAliases, "CP1145", "CP1145");
			SupportClass.PutElement(encodingAliases, "CP1146", "CP1146");
			SupportClass.PutElement(encodingAliases, "CP1147", "CP1147");
			SupportClass.PutElement(encodingAliases, "CP1148", "CP1148");
			SupportClass.PutElement(encodingAliases, "CP1149", "CP1149");
			SupportClass.PutElement(encodingAliases, "CP1250", "CP1250");
			SupportClass.PutElement(encodingAliases, "CP1251", "CP1251");
			SupportClass.PutElement(encodingAliases, "CP1252", "CP1252");
			SupportClass.PutElement(encodingAliases, "CP1253", "CP1253");
			SupportClass.PutElement(encodingAliases, "CP1254", "CP1254");
			SupportClass.PutElement(encodingAliases, "CP1255", "CP1255");
			SupportClass.PutElement(encodingAliases, "CP1256", "CP1256");
			SupportClass.PutElement(encodingAliases, "CP1257", "CP1257");
			SupportClass.PutElement(encodingAliases, "CP1258", "CP1258");
			SupportClass.PutElement(encodingAliases, "CP1351", "CP1351");
			SupportClass.PutElement(encodingAliases, "CP1381", "CP1381");
			SupportClass.PutElement(encodingAliases, "CP1383", "CP1383");
			SupportClass.PutElement(encodingAliases, "CP1magic", "CP1magic");
			SupportClass.PutElement(encodingAliases, "CP273", "CP273");
			SupportClass.PutElement(encodingAliases, "CP277", "CP277");
			SupportClass.PutElement(encodingAliases, "CP278", "CP278");
			SupportClass.PutElement(encodingAliases, "CP280", "CP280");
			SupportClass.PutElement(encodingAliases, "CP281", "CP281");
			SupportClass.PutElement(encodingAliases, "CP284", "CP284");
			SupportClass.PutElement(encodingAliases, "CP285", "CP285");
			SupportClass.PutElement(encodingAliases, "CP290", "CP290");
			SupportClass.PutElement(encodingAliases, "CP297", "CP297");
			SupportClass.PutElement(encodingAliases, "CP33722", "CP33722");
			SupportClass.PutElement(encodingAliases, "CP420", "CP420");
			SupportClass.PutElement(encodingAliases, "CP424", "CP424");
			SupportClass.PutElement(encodingAliases, "CP437", "CP437");
			SupportClass.PutElement(encodingAliases, "CP500", "CP500");
			SupportClass.PutElement(encodingAliases, "CP737", "CP737");
			SupportClass.PutElement(encodingAliases, "CP775", "CP775");
			SupportClass.PutElement(encodingAliases, "CP838", "CP838");
			SupportClass.PutElement(encodingAliases, "CP850", "CP850");
			SupportClass.PutElement(encodingAliases, "CP852", "CP852");
			SupportClass.PutElement(encodingAliases, "CP855", "CP855");
			SupportClass.PutElement(encodingAliases, "CP856", "CP856");
			SupportClass.PutElement(encodingAliases, "CP857", "CP857");
			SupportClass.PutElement(encodingAliases, "CP858", "CP858");
			SupportClass.PutElement(encodingAliases, "CP860", "CP860");
			SupportClass.PutElement(encodingAliases, "CP861", "CP861");
			SupportClass.PutElement(encodingAliases, "CP862", "CP862");
			SupportClass.PutElement(encodingAliases, "CP863", "CP863");
			SupportClass.PutElement(encodingAliases, "CP864", "CP864");
			SupportClass.PutElement(encodingAliases, "CP865", "CP865");
			SupportClass.PutElement(encodingAliases, "CP866", "CP866");
			SupportClass.PutElement(encodingAliases, "CP868", "CP868");
			SupportClass.PutElement(encodingAliases, "CP869", "CP869");
			SupportClass.PutElement(encodingAliases, "CP870", "CP870");
			SupportClass.PutElement(encodingAliases, "CP871", "CP871");
			SupportClass.PutElement(encodingAliases, "CP874", "CP874");
			SupportClass.PutElement(encodingAliases, "CP875", "CP875");
			SupportClass.PutElement(encodingAliases, "CP918", "CP918");
			SupportClass.PutElement(encodingAliases, "CP921", "CP921");
			SupportClass.PutElement(encodingAliases, "CP922", "CP922");
			SupportClass.PutElement(encodingAliases, "CP930", "CP930");
			SupportClass.PutElement(encodingAliases, "CP933", "CP933");
			SupportClass.PutElement(encodingAliases, "CP935", "CP935");
			SupportClass.PutElement(encodingAliases, "CP937", "CP937");
			SupportClass.PutElement(encodingAliases, "CP939", "CP939");
			SupportClass.PutElement(encodingAliases, "CP942", "CP942");
			SupportClass.PutElement(encodingAliases, "CP942C", "CP942C");
			SupportClass.PutElement(encodingAliases, "CP943", "CP943");
			SupportClass.PutElement(encodingAliases, "CP943C", "CP943C");
			SupportClass.PutElement(encodingAliases, "CP948", "CP948");
			SupportClass.PutElement(encodingAliases, "CP949", "CP949");
			SupportClass.PutElement(encodingAliases, "CP949C", "CP949C");
			SupportClass.PutElement(encodingAliases, "CP950", "CP950");
			SupportClass.PutElement(encodingAliases, "CP964", "CP964");
			SupportClass.PutElement(encodingAliases, "CP970", "CP970");
			SupportClass.PutElement(encodingAliases, "EUC_CN", "EUC_CN");
			SupportClass.PutElement(encodingAliases, "EUC_JP", "EUC_JP");
			SupportClass.PutElement(encodingAliases, "EUC_JP_LINUX", "EUC_JP_LINUX");
			SupportClass.PutElement(encodingAliases, "EUC_JP_Open", "EUC_JP_Open");
			SupportClass.PutElement(encodingAliases, "EUC_KR", "EUC_KR");
			SupportClass.PutElement(encodingAliases, "EUC_TW", "EUC_TW");
			SupportClass.PutElement(encodingAliases, "GBK", "GBK");
			SupportClass.PutElement(encodingAliases, "HZ", "HZ");
			SupportClass.PutElement(encodingAliases, "IBM-Thai", "IBM-Thai");
			SupportClass.PutElement(encodingAliases, "IBM00858", "IBM00858");
			SupportClass.PutElement(encodingAliases, "IBM01140", "IBM01140");
			SupportClass.PutElement(encodingAliases, "IBM01141", "IBM01141");
			SupportClass.PutElement(encodingAliases, "IBM01142", "IBM01142");
			SupportClass.PutElement(encodingAliases, "IBM01143", "IBM01143");
			SupportClass.PutElement(encodingAliases, "IBM01144", "IBM01144");
			SupportClass.PutElement(encodingAliases, "IBM01145", "IBM01145");
			SupportClass.PutElement(encodingAliases, "IBM01146", "IBM01146");
			SupportClass.PutElement(encodingAliases, "IBM01147", "IBM01147");
			SupportClass.PutElement(encodingAliases, "IBM01148", "IBM01148");
			SupportClass.PutElement(encodingAliases, "IBM01149", "IBM01149");
			SupportClass.PutElement(encodingAliases, "IBM037", "IBM037");
			SupportClass.PutElement(encodingAliases, "IBM1026", "IBM1026");
			SupportClass.PutElement(encodingAliases, "IBM1047", "IBM1047");
			SupportClass.PutElement(encodingAliases, "IBM273", "IBM273");
			SupportClass.PutElement(encodingAliases, "IBM277", "IBM277");
			SupportClass.PutElement(encodingAliases, "IBM278", "IBM278");
			SupportClass.PutElement(encodingAliases, "IBM280", "IBM280");
			SupportClass.PutElement(encodingAliases, "IBM284", "IBM284");
			SupportClass.PutElement(encodingAliases, "IBM285", "IBM285");
			SupportClass.PutElement(encodingAliases, "IBM290", "IBM290");
			SupportClass.PutElement(encodingAliases, "IBM297", "IBM297");
			SupportClass.PutElement(encodingAliases, "IBM420", "IBM420");
			SupportClass.PutElement(encodingAliases, "IBM424", "IBM424");
			SupportClass.PutElement(encodingAliases, "IBM437", "IBM437");
			SupportClass.PutElement(encodingAliases, "IBM500", "IBM500");
			SupportClass.PutElement(encodingAliases, "IBM850", "IBM850");
			SupportClass.PutElement(encodingAliases, "IBM852", "IBM852");
			SupportClass.PutElement(encodingAliases, "IBM855", "IBM855");
			SupportClass.PutElement(encodingAliases, "IBM857", "IBM857");
			SupportClass.PutElement(encodingAliases, "IBM860", "IBM860");
			SupportClass.PutElement(encodingAliases, "IBM861", "IBM861");
			SupportClass.PutElement(encodingAliases, "IBM862", "IBM862");
			SupportClass.PutElement(encodingAliases, "IBM863", "IBM863");
			SupportClass.PutElement(encodingAliases, "IBM864", "IBM864");
			SupportClass.PutElement(encodingAliases, "IBM865", "IBM865");
			SupportClass.PutElement(encodingAliases, "IBM866", "IBM866");
			SupportClass.PutElement(encodingAliases, "IBM868", "IBM868");
			SupportClass.PutElement(encodingAliases, "IBM869", "IBM869");
			SupportClass.PutElement(encodingAliases, "IBM870", "IBM870");
			SupportClass.PutElement(encodingAliases, "IBM871", "IBM871");
			SupportClass.PutElement(encodingAliases, "IBM918", "IBM918");
			SupportClass.PutElement(encodingAliases, "ISO-2022-CN", "ISO-2022-CN");
			SupportClass.PutElement(encodingAliases, "ISO-2022-CN-CNS", "ISO-2022-CN-CNS");
			SupportClass.PutElement(encodingAliases, "ISO-2022-CN-GB", "ISO-2022-CN-GB");
			SupportClass.PutElement(encodingAliases, "ISO-2022-JP", "ISO-2022-JP");
			SupportClass.PutElement(encodingAliases, "ISO-2022-JP-2", "ISO-2022-JP-2");
			SupportClass.PutElement(encodingAliases, "ISO-2022-KR", "ISO-2022-KR");
			SupportClass.PutElement(encodingAliases, "ISO-8859-1", "ISO-8859-1");
			SupportClass.PutElement(encodingAliases, "ISO-8859-13", "ISO-8859-13");
			SupportClass.PutElement(encodingAliases, "ISO-8859-2", "ISO-8859-2");
			SupportClass.PutElement(encodingAliases, "ISO-8859-3", "ISO-8859-3");
			SupportClass.PutElement(encodingAliases, "ISO-8859-4", "ISO-8859-4");
			SupportClass.PutElement(encodingAliases, "ISO-8859-5", "ISO-8859-5");
			SupportClass.PutElement(encodingAliases, "ISO-8859-6", "ISO-8859-6");
			SupportClass.PutElement(encodingAliases, "ISO-8859-7", "ISO-8859-7");
			SupportClass.PutElement(encodingAliases, "ISO-8859-8", "ISO-8859-8");
			SupportClass.PutElement(encodingAliases, "ISO-8859-9", "ISO-8859-9");
			SupportClass.PutElement(encodingAliases, "ISO-8859-15", "ISO-8859-15");
			SupportClass.PutElement(encodingAliases, "ISO2022CN", "ISO2022CN");
			SupportClass.PutElement(encodingAliases, "ISO2022CN_CNS", "ISO2022CN_CNS");
			SupportClass.PutElement(encodingAliases, "ISO2022CN_GB", "ISO2022CN_GB");
			SupportClass.PutElement(encodingAliases, "ISO2022JP", "ISO2022JP");
			SupportClass.PutElement(encodingAliases, "ISO2022KR", "ISO2022KR");
			SupportClass.PutElement(encodingAliases, "ISO8859_1", "ISO8859_1");
			SupportClass.PutElement(encodingAliases, "ISO8859_13", "ISO8859_13");
			SupportClass.PutElement(encodingAliases, "ISO8859_15_FDIS", "ISO8859_15_FDIS");
			SupportClass.PutElement(encodingAliases, "ISO8859_2", "ISO8859_2");
			SupportClass.PutElement(encodingAliases, "ISO8859_3", "ISO8859_3");
			SupportClass.PutElement(encodingAliases, "ISO8859_4", "ISO8859_4");
			SupportClass.PutElement(encodingAliases, "ISO8859_5", "ISO8859_5");
			SupportClass.PutElement(encodingAliases, "ISO8859_6", "ISO8859_6");
			SupportClass.PutElement(encodingAliases, "ISO8859_7", "ISO8859_7");
			SupportClass.PutElement(encodingAliases, "ISO8859_8", "ISO8859_8");
			SupportClass.PutElement(encodingAliases, "ISO8859_9", "ISO8859_9");
			SupportClass.PutElement(encodingAliases, "JIS_X0201", "JIS_X0201");
			SupportClass.PutElement(encodingAliases, "JIS_X0212-1990", "JIS_X0212-1990");
			SupportClass.PutElement(encodingAliases, "JIS0201", "JIS0201");
			// One of the few entries in this block that maps to a different name: JIS0208 becomes
			// x-JIS0208.
			SupportClass.PutElement(encodingAliases, "JIS0208", "x-JIS0208");
			SupportClass.PutElement(encodingAliases, "JIS0212", "JIS0212");
			SupportClass.PutElement(encodingAliases, "Johab", "Johab");
			SupportClass.PutElement(encodingAliases, "Johab", "Johab");
			SupportClass.PutElement(encodingAliases, "KOI8-R", "KOI8-R");
			SupportClass.PutElement(encodingAliases, "KOI8-U", "KOI8-U");
			SupportClass.PutElement(encodingAliases, "KSC_5601", "KSC_5601");
			SupportClass.PutElement(encodingAliases, "MS874", "MS874");
			SupportClass.PutElement(encodingAliases, "MS932", "MS932");
			SupportClass.PutElement(encodingAliases, "MS936", "MS936");
			SupportClass.PutElement(encodingAliases, "MS949", "MS949");
			SupportClass.PutElement(encodingAliases, "MS950", "MS950");
			SupportClass.PutElement(encodingAliases, "MacArabic", "MacArabic");
			SupportClass.PutElement(encodingAliases, "MacCentralEurope", "MacCentralEurope");
			SupportClass.PutElement(encodingAliases, "MacCroatian", "MacCroatian");
			SupportClass.PutElement(encodingAliases, "MacCyrillic", "MacCyrillic");
			SupportClass.PutElement(encodingAliases, "MacDingbat", "MacDingbat");
			SupportClass.PutElement(encodingAliases, "MacGreek", "MacGreek");
			SupportClass.PutElement(encodingAliases, "MacHebrew", "MacHebrew");
			SupportClass.PutElement(encodingAliases, "MacIceland", "MacIceland");
			SupportClass.PutElement(encodingAliases, "MacRoman", "MacRoman");
			SupportClass.PutElement(encodingAliases, "MacRomania", "MacRomania");
			SupportClass.PutElement(encodingAliases, "MacSymbol", "MacSymbol");
			SupportClass.PutElement(encodingAliases, "MacThai", "MacThai");
			SupportClass.PutElement(encodingAliases, "MacTurkish", "MacTurkish");
			SupportClass.PutElement(encodingAliases, "MacUkraine", "MacUkraine");
		}
		/// <summary>
		/// Creates the two collections that are used without null checks: tocPageEntries by the TOC
		/// methods and pageBreaks by arePageBreaksBelow.
		/// </summary>
		private void  initialize()
		{
			tocPageEntries = new System.Collections.Hashtable();
			pageBreaks = new SupportClass.HashSetSupport();
		}
		/// <summary>
		/// The only constructor; the cache and the PDF flag can be set only here.
		/// </summary>
		public Document(ResourceCache dataCache, bool pdfGeneration)
		{
			// Must run first, so the TOC table and page-break set exist before any caller can
			// reach them.
			initialize();
			resourceCache = dataCache;
			isPdfGeneration = pdfGeneration;
		}
		/// <summary>
		/// Stores a meta value by key; a repeated key does not overwrite but appends, joined by a
		/// comma.
		/// </summary>
		public virtual void  addMeta(System.String key, System.String value_Renamed)
		{
			if (metas == null)
			{
				metas = new System.Collections.Hashtable();
			}
			// Hashtable returns null for an absent key, which is how a first value is told apart
			// from a repeat.
			System.String existing = (System.String) metas[key];
			if (existing != null)
			{
				// Second value for the same key: "a" then "b" gives "a,b", and a third "c" gives
				// "a,b,c".
				existing = existing + "," + value_Renamed;
				SupportClass.PutElement(metas, key, existing);
			}
			else
			{
				SupportClass.PutElement(metas, key, value_Renamed);
			}
		}
		/// <summary>
		/// Adds a header, first moving its Position with incrementPosition whenever an existing
		/// header shares it, so the new one does not sit at the same position as one already
		/// stored.
		/// </summary>
		public virtual void  addHeader(PageHeaderElement header)
		{
			if (headers == null)
			{
				headers = new SupportClass.HashSetSupport();
			}
			// Positions are compared as each stored header is visited, so a header that was
			// already moved can still collide with, and be moved again by, a later one in the
			// enumeration.
			System.Collections.IEnumerator e = headers.GetEnumerator();
			while (e.MoveNext())
			{
				PageHeaderElement he = (PageHeaderElement) e.Current;
				if (he.Position == header.Position)
				{
					header.incrementPosition();
				}
			}
			// Added only after its position has been adjusted; the set holds the element itself,
			// so the change is visible to getHeader.
			headers.Add(header);
		}
		
		/// <summary>
		/// Same position-shifting scheme as addHeader, applied to the separate footer set.
		/// </summary>
		public virtual void  addFooter(PageHeaderElement footer)
		{
			if (footers == null)
			{
				footers = new SupportClass.HashSetSupport();
			}
			System.Collections.IEnumerator e = footers.GetEnumerator();
			while (e.MoveNext())
			{
				PageHeaderElement fe = (PageHeaderElement) e.Current;
				if (fe.Position == footer.Position)
				{
					footer.incrementPosition();
				}
			}
			footers.Add(footer);
		}
		
		/// <summary>
		/// Picks the header for a page: the highest-positioned header in [from, to) whose pnum list
		/// allows currentPage, or failing that the highest allowed one below from. Returns null if
		/// none qualifies or none was added.
		/// </summary>
		public virtual PageHeaderElement getHeader(int from, int to, int currentPage)
		{
			if (headers == null)
			{
				return null;
			}
			PageHeaderElement res = null;
			System.Collections.IEnumerator e = headers.GetEnumerator();
			while (e.MoveNext())
			{
				PageHeaderElement he = (PageHeaderElement) e.Current;
				// Lower bound inclusive and upper bound exclusive: with from 100 and to 200,
				// positions 100 and 199 qualify but 200 does not.
				if (he.Position >= from && he.Position < to)
				{
					// The exclusion test runs only for a candidate above the current best, so
					// among allowed headers the highest position wins regardless of enumeration
					// order.
					if (res == null || he.Position > res.Position)
					{
						// defining if header ok
						bool ok = isHeaderExcluded(currentPage, he);
						// ok holds the exclusion result, so a header is taken only when it is not
						// excluded for this page.
						if (!ok)
						{
							res = he;
						}
					}
				}
			}
			// Fallback for a range that holds no usable header: headers at 0, 120 and 300 with
			// from 100 and to 200 give 120; if 120 is excluded for the page, this pass returns 0.
			if (res == null)
			{
				// no header was defined for pages set yet
				e = headers.GetEnumerator();
				while (e.MoveNext())
				{
					PageHeaderElement he = (PageHeaderElement) e.Current;
					if (he.Position < from)
					{
						if (res == null || he.Position > res.Position)
						{
							// defining if header ok
							bool ok = isHeaderExcluded(currentPage, he);
							if (!ok)
							{
								res = he;
							}
						}
					}
				}
			}
			return res;
		}
		
		/// <summary>
		/// Same two-pass choice as getHeader over the footer set, with the same pnum rules via
		/// isHeaderExcluded.
		/// </summary>
		public virtual PageHeaderElement getFooter(int from, int to, int currentPage)
		{
			if (footers == null)
			{
				return null;
			}
			
			PageHeaderElement res = null;
			System.Collections.IEnumerator e = footers.GetEnumerator();
			while (e.MoveNext())
			{
				PageHeaderElement he = (PageHeaderElement) e.Current;
				if (he.Position >= from && he.Position < to)
				{
					if (res == null || he.Position > res.Position)
					{
						// defining if footer ok
						bool ok = isHeaderExcluded(currentPage, he);
						if (!ok)
						{
							res = he;
						}
					}
				}
			}
			if (res == null)
			{
				// no footer was defined for pages set yet
				e = footers.GetEnumerator();
				while (e.MoveNext())
				{
					PageHeaderElement he = (PageHeaderElement) e.Current;
					if (he.Position < from)
					{
						if (res == null || he.Position > res.Position)
						{
							// defining if footer ok
							bool ok = isHeaderExcluded(currentPage, he);
							if (!ok)
							{
								res = he;
							}
						}
					}
				}
			}
			return res;
		}
		
		/// <summary>
		/// Returns true if the given header or footer must not be used on the given page.
		/// </summary>
		private bool isHeaderExcluded(int currentPage, PageHeaderElement he)
		{
			// A null element counts as excluded, which keeps getHeader and getFooter from
			// selecting it.
			if (he == null)
			{
				return true;
			}
			// With no pnum attribute, or only whitespace in it, the element is allowed on every
			// page.
			bool ret = false;
			// pnum is a comma-separated list of page numbers, ranges "a-b", open ranges "n+", and
			// the keywords all, even and odd.
			System.String val_Renamed = he.getAttributeValue("pnum", null, false);
			if (val_Renamed != null && !System.String.Empty.Equals(val_Renamed.Trim()))
			{
				bool numbered = false;
				// Tokens are compared untrimmed, so keywords match only when written without
				// surrounding spaces.
				SupportClass.Tokenizer st = new SupportClass.Tokenizer(val_Renamed, ",");
				// The first pass starts from excluded and clears it only when a numeric token
				// matches the page.
				ret = true;
				while (st.HasMoreTokens())
				{
					System.String cnd = st.NextToken();
					// Keywords are matched case-insensitively and skipped here; they do not set
					// numbered and are handled by the second pass.
					if ("all".ToUpper().Equals(cnd.ToUpper()))
					{
						continue;
					}
					else if ("even".ToUpper().Equals(cnd.ToUpper()))
					{
						continue;
					}
					else if ("odd".ToUpper().Equals(cnd.ToUpper()))
					{
						continue;
					}
					// Any non-keyword token counts as a numeric rule, even one that then fails to
					// parse.
					numbered = true;
					int ind = - 1;
					// Requires the dash after the first character, so "-3" is not a range and is
					// parsed below as the number -3.
					if ((ind = cnd.IndexOf('-')) > 0)
					{
						// interval
						try
						{
							// Splits "2-4" into "2" and "4"; both ends are inclusive, so pages 2,
							// 3 and 4 match.
							System.String str = cnd.Substring(0, (ind) - (0));
							System.String str2 = cnd.Substring(ind + 1);
							int n1 = System.Int32.Parse(str);
							int n2 = System.Int32.Parse(str2);
							// A reversed range such as "5-3" never matches, since no page is both
							// at least 5 and at most 3.
							if (n1 <= currentPage && n2 >= currentPage)
							{
								ret = false;
								break;
							}
						}
						catch (System.Exception e)
						{
							// Unparseable range ends are reported to standard error and the token
							// simply does not match; the other two forms fail silently.
							SupportClass.WriteStackTrace(e, Console.Error);
						}
					}
					else if (cnd.EndsWith("+"))
					{
						// interval from 
						try
						{
							// Drops the trailing '+': "3+" matches page 3 and every later page.
							System.String str = cnd.Substring(0, (cnd.Length - 1) - (0));
							int n = System.Int32.Parse(str);
							if (n <= currentPage)
							{
								ret = false;
								break;
							}
						}
						catch (System.Exception)
						{
						}
					}
					else
					{
						// number 
						try
						{
							// A plain number must equal the page exactly; text that is not a
							// number matches nothing.
							int n = System.Int32.Parse(cnd);
							if (n == currentPage)
							{
								ret = false;
								break;
							}
						}
						catch (System.Exception)
						{
						}
					}
				}
				// Second pass over the same list, applying the parity keywords after the numeric
				// result is known.
				st = new SupportClass.Tokenizer(val_Renamed, ",");
				// A list made only of keywords allows every page here, before parity is applied;
				// "all" alone thus allows every page, while "all,3" allows page 3 only.
				if (!numbered)
				{
					ret = false;
				}
				while (st.HasMoreTokens())
				{
					System.String cnd = st.NextToken();
					// odd excludes pages whose remainder is not 1: with "2-4,odd", page 3 stays
					// allowed and page 4 becomes excluded. Page 0 counts as even.
					if ("odd".ToUpper().Equals(cnd.ToUpper()) && currentPage % 2 != 1)
					{
						ret = true;
					}
					// even excludes pages with remainder 1: with "even", page 1 is excluded and
					// page 2 is allowed.
					if ("even".ToUpper().Equals(cnd.ToUpper()) && currentPage % 2 == 1)
					{
						ret = true;
					}
				}
			}
			// true means the header or footer must be skipped for currentPage.
			return ret;
		}
		
		/// <summary>
		/// Returns the stored, possibly comma-joined, value; null if no meta was ever added or the
		/// key is absent.
		/// </summary>
		public virtual System.String getMeta(System.String key)
		{
			if (metas == null)
			{
				return null;
			}
			return (System.String) metas[key];
		}

		/// <summary>
		/// Searches from the root; null when no tree is attached.
		/// </summary>
		public virtual Element getElementByID(System.String id)
		{
			if (root != null)
			{
				return root.getElementByID(id);
			}
			return null;
		}
		
		/// <summary>
		/// Lays the tree out at the given width with an effectively unbounded height of
		/// Int32.MaxValue, so vertical size comes from content; does nothing without a root.
		/// </summary>
		public virtual void  layout(int width)
		{
			if (root != null)
			{
				root.layout(new org.dorterex.html.util.Area(0, 0, width, System.Int32.MaxValue), 0);
			}
		}
		/// <summary>
		/// Hands the offset, clip rectangle and output device to the root; without a root nothing
		/// is painted.
		/// </summary>
		public virtual void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (root != null)
			{
				root.paint(x, y, clip, g);
			}
		}
		/// <summary>
		/// Forwards the value map and generation number to the root for replacement throughout the
		/// tree; a no-op without a root.
		/// </summary>
		public virtual void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			if (root != null)
			{
				root.substitutePlaceholders(data, generation);
			}
		}
        /// <summary>
        /// comparison of actual encoding name and requested one
        /// </summary>
        /// <param name="enc1"></param>
        /// <param name="enc2"></param>
        /// <returns></returns>
        public static bool charsetsEqual(System.String enc1, System.String enc2)
        {
            // Both names are mapped through the alias table, then compared case-insensitively:
            // "utf-8" and "UTF-8" both resolve to "UTF-8" and are equal. A null argument throws
            // from ToUpper in getEncodingName.
            return Document.getEncodingName(enc1).ToUpper().Equals(Document.getEncodingName(enc2).ToUpper());
        }

        /// <summary>
        /// returns suggested code page corresponding 
        /// to given actual (name defined in content type)
        /// encoding
        /// </summary>
        /// <param name="orig"></param>
        /// <returns></returns>
        public static System.String getEncodingName(System.String orig)
        {
            // The lookup key is the upper-cased input, so "utf-8" finds the entry stored as
            // "UTF-8"; a name with no entry under its upper-cased form comes back exactly as
            // passed.
            System.String ret = (System.String)encodingAliases[orig.ToUpper()];
            if (ret == null)
            {
                ret = orig;
            }
            return ret;
        }
		
		/// <summary>
		/// Stores the content element under the key; getTocPageEntry returns it by the same key.
		/// </summary>
		public virtual void  addTocPageEntry(String key, ContentElement cont)
		{
			SupportClass.PutElement(tocPageEntries, key, cont);
		}
		
		/// <summary>
		/// Hashtable gives null for an unknown key, so callers must handle a missing entry; a null
		/// key throws.
		/// </summary>
		public virtual ContentElement getTocPageEntry(String key)
		{
			return (ContentElement) tocPageEntries[key];
		}
		
		/// <summary>
		/// Null until setInitialPageSize has been called.
		/// </summary>
		public virtual String getInitialPageSize()
		{
			return initialPageSize;
		}
		
		public virtual void  setInitialPageSize(int width, int height)
		{
			// Width 800 and height 600 give the string "800x600".
			initialPageSize = "" + width + "x" + height;
		}

		/// <param name="offset">offset of the first page in the column, which the check is asked for</param>
		/// <returns>true if a page break was set below this position</returns>
		public virtual bool arePageBreaksBelow(int offset)
		{
			// Scans every stored break and stops at the first one below the offset, so order in
			// the set does not change the result.
			System.Collections.IEnumerator e = pageBreaks.GetEnumerator();
			while (e.MoveNext())
			{
                // Each entry is unboxed as an int; any other type stored in pageBreaks makes this
                // cast throw.
                int i = (int)e.Current;
                // Strictly greater: with breaks at 100 and 900, offset 500 gives true while offset
                // 900 gives false.
                if (i > offset)
                {
                    return true;
                }
            }
			return false;
		}

        /// <summary>
        /// Public set of break positions, created by initialize and read by arePageBreaksBelow,
        /// which expects boxed int values.
        /// </summary>
        public SupportClass.HashSetSupport pageBreaks;
        /// <summary>
        /// Filled once by the static constructor and only read afterwards, through getEncodingName.
        /// </summary>
        private static readonly System.Collections.Hashtable encodingAliases;
	}
}
