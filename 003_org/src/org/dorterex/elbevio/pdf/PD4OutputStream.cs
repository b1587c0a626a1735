/*
 * Turns drawing calls made in a top-down, document-wide coordinate space into PDF page content
 * streams. On Close it writes every remaining PDF object, then the cross-reference table and the
 * trailer. Drawing methods convert an absolute y with translateToPage and skip anything above
 * alreadyPrintedTextOffset. Anything below the page bottom is recorded through the mark methods;
 * the rest becomes operators appended to contentBuffer, and prepareStream lazily opens a stream
 * object and puts its clip and flip transform into prologBuffer. startNewPage either moves to the
 * next column or closes the stream and starts a page, advancing currentOffset by
 * NeededScrollDistance so positions below the cut map onto the new page. closeStream uses
 * stateDepth to balance every saved graphics state, and Close must come last because it flushes
 * the open page before epilog writes the document objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
namespace org.dorterex.elbevio.pdf
{
	public partial class PD4OutputStream : PD4PdfBase
	{
		/// <summary>
		/// Passed to the image stream writers in writeDocumentObjects; set through
		/// interpolateImages.
		/// </summary>
		private bool imageInterpolation;

		/// <summary>
		/// Font used by drawText; set by both setFont overloads and saved and restored around the
		/// block printHeaderAndFooter writes.
		/// </summary>
		private PD4FontMeta currentFont;

		/// <summary>
		/// Set only by the embedded-font branch of setFont(PD4FontMetrics) and cleared by the
		/// embedded branch of setFont(Font); drawText then shears the text matrix.
		/// </summary>
		private bool emulateItalic;

		/// <summary>
		/// Same life cycle as emulateItalic; drawText then strokes and fills glyphs with a line
		/// width of fontSize / 40.
		/// </summary>
		private bool emulateBold;

		/// <summary>
		/// Page height from the PageSize setter; updatePageParameters leaves it alone, so the
		/// printable area that sets the scale stays at the first page size.
		/// </summary>
		protected internal int initialPageHeight;

		protected internal int initialPageWidth;

		/// <summary>
		/// Header height in user-space units; subtracted from userSpaceHeight and reset to 0 by
		/// startNewPage for every new page or column.
		/// </summary>
		protected internal int inlineHeaderHeight;

		protected internal int inlineFooterHeight;

		/// <summary>
		/// Read throughout as X = top, Y = left, Width = right and Height = bottom margin, in PDF
		/// points, not as a position and size.
		/// </summary>
		protected internal Rectangle pageInsets;

		/// <summary>
		/// Margins given to each new page meta; recalculateUserSpace uses them for the page's
		/// extended user-space height.
		/// </summary>
		protected internal Rectangle originalPageInsets;

		/// <summary>
		/// Optional settings table; the catalog reads its page-layout entry and writeInfoObject may
		/// read the creation date from it.
		/// </summary>
		protected internal Hashtable extraProperties;

		/// <summary>
		/// Folder of TrueType fonts; any non-blank value makes shouldEmbedFonts true and switches
		/// text to embedded CID fonts.
		/// </summary>
		public string ttfFontEmbeddingDir;

		/// <summary>
		/// Page-relative y above which content counts as printed on the previous page; drawing
		/// calls skip anything that starts above it.
		/// </summary>
		protected internal int alreadyPrintedTextOffset;

		/// <summary>
		/// Size in points; drawText also uses four fifths of it to estimate the distance from
		/// baseline to glyph top.
		/// </summary>
		private int currentFontSize = 12;

		/// <summary>
		/// Defaults are the A4 size in points until PageSize or updatePageParameters change them.
		/// </summary>
		protected internal int pageHeight = 842;

		protected internal int pageWidth = 595;

		/// <summary>
		/// Height of the usable area of the current page or column in user units; markPageBreak can
		/// shrink it, and everything at or below it is deferred.
		/// </summary>
		private int userSpaceHeight = 842;

		/// <summary>
		/// Usable height of a fresh page before header, footer and forced breaks are subtracted;
		/// startNewPage restores userSpaceHeight from it.
		/// </summary>
		private int fullUserSpaceHeight = 842;

		/// <summary>
		/// Width of the source content in user units; the printable width divided by it gives
		/// scale.
		/// </summary>
		private int userSpaceWidth = 595;

		/// <summary>
		/// When false, drawImage and embedImage defer an image that fits a page but crosses the
		/// bottom, instead of letting the clip cut it.
		/// </summary>
		private bool imgSplitEnabled = true;

		/// <summary>
		/// Lowest page-relative y of deferred non-text content; it starts at userSpaceHeight and
		/// only decreases through markUnprintedArea.
		/// </summary>
		protected internal int unprintedAreaStart = 842;

		/// <summary>
		/// Same for deferred text; startNewPage subtracts unprintedAreaStart from it to get the
		/// next alreadyPrintedTextOffset.
		/// </summary>
		protected internal int unprintedTextAreaStart = 842;

		/// <summary>
		/// Lowest y where a forced or deferred break was seen; NeededScrollDistance takes the
		/// smaller of it and unprintedAreaStart.
		/// </summary>
		private int breakAreaStart = 842;

		/// <summary>
		/// Total height of the laid-out document; NewPageNeeded compares the scroll position with
		/// it.
		/// </summary>
		private int actualDocumentHeight;

		/// <summary>
		/// Absolute y mapped to the top of the current page or column; translateToPage subtracts
		/// it.
		/// </summary>
		private int currentOffset;

		/// <summary>
		/// Number of q operators in contentBuffer that closeStream still has to close with Q.
		/// </summary>
		private int stateDepth;

		private string authorName;

		private string description;

		private string keywords;

		private string documentTitle;

		/// <summary>
		/// Makes the first DocumentTitle assignment final.
		/// </summary>
		private bool titleLocked;

		/// <summary>
		/// True between startNewStream and closeStream, while the page's stream object header is
		/// written but its data is not.
		/// </summary>
		private bool streamOpen;

		/// <summary>
		/// Drawing operators of the open stream; closeStream emits them after prologBuffer inside
		/// one saved state.
		/// </summary>
		private System.Text.StringBuilder contentBuffer;

		/// <summary>
		/// Operators closeStream writes after every state is restored, so they use plain page
		/// coordinates; watermarks go here.
		/// </summary>
		private System.Text.StringBuilder overlayBuffer;

		/// <summary>
		/// Clip, transform and background operators that closeStream writes before the content.
		/// </summary>
		private System.Text.StringBuilder prologBuffer;

		/// <summary>
		/// Added by translateToPage; moveOrigin and shiftOriginToBottom change it, and new pages
		/// and columns reset it to 0.
		/// </summary>
		private int originShift;

		private Color lineColor;

		private float lineWidth = 1f;

		/// <summary>
		/// Object 1, the Helvetica font dictionary written first in epilog; the xref lists its
		/// offset ahead of the other objects.
		/// </summary>
		private PD4PdfBase.PD4ObjectMeta firstObject;

		private PD4PdfBase.PD4ObjectMeta encryptObject;

		/// <summary>
		/// Text that startNewStream writes as PDF comment lines into the first page's prolog.
		/// </summary>
		private System.Text.StringBuilder callParameters;

		/// <summary>
		/// Absolute y values of forced page breaks kept by markPageBreak; processNewDocument clears
		/// them.
		/// </summary>
		private ArrayList pageBreaks;

		/// <summary>
		/// Set by a multicolumn markPageBreak so the next startNewPage starts a new page instead of
		/// the next column.
		/// </summary>
		private bool columnBreakForced;

		/// <summary>
		/// When true, most drawing and state operators return at once, so layout passes can run
		/// without writing content.
		/// </summary>
		private bool idleMode;

		/// <summary>
		/// Set by contentGenerationDone; afterwards recalculateUserSpace no longer updates the
		/// current page and setClipPath ignores columnWidth.
		/// </summary>
		private bool generationDone;

		private int columnCount;

		private int columnGap;

		private int currentColumn;

		/// <summary>
		/// Width in PDF points of one column, set only when columnCount &gt; 1 in
		/// recalculateUserSpace.
		/// </summary>
		private int columnWidth;

		/// <summary>
		/// Builds the writer on the base stream, applies the page size, creates the first page meta
		/// and writes the PDF header before any object.
		/// </summary>
		public PD4OutputStream(System.IO.StreamWriter os, bool idle, Size pageSize, Rectangle insets, Hashtable extraProps, int multicolumn, int gap) : base(os)
		{
			// The buffers must exist before any operator is appended.
			aij();
			this.extraProperties = extraProps;
			// Runs before currentPage is built, so the new page meta gets the given size and the
			// scale from recalculateUserSpace.
			PageSize = pageSize;
			originalPageInsets = insets;
			currentPage = new PD4PdfBase.PD4PageMeta(this, pageWidth, pageHeight, initialPageHeight, originalPageInsets, userSpaceWidth, scale, false);
			// The header has to be the first bytes of the output; every object offset in the xref
			// counts from here.
			writeHeader();
			this.idleMode = idle;
			generationDone = false;
			// columnCount and columnGap are assigned after PageSize ran, so the column split
			// enters the scale only on a later PageInsets or setUserSpaceWidth call.
			columnCount = multicolumn;
			columnGap = gap;
		}

		/// <summary>Sets up what the constructor and the first drawing calls use before any page exists:
		/// the content, prolog and overlay buffers of the page stream, the page break list, the line
		/// color and the call parameters (until CallParameters sets them).</summary>
		private void aij()
		{
			contentBuffer = new System.Text.StringBuilder();
			overlayBuffer = new System.Text.StringBuilder();
			prologBuffer = new System.Text.StringBuilder();
			pageBreaks = new ArrayList();
			lineColor = Color.Black;
			callParameters = new System.Text.StringBuilder();
		}

		public static bool Mode
		{
			get
			{
				bool result = false;
				result = true;
				return result;
			}
		}

		public virtual Rectangle OriginalPageInsets
		{
			set
			{
				originalPageInsets = value;
			}
		}

		/// <summary>
		/// Sets both the current and the initial page size and recomputes scale and user-space
		/// height from them.
		/// </summary>
		public virtual Size PageSize
		{
			set
			{
				pageWidth = value.Width;
				pageHeight = value.Height;
				initialPageWidth = value.Width;
				initialPageHeight = value.Height;
				recalculateUserSpace();
			}
		}

		/// <summary>
		/// Recomputes scale and heights at once, since every printable-area value depends on the
		/// margins.
		/// </summary>
		public virtual Rectangle PageInsets
		{
			set
			{
				pageInsets = value;
				recalculateUserSpace();
			}
		}

		public virtual int UserSpaceHeight
		{
			get
			{
				return userSpaceHeight;
			}
		}

		/// <summary>
		/// Distance to scroll to the next page: the higher of the break point and the first
		/// unprinted content. Example: breakAreaStart 796, unprintedAreaStart 700 gives 700.
		/// </summary>
		public virtual int NeededScrollDistance
		{
			get
			{
				if (breakAreaStart < unprintedAreaStart)
				{
					return breakAreaStart;
				}
				return unprintedAreaStart;
			}
		}

		public virtual int CurrentOffset
		{
			get
			{
				return currentOffset;
			}
		}

		/// <summary>
		/// Number of forced breaks recorded since the last processNewDocument.
		/// </summary>
		public virtual int PageBreaksNr
		{
			get
			{
				return pageBreaks.Count;
			}
		}

		public virtual int PageCount
		{
			get
			{
				return pageCounter;
			}
		}

		/// <summary>
		/// Replaces the clip: a Rectangle in user units (its y translated to the page) or a
		/// GraphicsPath closed back to its first point; the clip is always pushed with q.
		/// </summary>
		public virtual object Clip
		{
			set
			{
				if (value is Rectangle)
				{
					Rectangle rectangle = (Rectangle)value;
					Rectangle rectangle2 = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					// Only y is translated; x, width and height stay in user units, since the page
					// transform already scales them.
					rectangle2.Y = translateToPage(rectangle.Y);
					System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
					bool flag = false;
					// An open clip state is popped first, so the new clip replaces the previous
					// one instead of intersecting with it.
					if (getStateDepth() > 0)
					{
						changeStateDepth(-1);
						stringBuilder.Append("Q ");
						flag = true;
					}
					stringBuilder.Append("q ");
					stringBuilder.Append(rectangle2.X).Append(" ");
					// A y more than one page height above the top is written as 0.
					stringBuilder.Append((rectangle2.Y >= -userSpaceHeight) ? rectangle2.Y : 0).Append(" ");
					stringBuilder.Append(rectangle2.Width).Append(" ");
					stringBuilder.Append(rectangle2.Height).Append(" re W n ");
					changeStateDepth(1);
					contentBuffer.Append(stringBuilder.ToString());
					// The Q above dropped the color and line width set inside that state, so both
					// are emitted again.
					if (flag)
					{
						setLineColor(lineColor, false);
						LineThickness = -1;
					}
				}
				else
				{
					if (value is System.Drawing.Drawing2D.GraphicsPath)
					{
						System.Drawing.Drawing2D.GraphicsPath graphicsPath = (System.Drawing.Drawing2D.GraphicsPath)value;
						System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
						bool flag2 = false;
						if (getStateDepth() > 0)
						{
							changeStateDepth(-1);
							stringBuilder2.Append("Q ");
							flag2 = true;
						}
						stringBuilder2.Append("q ");
						// Point coordinates are truncated to int; the first point opens the path
						// with m and each later one adds a line with l.
						for (int i = 0; i < graphicsPath.PathData.Points.Length; i++)
						{
							int num2 = (int)graphicsPath.PathData.Points[i].X;
							int y = translateToPage((int)graphicsPath.PathData.Points[i].Y);
							stringBuilder2.Append(num2).Append(" ");
							stringBuilder2.Append(y).Append(" ");
							if (i == 0)
							{
								stringBuilder2.Append("m ");
							}
							else
							{
								stringBuilder2.Append("l ");
							}
						}
						// A line back to the first point closes the outline; an empty path becomes
						// a single point at 0 0, so W n still has a path.
						if (graphicsPath.PathData.Points.Length > 0)
						{
							stringBuilder2.Append((int)graphicsPath.PathData.Points[0].X).Append(" ");
							stringBuilder2.Append(translateToPage((int)graphicsPath.PathData.Points[0].Y)).Append(" ");
							stringBuilder2.Append("l ");
						}
						else
						{
							stringBuilder2.Append("0 0 m ");
						}
						stringBuilder2.Append("h W n ");
						changeStateDepth(1);
						contentBuffer.Append(stringBuilder2.ToString());
						if (flag2)
						{
							setLineColor(lineColor, false);
							LineThickness = -1;
						}
					}
					else
					{
						System.Console.WriteLine("implement the support for non-Rectangle clips");
					}
				}
			}
		}

		/// <summary>
		/// Emits the line width operator; a negative value keeps lineWidth and only emits it again,
		/// which the state restores rely on.
		/// </summary>
		public virtual int LineThickness
		{
			set
			{
				if (idleMode)
				{
					return;
				}
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				if (value >= 0)
				{
					lineWidth = value;
				}
				stringBuilder.Append("").Append(lineWidth).Append(" w ");
				contentBuffer.Append(stringBuilder.ToString());
			}
		}

		private int getStateDepth()
		{
			return stateDepth;
		}

		public virtual int ActualDocumentHeight
		{
			get
			{
				return actualDocumentHeight;
			}
			set
			{
				actualDocumentHeight = value;
			}
		}

		/// <summary>
		/// True while content remains after the next scroll. Example: currentOffset 2354,
		/// NeededScrollDistance 700, actualDocumentHeight 3000 gives 3054 &gt;= 3000, so false.
		/// </summary>
		public virtual bool NewPageNeeded
		{
			get
			{
				ELBEVIO.debug("NEEDED " + NeededScrollDistance);
				ELBEVIO.debug("CO " + currentOffset);
				if (currentOffset + NeededScrollDistance >= actualDocumentHeight)
				{
					return false;
				}
				return true;
			}
		}

		public virtual bool ImgSplitEnabled
		{
			get
			{
				return imgSplitEnabled;
			}
		}

		public virtual string AuthorName
		{
			set
			{
				authorName = value;
			}
		}

		/// <summary>
		/// Only the first assignment takes effect; later values are ignored because titleLocked
		/// stays set.
		/// </summary>
		public virtual string DocumentTitle
		{
			set
			{
				if (titleLocked)
				{
					return;
				}
				documentTitle = value;
				titleLocked = true;
			}
		}

		public virtual System.Text.StringBuilder CallParameters
		{
			set
			{
				callParameters = value;
			}
		}

		public virtual string Description
		{
			set
			{
				description = value;
			}
		}

		public virtual string Keywords
		{
			set
			{
				keywords = value;
			}
		}

		/// <summary>
		/// Writes the version line and the fixed byte line from the table; an IOException is
		/// swallowed, so the writer keeps running.
		/// </summary>
		private void writeHeader()
		{
			try
			{
				byte[] bytes = SupportClass.getBytes("%PDF-1.4\n");
				byte[] buffer = new byte[]
				{
					(byte)SupportClass.Identity(199L),
					(byte)SupportClass.Identity(229L),
					(byte)SupportClass.Identity(244L),
					(byte)SupportClass.Identity(229L),
					(byte)SupportClass.Identity(240L),
					(byte)SupportClass.Identity(10L)
				};
				this.write(bytes, 0, bytes.Length);
				this.write(buffer, 0, buffer.Length);
			}
			catch (System.IO.IOException)
			{
			}
		}

		/// <summary>
		/// Writes everything after the page content: font object 1, the optional encryption
		/// dictionary, the document objects, the info object, the xref table and the trailer.
		/// </summary>
		protected internal void epilog()
		{
			// Object 1 is the standard Helvetica font named Helv that the form dictionary in
			// writeFieldsObject refers to as 1 0 R.
			this.firstObject = new PD4PdfBase.PD4ObjectMeta(this, 1);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(1).Append(" 0 obj ");
			stringBuilder.Append("<</Type/Font/Subtype/Type1/BaseFont/Helvetica/Name/Helv/Encoding/WinAnsiEncoding>>\nendobj");
			this.WriteLine(stringBuilder.ToString());
			// Strong encryption is written as version 2, 128-bit key, revision 3, otherwise
			// version 1, revision 2; both keys go through writeEscaped.
			if (this.encryptor != null)
			{
				this.encryptObject = this.makeNewObject();
				stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append(this.encryptObject.objectNumber).Append(" 0 obj \n").Append("<< /Filter/Standard ").Append("/P ").Append(this.encryptor.Permissions).Append(" /V ");
				if (this.encryptor.StrongEncryption)
				{
					stringBuilder.Append("2").Append(" /Length 128").Append(" /R 3");
				}
				else
				{
					stringBuilder.Append("1").Append(" /R 2");
				}
				stringBuilder.Append(" /U ");
				this.WriteLine(stringBuilder.ToString());
				this.Flush();
				byte[] userKey = this.encryptor.UserKey;
				this.writeEscaped(userKey, 0, userKey.Length);
				this.WriteLine(" /O ");
				this.Flush();
				byte[] ownerKey = this.encryptor.OwnerKey;
				this.writeEscaped(ownerKey, 0, ownerKey.Length);
				this.WriteLine(" >>\nendobj");
			}
			int num = this.writeDocumentObjects();
			int num2 = this.writeInfoObject();
			// Offset of the xref keyword, saved before writing it, for the startxref line.
			int num3 = this.streamPointer;
			this.WriteLine("xref \n0 " + (this.objectCounter + 1) + " ");
			this.WriteLine("0000000000 65535 f ");
			// Each offset is left-padded to the 10 digits an xref entry needs. Example: 1234 gives
			// "000000" + "1234" = "0000001234".
			string text = Convert.ToString(this.firstObject.ptr);
			if (text.Length < 10)
			{
				text = "0000000000".Substring(text.Length) + text;
			}
			this.WriteLine(text + " 00000 n ");
			// The rest of the xref follows the order of the objects list, so it must match the
			// object numbering from 2 on.
			System.Collections.IEnumerator enumerator = this.objects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = (PD4PdfBase.PD4ObjectMeta)enumerator.Current;
				text = Convert.ToString(pD4ObjectMeta.ptr);
				if (text.Length < 10)
				{
					text = "0000000000".Substring(text.Length) + text;
				}
				this.WriteLine(text + " 00000 n ");
			}
			stringBuilder = new System.Text.StringBuilder();
			// The trailer names the info and catalog objects and the size (highest object number +
			// 1), then the document ID and the encryption dictionary when present.
			stringBuilder.Append("trailer ").Append("<<").Append(" /Info ").Append(num2).Append(" 0 R").Append(" /Root ").Append(num).Append(" 0 R").Append(" /Size ").Append(this.objectCounter + 1).Append(" ").Append(" ").Append(this.dumpDocumentIdString());
			if (this.encryptor != null && this.encryptObject != null)
			{
				stringBuilder.Append(" /Encrypt ").Append(this.encryptObject.objectNumber).Append(" 0 R ");
			}
			stringBuilder.Append(" >> \n");
			stringBuilder.Append("startxref\n").Append(num3).Append("\n%%EOF");
			this.WriteLine(stringBuilder.ToString());
		}

		/// <summary>
		/// Must be the last call: the open page's stream is flushed before epilog writes the
		/// objects that refer to it, then the output closes.
		/// </summary>
		public void Close()
		{
			this.comment(string.Empty);
			this.closeStream();
			this.epilog();
			this.streamOut.Close();
		}

		/// <summary>
		/// Derives scale and the usable heights from page size, margins, column layout and
		/// userSpaceWidth, and resets every deferred-content mark to the new page bottom.
		/// </summary>
		private void recalculateUserSpace()
		{
			// Printable width is page width minus left and right margins; printable height is page
			// height minus top and bottom. Each is kept at least 1.
			int num = Math.Max(1, this.initialPageWidth - this.pageInsets.Y - this.pageInsets.Width);
			int num2 = Math.Max(1, this.initialPageHeight - this.pageInsets.X - this.pageInsets.Height);
			if (this.columnCount > 1)
			{
				// Column width. Example: printable 500, gap 20, 3 columns: (500 + 20) / 3 - 20 =
				// 173 - 20 = 153 points.
				num = Math.Max(1, (num + this.columnGap) / this.columnCount - this.columnGap);
				this.columnWidth = num;
			}
			// Points per user unit. Example: printable width 523, userSpaceWidth 800 gives
			// 0.65375.
			scale = (float)num / (float)this.userSpaceWidth;
			if (this.scale != 0f)
			{
				// Example: printable height 770 / 0.65375 = 1177.8, truncated to 1177, minus
				// header and footer heights in user units.
				userSpaceHeight = (int)((float)num2 / this.scale) - this.inlineFooterHeight - this.inlineHeaderHeight;
				unprintedAreaStart = userSpaceHeight;
				unprintedTextAreaStart = userSpaceHeight;
				breakAreaStart = userSpaceHeight;
				fullUserSpaceHeight = userSpaceHeight;
				// After generation ends the page meta keeps its values; before that it gets the
				// scale and the height of its full original printable area.
				if (this.currentPage != null && !this.generationDone)
				{
					num2 = Math.Max(1, this.pageHeight - this.originalPageInsets.X - this.originalPageInsets.Height);
					this.currentPage.extendedUserSpaceHeight = (int)((float)num2 / this.scale);
					this.currentPage.userSpaceWidth = userSpaceWidth;
					this.currentPage.scale = this.scale;
				}
			}
		}

		/// <summary>
		/// A width of 0 is ignored, since scale would divide by it.
		/// </summary>
		public void setUserSpaceWidth(int x)
		{
			if (x == 0)
			{
				return;
			}
			userSpaceWidth = x;
			this.recalculateUserSpace();
		}

		/// <summary>
		/// Computes the scale recalculateUserSpace would give now, without storing it.
		/// </summary>
		public virtual double getScaleFactor()
		{
			int num = Math.Max(1, this.initialPageWidth - this.pageInsets.Y - this.pageInsets.Width);
			if (this.columnCount > 1)
			{
				num = Math.Max(1, (num + this.columnGap) / this.columnCount - this.columnGap);
			}
			return (double)num / (double)this.userSpaceWidth;
		}

		/// <summary>
		/// Returns the scale of the first page with that number that has header/footer HTML ids,
		/// else the current scale.
		/// </summary>
		public virtual double getScaleFactor(int pageNumber)
		{
			double result = this.getScaleFactor();
			System.Collections.IEnumerator enumerator = this.pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				if (pD4PageMeta.pageNumber == pageNumber && pD4PageMeta.HeaderFooterHtmlIds != null)
				{
					result = pD4PageMeta.scale;
					break;
				}
			}
			return result;
		}

		public void interpolateImages(bool mode)
		{
			imageInterpolation = mode;
		}

		/// <summary>
		/// Applies a new "WxH" page size and/or a new source width to later pages, then widens
		/// userSpaceWidth so the wider of old and new printable widths fits.
		/// </summary>
		public void updatePageParameters(int newUserWidth, string newPageSize)
		{
			bool flag = false;
			if (newPageSize != null)
			{
				SupportClass.Tokenizer tokenizer = new SupportClass.Tokenizer(newPageSize, "x "); // "WxH" as Document.getInitialPageSize gives it
				if (tokenizer.HasMoreTokens())
				{
					string value = tokenizer.NextToken();
					if (tokenizer.HasMoreTokens())
					{
						string value2 = tokenizer.NextToken();
						try
						{
							int num = System.Convert.ToInt32(value);
							int num2 = System.Convert.ToInt32(value2);
							// Unparseable or non-positive sizes are dropped silently and the old
							// size kept.
							if (num > 0 && num2 > 0)
							{
								pageWidth = num;
								pageHeight = num2;
								flag = true;
							}
						}
						catch (System.Exception)
						{
						}
					}
				}
			}
			// A new width sets the scale from the initial printable width, without the column
			// split recalculateUserSpace applies.
			if (newUserWidth > 0)
			{
				userSpaceWidth = newUserWidth;
				int num3 = Math.Max(1, initialPageWidth - pageInsets.Y - pageInsets.Width);
				scale = (float)num3 / (float)userSpaceWidth;
				flag = true;
			}
			// Only fullUserSpaceHeight changes; the current userSpaceHeight waits for the next
			// startNewPage.
			if (flag && this.scale != 0f)
			{
				int num4 = Math.Max(1, pageHeight - pageInsets.X - pageInsets.Height);
				fullUserSpaceHeight = (int)((float)num4 / scale);
				// Example: initial width 595, no side margins, new page 842 wide, scale 1:
				// userSpaceWidth = max(595, 842) = 842.
				if (newUserWidth < 1)
				{
					int num5 = initialPageWidth - pageInsets.Y - pageInsets.Width;
					int num6 = pageWidth - pageInsets.Y - pageInsets.Width;
					userSpaceWidth = Math.Max((int)((float)num5 / scale), (int)((float)num6 / scale));
					return;
				}
				int num7 = pageWidth - pageInsets.Y - pageInsets.Width;
				userSpaceWidth = Math.Max(newUserWidth, (int)((float)num7 / scale));
			}
		}

		/// <summary>
		/// Reserves a header of headerHeight user units on the current page, resets the
		/// deferred-content marks, and stores the height in points on the page meta.
		/// </summary>
		public virtual void allocateHeaderSpace(int headerHeight)
		{
			inlineHeaderHeight = headerHeight;
			userSpaceHeight = fullUserSpaceHeight - inlineFooterHeight - inlineHeaderHeight;
			unprintedAreaStart = userSpaceHeight;
			unprintedTextAreaStart = userSpaceHeight;
			breakAreaStart = userSpaceHeight;
			int num = Math.Max(1, initialPageWidth - pageInsets.Y - pageInsets.Width);
			if (this.columnCount > 1)
			{
				num = Math.Max(1, (num + this.columnGap) / this.columnCount - this.columnGap);
			}
			// Example: column-split printable width 523, userSpaceWidth 800, header 100 units
			// gives (int)(0.65375 * 100) = 65 points.
			float num2 = (float)num / (float)((userSpaceWidth > 0) ? userSpaceWidth : 1);
			currentPage.inlineHeaderHeight = (int)(num2 * (float)headerHeight);
		}

		/// <summary>
		/// Footer counterpart of allocateHeaderSpace; both subtract from the same
		/// fullUserSpaceHeight, so the order of the two calls doesn't matter.
		/// </summary>
		public virtual void allocateFooterSpace(int footerHeight)
		{
			inlineFooterHeight = footerHeight;
			userSpaceHeight = fullUserSpaceHeight - inlineFooterHeight - inlineHeaderHeight;
			unprintedAreaStart = userSpaceHeight;
			unprintedTextAreaStart = userSpaceHeight;
			breakAreaStart = userSpaceHeight;
			int num = Math.Max(1, initialPageWidth - pageInsets.Y - pageInsets.Width);
			if (this.columnCount > 1)
			{
				num = Math.Max(1, (num + this.columnGap) / this.columnCount - this.columnGap);
			}
			float num2 = (float)num / (float)((userSpaceWidth > 0) ? userSpaceWidth : 1);
			currentPage.inlineFooterHeight = (int)(num2 * (float)footerHeight);
		}

		/// <summary>
		/// Source width at which a document docheight units tall scales to exactly the printable
		/// height; 0 returns the current width.
		/// </summary>
		public virtual int computeWidthByHeight(int docheight)
		{
			if (docheight == 0)
			{
				return userSpaceWidth;
			}
			int num = Math.Max(1, initialPageWidth - pageInsets.Y - pageInsets.Width);
			int num2 = Math.Max(1, initialPageHeight - pageInsets.X - pageInsets.Height);
			if (this.columnCount > 1)
			{
				num = Math.Max(1, (num + this.columnGap) / this.columnCount - this.columnGap);
			}
			// Example: printable 523 x 770 and docheight 1540 give 770 / 1540 = 0.5, so 523 / 0.5
			// = 1046.
			float num3 = (float)num2 / (float)docheight;
			if (num3 != 0f)
			{
				return (int)((float)num / num3);
			}
			return userSpaceWidth;
		}

		public virtual int getUserSpaceWidth()
		{
			return userSpaceWidth;
		}

		/// <summary>
		/// Resets userSpaceWidth to match the stored scale of a page with header/footer HTML ids;
		/// the 0.0001 floor keeps a zero scale from dividing by zero.
		/// </summary>
		public virtual void selectPage(int pageNumber)
		{
			System.Collections.IEnumerator enumerator = pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				if (pD4PageMeta.pageNumber == pageNumber && pD4PageMeta.HeaderFooterHtmlIds != null)
				{
					int num = Math.Max(1, pD4PageMeta.pageWidth - pageInsets.Y - pageInsets.Width);
					userSpaceWidth = (int)((float)num / System.Math.Max(0.0001, pD4PageMeta.scale));
					break;
				}
			}
		}

		/// <summary>
		/// Keeps the highest deferred text position; y values at or below the page bottom don't
		/// count.
		/// </summary>
		private void markUnprintedText(int y)
		{
			if (y < userSpaceHeight && unprintedTextAreaStart > y)
			{
				unprintedTextAreaStart = y;
			}
		}

		private void markUnprintedArea(int y)
		{
			if (y < userSpaceHeight && unprintedAreaStart > y)
			{
				unprintedAreaStart = y;
			}
		}

		/// <summary>
		/// Like markUnprintedArea, but y must also be above 0, so a break at the very top cannot
		/// make the scroll distance zero.
		/// </summary>
		private void markBreakArea(int y)
		{
			if (y > 0 && y < userSpaceHeight && breakAreaStart > y)
			{
				breakAreaStart = y;
			}
		}

		/// <summary>
		/// Starts a new pass: forced breaks are forgotten and currentOffset jumps to the top of the
		/// current page. Example: pageCounter 3, userSpaceHeight 1177 gives 2354.
		/// </summary>
		public virtual void processNewDocument()
		{
			pageBreaks.Clear();
			currentOffset = (pageCounter - 1) * userSpaceHeight;
		}

		/// <summary>
		/// Records a forced break at absolute y absY on the current page, ends the usable area
		/// there and optionally changes the geometry of the following pages.
		/// </summary>
		public void markPageBreak(int absY, int newHtmlWidth, string newPageSize, bool multicolumn)
		{
			int num = this.translateToPage(absY);
			// A break within 2 units of a known one counts as the same, so repeated passes don't
			// cut the page twice.
			if (this.pageBreaks.Contains(absY) || this.pageBreaks.Contains(absY + 1) || this.pageBreaks.Contains(absY + 2) || this.pageBreaks.Contains(absY - 1) || this.pageBreaks.Contains(absY - 2))
			{
				return;
			}
			// Breaks at the very top, below the page, or inside already printed text would give an
			// empty or invalid page and are ignored.
			if (num <= 1)
			{
				return;
			}
			if (num <= 0 || num > this.userSpaceHeight || num <= this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (multicolumn)
			{
				this.columnBreakForced = true;
			}
			this.markBreakArea(num);
			this.markUnprintedText(num);
			this.markUnprintedArea(num);
			if (newHtmlWidth > 0 || newPageSize != null)
			{
				this.updatePageParameters(newHtmlWidth, newPageSize);
			}
			// Nothing below the break may be drawn on this page.
			if (this.userSpaceHeight > num)
			{
				this.userSpaceHeight = num;
			}
			// Breaks further down the document were recorded before this one moved the page end
			// up, so they are dropped and kept from this point on only.
			ArrayList arrayList = new ArrayList();
			foreach (int c in pageBreaks)
			{
				if (c > absY)
				{
					arrayList.Add(c);
				}
			}
			for (int num2 = 0; num2 < arrayList.Count; num2++)
			{
				this.pageBreaks.Remove(arrayList[num2]);
			}
			arrayList.Clear();
			this.pageBreaks.Add(absY);
		}

		/// <summary>
		/// Advances to the next column when columns remain and no column break was forced, else
		/// closes the current page stream and opens a new page; either way currentOffset moves down
		/// by NeededScrollDistance.
		/// </summary>
		public void startNewPage()
		{
			// Column branch: the same page and stream stay, only the clip and transform move right
			// through startColumn.
			if (!this.columnBreakForced && this.columnCount > 1 && this.currentColumn < this.columnCount - 1)
			{
				this.currentColumn++;
				int num = this.NeededScrollDistance;
				if (num <= 0)
				{
					num = 1;
				}
				// At least 1 so layout always moves forward even when nothing was placed.
				this.currentOffset += num;
				this.originShift = 0;
				this.inlineFooterHeight = 0;
				this.inlineHeaderHeight = 0;
				// Example: deferred text at 796 and other content at 700 give 96; on the next
				// page, text that starts above 96 was printed on this page and is skipped.
				this.alreadyPrintedTextOffset = this.unprintedTextAreaStart - this.unprintedAreaStart;
				this.userSpaceHeight = this.fullUserSpaceHeight - this.inlineFooterHeight - this.inlineHeaderHeight;
				this.unprintedAreaStart = this.userSpaceHeight;
				this.unprintedTextAreaStart = this.userSpaceHeight;
				this.breakAreaStart = this.userSpaceHeight;
				this.startColumn();
				return;
			}
			// Page branch: the stream is written before the new page meta becomes currentPage, so
			// it is stored with the old page's object number.
			this.closeStream();
			this.currentPage = new PD4PdfBase.PD4PageMeta(this, this.pageWidth, this.pageHeight, this.initialPageHeight, this.originalPageInsets, this.userSpaceWidth, this.scale, false);
			int num2 = this.NeededScrollDistance;
			this.columnBreakForced = false;
			if (num2 <= 0)
			{
				num2 = 1;
			}
			this.currentOffset += num2;
			this.originShift = 0;
			this.inlineFooterHeight = 0;
			this.inlineHeaderHeight = 0;
			this.alreadyPrintedTextOffset = this.unprintedTextAreaStart - this.unprintedAreaStart;
			this.userSpaceHeight = this.fullUserSpaceHeight - this.inlineFooterHeight - this.inlineHeaderHeight;
			this.unprintedAreaStart = this.userSpaceHeight;
			this.unprintedTextAreaStart = this.userSpaceHeight;
			this.breakAreaStart = this.userSpaceHeight;
			this.prologBuffer = new System.Text.StringBuilder();
			this.currentColumn = 0;
			this.startNewStream();
		}

		/// <summary>
		/// Opens a separate stream object for a header or footer of page pageNumber and takes the
		/// geometry of that page's parent meta.
		/// </summary>
		public virtual void startHtmlHeaderFooterObject(int pageNumber)
		{
			if (streamOpen)
			{
				closeStream();
			}
			currentOffset = 0;
			prologBuffer = new System.Text.StringBuilder();
			PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = makeNewObject();
			WriteLine(string.Concat(string.Empty, pD4ObjectMeta.objectNumber, " 0 obj"));
			// Two q levels are opened (stateDepth 2), so closeStream closes both after the
			// content.
			prologBuffer = new System.Text.StringBuilder("q ");
			stateDepth = 1;
			PD4PdfBase.PD4PageMeta pD4PageMeta = new PD4PdfBase.PD4PageMeta(this, pageNumber, pD4ObjectMeta.objectNumber);
			currentPage = pD4PageMeta;
			currentPage.assignObject(pD4ObjectMeta);
			LineThickness = -1;
			setLineColor(lineColor, false);
			setLineCapStyle();
			streamOpen = true;
			prologBuffer.Append("q ");
			stateDepth++;
			// Drawing then uses the parent's full printable height and scale, not the margins of
			// the body layout.
			if (pD4PageMeta.parent != null)
			{
				userSpaceHeight = pD4PageMeta.parent.extendedUserSpaceHeight;
				fullUserSpaceHeight = pD4PageMeta.parent.extendedUserSpaceHeight;
				scale = pD4PageMeta.parent.scale;
				pageHeight=pD4PageMeta.parent.pageHeight;
				pageWidth=pD4PageMeta.parent.pageWidth;
			}
		}

		/// <summary>
		/// Stores the header and footer marks on the page and, once per page, appends a fixed text
		/// block to the prolog; the caller's font and size are put back afterwards.
		/// </summary>
		public void printHeaderAndFooter(PD4PageMark header, PD4PageMark footer)
		{
			PD4FontMeta pD4FontMeta = currentFont;
			int num = currentFontSize;
			currentPage.header = header;
			currentPage.footer = footer;
			if (!currentPage.watermarked)
			{
				string text = "\r\n44.758003 -17.877008 Td\r\n";
				org.dorterex.font.PD4FontMetrics pD4FontMetrics = dataCache.getFontMetrics(new string[]
				{
					"Times New Roman"
				}, System.Drawing.FontStyle.Regular, 12, true, text);
				setFont(pD4FontMetrics);
				if (shouldEmbedFonts() && currentPage.currentPageFont is PD4TrueTypeFontMeta)
				{
					PD4TrueTypeFontMeta pD4TrueTypeFontMeta = (PD4TrueTypeFontMeta)currentPage.currentPageFont;
					pD4TrueTypeFontMeta.registerChars("TODO");
					string str = pD4TrueTypeFontMeta.Tt.convertToHex("TODO");
					text = "<" + str + "> Tj\r\n";
				}
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append("\r\n").Append("q ").Append(5).Append(" w 1 0 0 1 ").Append("231.053497296567 ").Append(5).Append(" cm ").Append("\r\n/Span <</Lang (cs-CZ) >>BDC BT \r\n").Append(currentFont.Reference).Append(" ").Append(currentFontSize).Append(" Tf \r\n").Append(text).Append("ET\r\n").Append("EMC ").Append("Q ");
				prologBuffer.Append(stringBuilder.ToString());
				currentPage.watermarked = true;
			}
			currentFont = pD4FontMeta;
			currentFontSize = num;
		}

		/// <summary>
		/// Selects a System.Drawing font: an embedded TrueType font when a font folder is set and
		/// the font file is found, else a standard PDF font chosen by name and style.
		/// </summary>
		public void setFont(Font font)
		{
			string text = font.Name;
			text = font.Name;
			if (shouldEmbedFonts())
			{
				text = "PD4Font-" + font.Name.ToLower();
				org.dorterex.font.TrueType tTF = org.dorterex.font.FontCache.getTTF(font);
				if (tTF != null)
				{
					PD4FontMeta pD4FontMeta = lookupTrueTypeFont(font, tTF);
					// The page registers the font under a key of lower-cased name plus numeric
					// style, so each style of a family gets its own resource.
					currentPage.setCurrentFont(text + (int)font.Style, pD4FontMeta);
					currentFont = pD4FontMeta;
					currentFontSize = (int)font.Size;
					emulateItalic = false;
					emulateBold = false;
					return;
				}
			}
			// Standard branch: the font name is mapped to a PDF font name first.
			string name = PD4IOBase.javaFontToPdf(font.Name, font.Style);
			PD4FontMeta pD4FontMeta2 = this.lookupFont(name, font.Style);
			currentPage.setCurrentFont(name + font.Style, pD4FontMeta2);
			currentFont = pD4FontMeta2;
			currentFontSize = (int)font.Size;
		}

		/// <summary>
		/// Same choice as setFont(Font) for font metrics; only the embedded branch takes the
		/// emulated italic and bold flags from the metrics.
		/// </summary>
		public override void setFont(org.dorterex.font.PD4FontMetrics fm)
		{
			string name = PD4IOBase.javaFontToPdf(fm.FontFace, fm.FontStyle);
			if (shouldEmbedFonts() && fm != null && fm.Tt != null)
			{
				PD4FontMeta pD4FontMeta = this.lookupTrueTypeFont(fm.FontFace, fm.FontStyle, fm.Tt);
				currentPage.setCurrentFont(fm.FontFace + PD4FontMeta.cool(fm.FontStyle), pD4FontMeta);
				currentFont = pD4FontMeta;
				currentFontSize = (int)fm.FontSize;
				emulateItalic = fm.EmulateItalic;
				emulateBold = fm.EmulateBold;
				return;
			}
			PD4FontMeta pD4FontMeta2 = this.lookupFont(name, fm.FontStyle);
			currentPage.setCurrentFont(name + pD4FontMeta2.Style, pD4FontMeta2);
			currentFont = pD4FontMeta2;
			currentFontSize = (int)fm.FontSize;
		}

		/// <summary>
		/// Finds a font in the fonts table under the key name + "_" + cool(style), else builds a
		/// new PD4FontMeta.
		/// </summary>
		private PD4FontMeta lookupFont(string name, FontStyle style)
		{
			PD4FontMeta pD4FontMeta = (PD4FontMeta)this.fonts[name + "_" + PD4FontMeta.cool(style)];
			if (pD4FontMeta == null)
			{
				pD4FontMeta = new PD4FontMeta(name, style, this);
			}
			return pD4FontMeta;
		}

		/// <summary>
		/// Same for embedded fonts, under a key that starts with "PD4Font-" and ends with the
		/// numeric style.
		/// </summary>
		private PD4FontMeta lookupTrueTypeFont(Font font, org.dorterex.font.TrueType tt)
		{
			PD4FontMeta pD4FontMeta = (PD4FontMeta)this.fonts["PD4Font-" + font.Name + "_" + (int)font.Style];
			if (pD4FontMeta == null)
			{
				pD4FontMeta = new PD4TrueTypeFontMeta(font.Name, font.Style, tt, this);
			}
			return pD4FontMeta;
		}

		private PD4FontMeta lookupTrueTypeFont(string name, FontStyle style, org.dorterex.font.TrueType tt)
		{
			PD4FontMeta pD4FontMeta = (PD4FontMeta)this.fonts["PD4Font-" + name + "_" + PD4FontMeta.cool(style)];
			if (pD4FontMeta == null)
			{
				pD4FontMeta = new PD4TrueTypeFontMeta(name, style, tt, this);
			}
			return pD4FontMeta;
		}

		/// <summary>
		/// Called before every drawing append: opens a stream if none is open and, once per stream,
		/// writes the clip and page transform into the prolog.
		/// </summary>
		private void prepareStream()
		{
			if (!this.streamOpen)
			{
				this.startNewStream();
			}
			if (!this.streamInitialized)
			{
				this.setClipPath();
				this.writeTransformation();
				this.streamInitialized = true;
			}
		}

		/// <summary>
		/// Writes, in this order, empty streams for pages that have none, header/footer objects,
		/// all font objects and one page object per page whose parent is pagesObjectNumber.
		/// </summary>
		private void writePageObjects(int pagesObjectNumber)
		{
			System.Collections.IEnumerator enumerator = this.pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				// A page left without drawn content still needs a Contents reference, so it gets
				// an empty stream.
				if (pD4PageMeta.obj == null)
				{
					pD4PageMeta.assignObject(this.createEmptyPageStream());
				}
			}
			enumerator = this.pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta2 = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				pD4PageMeta2.createHeaderFooterObject(pD4PageMeta2.pageWidth, pD4PageMeta2.pageHeight, this.pageInsets, this.documentTitle);
			}
			enumerator = this.fonts.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4FontMeta pD4FontMeta = (PD4FontMeta)enumerator.Current;
				// An embedded font is written as font file stream, descriptor, CIDFont dictionary,
				// ToUnicode stream and Type0 font; the page resources point to the last one.
				if (this.shouldEmbedFonts() && pD4FontMeta is PD4TrueTypeFontMeta)
				{
					string text = ((PD4TrueTypeFontMeta)pD4FontMeta).UsedChars;
					org.dorterex.font.TrueType tt = ((PD4TrueTypeFontMeta)pD4FontMeta).Tt;
					Hashtable hashtable = tt.setUsedChars(text);
					// No used characters: only a placeholder descriptor object is written.
					if (hashtable.Count == 0)
					{
						pD4FontMeta.ObjectNumber = pD4FontMeta.createFontDescObj("Not-A-Font, Use X");
					}
					else
					{
						try
						{
							// The font file is cut to the used glyphs, and the stream's object
							// number goes into the descriptor.
							byte[] fontBytes = tt.getOptimizedFontBytes(hashtable);
							int d = this.printPdfStreamObject(fontBytes, -1);
							int num = this.makeNewObject().objectNumber;
							System.Text.StringBuilder stringBuilder = PD4IOBase.startObject(num);
							string fontDescriptor = tt.getFontDescriptor(d);
							stringBuilder.Append(fontDescriptor);
							stringBuilder.Append(PD4IOBase.endObject());
							this.WriteLine(stringBuilder.ToString());
							int num2 = this.makeNewObject().objectNumber;
							stringBuilder = PD4IOBase.startObject(num2);
							string text2 = "Adobe";
							string text3 = "Identity";
							// With encryption the two CIDFont identification strings are encrypted
							// with this object's key and written as hex; without it they are
							// literal strings.
							if (this.encryptor != null)
							{
								byte[] bytes = SupportClass.getBytes(text2);
								this.encryptor.init(num2);
								this.encryptor.encrypt(bytes, bytes);
								string hex = PD4IOBase.arrayToHexString(bytes);
								text2 = "<" + hex + ">";
								bytes = SupportClass.getBytes(text3);
								this.encryptor.init(num2);
								this.encryptor.encrypt(bytes, bytes);
								string hex2 = PD4IOBase.arrayToHexString(bytes);
								text3 = "<" + hex2 + ">";
							}
							else
							{
								text2 = "(" + text2 + ")";
								text3 = "(" + text3 + ")";
							}
							fontDescriptor = tt.getCIDFontType2(num, hashtable, text2, text3);
							stringBuilder.Append(fontDescriptor);
							stringBuilder.Append(PD4IOBase.endObject());
							this.WriteLine(stringBuilder.ToString());
							fontDescriptor = tt.getToUnicode(hashtable);
							fontBytes = SupportClass.getBytes(fontDescriptor, "ISO-8859-1");
							int d2 = this.printPdfStreamObject(fontBytes, -1);
							int num3 = this.makeNewObject().objectNumber;
							stringBuilder = PD4IOBase.startObject(num3);
							fontDescriptor = tt.getFontBaseType(num2, d2);
							stringBuilder.Append(fontDescriptor);
							stringBuilder.Append(PD4IOBase.endObject());
							this.WriteLine(stringBuilder.ToString());
							pD4FontMeta.ObjectNumber = num3;
						}
						catch (System.IO.IOException e)
						{
							SupportClass.WriteStackTrace(e, System.Console.Error);
						}
					}
				}
				else
				{
					// Standard fonts need only their font dictionary.
					pD4FontMeta.ObjectNumber = pD4FontMeta.createFontDescObj(null);
				}
			}
			enumerator = this.pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta3 = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
				pD4PageMeta3.PageObjectNumber = pD4ObjectMeta.objectNumber;
				System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
				stringBuilder2.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
				stringBuilder2.Append("/Type/Page/Resources<<");
				System.Collections.IEnumerator enumerator2 = pD4PageMeta3.pageFonts.Values.GetEnumerator();
				bool flag = false;
				if (pD4PageMeta3.pageFonts.Values.Count > 0)
				{
					stringBuilder2.Append("/Font<<");
					flag = true;
				}
				while (enumerator2.MoveNext())
				{
					PD4FontMeta pD4FontMeta2 = (PD4FontMeta)enumerator2.Current;
					// Fonts that got no object number are left out of the resources.
					if (pD4FontMeta2.ObjectNumber > 0)
					{
						stringBuilder2.Append(pD4FontMeta2.Reference).Append(" ")
							.Append(pD4FontMeta2.ObjectNumber).Append(" 0 R");
					}
				}
				if (flag)
				{
					stringBuilder2.Append(">>");
				}
				SupportClass.HashSetSupport images = pD4PageMeta3.images;
				SupportClass.ListCollectionSupport sortedImages = SupportClass.CreateCollection(images);
				SupportClass.CollectionsManager.Sort(sortedImages, new PD4OutputStream.ImagePathComparer(this));
				enumerator2 = images.GetEnumerator();
				flag = false;
				if (images.Count > 0)
				{
					stringBuilder2.Append("/XObject<<");
					flag = true;
				}
				while (enumerator2.MoveNext())
				{
					PD4PdfBase.PD4ImageMeta pD4ImageMeta = (PD4PdfBase.PD4ImageMeta)enumerator2.Current;
					// Images without an object number were never written by writeDocumentObjects
					// and are skipped; a mask is listed under the image id plus "-mask".
					if (pD4ImageMeta.objectNumber < 0)
					{
						continue;
					}
					stringBuilder2.Append("/").Append(pD4ImageMeta.id).Append(" ").Append(pD4ImageMeta.objectNumber).Append(" 0 R");
					if (pD4ImageMeta.maskObjectNumber > 0)
					{
						stringBuilder2.Append("/").Append(pD4ImageMeta.id + "-mask").Append(" ").Append(pD4ImageMeta.maskObjectNumber).Append(" 0 R");
					}
				}
				if (flag)
				{
					stringBuilder2.Append(">>");
				}
				stringBuilder2.Append(">>");
				stringBuilder2.Append("/Parent ").Append(pagesObjectNumber).Append(" 0 R");
				int headerFooterId = pD4PageMeta3.HeaderFooterId;
				System.Collections.ArrayList headerFooterHtmlIds = pD4PageMeta3.HeaderFooterHtmlIds;
				// With header/footer content, Contents becomes an array: HTML header/footer
				// streams, then the header/footer object, then the page stream, painted in that
				// order.
				if (headerFooterId > 0 || headerFooterHtmlIds.Count != 0)
				{
					stringBuilder2.Append("/Contents[");
					if (headerFooterHtmlIds.Count != 0)
					{
						enumerator2 = headerFooterHtmlIds.GetEnumerator();
						while (enumerator2.MoveNext())
						{
							string str = (string)enumerator2.Current;
							stringBuilder2.Append(str).Append(" 0 R ");
						}
					}
					if (headerFooterId > 0)
					{
						stringBuilder2.Append(headerFooterId).Append(" 0 R ");
					}
					stringBuilder2.Append(pD4PageMeta3.obj.objectNumber).Append(" 0 R]");
				}
				else
				{
					stringBuilder2.Append("/Contents ").Append(pD4PageMeta3.obj.objectNumber).Append(" 0 R");
				}
				// MediaBox uses the page's own size, so pages sized by updatePageParameters keep
				// their dimensions.
				stringBuilder2.Append("/MediaBox[0 0 ").Append(pD4PageMeta3.pageWidth).Append(" ").Append(pD4PageMeta3.pageHeight).Append("]");
				System.Text.StringBuilder stringBuilder3 = null;
				System.Collections.IEnumerator enumerator3 = this.hyperlinks.GetEnumerator();
				while (enumerator3.MoveNext())
				{
					PD4PdfBase.PD4Hyperlink pD4Hyperlink = (PD4PdfBase.PD4Hyperlink)enumerator3.Current;
					// Hyperlinks store the pageCounter of their creation, which is compared with
					// pageNumber + 1.
					if (pD4Hyperlink.page != pD4PageMeta3.pageNumber + 1)
					{
						continue;
					}
					if (stringBuilder3 == null)
					{
						stringBuilder3 = new System.Text.StringBuilder("/Annots[");
					}
					stringBuilder3.Append(pD4Hyperlink.obj.objectNumber).Append(" 0 R ");
				}
				if (pD4PageMeta3.annotations != null)
				{
					if (stringBuilder3 == null)
					{
						stringBuilder3 = new System.Text.StringBuilder("/Annots[");
					}
					enumerator3 = pD4PageMeta3.annotations.GetEnumerator();
					while (enumerator3.MoveNext())
					{
						PD4PdfBase.PD4Annotation pD4Annotation = (PD4PdfBase.PD4Annotation)enumerator3.Current;
						stringBuilder3.Append(pD4Annotation.obj.objectNumber);
						stringBuilder3.Append(" 0 R ");
					}
				}
				if (pD4PageMeta3.formElements != null)
				{
					if (stringBuilder3 == null)
					{
						stringBuilder3 = new System.Text.StringBuilder("/Annots[");
					}
					enumerator3 = pD4PageMeta3.formElements.GetEnumerator();
					while (enumerator3.MoveNext())
					{
						PD4PdfBase.PD4FormElement pD4FormElement = (PD4PdfBase.PD4FormElement)enumerator3.Current;
						stringBuilder3.Append(pD4FormElement.obj.objectNumber);
						stringBuilder3.Append(" 0 R ");
					}
				}
				if (stringBuilder3 != null)
				{
					stringBuilder3.Append("]");
					stringBuilder2.Append(stringBuilder3.ToString());
				}
				stringBuilder2.Append(PD4IOBase.endObject());
				this.WriteLine(stringBuilder2.ToString());
			}
		}

		/// <summary>
		/// The Pages object number is reserved first so every page object can name it as Parent;
		/// updateOffset then records where the Pages object is actually written.
		/// </summary>
		private int writePagesObject()
		{
			PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
			this.writePageObjects(pD4ObjectMeta.objectNumber);
			pD4ObjectMeta.updateOffset();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
			stringBuilder.Append("/Type/Pages");
			stringBuilder.Append("/Count ").Append(this.pageCounter);
			stringBuilder.Append("/Kids[");
			System.Collections.IEnumerator enumerator = this.pages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4PageMeta pD4PageMeta = (PD4PdfBase.PD4PageMeta)enumerator.Current;
				stringBuilder.Append(pD4PageMeta.pageObjectNumber).Append(" 0 R ");
			}
			stringBuilder.Append("]");
			stringBuilder.Append(PD4IOBase.endObject());
			this.WriteLine(stringBuilder.ToString());
			enumerator = this.hyperlinks.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4Hyperlink pD4Hyperlink = (PD4PdfBase.PD4Hyperlink)enumerator.Current;
				pD4Hyperlink.printItself();
			}
			return pD4ObjectMeta.objectNumber;
		}

		/// <summary>
		/// Writes each destination object and then a names dictionary listing them; returns -1 when
		/// no destination was added, so the catalog omits /Names.
		/// </summary>
		private int writeNamesObject()
		{
			if (this.destinations != null)
			{
				System.Collections.IEnumerator enumerator = this.destinations.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4Destination pD4Destination = (PD4PdfBase.PD4Destination)enumerator.Current;
					pD4Destination.printObject();
				}
				PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
				stringBuilder.Append("/Dests<</Names[");
				this.WriteLine(stringBuilder.ToString());
				this.Flush();
				enumerator = this.destinations.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4Destination pD4Destination2 = (PD4PdfBase.PD4Destination)enumerator.Current;
					pD4Destination2.printName(pD4ObjectMeta.objectNumber);
				}
				this.WriteLine("]>>");
				this.WriteLine(PD4IOBase.endObject());
				return pD4ObjectMeta.objectNumber;
			}
			return -1;
		}

		/// <summary>
		/// Writes the form dictionary listing every form field with Helv as default font; returns
		/// -1 when there are no fields.
		/// </summary>
		private int writeFieldsObject()
		{
			if (this.formElements != null)
			{
				PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
				stringBuilder.Append("/Fields[");
				this.WriteLine(stringBuilder.ToString());
				this.Flush();
				System.Collections.IEnumerator enumerator = this.formElements.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4FormElement pD4FormElement = (PD4PdfBase.PD4FormElement)enumerator.Current;
					this.WriteLine(pD4FormElement.obj.objectNumber + " 0 R ");
				}
				this.WriteLine("]/DR<</Font<</Helv 1 0 R>>>>/DA" + this.getEncodedHexString("/Helv 0 Tf 0 g", pD4ObjectMeta.objectNumber, true) + ">");
				this.WriteLine(PD4IOBase.endObject());
				return pD4ObjectMeta.objectNumber;
			}
			return -1;
		}

		/// <summary>
		/// Writes the outline items and their root; returns -1 when no bookmark was added.
		/// </summary>
		private int writeOutlines()
		{
			if (this.outlines != null)
			{
				int num = -1;
				int num2 = -1;
				int num3 = 0;
				// Marks which levels have real (non-dummy) entries; levels go up to 6.
				bool[] array = new bool[7];
				PD4PdfBase.PD4Outline pD4Outline2 = null;
				System.Collections.IEnumerator enumerator = this.outlines.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4Outline pD4Outline = (PD4PdfBase.PD4Outline)enumerator.Current;
					if (!pD4Outline.dummy)
					{
						array[pD4Outline.level] = true;
					}
					if (pD4Outline.level == 1)
					{
						pD4Outline2 = pD4Outline;
						if (num < 0)
						{
							num = pD4Outline.obj.objectNumber;
						}
						num2 = pD4Outline.obj.objectNumber;
						num3++;
					}
				}
				// Reserved before the items are printed, since each item names the root as parent;
				// updateOffset fixes its xref position afterwards.
				PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
				// A single unlabeled top item (id -1), and any chain of single unlabeled children
				// under it, is skipped: its children become the top level.
				if (num3 == 1 && pD4Outline2.id == -1)
				{
					while (pD4Outline2.children.Count == 1 && ((PD4PdfBase.PD4Outline)pD4Outline2.children[0]).id==-1)
					{
						pD4Outline2 = (PD4PdfBase.PD4Outline)pD4Outline2.children[0];
					}
					num3 = pD4Outline2.children.Count;
					num = -1;
					enumerator = pD4Outline2.children.GetEnumerator();
					while (enumerator.MoveNext())
					{
						PD4PdfBase.PD4Outline pD4Outline3 = (PD4PdfBase.PD4Outline)enumerator.Current;
						pD4Outline3.printItself(pD4ObjectMeta.objectNumber, array);
						if (num < 0)
						{
							num = pD4Outline3.obj.objectNumber;
						}
						num2 = pD4Outline3.obj.objectNumber;
					}
				}
				else
				{
					enumerator = this.outlines.GetEnumerator();
					while (enumerator.MoveNext())
					{
						PD4PdfBase.PD4Outline pD4Outline4 = (PD4PdfBase.PD4Outline)enumerator.Current;
						if (pD4Outline4.level == 1)
						{
							pD4Outline4.printItself(pD4ObjectMeta.objectNumber, array);
						}
					}
				}
				pD4ObjectMeta.updateOffset();
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
				stringBuilder.Append("/Type/Outlines");
				stringBuilder.Append("/Count ").Append(num3);
				stringBuilder.Append("/First ").Append(num).Append(" 0 R");
				stringBuilder.Append("/Last ").Append(num2).Append(" 0 R");
				stringBuilder.Append(PD4IOBase.endObject());
				this.WriteLine(stringBuilder.ToString());
				return pD4ObjectMeta.objectNumber;
			}
			return -1;
		}

		/// <summary>
		/// Writes images, annotations and form fields, then pages, outlines, names and form
		/// objects, and finally the catalog, whose object number it returns as the root.
		/// </summary>
		private int writeDocumentObjects()
		{
			System.Collections.ICollection collection = this.docImages.Values;
			SupportClass.ListCollectionSupport listCollectionSupport = SupportClass.CreateCollection(collection);
			// Sorting by path fixes the image object order regardless of hash table order.
			SupportClass.CollectionsManager.Sort(listCollectionSupport, new PD4OutputStream.DocImagePathComparer(this));
			System.Collections.IEnumerator enumerator = listCollectionSupport.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4ImageMeta pD4ImageMeta = (PD4PdfBase.PD4ImageMeta)enumerator.Current;
				// Images given as encoded data are written as one stream, either prepared with a
				// header or as JPEG data.
				if (pD4ImageMeta.idata != null)
				{
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
					pD4ImageMeta.objectNumber = pD4ObjectMeta.objectNumber;
					this.WriteLine(string.Concat(string.Empty, pD4ObjectMeta.objectNumber, " 0 obj "));
					this.Flush();
					if (pD4ImageMeta.ihead != null)
					{
						pD4ImageMeta.copyPreparedStream(pD4ObjectMeta.objectNumber);
					}
					else
					{
						pD4ImageMeta.copyJPEGStream(pD4ObjectMeta.objectNumber, this.imageInterpolation);
					}
					this.WriteLine("endobj");
				}
				else
				{
					// Other images get a mask object first, then the image object, and the pixels
					// captured for the mask are reused for the image stream.
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta2 = this.makeNewObject();
					pD4ImageMeta.maskObjectNumber = pD4ObjectMeta2.objectNumber;
					this.WriteLine(string.Concat(string.Empty, pD4ObjectMeta2.objectNumber, " 0 obj "));
					SupportClass.PixelCapturer pixels = pD4ImageMeta.writeMaskStream(pD4ObjectMeta2.objectNumber);
					// endobj closes the mask object only if maskObjectNumber is still positive
					// after writeMaskStream.
					if (pD4ImageMeta.maskObjectNumber > 0)
					{
						this.WriteLine("endobj");
					}
					pD4ObjectMeta2 = this.makeNewObject();
					pD4ImageMeta.objectNumber = pD4ObjectMeta2.objectNumber;
					this.WriteLine(string.Concat(string.Empty, pD4ObjectMeta2.objectNumber, " 0 obj "));
					pD4ImageMeta.writeStream(pD4ObjectMeta2.objectNumber, pixels, this.imageInterpolation);
					this.WriteLine("endobj");
				}
			}
			// Each annotation uses five objects: parameters, embedded content, file specification
			// and two appearance streams, then the annotation itself.
			if (this.annotations != null)
			{
				enumerator = this.annotations.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4Annotation pD4Annotation = (PD4PdfBase.PD4Annotation)enumerator.Current;
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta3 = this.makeNewObject();
					pD4Annotation.printParamsObject(pD4ObjectMeta3);
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta4 = this.makeNewObject();
					pD4Annotation.printContentObject(pD4ObjectMeta4, pD4ObjectMeta3.objectNumber);
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta5 = this.makeNewObject();
					pD4Annotation.printFsObject(pD4ObjectMeta5, pD4ObjectMeta4.objectNumber);
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta6 = this.makeNewObject(); // the page refers to every annotation: it is written with or without an icon
					pD4Annotation.printApObject(pD4ObjectMeta6, pD4Annotation.position.Width, pD4Annotation.position.Height);
					PD4PdfBase.PD4ObjectMeta pD4ObjectMeta7 = this.makeNewObject();
					pD4Annotation.printApObject(pD4ObjectMeta7, pD4Annotation.position.Width, pD4Annotation.position.Height);
					pD4Annotation.printObject(pD4ObjectMeta5.objectNumber, pD4ObjectMeta6.objectNumber, pD4ObjectMeta7.objectNumber);
				}
			}
			if (this.formElements != null)
			{
				enumerator = this.formElements.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4FormElement pD4FormElement = (PD4PdfBase.PD4FormElement)enumerator.Current;
					// Type 3 is the radio group: its on and off appearances are shared by all
					// options, and the group is printed last without appearances.
					if (pD4FormElement.type == 3)
					{
						PD4PdfBase.PD4ObjectMeta aping = pD4FormElement.printApObject(pD4FormElement.position.Width, pD4FormElement.position.Height, 1);
						PD4PdfBase.PD4ObjectMeta apingOff = pD4FormElement.printApObject(pD4FormElement.position.Width, pD4FormElement.position.Height, 2);
						System.Collections.IEnumerator enumerator2 = pD4FormElement.children.GetEnumerator();
						while (enumerator2.MoveNext())
						{
							PD4PdfBase.PD4FormElement pD4FormElement2 = (PD4PdfBase.PD4FormElement)enumerator2.Current;
							pD4FormElement2.printObject(aping, apingOff, null);
						}
						pD4FormElement.printObject(null, null, null);
					}
					else
					{
						PD4PdfBase.PD4ObjectMeta aping2 = pD4FormElement.printApObject(pD4FormElement.position.Width, pD4FormElement.position.Height, 1);
						PD4PdfBase.PD4ObjectMeta apingOff2 = pD4FormElement.printApObject(pD4FormElement.position.Width, pD4FormElement.position.Height, 2);
						PD4PdfBase.PD4ObjectMeta apingDown = pD4FormElement.printApObject(pD4FormElement.position.Width, pD4FormElement.position.Height, 3);
						pD4FormElement.printObject(aping2, apingOff2, apingDown);
					}
				}
			}
			// Pages come before the catalog, because the catalog needs their object numbers.
			int num = this.writePagesObject();
			int num2 = this.writeOutlines();
			int num3 = this.writeNamesObject();
			int num4 = this.writeFieldsObject();
			PD4PdfBase.PD4ObjectMeta pD4ObjectMeta8 = this.makeNewObject();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta8.objectNumber).ToString());
			stringBuilder.Append("/Type/Catalog").Append("/Pages ").Append(num).Append(" 0 R");
			stringBuilder.Append("/Version/1.4");
			if (num2 > 0)
			{
				stringBuilder.Append("/Outlines ").Append(num2).Append(" 0 R");
				stringBuilder.Append("/PageMode/UseOutlines");
			}
			if (this.documentTitle != null)
			{
				stringBuilder.Append("/ViewerPreferences<</DisplayDocTitle true>>");
			}
			if (num3 > 0)
			{
				stringBuilder.Append("/Names ").Append(num3).Append(" 0 R");
			}
			if (num4 > 0)
			{
				stringBuilder.Append("/AcroForm ").Append(num4).Append(" 0 R");
			}
			// The layout name from the extra properties is matched case-insensitively against six
			// names; anything else, or no properties, gives OneColumn.
			if (this.extraProperties != null)
			{
				string text = (string)this.extraProperties["pdf-page-layout"];
				if (text == null)
				{
					text = string.Empty;
				}
				text = text.ToUpper();
				string text2 = null;
				if ("SPLIT".ToUpper().Equals(text))
				{
					text2 = "SPLIT";
				}
				else if ("SINGLE".ToUpper().Equals(text))
				{
					text2 = "SINGLE";
				}
				else if ("2UP".ToUpper().Equals(text))
				{
					text2 = "2UP";
				}
				else if ("INVERT".ToUpper().Equals(text))
				{
					text2 = "INVERT";
				}
				else if ("FOLD".ToUpper().Equals(text))
				{
					text2 = "FOLD";
				}
				else if ("SLIDES".ToUpper().Equals(text))
				{
					text2 = "SLIDES";
				}
				if (text2 != null)
				{
					stringBuilder.Append("/PageLayout/" + text2 + "");
				}
				else
				{
					stringBuilder.Append("/PageLayout/OneColumn");
				}
			}
			else
			{
				stringBuilder.Append("/PageLayout/OneColumn");
			}
			stringBuilder.Append(PD4IOBase.endObject());
			this.WriteLine(stringBuilder.ToString());
			return pD4ObjectMeta8.objectNumber;
		}

		/// <summary>
		/// Writes the document info object: producer, creator, optional author, title, keywords and
		/// subject, all hex-encoded with this object's key, and the creation date.
		/// </summary>
		private int writeInfoObject()
		{
			string text = null;
			try
			{
				// A creation date from the environment or the extra properties is used as given;
				// failures while reading are ignored.
				text = System.Environment.GetEnvironmentVariable("ELBEVIO_NEW");
				if (this.extraProperties != null)
				{
					if (text == null || text.Length == 0)
					{
						text = (string)this.extraProperties["ELBEVIO_NEW"];
					}
				}
			}
			catch (System.Exception)
			{
			}
			// Otherwise the date is built from the current calendar as "D:" plus the date fields,
			// each under 10 padded with a leading zero.
			if (text == null || text.Length == 0)
			{
				System.Globalization.GregorianCalendar gregorianCalendar = new System.Globalization.GregorianCalendar();
				int i = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 13);
				int num = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 1)  + 1;
				int num2 = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 7);
				int num3 = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 9);
				int num4 = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 4);
				int num5 = SupportClass.CalendarManager.manager.Get(gregorianCalendar, 5);
				// A signed two-digit offset and a zero minute part, each followed by an
				// apostrophe, end the date.
				text = "D:" + SupportClass.CalendarManager.manager.Get(gregorianCalendar, 0) + ((num >= 10) ? string.Empty + num : "0" + num) + ((num2 >= 10) ? string.Empty + num2 : "0" + num2) + ((num3 >= 10) ? string.Empty + num3 : "0" + num3) + ((num4 >= 10) ? string.Empty + num4 : "0" + num4) + ((num5 >= 10) ? string.Empty + num5 : "0" + num5);
				int num6 = Math.Abs(i);
				int num7 = 0;
				text = string.Concat(new object[]
				{
					text,
					(i >= 0) ? "+" : "-",
					(num6 >= 10) ? string.Empty + num6 : "0" + num6,
					"'",
					(num7 >= 10) ? string.Empty + num7 : "0" + num7,
					"'"
				});
			}
			PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(PD4IOBase.startObject(pD4ObjectMeta.objectNumber).ToString());
			this.WriteLine(stringBuilder.ToString());
			string text2 = "ELBEVIO version 3.2.4.24580 - www.elbevio.com";
			string text3 = null;
			bool flag = false;
			try
			{
				string text4 = System.Environment.GetEnvironmentVariable("ELBEVIO_PRODUCER");
				if (text4 != null && text4.Length > 0)
				{
					text3 = this.getEncodedHexString(text4, pD4ObjectMeta.objectNumber, false);
				}
			}
			catch (System.Exception)
			{
			}
			// The fixed producer text is the fallback when the environment gives none.
			if (text3 == null)
			{
				text3 = this.getEncodedHexString(text2, pD4ObjectMeta.objectNumber, false);
				flag = true;
			}
			this.WriteLine("/Producer <");
			this.WriteLine(text3);
			this.WriteLine(">");
			// A custom producer is not carried over into Creator; Creator falls back to the fixed
			// text.
			if (!flag)
			{
				text3 = null;
			}
			try
			{
				string text5 = System.Environment.GetEnvironmentVariable("ELBEVIO_CREATOR");
				if (text5 != null && text5.Length > 0)
				{
					text3 = this.getEncodedHexString(text5, pD4ObjectMeta.objectNumber, false);
				}
			}
			catch (System.Exception)
			{
			}
			if (text3 == null)
			{
				text3 = this.getEncodedHexString(text2, pD4ObjectMeta.objectNumber, false);
			}
			this.WriteLine("/Creator <");
			this.WriteLine(text3);
			this.WriteLine(">");
			this.Flush();
			if (this.authorName != null)
			{
				this.WriteLine("/Author <");
				this.WriteLine(this.getEncodedHexString(this.authorName, pD4ObjectMeta.objectNumber, false));
				this.WriteLine(">");
			}
			if (this.documentTitle != null)
			{
				this.WriteLine("/Title <");
				this.WriteLine(this.getEncodedHexString(this.documentTitle, pD4ObjectMeta.objectNumber, false));
				this.WriteLine(">");
			}
			if (this.keywords != null)
			{
				this.WriteLine("/Keywords <");
				this.WriteLine(this.getEncodedHexString(this.keywords, pD4ObjectMeta.objectNumber, false));
				this.WriteLine(">");
			}
			if (this.description != null)
			{
				this.WriteLine("/Subject <");
				this.WriteLine(this.getEncodedHexString(this.description, pD4ObjectMeta.objectNumber, false));
				this.WriteLine(">");
			}
			this.WriteLine("/CreationDate");
			// With encryption the date string is encrypted with the info object's key and written
			// escaped; otherwise it is a literal string.
			if (this.encryptor != null)
			{
				this.Flush();
				byte[] bytes = SupportClass.getBytes(text);
				this.encryptor.init(pD4ObjectMeta.objectNumber);
				this.encryptor.encrypt(bytes, bytes);
				this.writeEscaped(bytes, 0, bytes.Length);
			}
			else
			{
				this.WriteLine("(" + text + ")");
			}
			this.WriteLine(PD4IOBase.endObject());
			return pD4ObjectMeta.objectNumber;
		}

		/// <summary>
		/// Closes any open stream, writes a new object header and assigns it to currentPage, then
		/// sets line width, color and cap style so each stream starts with the same drawing state.
		/// </summary>
		protected internal PD4PdfBase.PD4ObjectMeta startNewStream()
		{
			if (this.streamOpen)
			{
				this.closeStream();
			}
			PD4PdfBase.PD4ObjectMeta pD4ObjectMeta = this.makeNewObject();
			this.WriteLine(string.Concat(string.Empty, pD4ObjectMeta.objectNumber, " 0 obj "));
			this.currentPage.assignObject(pD4ObjectMeta);
			this.LineThickness = -1;
			this.setLineColor(this.lineColor, false);
			this.setLineCapStyle();
			// Only the first page carries the call parameters, written as comment lines, unless an
			// environment variable says YES in any letter case.
			if (this.pageCounter == 1)
			{
				string text = null;
				try
				{
					text = System.Environment.GetEnvironmentVariable("ELBEVIO_NOSAFETYFRAME");
				}
				catch (System.Exception)
				{
				}
				if (text == null || !text.ToUpper().Equals("YES".ToUpper()))
				{
					this.prologBuffer.Append("%" + this.callParameters.ToString().Replace("\n", "\n%") + "\n");
				}
			}
			this.streamOpen = true;
			return pD4ObjectMeta;
		}

		/// <summary>
		/// Clip in PDF points. Example: 595 x 842 page, 36-point margins, footer 20, header 30: "36
		/// 56 523 720 re W n", since 842 - 72 - 20 - 30 = 720.
		/// </summary>
		protected internal void setClipPath()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(pageInsets.Y).Append(" ");
			stringBuilder.Append(pageInsets.Height +
				currentPage.inlineFooterHeight).Append(" ");
			if (columnWidth > 0 && !generationDone)
			{
				stringBuilder.Append(columnWidth).Append(" ");
			}
			else
			{					
				stringBuilder.Append(
					currentPage.pageWidth - pageInsets.Y - pageInsets.Width).Append(" ");
			}
			stringBuilder.Append(currentPage.pageHeight -
				pageInsets.X - pageInsets.Height -
				currentPage.inlineFooterHeight - currentPage.inlineHeaderHeight).Append(" re W n ");
			this.prologBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Scales by scale and flips y, with the origin at the left margin and the top of the area
		/// under the header. Example: scale 0.65375, left 36, height 842, top 36, header 30 give
		/// "0.65375 0 0 -0.65375 36 776 cm".
		/// </summary>
		private void writeTransformation()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(scale).Append(" 0 0 ").Append(-this.scale).Append(" ").Append(pageInsets.Y).Append(" ").Append(pageHeight - pageInsets.X - currentPage.inlineHeaderHeight).Append(" cm ");
			this.prologBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Moves the clip and transform to the current column inside the same stream.
		/// </summary>
		private void startColumn()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 0;
			// Pops every open level plus the one closeStream opens before the prolog, then opens
			// one level that closeStream's closing Q ends.
			while (num <= this.stateDepth)
			{
				stringBuilder.Append("Q ");
				num++;
			}
			this.stateDepth = 0;
			stringBuilder.Append("q ");
			// Column x offset. Example: left 36, width 153, gap 20, column 1: 36 + 173 = 209.
			stringBuilder.Append(pageInsets.Y + (columnWidth + columnGap) * currentColumn).Append(" ");
			stringBuilder.Append(pageInsets.Height +
				currentPage.inlineFooterHeight).Append(" ");
			stringBuilder.Append(columnWidth).Append(" ");
			stringBuilder.Append(currentPage.pageHeight - pageInsets.X - pageInsets.Height -
				currentPage.inlineFooterHeight - currentPage.inlineHeaderHeight).Append(" re W n ");
			stringBuilder.Append(scale).Append(" 0 0 ").Append(-scale).Append(" ").Append(pageInsets.Y + (columnWidth + columnGap) * currentColumn).Append(" ").Append(pageHeight - pageInsets.X - currentPage.inlineHeaderHeight).Append(" cm ");
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Writes the page stream as "q prolog content Q", one Q per open level and then the
		/// overlay, so overlay operators run in untransformed page space.
		/// </summary>
		private void closeStream()
		{
			if (!this.streamOpen)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("q ").Append(this.prologBuffer.ToString()).Append(" ").Append(this.contentBuffer.ToString()).Append(" Q ");
			for (int i = 0; i < this.stateDepth; i++)
			{
				stringBuilder.Append("Q ");
			}
			stringBuilder.Append(this.overlayBuffer.ToString());
			this.overlayBuffer = new System.Text.StringBuilder();
			this.stateDepth = 0;
			byte[] bytes = SupportClass.getBytes(stringBuilder.ToString());
			// The stream data is stored under the object number startNewStream gave the page.
			this.printPdfStreamObject(bytes, this.currentPage.obj.objectNumber);
			this.contentBuffer = new System.Text.StringBuilder();
			this.streamOpen = false;
			this.streamInitialized = false;
		}

		/// <summary>
		/// Makes currentPage a new page meta and writes an empty stream for it; the result is the
		/// stream object for the caller to assign.
		/// </summary>
		private PD4PdfBase.PD4ObjectMeta createEmptyPageStream()
		{
			this.currentPage = new PD4PdfBase.PD4PageMeta(this, this.pageWidth, this.pageHeight, this.initialPageHeight, this.originalPageInsets, this.userSpaceWidth, this.scale, true);
			PD4PdfBase.PD4ObjectMeta result = this.startNewStream();
			this.closeStream();
			return result;
		}

		/// <summary>
		/// Only the horizontal shift is emitted as a cm operator; the vertical shift is added to
		/// originShift and applied by translateToPage.
		/// </summary>
		public void moveOrigin(int x, int y)
		{
			if (x == 0 && y == 0)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("1 0 0 1 ").Append(x).Append(" ").Append(0).Append(" cm ");
			this.contentBuffer.Append(stringBuilder.ToString());
			this.originShift += y;
		}

		public virtual void resetOrigin()
		{
			this.originShift = 0;
			this.currentOffset = 0;
		}

		/// <summary>
		/// Sets originShift so that translated positions measure from the page bottom. Example:
		/// fullUserSpaceHeight 1177, 65.375 points at scale 0.65375 (100 units), pixel offset 50:
		/// 1177 - 100 - 50 = 1027.
		/// </summary>
		public virtual void shiftOriginToBottom(double physOffsetFromPageBottom, int pixelOffsetFromPageBottom)
		{
			this.originShift = this.fullUserSpaceHeight - (int)(physOffsetFromPageBottom / (double)this.scale) - pixelOffsetFromPageBottom;
		}

		/// <summary>
		/// The first cm applies a, b, c, d around page point (e, f) and adds width to x. Example: a
		/// = -1, d = 1 mirrors horizontally, so x = e lands at e + width.
		/// </summary>
		public void updateCTM(double a, double b, double c, double d, double e, double f, double width)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = this.translateToPage((int)f);
			stringBuilder.Append("Q q ");
			this.changeStateDepth(1);
			stringBuilder.Append(a).Append(" ").Append(b).Append(" ").Append(c).Append(" ").Append(d).Append(" ").Append(e + width).Append(" ").Append(num).Append(" cm ");
			stringBuilder.Append(1).Append(" ").Append(0).Append(" ").Append(0).Append(" ").Append(1).Append(" ").Append(-e).Append(" ").Append(-num).Append(" cm ");
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Moves the page window down by decreasing currentOffset, so later absolute positions map
		/// lower on the page.
		/// </summary>
		public virtual void shiftOrigin(int offsetFromCurrentPos)
		{
			this.currentOffset -= offsetFromCurrentPos;
		}

		public void saveContext()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("q ");
			this.changeStateDepth(1);
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// The restored state lost the color and width set inside it, so both are emitted again.
		/// </summary>
		public void restoreContext()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("Q ");
			this.changeStateDepth(-1);
			this.contentBuffer.Append(stringBuilder.ToString());
			this.setLineColor(this.lineColor, false);
			this.LineThickness = -1;
		}

		/// <summary>
		/// Reports whether a block starting at absolute y absY fits above the page bottom; a block
		/// taller than a whole page counts as fitting, since breaking could never help.
		/// </summary>
		public virtual bool fitsTheCurrentPage(int absY, int height)
		{
			int num = this.translateToPage(absY);
			if (num + height > this.userSpaceHeight)
			{
				if (height > this.userSpaceHeight)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes one text item with its baseline at (x, absY); headerMode uses absY as given and
		/// writes into the page's header/footer stream.
		/// </summary>
		public override void drawText(int x, int absY, string text, bool headerMode)
		{
			if (text == null || text.Trim().Length == 0)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 0;
			if (headerMode)
			{
				num = absY;
			}
			else
			{
				num = this.translateToPage(absY);
				// Estimated top of the text. Example: size 12 gives 12 * 4 / 5 = 9, so a baseline
				// at 805 has its top at 796.
				int num2 = num - this.currentFontSize * 4 / 5;
				// Text whose top is above alreadyPrintedTextOffset is on the previous page
				// already, and is dropped.
				if (num < 0 || num2 < this.alreadyPrintedTextOffset)
				{
					return;
				}
				// A baseline at or below the page bottom defers the text: its top marks all three
				// areas. Example: baseline 805, bottom 800 marks 796.
				if (num >= this.userSpaceHeight)
				{
					this.markUnprintedArea(num2);
					this.markUnprintedText(num2);
					this.markBreakArea(num2);
					return;
				}
				this.prepareStream();
			}
			// The page must know the font before the page object lists its resources.
			if (currentPage.currentPageFont == null)
			{
				this.currentPage.setCurrentFont(currentFont.getName() + currentFont.Style, currentFont);
			}
			// Embedded fonts get each used character registered for the subset, and the text is
			// written as hex glyph codes.
			if (this.shouldEmbedFonts() && this.currentFont is PD4TrueTypeFontMeta)
			{
				((PD4TrueTypeFontMeta)this.currentFont).registerChars(text);
				System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
				SupportClass.Tokenizer tokenizer = new SupportClass.Tokenizer(text, "\n");
				bool flag = true;
				while (tokenizer.HasMoreTokens())
				{
					if (!flag)
					{
						stringBuilder2.Append("TL ").Append(this.currentFontSize).Append(" TL ");
					}
					string text2 = tokenizer.NextToken();
					if (text2.Length > 0)
					{
						string str = ((PD4TrueTypeFontMeta)this.currentPage.currentPageFont).Tt.convertToHex(text2);
						stringBuilder2.Append(str);
						flag = false;
					}
				}
				// "1 0 0 -1 x y cm" flips the flipped page space back, so glyphs stand upright at
				// the baseline.
				stringBuilder.Append("\r\nq \r\n").Append("1 0 0 -1 ").Append(x).Append(" ").Append(string.Empty).Append(num).Append(" cm ").Append("\r\n/Span <</Lang (cs-CZ) >>BDC BT \r\n").Append(currentFont.Reference).Append(" ").Append(currentFontSize).Append(" Tf \r\n");
				if (emulateItalic)
				{
					// Italic is emulated by a shear of 0.21 in the text matrix.
					stringBuilder.Append("1 0 0.21 1 0 0 Tm ");
				}
				if (emulateBold)
				{
					// Bold is emulated with render mode 2 (fill and stroke) and a stroke width of
					// fontSize / 40, e.g. 0.3 at size 12; mode 0 is restored after the text.
					float num3 = (float)this.currentFontSize / 40f;
					stringBuilder.Append(string.Empty);
					stringBuilder.Append(num3);
					stringBuilder.Append(" w 2 Tr ");
				}
				stringBuilder.Append("<").Append(stringBuilder2.ToString()).Append("> Tj\r\n");
				if (emulateBold)
				{
					stringBuilder.Append("0 Tr ");
				}
				stringBuilder.Append("ET\r\n").Append("EMC Q \r\n");
			}
			else
			{
				// Standard fonts: the escaped text is written as a literal string, with characters
				// outside the single-byte range turned into octal escapes.
				try
				{
					string text3 = this.escape(text, false);
					System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
					char[] array = text3.ToCharArray();
					for (int i = 0; i < array.Length; i++)
					{
						bool flag2 = false;
						byte b = 0;
						// Certain Unicode spaces and direction marks become a plain space, the
						// zero-width joiners are dropped and two other characters map to fixed
						// bytes.
						switch (array[i])
						{
							case '\u2002':
							case '\u2003':
							case '\u2009':
							case '\u200E':
							case '\u200F':
								b = (byte)SupportClass.Identity(32L);
								flag2 = true;
								break;
							case '\u200C':
							case '\u200D':
								flag2 = true;
								break;
							case '\u0402':
								b = (byte)SupportClass.Identity(136L);
								flag2 = true;
								break;
							case '\u2116':
								b = (byte)SupportClass.Identity(185L);
								flag2 = true;
								break;
						}
						if (flag2 && b != 0)
						{
							// Escapes as a backslash and octal value. Example: byte 200 gives
							// "\310".
							stringBuilder3.Append("\\" + System.Convert.ToString(255 & (int)b, 8));
						}
						if (!flag2)
						{
							// Other characters are encoded as windows-1251; bytes above 127 are
							// escaped, and a newline byte becomes "TL" operator text.
							byte[] bytes = SupportClass.getBytes(string.Empty + array[i], "windows-1251");
							if (bytes.Length > 0 && bytes[0] > 127)
							{
								stringBuilder3.Append("\\" + System.Convert.ToString(255 & (int)bytes[0], 8));
							}
							else
							{
								if (bytes[0] == 10)
								{
									stringBuilder3.Append("TL ").Append(this.currentFontSize).Append(" TL ");
								}
								else
								{
									stringBuilder3.Append(array[i]);
								}
							}
						}
					}
					stringBuilder.Append("\r\nq \r\n").Append("1 0 0 -1 ").Append(x).Append(" ").Append(string.Empty).Append(num).Append(" cm ").Append("\r\n/Span <</Lang (cs-CZ) >>BDC BT \r\n").Append(currentFont.Reference).Append(" ").Append(currentFontSize).Append(" Tf \r\n").Append("\n(").Append(stringBuilder3.ToString()).Append(") Tj   \r\n").Append("ET\r\n").Append("EMC Q \r\n");
				}
				catch (System.IO.IOException e)
				{
					SupportClass.WriteStackTrace(e, System.Console.Error);
				}
			}
			if (headerMode)
			{
				currentPage.headerFooterStream.Append(stringBuilder.ToString());
			}
			else
			{
				contentBuffer.Append(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Adds a top-level bookmark to destination at absolute y absY, on the current page, linked
		/// after the last bookmark added.
		/// </summary>
		public virtual void addBookmark(int absY, string destination, string destinationLabel)
		{
			if (destinationLabel == null && destination == null)
			{
				return;
			}
			int num = this.translateToPage(absY);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			// A target whose line would reach the page bottom is deferred like text.
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			PD4PdfBase.PD4Outline pD4Outline = null;
			// The previous last outline is remembered to link next and prev with the new one.
			if (outlines == null)
			{
				outlines = new ArrayList();
			}
			else
			{
				pD4Outline = (PD4PdfBase.PD4Outline)(outlines[outlines.Count - 1]);
			}
			if (destinationLabel == null || destinationLabel.Length == 0)
			{
				destinationLabel = destination;
			}
			int h = this.toPdfY(num);
			// Bookmarks are identified by the hash code of destination; a second bookmark with the
			// same hash is ignored.
			int hashCode = destination.GetHashCode();
			System.Collections.IEnumerator enumerator = outlines.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4Outline pD4Outline2 = (PD4PdfBase.PD4Outline)enumerator.Current;
				if (pD4Outline2.id == hashCode)
				{
					return;
				}
			}
			PD4PdfBase.PD4Outline pD4Outline3 = new PD4PdfBase.PD4Outline(this, destination, destinationLabel, hashCode, this.pageCounter, h, 1);
			this.outlines.Add(pD4Outline3);
			if (pD4Outline != null)
			{
				pD4Outline.next = pD4Outline3.obj.objectNumber;
				pD4Outline3.prev = pD4Outline.obj.objectNumber;
			}
		}

		/// <summary>
		/// Adds a named destination at absolute y absY on the current page; an id already present
		/// is ignored.
		/// </summary>
		public virtual void addDestination(int absY, string destinationID)
		{
			int num = this.translateToPage(absY);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			if (this.destinations == null)
			{
				this.destinations = new ArrayList();
			}
			int d = this.toPdfY(num);
			System.Collections.IEnumerator enumerator = this.destinations.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4Destination pD4Destination = (PD4PdfBase.PD4Destination)enumerator.Current;
				if (pD4Destination.id.Equals(destinationID))
				{
					return;
				}
			}
			PD4PdfBase.PD4Destination pD4Destination2 = new PD4PdfBase.PD4Destination(this, destinationID, this.pageCounter, d);
			this.destinations.Add(pD4Destination2);
		}

		/// <summary>
		/// Adds an outline item at a given level identified by hashCode; level 1 items form a
		/// linked list, deeper ones hang under a parent found by level.
		/// </summary>
		public virtual void addBookmark(int absY, int level, string destinationLabel, int hashCode)
		{
			if (destinationLabel == null && level < 0)
			{
				return;
			}
			int num = this.translateToPage(absY);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			PD4PdfBase.PD4Outline pD4Outline = null;
			if (outlines == null)
			{
				outlines = new ArrayList();
			}
			int d = this.toPdfY(num);
			System.Collections.IEnumerator enumerator = outlines.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PD4PdfBase.PD4Outline pD4Outline2 = (PD4PdfBase.PD4Outline)enumerator.Current;
				if (pD4Outline2.id == hashCode)
				{
					return;
				}
				if (pD4Outline2.level == 1)
				{
					pD4Outline = pD4Outline2;
				}
			}
			PD4PdfBase.PD4Outline pD4Outline3 = new PD4PdfBase.PD4Outline(this, null, destinationLabel, hashCode, this.pageCounter, d, level);
			// The new level-1 item follows the last level-1 item already in the list.
			if (level == 1)
			{
				this.outlines.Add(pD4Outline3);
				if (pD4Outline != null)
				{
					pD4Outline.next = pD4Outline3.obj.objectNumber;
					pD4Outline3.prev = pD4Outline.obj.objectNumber;
				}
			}
			else
			{
				// Deeper items are also added to the flat list, so the duplicate check and
				// writeOutlines see them.
				PD4PdfBase.PD4Outline parentNodeForLevel = pD4Outline3.getParentNodeForLevel(level);
				this.outlines.Add(pD4Outline3);
				parentNodeForLevel.addChild(pD4Outline3);
			}
		}

		/// <summary>
		/// Embeds a file as an annotation at position, in PDF points on the current page, and
		/// registers it with both the document and the page.
		/// </summary>
		public virtual void embedAttachment(Rectangle position, byte[] attachment, string fileName, string description, string icon)
		{
			int num = this.translateToPage(position.Y);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			int x = this.toPdfX(position.X);
			int y = this.toPdfY(num);
			// Width and height are scaled to points; x and y go through toPdfX and toPdfY.
			int width = (int)((float)position.Width * this.scale);
			int height = (int)((float)position.Height * this.scale);
			Rectangle bounds = new Rectangle(x, y, width, height);
			PD4PdfBase.PD4Annotation pD4Annotation = new PD4PdfBase.PD4Annotation(this, string.Empty, this.pageCounter, bounds, fileName, description, attachment, icon);
			if (this.annotations == null)
			{
				this.annotations = new ArrayList();
			}
			this.annotations.Add(pD4Annotation);
			this.currentPage.addAnnotation(pD4Annotation);
		}

		/// <summary>
		/// Adds a form field at position on the current page; type 3 options sharing one name form
		/// a single radio group.
		/// </summary>
		public virtual void addFormElement(int type, Rectangle position, string value_Renamed, string name, bool checked_Renamed, ArrayList options, bool multiselect, bool readOnly, int size)
		{
			int num = this.translateToPage(position.Y);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			int x = this.toPdfX(position.X);
			int y = this.toPdfY(num);
			int width = (int)((float)position.Width * this.scale);
			int height = (int)((float)position.Height * this.scale);
			Rectangle position2 = new Rectangle(x, y, width, height);
			// The first option with a name creates the group element; each call adds an option,
			// and the page lists the option, not the group.
			if (type == 3)
			{
				if (this.formElements == null)
				{
					this.formElements = new ArrayList();
				}
				PD4PdfBase.PD4FormElement pD4FormElement = null;
				System.Collections.IEnumerator enumerator = this.formElements.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PD4PdfBase.PD4FormElement pD4FormElement2 = (PD4PdfBase.PD4FormElement)enumerator.Current;
					if (name != null && name.Equals(pD4FormElement2.id))
					{
						pD4FormElement = pD4FormElement2;
						break;
					}
				}
				if (pD4FormElement == null)
				{
					pD4FormElement = new PD4PdfBase.PD4FormElement(this, name, this.pageCounter, type, value_Renamed, position2, checked_Renamed, options, multiselect, readOnly, size);
					this.formElements.Add(pD4FormElement);
				}
				PD4PdfBase.PD4FormElement pD4FormElement3 = pD4FormElement.addRadioOption(name, value_Renamed, position2, checked_Renamed);
				this.currentPage.addFormElements(pD4FormElement3);
				return;
			}
			PD4PdfBase.PD4FormElement pD4FormElement4 = new PD4PdfBase.PD4FormElement(this, name, this.pageCounter, type, value_Renamed, position2, checked_Renamed, options, multiselect, readOnly, size);
			if (this.formElements == null)
			{
				this.formElements = new ArrayList();
			}
			this.formElements.Add(pD4FormElement4);
			this.currentPage.addFormElements(pD4FormElement4);
		}

		/// <summary>
		/// Records a link annotation on the current page at position; writePagesObject prints it
		/// and writePageObjects lists it in the page's annotations.
		/// </summary>
		public virtual void addHyperlink(Rectangle position, string href, System.Uri base_Renamed, string label)
		{
			if (label == null || label == null)
			{
				return;
			}
			int num = this.translateToPage(position.Y);
			int num2 = num;
			if (num < 0 || num2 < this.alreadyPrintedTextOffset)
			{
				return;
			}
			if (num + this.currentFontSize >= this.userSpaceHeight)
			{
				this.markUnprintedArea(num2);
				this.markUnprintedText(num2);
				this.markBreakArea(num2);
				return;
			}
			int x = this.toPdfX(position.X);
			int y = this.toPdfY(num);
			int width = (int)((float)position.Width * this.scale);
			int height = (int)((float)position.Height * this.scale);
			Rectangle bounds = new Rectangle(x, y, width, height);
			PD4PdfBase.PD4Hyperlink pD4Hyperlink = new PD4PdfBase.PD4Hyperlink(this, label, href, base_Renamed, this.pageCounter, bounds);
			this.hyperlinks.Add(pD4Hyperlink);
		}

		/// <summary>
		/// Converts a page-relative user y to a PDF y measured up from the bottom. Example: height
		/// 842, top 36, header 65, scale 0.65375, y 100: 842 - 36 - 65 - 65 = 676.
		/// </summary>
		private int toPdfY(int y)
		{
			return this.pageHeight - this.pageInsets.X - this.currentPage.inlineHeaderHeight - (int)((float)y * this.scale);
		}

		/// <summary>
		/// Converts user x to PDF x: left margin plus x * scale.
		/// </summary>
		private int toPdfX(int x)
		{
			return this.pageInsets.Y + (int)((float)x * this.scale);
		}

		/// <summary>
		/// Draws an ellipse in the box at (x, absY) as four Bézier curves, filled or stroked.
		/// </summary>
		public virtual void drawOval(int x, int absY, int width, int height, bool fill)
		{
			// An 8 x 8 box is drawn as a 4 x 4 oval centered in it.
			if (width == 8 && height == 8)
			{
				width = 4;
				height = 4;
				x += 2;
				absY += 2;
			}
			int num = this.translateToPage(absY);
			// num becomes the bottom edge of the box.
			num += height;
			if (num - 1 > this.unprintedTextAreaStart)
			{
				return;
			}
			Rectangle rectangle = new Rectangle(x, num - 1, width, height + 1);
			// Shapes are only drawn when they overlap the window between alreadyPrintedTextOffset
			// and the page bottom.
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			// Half the height and width locate the center; their halves serve as control-point
			// offsets.
			double num2 = (double)height / 2.0;
			double num3 = (double)width / 2.0;
			double num4 = num2 / 2.0;
			double num5 = num3 / 2.0;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append((double)x + num3).Append(' ').Append((double)num - num2).Append(" m ").Append(x + width).Append(' ').Append((double)num - num2).Append(" m ").Append(x + width).Append(' ').Append((double)num - num4).Append(' ').Append((double)(x + width) - num5).Append(' ').Append(num).Append(' ').Append((double)x + num3).Append(' ').Append(num).Append(" c ").Append((double)x + num5).Append(' ').Append(num).Append(' ').Append(x).Append(' ').Append((double)num - num4).Append(' ').Append(x).Append(' ').Append((double)num - num2).Append(" c ").Append(x).Append(' ').Append((double)(num - height) + num4).Append(' ').Append((double)x + num5).Append(' ').Append((double)(num - height)).Append(' ').Append((double)x + num3).Append(' ').Append((double)(num - height)).Append(" c ").Append((double)x + num3 + num5).Append(' ').Append((double)(num - height)).Append(' ').Append(x + width).Append(' ').Append((double)(num - height) + num4).Append(' ').Append(x + width).Append(' ').Append((double)num - num2).Append(" c ");
			if (fill)
			{
				stringBuilder.Append(" f ");
			}
			else
			{
				stringBuilder.Append(" S ");
			}
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Strokes a rectangle with its top-left corner at (x, absY), if it overlaps the unprinted
		/// window.
		/// </summary>
		public void drawRectangle(int x, int absY, int width, int height)
		{
			int num = this.translateToPage(absY);
			if (num - 1 > this.unprintedTextAreaStart)
			{
				return;
			}
			Rectangle rectangle = new Rectangle(x, num, width, height);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// Moving the corner by half the line width keeps the stroke inside the given box; with
			// width 1, x 10 becomes 10.5.
			stringBuilder.Append((float)x + this.lineWidth / 2f).Append(" ");
			stringBuilder.Append((float)num + this.lineWidth / 2f).Append(" ");
			stringBuilder.Append(width).Append(" ");
			stringBuilder.Append(height).Append(" re S ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Tells whether a band of height at absolute y absY overlaps the part of the page not yet
		/// printed.
		/// </summary>
		public bool probe(int absY, int height)
		{
			int num = this.translateToPage(absY);
			Rectangle rectangle = new Rectangle(0, num, 10, height);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Strokes a rounded-rectangle outline when it overlaps the unprinted window and idle mode
		/// is off.
		/// </summary>
		public virtual void drawRoundRect(int x, int absY, int width, int height, int arcW, int arcH)
		{
			int num = this.translateToPage(absY);
			Rectangle rectangle = new Rectangle(x, num, width, height);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			if (this.idleMode)
			{
				return;
			}
			double num2 = (double)arcH;
			double num3 = (double)arcW;
			double num4 = num2 / 2.0;
			double num5 = num3 / 2.0;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append((double)x + num3).Append(' ').Append((double)num - num2).Append(" m ").Append(x + width).Append(' ').Append((double)num + num2).Append(" m ").Append(x + width).Append(' ').Append((double)num + num4).Append(' ').Append((double)(x + width) - num5).Append(' ').Append(num).Append(' ').Append((double)x + num3).Append(' ').Append(num).Append(" c ").Append(x + width - arcW).Append(' ').Append(num).Append(" l ").Append(x + width - arcW).Append(' ').Append(num).Append(' ').Append(x).Append(' ').Append((double)num + num4).Append(' ').Append(x + width).Append(' ').Append((double)num + num2).Append(" c S ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Fills a polygon given by parallel x and y arrays with points in absolute y.
		/// </summary>
		public virtual void fillPolygon(int[] xPoints, int[] yPoints, int nPoints)
		{
			int[] xPoints2 = xPoints;
			int[] array = new int[yPoints.Length];
			int i;
			for (i = 0; i < nPoints; i++)
			{
				if (i >= xPoints.Length || i >= yPoints.Length)
				{
					break;
				}
				array[i] = this.translateToPage(yPoints[i]);
			}
			// With fewer than two valid points there is nothing to fill.
			if (i < 2)
			{
				return;
			}
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = SupportClass.CreateGraphicsPath(xPoints2, array, i);
			System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Truncate(graphicsPath.GetBounds());
			System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("q ");
			stringBuilder.Append(xPoints2[0]).Append(" ");
			stringBuilder.Append(array[0]).Append(" m ");
			for (int j = 1; j < i; j++)
			{
				stringBuilder.Append(xPoints2[j]).Append(" ");
				stringBuilder.Append(array[j]).Append(" l ");
			}
			stringBuilder.Append(" f Q ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Fills the whole page with color in the prolog; the coordinates are page points only
		/// while this precedes the clip and transform that prepareStream adds to the same buffer.
		/// </summary>
		public virtual void paintPageBackground(Color color)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("q ");
			stringBuilder.Append(((float)(color.R & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.G & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.B & 255) / 255f)).Append(" rg ");
			stringBuilder.Append(((float)(color.R & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.G & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.B & 255) / 255f)).Append(" RG ");
			stringBuilder.Append(0).Append(" ");
			stringBuilder.Append(0).Append(" ");
			stringBuilder.Append(currentPage.pageWidth).Append(" ");
			stringBuilder.Append(currentPage.pageHeight).Append(" re f Q ");
			this.prologBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Fills a rectangle with its top-left corner at (x, absY) when it overlaps the unprinted
		/// window and idle mode is off.
		/// </summary>
		public void fillRectangle(int x, int absY, int width, int height)
		{
			int num = this.translateToPage(absY);
			if (num - 1 > this.unprintedTextAreaStart)
			{
				return;
			}
			Rectangle rectangle = new Rectangle(x, num, width, height);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(x).Append(" ");
			stringBuilder.Append(num).Append(" ");
			stringBuilder.Append(width).Append(" ");
			stringBuilder.Append(height).Append(" re f ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Fills the rectangle when it overlaps the unprinted window and idle mode is off.
		/// </summary>
		public virtual void fillRoundRect(int x, int absY, int width, int height, int arcWidth, int arcHeight)
		{
			int num = this.translateToPage(absY);
			Rectangle rectangle = new Rectangle(x, num, width, height);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(x).Append(" ");
			stringBuilder.Append(num).Append(" ");
			stringBuilder.Append(width).Append(" ");
			stringBuilder.Append(height).Append(" re f ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Strokes a line between two absolute points when its bounding box overlaps the unprinted
		/// window.
		/// </summary>
		public void drawLine(int x1, int absY1, int x2, int absY2)
		{
			int num = this.translateToPage(absY1);
			int num2 = this.translateToPage(absY2);
			Rectangle rectangle = new Rectangle(x1, num, x2 - x1 + 1, num2 - num + 1);
			Rectangle rectangle2 = new Rectangle(0, this.alreadyPrintedTextOffset, this.userSpaceWidth, this.userSpaceHeight - this.alreadyPrintedTextOffset);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return;
			}
			if (this.idleMode)
			{
				return;
			}
			this.moveTo(x1, num);
			this.lineTo(x2, num2);
		}

		/// <summary>
		/// Moves the current point, shifted by half the line width and rounded to four decimals.
		/// Example: width 1, x 10 gives "10.5000".
		/// </summary>
		protected internal void moveTo(int x, int y)
		{
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			java.math.BigDecimal bigDecimal = new java.math.BigDecimal(SupportClass.ToString((float)(this.lineWidth / 2f + x)));
			java.math.BigDecimal bigDecimal2 = new java.math.BigDecimal(SupportClass.ToString((float)(this.lineWidth / 2f + y)));
			bigDecimal = bigDecimal.setScale(4, 0);
			bigDecimal2 = bigDecimal2.setScale(4, 0);
			stringBuilder.Append(bigDecimal.ToString()).Append(" ");
			stringBuilder.Append(bigDecimal2.ToString()).Append(" m ");
			prepareStream();
			contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Adds a line to (x, y) with the same shift and rounding and strokes it at once.
		/// </summary>
		protected internal void lineTo(int x, int y)
		{
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			java.math.BigDecimal bigDecimal = new java.math.BigDecimal(SupportClass.ToString((float)(this.lineWidth / 2f + x)));
			java.math.BigDecimal bigDecimal2 = new java.math.BigDecimal(SupportClass.ToString((float)(this.lineWidth / 2f + y)));
			bigDecimal = bigDecimal.setScale(4, 0);
			bigDecimal2 = bigDecimal2.setScale(4, 0);
			stringBuilder.Append(bigDecimal.ToString()).Append(" ");
			stringBuilder.Append(bigDecimal2.ToString()).Append(" l S ");
			this.prepareStream();
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Sets fill and stroke color together, each component divided by 255 (128 gives
		/// 0.5019608); headerMode writes to the header/footer stream without changing lineColor.
		/// </summary>
		public override void setLineColor(System.Drawing.Color color, bool headerMode)
		{
			if (this.idleMode || color == null)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(((float)(color.R & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.G & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.B & 255) / 255f)).Append(" rg ");
			stringBuilder.Append(((float)(color.R & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.G & 255) / 255f)).Append(" ");
			stringBuilder.Append(((float)(color.B & 255) / 255f)).Append(" RG ");
			if (headerMode)
			{
				currentPage.headerFooterStream.Append(stringBuilder.ToString());
			}
			else
			{
				this.lineColor = color;
				this.contentBuffer.Append(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Sets round line caps (1 J) in the content.
		/// </summary>
		public void setLineCapStyle()
		{
			if (this.idleMode)
			{
				return;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("1 J ");
			this.contentBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Draws an image over the page content through the overlay buffer, with bounds in top-down
		/// page points; the image is fetched from its URL the first time.
		/// </summary>
		public virtual void drawWatermarkImage(System.Uri documentBase, string imageLocation, Rectangle bounds, int opacity, bool debugOn)
		{
			if (this.idleMode)
			{
				return;
			}
			// Bounds entirely outside the page are ignored.
			Rectangle rectangle = new Rectangle(0, 0, this.currentPage.pageWidth, this.currentPage.pageHeight);
			if (!bounds.IntersectsWith(rectangle))
			{
				return;
			}
			System.Drawing.Image image = null;
			// A cached image is reused and no download is made.
			PD4PdfBase.PD4ImageMeta pD4ImageMeta = this.lookupImage(imageLocation, imageLocation, null);
			if (pD4ImageMeta == null)
			{
				System.Uri address;
				try
				{
					address = new System.Uri(documentBase, imageLocation);
				}
				catch (System.UriFormatException e)
				{
					SupportClass.WriteStackTrace(e, System.Console.Error);
					return;
				}
				if (debugOn)
				{
					System.Console.WriteLine("documentBase = " + documentBase);
					System.Console.WriteLine("urlToLoad = " + address);
				}
				System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
				System.Net.WebRequest httpWebRequest = null;
				System.IO.Stream stream = null;
				System.IO.BufferedStream bufferedStream = null;
				byte[] array = new byte[2048];
				try
				{
					httpWebRequest = System.Net.WebRequest.Create(address);
					stream = httpWebRequest.GetResponse().GetResponseStream();
					bufferedStream = new System.IO.BufferedStream(stream, array.Length);
					int num = -1;
					do
					{
						num = SupportClass.ReadInput(stream, ref array, 0, array.Length);
						if (num > 0)
						{
							memoryStream.Write(array, 0, num);
						}
					}
					while (num > 0);
					byte[] buffer = memoryStream.ToArray();
					memoryStream.Close();
					bufferedStream.Close();
					stream.Close();
					image= System.Drawing.Image.FromStream(new System.IO.MemoryStream(buffer));
				}
				catch (System.IO.IOException e2)
				{
					System.Console.Error.WriteLine("[ELBEVIO] IMG-FETCHER-EXC:" + e2.Message);
					return;
				}
				catch (System.Net.WebException e3)
				{
					System.Console.Error.WriteLine("[ELBEVIO] IMG-FETCHER-EXC:" + e3.Message);
					return;
				}
			}
			string aliasCode = this.registerDocImage(image, imageLocation, imageLocation, null, opacity);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// The PDF y is the page height minus the box bottom. Example: height 842, y 100,
			// height 200 gives 542.
			stringBuilder.Append("q ").Append(bounds.Width).Append(" 0 0 ").Append(bounds.Height).Append(" ").Append(bounds.X).Append(" ").Append(pageHeight - bounds.Y - bounds.Height).Append(" cm ").Append("/").Append(aliasCode).Append("  Do ").Append("Q ");
			this.overlayBuffer.Append(stringBuilder.ToString());
		}

		/// <summary>
		/// Registers an image as the on or off appearance of checkboxes or radio buttons, under
		/// identifier.
		/// </summary>
		public virtual void registerImage(System.Drawing.Image img, int width, int height, bool isRadio, bool checked_Renamed, string identifier)
		{
			if (this.idleMode)
			{
				return;
			}
			this.registerDocImage(img, identifier, identifier, null, -1);
			if (isRadio)
			{
				if (checked_Renamed)
				{
					this.iAliasRaOn = identifier;
					return;
				}
				this.iAliasRaOff = identifier;
				return;
			}
			else
			{
				if (checked_Renamed)
				{
					this.iAliasCbOn = identifier;
					return;
				}
				this.iAliasCbOff = identifier;
				return;
			}
		}

		/// <summary>
		/// Draws an image with its top-left corner at (x, absY), sized iwidth by iheight user
		/// units; returns false when it was deferred or not drawn.
		/// </summary>
		public bool drawImage(System.Drawing.Image img, int x, int absY, int iwidth, int iheight, object bgcolor, string hashcode)
		{
			int num = this.translateToPage(absY);
			// Without splitting, an image that fits a page but crosses the bottom is deferred
			// whole to the next page.
			if (!this.imgSplitEnabled && iheight <= this.userSpaceHeight)
			{
				if (num < 0)
				{
					return false;
				}
				int num2 = num + iheight;
				if (num2 >= this.userSpaceHeight)
				{
					this.markUnprintedArea(num);
					this.markBreakArea(num);
					return false;
				}
			}
			if (this.idleMode)
			{
				return true;
			}
			this.prepareStream();
			// Missing sizes come from the image; a narrower iwidth scales the height. Example: 400
			// x 300 image, iwidth 200: 300 * 200 / 400 = 150.
			if (iheight < 0)
			{
				iheight = img.Height;
				if (iwidth > 0)
				{
					int num3 = img.Width;
					if (num3 > iwidth)
					{
						iheight = iheight * iwidth / num3;
					}
				}
			}
			if (iwidth < 0)
			{
				iwidth = img.Width;
			}
			if (iwidth < 1 || iheight < 1)
			{
				return false;
			}
			Rectangle rectangle = new Rectangle(x, num, iwidth, iheight);
			// The visibility window starts at originShift, not at alreadyPrintedTextOffset.
			Rectangle rectangle2 = new Rectangle(0, this.originShift, this.userSpaceWidth, this.userSpaceHeight);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return false;
			}
			ELBEVIO.debug("img width:height= " + iwidth + ":" + iheight);
			ELBEVIO.debug("hash = " + hashcode);
			string aliasCode = this.registerDocImage(img, hashcode, hashcode, bgcolor, -1);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// The unit-square image is scaled with a negative height and placed at its bottom
			// edge, so it stays upright in the flipped space.
			stringBuilder.Append("q ").Append(iwidth).Append(" 0 0 ").Append(-iheight).Append(" ").Append(x).Append(" ").Append(num + iheight).Append(" cm ").Append("/").Append(aliasCode).Append("  Do ").Append("Q ");
			this.contentBuffer.Append(stringBuilder.ToString());
			return true;
		}

		/// <summary>
		/// Draws an image into the prolog at (x, y) in the prolog's coordinates, before the page
		/// content.
		/// </summary>
		public bool drawPageBackgroundImage(System.Drawing.Image img, int x, int y, int iwidth, int iheight, object bgcolor, string hashcode)
		{
			if (iwidth < 1 || iheight < 1)
			{
				return false;
			}
			ELBEVIO.debug("img width:height= " + iwidth + ";" + iheight);
			ELBEVIO.debug("hash = " + hashcode);
			string aliasCode = this.registerDocImage(img, hashcode, hashcode, bgcolor, -1);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("q ").Append(iwidth).Append(" 0 0 ").Append(iheight).Append(" ").Append(x).Append(" ").Append(y).Append(" cm ").Append("/").Append(aliasCode).Append("  Do ").Append("Q ");
			this.prologBuffer.Append(stringBuilder.ToString());
			return true;
		}

		/// <summary>
		/// Like drawImage for already encoded image data with natural size xwidth by xheight.
		/// </summary>
		public bool embedImage(byte[] data, byte[] head, int x, int absY, int iwidth, int iheight, int xwidth, int xheight, string path, string hash, bool grayscale)
		{
			int num = this.translateToPage(absY);
			if (!this.imgSplitEnabled && iheight <= this.userSpaceHeight)
			{
				if (num < 0)
				{
					return false;
				}
				int num2 = num + iheight;
				if (num2 >= this.userSpaceHeight)
				{
					this.markUnprintedArea(num);
					this.markBreakArea(num);
					return false;
				}
			}
			if (this.idleMode)
			{
				return true;
			}
			this.prepareStream();
			if (iheight < 0)
			{
				iheight = xheight;
			}
			if (iwidth < 0)
			{
				iwidth = xwidth;
			}
			if (iwidth < 1 || iheight < 1)
			{
				return false;
			}
			Rectangle rectangle = new Rectangle(x, num, iwidth, iheight);
			Rectangle rectangle2 = new Rectangle(0, 0, this.userSpaceWidth, this.userSpaceHeight);
			if (!rectangle.IntersectsWith(rectangle2))
			{
				return false;
			}
			ELBEVIO.debug("img width:height= " + iwidth + ":" + iheight);
			ELBEVIO.debug("hash = " + hash);
			string aliasCode = this.registerDocImage(data, head, hash, path, xwidth, xheight, grayscale);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("q ").Append(iwidth).Append(" 0 0 ").Append(-iheight).Append(" ").Append(x).Append(" ").Append(num + iheight).Append(" cm ").Append("/").Append(aliasCode).Append("  Do ").Append("Q ");
			this.contentBuffer.Append(stringBuilder.ToString());
			return true;
		}

		/// <summary>
		/// Prolog counterpart of embedImage, for page background images.
		/// </summary>
		public bool embedPageBackgroundImage(byte[] data, byte[] head, int x, int y, int iwidth, int iheight, int xwidth, int xheight, string path, string hash, bool grayscale)
		{
			if (iwidth < 1 || iheight < 1)
			{
				return false;
			}
			ELBEVIO.debug("hash = " + hash);
			string aliasCode = this.registerDocImage(data, head, hash, path, xwidth, xheight, grayscale);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("q ").Append(iwidth).Append(" 0 0 ").Append(iheight).Append(" ").Append(x).Append(" ").Append(y).Append(" cm ").Append("/").Append(aliasCode).Append("  Do ").Append("Q ");
			this.prologBuffer.Append(stringBuilder.ToString());
			return true;
		}

		/// <summary>
		/// Writes the image's pixels into the content as an inline RGB image with 8 bits per
		/// channel and an ASCII hex filter.
		/// </summary>
		public bool drawInlineImage(System.Drawing.Image img, int x, int absY, Color bgcolor)
		{
			this.prepareStream();
			int num = this.translateToPage(absY);
			int height = img.Height;
			int width = img.Width;

			if (this.idleMode)
			{
				return true;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("q ").Append(width).Append(" 0 0 ").Append(-height).Append(" ").Append(x).Append(" ").Append(num + height).Append(" cm ").Append("BI ").Append("/W ").Append(width).Append(" ").Append("/H ").Append(height).Append(" ").Append("/CS /RGB /BPC 8 \n").Append("/F [/AHx").Append(" ");
			System.Text.StringBuilder stringBuilder2 = null;
			try
			{
				SupportClass.PixelCapturer pixels = PD4PdfBase.grabPixels(img);
				stringBuilder2 = PD4PdfBase.extractImagePixels(pixels);
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, System.Console.Error);
			}
			stringBuilder.Append("ID ").Append(stringBuilder2.Length).Append(" ").Append("/L ").Append(stringBuilder2.ToString()).Append(" EI ").Append("Q ");

			this.contentBuffer.Append(stringBuilder.ToString());
			return true;
		}

		/// <summary>
		/// Stores the image under uri, or under its own id when uri is null.
		/// </summary>
		public void addDocImage(string uri, PD4PdfBase.PD4ImageMeta pim)
		{
			if (uri == null)
			{
				uri = pim.id;
			}
			SupportClass.PutElement(this.docImages, uri, pim);
		}

		/// <summary>
		/// Returns the resource name of an image, creating an entry named "G" plus the next counter
		/// value (G0, G1, ...) on first use; every call adds it to the current page's resources.
		/// </summary>
		private string registerDocImage(System.Drawing.Image image, string key, string path, object bgcolor, int opacity)
		{
			PD4PdfBase.PD4ImageMeta pD4ImageMeta = this.lookupImage(key, path, image);
			if (pD4ImageMeta == null)
			{
				string str = "G";
				int num = imageCounter;
				imageCounter = num + 1;
				string id = str + num;
				pD4ImageMeta = new PD4PdfBase.PD4ImageMeta(this, id, image, key, path, bgcolor, opacity);
				this.addDocImage(key, pD4ImageMeta);
			}
			this.currentPage.addImage(pD4ImageMeta);
			return pD4ImageMeta.id;
		}

		private string registerDocImage(byte[] data, byte[] head, string hash, string path, int width, int height, bool grayscale)
		{
			PD4PdfBase.PD4ImageMeta pD4ImageMeta = this.lookupImage(hash, path, null);
			if (pD4ImageMeta == null)
			{
				string str = "G";
				int num;
				num = imageCounter;
				imageCounter = num + 1;
				string id = str + num;
				pD4ImageMeta = new PD4PdfBase.PD4ImageMeta(this, id, data, head, hash, path, width, height, grayscale);
				this.addDocImage(hash, pD4ImageMeta);
			}
			this.currentPage.addImage(pD4ImageMeta);
			return pD4ImageMeta.id;
		}

		private void changeStateDepth(int delta)
		{
			this.stateDepth += delta;
		}

		/// <summary>
		/// Maps an absolute y onto the current page or column. Example: absY 2000, originShift 0,
		/// currentOffset 1177 gives 823.
		/// </summary>
		public int translateToPage(int y)
		{
			return y + this.originShift - this.currentOffset;
		}

		public void enableImgSplit(bool split)
		{
			this.imgSplitEnabled = split;
		}

		public virtual void embedFonts(string path)
		{
			this.ttfFontEmbeddingDir = path;
		}

		/// <summary>
		/// True for any non-blank font folder.
		/// </summary>
		public virtual bool shouldEmbedFonts()
		{
			return this.ttfFontEmbeddingDir != null && this.ttfFontEmbeddingDir.Trim().Length > 0;
		}

		public virtual string ttfLocation()
		{
			return this.ttfFontEmbeddingDir;
		}

		/// <summary>
		/// Ends layout: later geometry changes no longer reach the current page meta, and clipping
		/// uses the full printable width.
		/// </summary>
		public virtual void contentGenerationDone()
		{
			this.generationDone = true;
		}

		/// <summary>
		/// Orders page images by path with string CompareTo.
		/// </summary>
		private sealed class ImagePathComparer : System.Collections.IComparer
		{
			private PD4OutputStream owner;

			public ImagePathComparer(PD4OutputStream owner)
			{
				this.owner = owner;
			}

			public int Compare(object a, object b)
			{
				string pathA = ((PD4PdfBase.PD4ImageMeta)a).path;
				string pathB = ((PD4PdfBase.PD4ImageMeta)b).path;
				return pathA.CompareTo(pathB);
			}
		}

		/// <summary>
		/// Orders document images by path with string CompareTo, giving writeDocumentObjects a
		/// fixed object order.
		/// </summary>
		private sealed class DocImagePathComparer : System.Collections.IComparer
		{
			private PD4OutputStream owner;

			public DocImagePathComparer(PD4OutputStream owner)
			{
				this.owner = owner;
			}

			public int Compare(object a, object b)
			{
				string pathA = ((PD4PdfBase.PD4ImageMeta)a).path;
				string pathB = ((PD4PdfBase.PD4ImageMeta)b).path;
				return pathA.CompareTo(pathB);
			}
		}
	}
}
