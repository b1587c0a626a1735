/*
 * Measures text widths for one font face, style and pixel size, using one of three width sources:
 * a built-in per-character table for standard PDF faces, a TrueType object from FontCache, or GDI+
 * MeasureString against the Graphics context. The constructors pick the source and set the
 * bold/italic emulation flags. getStringWidth, getCharWidth and substring then try the table
 * first, then tt, then context. stringWidth and charWidth truncate the results to integers.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace org.dorterex.font
{
	
	public class PD4FontMetrics
	{
		private float fSize;
		private System.String fFaceName;
		private System.Drawing.FontStyle fStyle_Renamed;
		private System.Drawing.Graphics context;
		// advance widths as Java's FontMetrics gives them: no padding, trailing spaces counted
		private static readonly System.Drawing.StringFormat measureFormat = measuringFormat();
		private bool fEmulateItalic = false;
		private bool fEmulateBold = false;
		private System.Drawing.Font font;
		private TrueType tt = null;
		private bool monospaced = false;
		/// <summary>
		/// Advance widths as fractions of the font size, indexed by character code 0 to 255; null
		/// means measuring falls through to tt or context.
		/// </summary>
		private double[] width = null;
		
		/// <summary>
		/// In the non-PDF path, each face is tried in order: a GDI+ Font is built and kept when its
		/// resolved family name equals the requested name, ignoring case. If none matches, faces[0]
		/// is translated through FontCache, with Helvetica as the last resort. In the PDF path a
		/// width table is chosen and tt stays null.
		/// </summary>
		public PD4FontMetrics(System.String[] faces, System.Drawing.FontStyle style, int size, bool isPdfGeneration, System.Drawing.Graphics holder)
		{
			context = holder;
			
			System.String fontName = null;
			if (!isPdfGeneration)
			{
				bool exists = false;
				for (int faceIndex = 0; faces != null && faceIndex < faces.Length; faceIndex++)
				{
					font = new System.Drawing.Font(faces[faceIndex], size, style, System.Drawing.GraphicsUnit.Pixel);
					if (font.FontFamily.Name.ToUpper().Equals(faces[faceIndex].ToUpper()))
					{
						exists = true;
						fontName = faces[faceIndex];
						break;
					}
				}
				if (!exists)
				{
					// A null faces array becomes one null entry, so the check below picks
					// Helvetica.
					if (faces == null)
						faces = new System.String[1];
					if (faces[0] == null)
					{
						fontName = "Helvetica"; // NOI18N
					}
					else
					{
						fontName = FontCache.translateFontName(faces[0]);
						if (fontName == null)
						{
							fontName = "Helvetica"; // NOI18N
						}
					}
					font = new System.Drawing.Font(fontName, size, style, System.Drawing.GraphicsUnit.Pixel);
				}
				fFaceName = fontName;
			}
			else
			{
				// Stops at the first face whose lowercased name starts with a standard family
				// prefix; if none matches, fFaceName is left as the last face, lowercased.
				int faceIndex;
				for (faceIndex = 0; faceIndex < faces.Length; faceIndex++)
				{
					fFaceName = faces[faceIndex].ToLower();
					if ((fFaceName.StartsWith("times") || fFaceName.StartsWith("timesnewroman") || fFaceName.StartsWith("courier") || fFaceName.StartsWith("symbol") || fFaceName.StartsWith("zapfdingbats") || fFaceName.StartsWith("timesnewromanpsmt") || fFaceName.StartsWith("helvetica") || fFaceName.StartsWith("monospaced")))
						break;
				}
				
				if (fFaceName == null)
				{
					fFaceName = FontCache.translateFontName(faces[0]);
				}
				else
				{
					fFaceName = FontCache.translateFontName(fFaceName);
				}
				if (fFaceName == null)
				{
					fFaceName = "Helvetica"; // NOI18N
				}
				fontName = fFaceName.ToLower();
				// The style switches match exact values, so a style that also carries Underline or
				// Strikeout falls to the regular table.
				if (fontName.StartsWith("times") || fontName.StartsWith("timesnewroman") || fontName.StartsWith("timesnewromanpsmt"))
				{
					switch (style)
					{
						
						case System.Drawing.FontStyle.Italic: 
							width = StaticFontData.timesItalicWidth; 
							break;
						
						case System.Drawing.FontStyle.Bold: 
							width = StaticFontData.timesBoldWidth; 
							break;
						
						case (System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic): 
							width = StaticFontData.timesBoldItalicWidth; 
							break;
						
						default: 
							width = StaticFontData.timesRomanWidth; 
							break;
						
					}
				}
				else if (fontName.StartsWith("courier") || fontName.StartsWith("monospaced"))
				{
					// Every code gets 0.6, and the monospaced flag lets getStringWidth skip the
					// table lookup.
					monospaced = true;
					width = new double[256];
					for (int i = 0; i < 256; i++)
					{
						width[i] = 0.6;
					}
				}
				else
				{
					// Any name outside the Times and Courier families is measured with Helvetica
					// tables.
					switch (style)
					{
						
						case System.Drawing.FontStyle.Italic: 
							width = StaticFontData.helveticaObliqueWidth; 
							break;
						
						case System.Drawing.FontStyle.Bold: 
							width = StaticFontData.helveticaBoldWidths; 
							break;
						
						case (System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic): 
							width = StaticFontData.helveticaBoldObliqueWidths; 
							break;
						
						default: 
							width = StaticFontData.helveticaWidths; 
							break;
						
					}
				}
				font = new System.Drawing.Font(fontName, size, style, System.Drawing.GraphicsUnit.Pixel);
			}
			
			fSize = size;
			fStyle_Renamed = style;
		}
		
		/// <summary>
		/// Loads the font for the exact style from FontCache under dir. If it is missing, a plainer
		/// style is loaded and the missing part is flagged for emulation. Bold+Italic tries Bold
		/// (emulate italic), then Italic (emulate bold), then Regular (emulate both). Other styles
		/// have no fallback, so a null font throws. width stays null here, so measuring uses tt or
		/// context.
		/// </summary>
		public PD4FontMetrics(System.String[] faces, System.Drawing.FontStyle style, int size, System.String dir, bool isPdfGeneration, System.Drawing.Graphics holder)
		{
			context = holder;
			
			if (faces == null)
			{
				faces = new System.String[1];
				faces[0] = null;
			}
			
			font = FontCache.getFont(dir, faces, style, size, isPdfGeneration);
			if (font == null)
			{
				bool existed = false;
				switch (style)
				{
					
					case System.Drawing.FontStyle.Bold: 
						{
							font = FontCache.getFont(dir, faces, System.Drawing.FontStyle.Regular, size, isPdfGeneration);
							if (font != null)
							{
								fEmulateBold = true;
								existed = true;
							}
						} 
						
						break;
					
					
					case System.Drawing.FontStyle.Italic: 
						{
							font = FontCache.getFont(dir, faces, System.Drawing.FontStyle.Regular, size, isPdfGeneration);
							if (font != null)
							{
								fEmulateItalic = true;
								existed = true;
							}
						} 
						
						break;
					
					
					case (System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic): 
						{
							font = FontCache.getFont(dir, faces, System.Drawing.FontStyle.Bold, size, isPdfGeneration);
							if (font != null)
							{
								fEmulateItalic = true;
								existed = true;
							}
							else
							{
								font = FontCache.getFont(dir, faces, System.Drawing.FontStyle.Italic, size, isPdfGeneration);
								if (font != null)
								{
									fEmulateBold = true;
									existed = true;
								}
								else
								{
									font = FontCache.getFont(dir, faces, System.Drawing.FontStyle.Regular, size, isPdfGeneration);
									if (font != null)
									{
										fEmulateBold = true;
										fEmulateItalic = true;
										existed = true;
									}
								}
							}
						} 
						
						break;
					
				}
				
				if (!existed)
				{
					throw new System.IO.FileNotFoundException("Font " + System.String.Join(", ", faces) + " is not found in " + dir); // NOI18N
				}
			}
			
			if (isPdfGeneration)
			{
				// tt is fetched only for PDF output; otherwise measuring goes through context.
				tt = FontCache.getTTF(font);
			}
			
			fSize = size;
			fFaceName = font.Name;
			fStyle_Renamed = style;
			// Because substring checks this flag before the table, Courier fonts from this
			// constructor are stepped at 0.6 × size per character there, while getStringWidth
			// still uses tt or context.
			monospaced = fFaceName.ToLower().StartsWith("courier");
		}
		
		public virtual System.String FontFace
		{
			get
			{
				return fFaceName;
			}
			
		}

		public virtual float FontSize
		{
			get
			{
				return fSize;
			}
			
		}

		public virtual System.Drawing.FontStyle FontStyle
		{
			get
			{
				return fStyle_Renamed;
			}
			
		}

		public virtual TrueType Tt
		{
			get
			{
				return tt;
			}
			
		}

		public virtual bool EmulateBold
		{
			get
			{
				return fEmulateBold;
			}
			
		}

		public virtual bool EmulateItalic
		{
			get
			{
				return fEmulateItalic;
			}
			
		}
		public System.Drawing.Font Font
		{
			get
			{
				return font;
			}
			// Replacing the font leaves fFaceName, tt and monospaced as they were.
			set
			{
				this.font = value;
			}
			
		}
		public System.Drawing.Graphics Context
		{
			get
			{
				return context;
			}
			set
			{
				this.context = value;
			}
			
		}
		
		/// <summary>
		/// Built once into the static measureFormat and shared by every instance.
		/// </summary>
		private static System.Drawing.StringFormat measuringFormat()
		{
			System.Drawing.StringFormat format = (System.Drawing.StringFormat) System.Drawing.StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
			return format;
		}
		
		/// <summary>
		/// TrueType widths are in thousandths of an em, so a tt width of 500 at size 12 gives 500 /
		/// 1000 × 12 = 6.0. With no table, no tt and no context, the result is 0.
		/// </summary>
		public virtual double getStringWidth(System.String str)
		{
			if (str == null)
			{
				return 0;
			}
			
			if (width == null)
			{
				if (tt != null)
				{
					return tt.getWidth(str) / 1000.0 * fSize;
				}
				else if (context != null)
				{
					SizeF stringBounds = context.MeasureString(str, font, PointF.Empty, measureFormat);
					return stringBounds.Width;
				}
				else
				{
					return 0;
				}
			}
			
			if (monospaced)
			{
				// A 5-character string at size 10 gives 5 × 0.6 × 10 = 30.
				return System.Convert.ToInt32(str.Length) * 0.6 * fSize;
			}
			
			double result = 0;
			for (int i = 0, n = str.Length; i < n; i++)
			{
				int c = str[i];
				if (c > 255 || c < 0)
				{
					// Codes above 255 have no table entry and count as 0.6 em.
					result += 0.6;
				}
				else
				{
					result += width[c];
				}
			}
			
			double res = result * fSize;
			return res;
		}
		
		/// <summary>
		/// Returns the longest prefix whose running width, truncated and plus one, does not exceed
		/// width. At the overflowing character, it cuts there if a break is allowed between the
		/// previous and current character, or if no whitespace has been seen. Otherwise it cuts
		/// just after the last whitespace. Example: monospaced, size 10, width 20: three characters
		/// reach 18 (19 ≤ 20), and the fourth reaches 24 (25 &gt; 20), so at most three are kept. A
		/// null string returns null.
		/// </summary>
		public virtual System.String substring(System.String str, int width)
		{
			if (str == null)
			{
				return null;
			}
			
			char[] chars = str.ToCharArray();
			double sizeSummary = 0;
			
			int validBreakIndex = - 1;
			for (int i = 0; i < chars.Length; i++)
			{
				if (monospaced)
				{
					sizeSummary += (0.6 * fSize);
				}
				else if (this.width == null)
				{
					if (tt != null)
					{
						sizeSummary += tt.getWidth(System.String.Empty + chars[i]) / 1000.0 * fSize;
					}
					else if (context != null)
					{
						sizeSummary += context.MeasureString(System.String.Empty + chars[i], font, PointF.Empty, measureFormat).Width;
					}
				}
				else if (chars[i] > 255 || chars[i] < 0)
				{
					sizeSummary += (0.6 * fSize);
				}
				else
				{
					sizeSummary += (this.width[chars[i]] * fSize);
				}
				
				if (((int) sizeSummary + 1) > width)
				{
					if (i > 0)
					{
						if (org.dorterex.html.doc.ContentElement.allowedBreakAfter(chars[i - 1], chars[i]) || validBreakIndex < 0)
						{
							return new System.String(chars, 0, i);
						}
						else
						{
							return new System.String(chars, 0, validBreakIndex + 1);
						}
					}
					else
					{
						// If the first character alone overflows, the whole string is returned
						// rather than an empty one.
						return str;
					}
				}
				
				// Whitespace is recorded after the overflow test, so the overflowing character is
				// never itself the fallback break.
				if (SupportClass.IsWhiteSpace(chars[i]))
				{
					validBreakIndex = i;
				}
			}
			
			return str;
		}
		
		/// <summary>
		/// The table check comes before the monospaced check, so a Courier font without a table is
		/// measured through tt or context, not at 0.6 em.
		/// </summary>
		public virtual double getCharWidth(char c)
		{
			if (width == null)
			{
				if (tt != null)
				{
					return tt.getWidth(System.String.Empty + c) / 1000.0 * fSize;
				}
				else if (context != null)
				{
					SizeF stringBounds = context.MeasureString(System.String.Empty + c, font, PointF.Empty, measureFormat);
					return stringBounds.Width;
				}
				else
				{
					return 0;
				}
			}
			
			if (c > 255 || c < 0)
			{
				return 0.6 * fSize;
			}
			
			if (monospaced)
			{
				return 0.6 * fSize;
			}
			
			return width[c] * fSize;
		}
		
		/// <summary>
		/// The cast truncates toward zero, so a width of 6.9 becomes 6.
		/// </summary>
		public int stringWidth(System.String s)
		{
			return (int) getStringWidth(s);
		}
		
		public int charWidth(char s)
		{
			return (int) getCharWidth(s);
		}
	}
}
