namespace org.dorterex.elbevio
{
	/// <summary>Conversion process phase constants.
	/// Each constant represents a conversion phase, and can be used 
	/// by a progress listener to compute completion percentage.
	/// </summary>
	public class PD4ProgressConstants
	{
		/// <summary>The constant representing beginning of the prorcessing.
		/// </summary>
		public const int CONVERSION_BEGIN = 0;
		
		/// <summary>The constant representing parsing of the source html page.
		/// </summary>
		public const int HTML_PARSED = 10;
		
		/// <summary>The constant representing parsing the styles and building the
		/// document tree.
		/// </summary>
		public const int DOC_TREE_BUILT = 30;
		
		/// <summary>The constant representing the document tree layout in progress.
		/// </summary>
		public const int HTML_LAYOUT_IN_PROGRESS = 40;
		
		/// <summary>The constant representing the document 
		/// tree layout completed and generating TOC.
		/// </summary>
		public const int HTML_LAYOUT_DONE = 50;
		
		/// <summary>The constant representing the completion of TOC generation.
		/// </summary>
		public const int TOC_GENERATED = 60;
		
		/// <summary>The constant representing the PDF generation in progress.
		/// </summary>
		public const int DOC_OUTPUT_IN_PROGRESS = 80;
		
		/// <summary>The constant representing conversion of one source HTML document
		/// finished and switching to the next one.
		/// </summary>
		public const int NEW_SRC_DOC_BEGIN = 90;
		
		/// <summary>The constant representing the completion of the whole process.
		/// </summary>
		public const int CONVERSION_END = 100;
	}
}
