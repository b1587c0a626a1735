namespace org.dorterex.elbevio
{
	using System;
	using System.Drawing;

	/// <summary>Page header or footer of ELBEVIO: a text title and page number line (drawn by
	/// PD4PdfBase), or an HTML template (rendered by ELBEVIO), plus the page background and a
	/// watermark image. Templates may use $title, $currentpage, $totalpages (text) and $T$, $B$,
	/// $E$ (HTML). The page number argument of the getters is the page the mark is painted on.</summary>
	public class PD4PageMark
	{
		public const int ALIGNMENT_LEFT = 0;
		public const int ALIGNMENT_CENTERED = 1;
		public const int ALIGNMENT_RIGHT = 2;

		private string titleTemplate;
		private string pageNumberTemplate;
		private string htmlTemplate;
		private Font font = new Font("Helvetica", 10, FontStyle.Regular, GraphicsUnit.Pixel);
		private Color pageBackgroundColor = Color.Empty;
		private string pageBackgroundImageUrl;
		private int areaHeight = -1;
		private int initialPageNumber = 1;
		private int pagesToSkip;
		private Color color = Color.Black;
		private int titleAlignment = ALIGNMENT_LEFT;
		private int pageNumberAlignment = ALIGNMENT_RIGHT;
		private Uri watermarkUrl;
		private Rectangle watermarkBounds;
		private int watermarkOpacity = -1;

		public virtual string getTitleTemplate(int pageNumber) { return titleTemplate; }
		public virtual string getPageNumberTemplate(int pageNumber) { return pageNumberTemplate; }
		public virtual string getHtmlTemplate(int pageNumber) { return htmlTemplate; }
		public virtual Font getFont(int pageNumber) { return font; }
		/// <summary>Color.Empty when no background color is set.</summary>
		public virtual Color getPageBackgroundColor(int pageNumber) { return pageBackgroundColor; }
		public virtual string getPageBackgroundImageUrl(int pageNumber) { return pageBackgroundImageUrl; }

		public virtual string TitleTemplate { set { titleTemplate = value; } }
		public virtual string PageNumberTemplate { set { pageNumberTemplate = value; } }
		public virtual string HtmlTemplate { set { htmlTemplate = value; } }
		public virtual Font Font { set { font = value; } }
		public virtual Color PageBackgroundColor { set { pageBackgroundColor = value; } }
		public virtual string PageBackgroundImageUrl { set { pageBackgroundImageUrl = value; } }

		/// <summary>Height of the header/footer area in points; negative: computed from the HTML template.</summary>
		public virtual int AreaHeight { get { return areaHeight; } set { areaHeight = value; } }
		public virtual int InitialPageNumber { get { return initialPageNumber; } set { initialPageNumber = value; } }
		public virtual int PagesToSkip { get { return pagesToSkip; } set { pagesToSkip = value; } }
		public virtual Color Color { get { return color; } set { color = value; } }
		public virtual int TitleAlignment { get { return titleAlignment; } set { titleAlignment = value; } }
		public virtual int PageNumberAlignment { get { return pageNumberAlignment; } set { pageNumberAlignment = value; } }

		/// <summary>Watermark image (resolved against the document base), its bounds on the page in points
		/// and its opacity in percent (negative: opaque).</summary>
		public virtual Uri WatermarkUrl { get { return watermarkUrl; } set { watermarkUrl = value; } }
		public virtual Rectangle WatermarkBounds { get { return watermarkBounds; } set { watermarkBounds = value; } }
		public virtual int WatermarkOpacity { get { return watermarkOpacity; } set { watermarkOpacity = value; } }
	}
}
