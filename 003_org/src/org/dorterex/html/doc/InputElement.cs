/*
 * Lays out and paints one form control or spacer in the element tree. checkMetrics runs lazily on
 * the first call to Origin, getOuterHeight, getOuterWidth or paint, and fixes the numeric type
 * code, the display text and the box size. paint then reads that state to draw the control, either
 * as a bitmap imitation or, when the document generates PDF forms, by also handing a field to the
 * PD4Device. substitutePlaceholders can rewrite text between paints, keyed by a generation
 * counter, so paint masks type 5 text again on every call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using org.dorterex.html;
using org.dorterex.html.doc.bidi;
using org.dorterex.html.util;
using org.dorterex.html.doc.view;
using org.dorterex.elbevio.pdf;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc
{
	public class  InputElement:EmptyBlockElement
	{
		/// <summary>
		/// For text-box types this is the text baseline measured from the element's top edge: top
		/// margin plus top border plus half of (font ascent + 1.17 × fontSize), the same vertical
		/// offset paint uses for DrawString. Every other type returns its full outer height, the
		/// same sum getOuterHeight gives.
		/// </summary>
		virtual public int Origin
		{
			get
			{
				if (!checkedMetrics)
				{
					checkMetrics();
				}
				if (TextBoxType)
				{
					return TopMargin + TopBorder + (SupportClass.GetAscent(fontMetrics.Font) + (int) (fontSize * 1.17)) / 2;
				}
				return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
			}
			
		}
		/// <summary>
		/// Types 3 and 4 are the ones checkMetrics sizes to a fixed 17×17 and paint draws from
		/// looked-up images.
		/// </summary>
		virtual public bool IconType
		{
			get
			{
				return type == 3 || type == 4;
			}
			
		}
		/// <summary>
		/// These four types get the baseline-based Origin and have their text drawn by paint.
		/// </summary>
		virtual public bool TextBoxType
		{
			get
			{
				return type == 5 || type == 0 || type == 1 || type == 12;
			}
			
		}
		virtual public int Y
		{
			get
			{
				return OffsetY;
			}
			
		}
		public static readonly System.String[]ICON_IMAGES_SRC = new System.String[]{z.gb(507451177), z.gb(507451336), z.gb(507451370), z.gb(507451279), z.gb(507449427), z.gb(507449458), z.gb(507449364), z.gb(507449401), z.gb(507449565), z.gb(507449569)};
		/// <summary>
		/// Set by every exit path of checkMetrics, and checked before each size query and paint, so
		/// attribute parsing happens once.
		/// </summary>
		private bool checkedMetrics;
		/// <summary>
		/// Stays 0 when the type attribute is missing or matches none of the compared strings, and
		/// 0 takes the text-box sizing path.
		/// </summary>
		private int type;
		private System.String text;
		/// <summary>
		/// Template copy of text taken on the first substitutePlaceholders call; each new
		/// generation rebuilds text from it, so replacements never stack on earlier ones.
		/// </summary>
		private System.String topText;
		private System.String name;
		private PD4ImageWrapper img;
		private System.String cssClass;
		protected internal System.String id;
		/// <summary>
		/// Starts at -1 so that the first substitution with any other generation runs.
		/// </summary>
		private int generation = - 1;
		/// <summary>
		/// name is fixed at construction and passed unchanged to each addFormElement call in paint.
		/// </summary>
		public InputElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
			name = getAttributeValue(z.gb(507496780), null, false);
		}
		public  override System.String ToString()
		{
			return z.gb(507449477) + Tag + z.gb(507508616) + SupportClass.ToString(attributes);
		}
		public override int getOuterHeight()
		{
			if (!checkedMetrics)
			{
				checkMetrics();
			}
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
		}
		
		public override int getOuterWidth()
		{
			if (!checkedMetrics)
			{
				checkMetrics();
			}
			return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
		}
		
		private  void checkMetrics()
		{
			// Spacers take width and height straight from attributes (default 1 each), get type 6
			// and skip all font and text handling.
			if ((System.Object) Tag == (System.Object) HtmlConstants.SPACER)
			{
				int w = getIntAttributeValue(z.gb(507503346), 1, false); Width = w;
				int h = getIntAttributeValue(z.gb(507503153), 1, false); Height = h;
				type = 6;
				BordersInit = true;
				checkedMetrics = true;
				return ;
			}
			int fontSize = this.FontSize;
			System.String inputType = getAttributeValue(z.gb(507505723), null);
			if (inputType != null)
			{
				// Every comparison except the second ignores case; the second needs an exact
				// match, and both map to type 1.
				if (z.gb(507449529).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 1;
				}
				else if (z.gb(507450831).Equals(inputType))
				{
					type = 1;
				}
				else if (z.gb(507449508).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 12;
				}
				else if (z.gb(507508180).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 2;
				}
				else if (z.gb(507449680).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 5;
				}
				else if (z.gb(507449665).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 3;
				}
				else if (z.gb(507449677).ToUpper().Equals(inputType.ToUpper()))
				{
					type = 4;
				}
			}
			// Type 2 gets a zero-size box with no margins, borders or padding but does not return
			// yet: it still reads and bidi-processes text, then leaves at the second type 2 check
			// before font metrics are set up.
			if (type == 2)
			{
				Height = 0; Width = 0;
				resetMargins();
				resetBorders();
				resetPaddings();
				checkedMetrics = true;
			}
			// Icon types get a fixed 17×17 box and return before the value attribute is read, so
			// text stays null for them and paint takes their form value from the attribute
			// instead.
			if (type == 3 || type == 4)
			{
				Height = 17; Width = 17;
				resetMargins();
				resetBorders();
				resetPaddings();
				checkedMetrics = true;
				return ;
			}
			text = getAttributeValue(z.gb(507503187), System.String.Empty, false);
			if (text != null && text.Length > 0)
			{
				// Unless PDF form fields are being generated, type 5 text becomes a same-length
				// run of one repeated string; all other text is replaced by BidiText's processed
				// form, using the document's Rtl flag.
				if (type == 5 && !(this.Document.PdfGeneration && this.Document.GenerateForms))
				{
					text = createReplacement();
				}
				else
				{

					BidiText bTxt;
					bTxt = new BidiText(text, this.Document.Rtl);
					text = bTxt.ProcessedText;
				}
			}
			if (type == 2)
				return ;
			initFontMetrics(text);
			// An explicit width attribute wins. Otherwise types 0 and 5 size from the size
			// attribute and the width of 'W', types 1 and 12 use the measured width of text plus a
			// constant suffix, and other types keep their current Width.
			int wd = getIntAttributeValue(z.gb(507503346), - 1);
			int hi;
			if (wd >= 0)
			{
				Width = wd;
			}
			else
			{
				switch (type)
				{
					
					case 0: 
					case 5: 
						wd = getIntAttributeValue(z.gb(507505694), 20);
						hi = fontMetrics.charWidth('W');
						// A size of 0 or below is clamped to 1. With 'W' 8 px wide and size 20,
						// Width is 8 / 2 × (20 + 3) + 6 = 98.
						wd = System.Math.Max(1, wd);
						// hi / 2 is integer division, so a 7 px 'W' counts as 3 px: 3 × 23 + 6 =
						// 75.
						Width = hi / 2 * (wd + 3) + 6;
						break;
					
					case 1: 
					case 12: 
						wd = fontMetrics.stringWidth(text + z.gb(507449722));
						if (wd >= 0)
						{
							Width = wd;
						}
						break;
					
				}
			}
			// Height likewise prefers the attribute, else LineHeight plus 2; a negative LineHeight
			// leaves Height unchanged.
			hi = getIntAttributeValue(z.gb(507503153), - 1);
			if (hi >= 0)
			{
				Height = hi;
			}
			else
			{
				hi = LineHeight;
				if (hi >= 0)
				{
					Height = hi + 2;
				}
			}
			initBorders(this, true);
			checkedMetrics = true;
		}
		
		/// <summary>
		/// Appends one copy of a constant string per character of the current text, so the result
		/// carries no trace of the characters themselves; empty text yields an empty string.
		/// </summary>
		private System.String createReplacement()
		{
			System.String replacement = System.String.Empty;
			for (int i = 0; i < text.Length; i++)
			{
				replacement += z.gb(507449703);
			}
			return replacement;
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}

			if (!checkedMetrics)
			{
				checkMetrics();
			}
			// Type 2 draws nothing. In PDF form mode it registers a 1×1 field at its offset
			// position carrying text and name.
			if (type == 2)
			{
				

				x += OffsetX;
				y += OffsetY;
				
				if (this.Document.PdfGeneration && this.Document.GenerateForms)
				{
					g.addFormElement(0, new Rectangle(x, y, 1, 1), text, name, false, null, false, true, 0);
				}
				return ;
			}

			processPageBreaks(y, clip, g, 0);
			// PDF page break handling
			if (this.Document.PdfGeneration && Height > 0 && z.gb(507451160).ToUpper().Equals(getAttributeValue(z.gb(507451140), z.gb(507451196), false).ToUpper()) && !g.fitsTheCurrentPage(y + OffsetY, Height))
			{
				// When the page-break attribute matches the constant (case-insensitive, with a
				// default when absent) and Height does not fit on the current page from y +
				// OffsetY, a break is issued there and nothing is drawn in this call.
				g.pageBreak(y + OffsetY);
				return ;
			}

			// Non-positive offsets count as unset and become margin plus border; they are then
			// added to the caller's origin to give the content corner.
			if (OffsetX <= 0)
			{
				OffsetX = LeftMargin + LeftBorder;
			}
			if (OffsetY <= 0)
			{
				OffsetY = TopMargin + TopBorder;
			}
			x += OffsetX;
			y += OffsetY;
			// Spacers stop here, since they only occupy space.
			if ((System.Object) Tag == (System.Object) HtmlConstants.SPACER)
			{
				return ;
			}
			
			System.String disabled = getAttributeValue(z.gb(507449710), null, false);
			bool isDisabled = false;
			// disabled and readOnly count as set when present with any value other than the two
			// excluded words, compared case-insensitively.
			if (disabled != null && !z.gb(507479477).ToUpper().Equals(disabled.ToUpper()) && !z.gb(507449631).ToUpper().Equals(disabled.ToUpper()))
			{
				isDisabled = true;
			}
			System.String readOnly = getAttributeValue(z.gb(507449609), null, false);
			bool isReadOnly = false;
			if (readOnly != null && !z.gb(507479477).ToUpper().Equals(readOnly.ToUpper()) && !z.gb(507449631).ToUpper().Equals(readOnly.ToUpper()))
			{
				isReadOnly = true;
			}
			System.String readOnlyAttVal = getAttributeValue(z.gb(507449654), null, false);
			if (IconType)
			{
				System.String res = System.String.Empty;
				if (type == 3)
				{
					res = z.gb(507449636);
				}
				else if (type == 4)
				{
					res = z.gb(507449646);
				}
				// Without PDF forms, or when disabled, the icon is drawn as a bitmap whose
				// resource name is built from the type, the readonly-like attribute, PDF mode and
				// disabled state. The image is fetched only while img is null and is reused
				// afterwards.
				if (!this.Document.PdfGeneration || !this.Document.GenerateForms || isDisabled)
				{
					if (readOnlyAttVal != null)
					{
						res += z.gb(507449816);
					}
					else
					{
						res += z.gb(507449631);
					}
					if (this.Document.PdfGeneration)
					{
						res += z.gb(507449795);
					}
					if (disabled != null && !z.gb(507479477).ToUpper().Equals(disabled.ToUpper()) && !z.gb(507449631).ToUpper().Equals(disabled.ToUpper()))
					{
						res += z.gb(507449804);
					}
					System.String srcName = z.gb(507449847) + res + z.gb(507449839);
					if (img == null)
					{
						img = (PD4ImageWrapper)Document.DataCache.getImage(z.gb(507479149) + srcName);
					}
					if (img != null)
					{
						if (img.Img != null)
						{
							// Type 3 is drawn 3 px lower and type 4 2 px lower.
							int pard = (type == 3)?3:2;
							g.DrawImage(img.Img, x, y + pard, InnerWidth, InnerHeight);
						}
					}
					return ;
				}
				else if (type == 3 || type == 4)
				{
					// With PDF forms on, two icon variants are registered with the device, told
					// apart by the boolean before the name. Execution then falls through to the
					// shared form-field code below.
					System.String srcNameD = z.gb(507449847) + res + z.gb(507449752);
					img = (PD4ImageWrapper) Document.DataCache.getImage(z.gb(507479149) + srcNameD);
					if (img != null && img.Img != null)
					{
						g.registerImage(img.Img, InnerWidth, InnerHeight, type == 3, true, srcNameD);
					}
					System.String srcName = z.gb(507449847) + res + z.gb(507449739);
					img = (PD4ImageWrapper) Document.DataCache.getImage(z.gb(507479149) + srcName);
					if (img != null && img.Img != null)
					{
						g.registerImage(img.Img, InnerWidth, InnerHeight, type == 3, false, srcName);
					}
				}
			}
			// Every type except 1 and 12 gets the regular CSS background and borders and, in PDF
			// form mode unless disabled, a form field.
			if (type != 1 && type != 12)
			{
				fillBackground(x, y, g, Width, null, true);
				drawBorders(x, y, g, Width);
				if (this.Document.PdfGeneration && this.Document.GenerateForms && !isDisabled)
				{
					System.String val_P;
					if (type == 3 || type == 4)
					{
						val_P = getAttributeValue(z.gb(507503187), System.String.Empty, false);
					}
					else
					{
						val_P = text;
					}
					System.String ro = (readOnlyAttVal != null)?readOnlyAttVal.ToUpper():System.String.Empty;
					// isRO is true when the uppercased readonly-like attribute equals any of three
					// constants; isReadOnly, from the readOnly attribute, is passed separately.
					bool isRO = z.gb(507479457).ToUpper().Equals(ro) || z.gb(507449816).ToUpper().Equals(ro) || z.gb(507508004).ToUpper().Equals(ro);
					// Types 0 and 5 use a field rectangle inset 1 px and shrunk by 6 × 5 px. Other
					// types use the full outer box shifted 1 px up and left.
					if (type == 0 || type == 5)
					{
						Rectangle tfR = new Rectangle(x + 1, y + 1, getOuterWidth() - 6, getOuterHeight() - 5);
						g.addFormElement(type, tfR, val_P, name, isRO, null, false, isReadOnly, 0);
					}
					else
					{
						Rectangle offR = new Rectangle(x - 1, y - 1, getOuterWidth(), getOuterHeight());
						g.addFormElement(type, offR, val_P, name, isRO, null, false, isReadOnly, 0);
					}
				}
			}
			else
			{
				// Types 1 and 12 are drawn with fixed colours rather than CSS: a light fill, a 5
				// px white band at the top, three shaded lines at the bottom and a dark outline.
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(248, 248, 248));
				g.FillRectangle(SupportClass.GraphicsManager.manager.GetBrush(g), x, y, Width, Height);
				SupportClass.GraphicsManager.manager.SetColor(g, Color.White);
				g.FillRectangle(SupportClass.GraphicsManager.manager.GetBrush(g), x + 1, y + 1, Width - 1, 5);
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(214, 208, 197));
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x + 1, y + Height - 1, x + Width - 1, y + Height - 1);
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(226, 223, 214));
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x + 1, y + Height - 2, x + Width - 1, y + Height - 2);
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(236, 235, 230));
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), x, y + Height - 3, x + Width, y + Height - 3);
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(0, 60, 116));
				g.DrawRectangle(SupportClass.GraphicsManager.manager.GetPen(g), x, y, Width, Height);
				ArrayList options = null;
				// Only type 1 passes options: an empty list, or, when maxlength is present, its
				// value followed by a second attribute with a default.
				if (type == 1)
				{
					options = new ArrayList();
					System.String maxLen = getAttributeValue(z.gb(507500009), null, false);
					if (maxLen != null)
					{
						System.String useHtmlMaxlen = getAttributeValue(z.gb(507500026), z.gb(507449789), false);
						options.Add(maxLen);
						options.Add(useHtmlMaxlen);
					}
				}
				
				if (this.Document.PdfGeneration && this.Document.GenerateForms && !isDisabled)
				{
					g.addFormElement(type, new Rectangle(x - 1, y - 1, getOuterWidth(), getOuterHeight()), text, name, false, options, false, isReadOnly, 0);
				}
			}
			if (text != null)
			{
				if (type == 1 || type == 12 || type == 0 || type == 5)
				{
					// Colour and clip are saved here and restored after DrawString, so later
					// painting is unaffected.
					Color prev = SupportClass.GraphicsManager.manager.GetColor(g);
					GraphicsPath prevClip = g.Clip;
					g.Clip = SupportClass.CreateGraphicsPath(new Rectangle(x, y, Width, Height));
					// clip prevent text to draw out of the element
					if (isDisabled)
					{
						SupportClass.GraphicsManager.manager.SetColor(g, Color.LightGray);
					}
					else
					{
						SupportClass.GraphicsManager.manager.SetColor(g, Color.Black);
					}
					// PDF output takes the font metrics object directly. Bitmap output derives a
					// System.Drawing font carrying the bold and italic flags the metrics emulate.
					if (this.Document.PdfGeneration)
					{
						g.setFont(fontMetrics);
					}
					else
					{
						System.Drawing.Font f = fontMetrics.Font;
						FontStyle style = FontStyle.Regular;
						if (fontMetrics.EmulateBold)
						{
							style |= FontStyle.Bold;
						}
						if (fontMetrics.EmulateItalic)
						{
							style |= FontStyle.Italic;
						}
						SupportClass.GraphicsManager.manager.SetFont(g, SupportClass.deriveFont(f, style));
					}
					System.String theText = text;
					// Type 5 is masked again here because substitutePlaceholders may have replaced
					// text since checkMetrics ran.
					if (type == 5)
					{
						theText = createReplacement();
					}
					// Types 1 and 12 get a constant prefix and start at x, while the others start
					// 2 px in. The baseline offset matches Origin.
					g.DrawString(((type != 1 && type != 12)?System.String.Empty:z.gb(507508106)) + theText, SupportClass.GraphicsManager.manager.GetFont(g), SupportClass.GraphicsManager.manager.GetBrush(g), ((type != 1 && type != 12)?2:0) + x, y + (SupportClass.GetAscent(fontMetrics.Font) + (int) (fontSize * 1.17)) / 2);
					g.Clip = prevClip;
					SupportClass.GraphicsManager.manager.SetColor(g, prev);
				}
			}
		}
		
		/// <summary>
		/// Each key in data is wrapped in two constant delimiters and replaced in topText by its
		/// value, in the order SetSupport enumerates the keys. A repeated generation returns
		/// without work.
		/// </summary>
		public  override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			if (topText == null)
			{
				topText = text;
			}
			if (generation != this.generation)
			{
				System.String t = topText;
				System.Collections.IEnumerator it = new SupportClass.SetSupport(data.Keys).GetEnumerator();
				while (it.MoveNext())
				{
					System.String key = (System.String) it.Current;
					System.String val_Renamed = (System.String) data[key];
					t = PD4IOBase.replaceString(t, z.gb(507507488) + key + z.gb(507478862), val_Renamed);
				}
				text = t;
				this.generation = generation;
			}
		}
		
		/// <summary>
		/// cssClass and id live only in these fields and are set and read through these overrides.
		/// </summary>
		public override System.String getCssClass()
		{
			return cssClass;
		}
		
		public override System.String getID()
		{
			return id;
		}
		
		public override void  setCssClass(System.String cssClass)
		{
			this.cssClass = cssClass;
		}
		
		public override void  setID(System.String id)
		{
			this.id = id;
		}
	}
}
