namespace org.dorterex.elbevio.pdf
{
	using System.Drawing;

	/// <summary>Constants of the converter: page formats (in points), unit translation,
	/// document permissions and the names that ELBEVIO reads from the document.</summary>
	public class PD4Constants
	{
		/// <summary>Millimeters to points.</summary>
		public const double TRANSLATE_FACTOR = 72.0 / 25.4;

		public static readonly Size A0 = new Size(2384, 3370);
		public static readonly Size A1 = new Size(1684, 2384);
		public static readonly Size A2 = new Size(1191, 1684);
		public static readonly Size A3 = new Size(842, 1191);
		public static readonly Size A4 = new Size(595, 842);
		public static readonly Size A5 = new Size(420, 595);
		public static readonly Size A6 = new Size(298, 420);
		public static readonly Size A7 = new Size(210, 298);
		public static readonly Size A8 = new Size(147, 210);
		public static readonly Size A9 = new Size(105, 147);
		public static readonly Size A10 = new Size(74, 105);
		public static readonly Size ISOB0 = new Size(2835, 4008);
		public static readonly Size ISOB1 = new Size(2004, 2835);
		public static readonly Size ISOB2 = new Size(1417, 2004);
		public static readonly Size ISOB3 = new Size(1001, 1417);
		public static readonly Size ISOB4 = new Size(709, 1001);
		public static readonly Size ISOB5 = new Size(499, 709);
		public static readonly Size HALFLETTER = new Size(396, 612);
		public static readonly Size LETTER = new Size(612, 792);
		public static readonly Size TABLOID = new Size(792, 1224);
		public static readonly Size LEDGER = new Size(1224, 792);
		public static readonly Size NOTE = new Size(540, 720);
		public static readonly Size LEGAL = new Size(612, 1008);

		/// <summary>Document permissions (PDF standard security handler bits) for setPermissions.</summary>
		public const int AllowDegradedPrint = 4;
		public const int AllowModify = 8;
		public const int AllowCopy = 16;
		public const int AllowAnnotate = 32;
		public const int AllowFillingForms = 256;
		public const int AllowContentExtraction = 512;
		public const int AllowAssembly = 1024;
		public const int AllowPrint = AllowDegradedPrint | 2048;
		public const int DefaultPermissions = AllowPrint | AllowModify | AllowCopy | AllowAnnotate | AllowFillingForms | AllowContentExtraction | AllowAssembly;

		/// <summary>addStyle() argument: the document inherits the styles of the base document.</summary>
		public const string STYLESHEET_IS_BASE_DOCUMENT = "elbevio:stylesheet-is-base-document";

		/// <summary>META names read from the document into the PDF info.</summary>
		public const string HTML_AUTHOR_META = "author";
		public const string HTML_DESCRIPTION_META = "description";
		public const string HTML_KEYWORDS_META = "keywords";

		/// <summary>Page scope attribute of inline page headers and footers ("NB": not on the last page).</summary>
		public const string AT_PAGE = "pnum";

		/// <summary>URL prefix of the images built into the library.</summary>
		public const string IMAGE_PROTOCOL = "http://elbevio_inner_resource/";
	}
}
