/*
 * Emulates HTML textarea and select controls by drawing them as fixed widgets, on screen or into a
 * PDF, and can also emit PDF form fields for them. Content arrives through appendContent as Option
 * entries, and sizing is done lazily by init on the first call to Origin, getOuterHeight,
 * getOuterWidth or paint, so all content must be appended before any of these runs. paint then
 * draws the option text, the highlighted selections, a right-hand strip with icons, and the
 * borders. substitutePlaceholders rewrites the markers in option text once per generation number.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using org.dorterex.html.doc.bidi;
using org.dorterex.html.doc.view;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
namespace org.dorterex.html.doc
{
	public class TextAreaElement:BranchElement
	{
		/// <summary>
		/// Control kinds chosen in init; the same codes are passed as the first argument of
		/// g.addFormElement, so the PDF device receives these values too.
		/// </summary>
		private const int inputtype_textarea = 7;
		private const int inputtype_selectm = 8;
		private const int inputtype_select = 9;
		
		/// <summary>
		/// Set at the end of init; the getters and paint test it so that sizing and font metrics
		/// are computed once, after content has been appended.
		/// </summary>
		private bool inited;
		private int type;
		/// <summary>
		/// For a textarea, one entry per appended line; for a select, one entry per distinct value,
		/// with repeated values merged into one entry.
		/// </summary>
		private ArrayList options;
		private String name;
		private int emulatedHtmlRows;
		/// <summary>
		/// Icons are fetched from the document data cache on the first paint that draws them, then
		/// reused on later paints.
		/// </summary>
		private PD4ImageWrapper iconImage;
		private PD4ImageWrapper iconListImage;
		
		public TextAreaElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span):base(parent, a, tag, document, span)
		{
			initOptionsVector();
			// Read once here; used as the field name when a PDF form element is added.
			name = getAttributeValue("name", null, false);
		}
		
		virtual public int Origin
		{
			get
			{
				if (!inited)
					init();
                // Baseline position: top margin plus top border plus content height, minus the
                // font descent, so descenders end at the bottom of the box; e.g. border 2, height
                // 19, descent 4 gives 17.
                return TopMargin + TopBorder + Height - SupportClass.GetDescent(fontMetrics.Font);
			}
			
		}
		virtual public int Y
		{
			get
			{
				return OffsetY;
			}
		}
		
		/// <summary>
		/// Font metrics are measured on the concatenated text of all options, which is why init
		/// must run after appendContent and is triggered lazily.
		/// </summary>
		private void  init()
		{
            IEnumerator iter;
			int fontsize = FontSize;
			
			
			if (Tag == HtmlConstants.TEXTAREA)
			{
				type = inputtype_textarea;
				int rows = getIntAttributeValue("rows", 2, false);
				emulatedHtmlRows = rows;
			}
			else if (Tag == HtmlConstants.SELECT)
			{
				// Size 1 gives a dropdown and sizes above 1 give a list box; any other size leaves
				// type and emulatedHtmlRows at their previous values.
				int size = getIntAttributeValue("size", 1, false);
				if (size == 1)
				{
					type = inputtype_select;
					emulatedHtmlRows = 1;
				}
				else if (size > 1)
				{
					type = inputtype_selectm;
					emulatedHtmlRows = size;
				}
			}
			
			string content = "";
            iter = options.GetEnumerator();
			while (iter.MoveNext())
			{
				Option o = (Option) iter.Current;
				content += o.Text;
			}
			
			initFontMetrics(content);

			// An explicit width attribute wins, including 0; the default of -1 means the attribute
			// is absent.
			int w = getIntAttributeValue("width", - 1);
			if (w >= 0)
			{
				Width = w;
			}
			else
			{
				switch (type)
				{
					
					case inputtype_select:
					case inputtype_selectm: 
						// Width is the widest option in pixels (at least 10) plus 17 for the
						// control strip and 5; e.g. a widest option of 60 gives 82.
						int maxlen = maximumLineLength();
						Width = maxlen + 17 + 5; // 17=control width
						break;
					
					case inputtype_textarea:  
						// Width is cols (default 20) times the pixel width of "0", plus 22; e.g. a
						// char width of 7 and 20 cols gives 162.
						int chars = getIntAttributeValue("cols", 20);
						double charWidth = fontMetrics.getStringWidth("0");
						
						// + min. space + border + bevel for text;
						// + scrollbar for textarea.
						Width = (int) (charWidth * chars) + 17 + 5;
						break;
				}
			}
			
			int h = getIntAttributeValue("height", - 1);
			if (h >= 0)
			{
				Height = h;
			}
			else
			{
				// h is one text line; list box and textarea heights are rows times h plus 2, but
				// never under 38, e.g. LineHeight 15 and size 4 gives 62, while size 2 gives 32
				// and so becomes 38.
				h = LineHeight;
				switch (type)
				{
					
					// A single-line select has a fixed height of 19, whatever the font size.
					case inputtype_select:  
						// + border + bevel
						Height = 19;
						break;
					
					case inputtype_selectm:          
						// + border + bevel
						int rows = getIntAttributeValue("size", 1, false);
						Height = System.Math.Max(38, h * rows + 2);
						break;
					
					case inputtype_textarea:  
						// + border + bevel
						int rows2 = getIntAttributeValue("rows", 2, false);
						Height = System.Math.Max(38, h * rows2 + 2);
						break;
				}
			}
			
			// Borders are initialised before inited is set, so the outer size getters always add
			// real border widths.
			initBorders(this, true);
			inited = true;
		}
		
		/// <summary>
		/// Index 0 is drawn at the top of the strip for every kind except the single select; index
		/// 1 is drawn at its bottom for every kind.
		/// </summary>
		public static readonly string[] ICON_IMAGES_SRC = new string[]{"elbevio_resources/html/attributes/dropdown.gif", "elbevio_resources/html/attributes/scrolldown.gif"};
		


		private void  initOptionsVector()
		{
			options = new ArrayList();
		}
		
		private int maximumLineLength()
		{
			// Starting at 10 gives an empty select a minimum text width.
			int max = 10;
			IEnumerator iter = options.GetEnumerator();
			while (iter.MoveNext())
			{
				Option o = (Option) iter.Current;
				max = System.Math.Max(max, fontMetrics.stringWidth(o.Text));
			}
			return max;
		}
		
		public override string ToString()
		{
			return "[" + Tag + "]" + SupportClass.ToString(attributes);
		}
		
		public override int getOuterHeight()
		{
			if (!inited)
                init();
			// Margins and borders are added to the content height; padding is not.
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
		}
		
		public override int getOuterWidth()
		{
			if (!inited)
				init();
			return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
		}
		
		public override void  layout(Area parent, int mode)
		{
		}
		
		public override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			if (Invisible)
				return ;
			
			if (!inited)
				init();
			
			// Page break attributes are handled first; the avoidpagebreak check below can still
			// move the control to the next page.
			processPageBreaks(y, clip, g, 0);
			
			// In PDF output with avoidpagebreak set to yes, a control whose height does not fit
			// the rest of the page starts a new page at its top and is not painted in this call.
			if (this.Document.PdfGeneration && Height > 0 && "Yes".ToUpper().Equals(getAttributeValue("avoidpagebreak", "No", false).ToUpper()))
			{
				if (!g.fitsTheCurrentPage(y + OffsetY, Height))
				{
					g.pageBreak(y + OffsetY);
					// cell position is not changed
					return ;
				}
			}
			
			// Offsets of zero or less are replaced by margin plus border; positive offsets set
			// earlier are kept.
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
			// hsize + hmargin etc. are applied because of the background pre-paint
			fillBackground(x, y, g, Width, null, true);
			
			int rh = LineHeight;
			// Baseline of the first row, centred within LineHeight; e.g. LineHeight 16 and
			// fontSize 12 give (16-12+1)/2 + 12 - 2 = 12.
			int basel = (LineHeight - fontSize + 1) / 2 + fontSize - 2;
			
			
			//EX start
			String exclude = getAttributeValue("class", null, false);
			bool excluded1 = false;
			// A class attribute that is present and is neither No nor None (case-insensitive)
			// marks the control excluded: text is grey, the selection highlight is paler, no form
			// field is added and no icons are drawn.
			if ((exclude != null) && (!"No".ToUpper().Equals(exclude.ToUpper())) && (!"None".ToUpper().Equals(exclude.ToUpper())))
			{
				excluded1 = true;
			}
			
			String exclude2 = getAttributeValue("EXCLUDE", null, false);
			bool excluded2 = false;
			// EXCLUDE does not change the drawing; its result is only forwarded to addFormElement.
			if ((exclude2 != null) && (!"No".ToUpper().Equals(exclude2.ToUpper())) && (!"None".ToUpper().Equals(exclude2.ToUpper())))
			{
				excluded2 = true;
			}
			//EX end
			
			
			if (options != null)
			{
				// Colour and clip are saved here and restored after the switch; the clip keeps
				// text inside the control box.
				Color thecolor = SupportClass.GraphicsManager.manager.GetColor(g);
				GraphicsPath prevclip = g.Clip;
				g.Clip = SupportClass.CreateGraphicsPath(new Rectangle(x, y, Width, Height));
				
				//EX start
				if (excluded1)
				{
					SupportClass.GraphicsManager.manager.SetColor(g, Color.LightGray);
				}
				else
				{
					SupportClass.GraphicsManager.manager.SetColor(g, Color.Black);
				}
				//EX end
				
                if (Document.PdfGeneration)
                    g.setFont(fontMetrics);
                else
                {
                    // For screen output, the bold and italic that the metrics emulate are applied
                    // as font style flags on a derived font.
                    Font f = fontMetrics.Font;
                    FontStyle fs = FontStyle.Regular;
                    if (fontMetrics.EmulateBold)
                        fs |= FontStyle.Bold;
                    if (fontMetrics.EmulateItalic)
                        fs |= FontStyle.Italic;
                    SupportClass.GraphicsManager.manager.SetFont(g, SupportClass.deriveFont(f, fs));
                }

                switch (type)
                {
					
					// Each option takes one row; ii and basel advance for every option, so rows
					// below Height are cut off by the clip.
					case inputtype_selectm: 
						int ii = 0;
						IEnumerator iter = options.GetEnumerator();
						while (iter.MoveNext())
						{
							Option o = (Option) iter.Current;
							if (!o.Selected)
							{
								String line = ContentElement.supressWhitespaces(o.Text, false);
								line = processBidi(line);
								g.DrawString(line, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
							}
							else
							{
								//EX start
								if (excluded1)
								{
									// A selected row gets a filled band across the row at index ii
									// and white text, then the text colour is reset for the next
									// option.
									SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(191, 215, 237));
								}
								else
								{
									SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(49, 106, 197));
								}
								//EX end
								
								g.FillRectangle((Brush) SupportClass.GraphicsManager.manager.GetBrush(g), x + 1, y + ii * rh, Width - 2, rh);
								
								SupportClass.GraphicsManager.manager.SetColor(g, Color.White);
								String line = ContentElement.supressWhitespaces(o.Text, false);
								line = processBidi(line);
								g.DrawString(line, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
								
								//EX start
								if (excluded1)
								{
									SupportClass.GraphicsManager.manager.SetColor(g, Color.LightGray);
								}
								else
								{
									SupportClass.GraphicsManager.manager.SetColor(g, Color.Black);
								}
								//EX end
								
							}
							ii++;
							basel += rh;
						}

                        if (Document.PdfGeneration && Document.GenerateForms && !excluded1)
                        {
                            // Visible rows default to 4 here, while init sizes the box with a
                            // default size of 1.
                            int visibleRows = getIntAttributeValue("size", 4, false);
                            String dd = getAttributeValue("disabled", "No", false);
                            g.addFormElement(inputtype_selectm, new Rectangle(x + 1, y + 1, getOuterWidth() - 6, getOuterHeight() - 6), null,
                                name, false, options, "Yes".ToUpper().Equals(dd.ToUpper()), excluded2, visibleRows);
                        }
						
						break;
					
					case inputtype_select: 

                        // With PDF form fields the field shows the value; otherwise the first
                        // selected option is drawn, or the first option when none is selected.
                        if (Document.PdfGeneration && Document.GenerateForms && !excluded1)
                        {
                            g.addFormElement(inputtype_select, new Rectangle(x - 1, y - 1, getOuterWidth() - 2, getOuterHeight() - 2), 
                                null, name, false, options, false, excluded2, 1);
                        }
                        else
                        {
                            iter = options.GetEnumerator();
                            bool sel = false;
                            while (iter.MoveNext())
                            {
                                Option o = (Option)iter.Current;
                                if (o.Selected)
                                {
                                    String line3 = ContentElement.supressWhitespaces(o.Text, false);
                                    line3 = processBidi(line3);
                                    g.DrawString(line3, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
                                    sel = true;
                                    break;
                                }
                            }
                            if (!sel)
                            {
                                iter = options.GetEnumerator();
                                if (iter.MoveNext())
                                {
                                    Option o = (Option)iter.Current;
                                    String line2 = ContentElement.supressWhitespaces(o.Text, false);
                                    line2 = processBidi(line2);
                                    g.DrawString(line2, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
                                }
                            }                            
                        }
						
						break;
					
					case inputtype_textarea: 

                        bool wrap1 = true;
						
						// Wrapping is on for soft, hard, physical and virtual (case-insensitive)
						// and by default; any other value turns it off and also changes how
						// supressWhitespaces treats the text.
						String wrap = getAttributeValue("wrap", "soft", false);
						if (!("Soft".ToUpper().Equals(wrap.ToUpper()) 
							|| "Hard".ToUpper().Equals(wrap.ToUpper()) 
							|| "Physical".ToUpper().Equals(wrap.ToUpper()) 
							|| "Virtual".ToUpper().Equals(wrap.ToUpper())))
						{
							wrap1 = false;
						}
						
						bool lineDisplayed = false;
						iter = options.GetEnumerator();
						while (iter.MoveNext())
						{
							Option o = (Option) iter.Current;
							String line4 = ContentElement.supressWhitespaces(o.Text, wrap1);
							// NLAFTEROPEN entries act as row breaks: one met before any text has
							// been drawn is swallowed, and each later one moves basel down one
							// row.
							if (HtmlConstants.NLAFTEROPEN.Equals(o.Text))
							{
								if (lineDisplayed == false)
								{
									lineDisplayed = true;
								}
								else
								{
									basel += rh;
								}
								continue;
							}
							lineDisplayed = true;
							String line4plain = line4;
							line4 = processBidi(line4);
							// Text is wrapped only when bidi processing left it unchanged;
							// reordered text is drawn on a single row.
							if (wrap1 && line4 != null && line4.Equals(line4plain))
							{
								do 
								{
									// Each pass draws the longest prefix that fits inside Width
									// minus the 18-pixel strip, skips the whitespace after it, and
									// moves down one row for the remainder.
									String line4cut = fontMetrics.substring(line4, Width - 18);
									g.DrawString(line4cut, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
									int ii2 = line4cut.Length;
									for (; ii2 < line4.Length; ii2++)
									{
										if (!SupportClass.IsWhiteSpace(line4[ii2]))
											break;
									}
									line4 = line4.Substring(ii2);
									basel += rh;
								}
								while (line4 != null && line4.Length > 0);
								basel -= rh; //the constant up-stepping will be performed twice for the last of the row parts
							}
							else
							{
								g.DrawString(line4, SupportClass.GraphicsManager.manager.GetFont(g), (Brush) SupportClass.GraphicsManager.manager.GetBrush(g), 2 + x, y + basel);
							}
						}

                        if (Document.PdfGeneration && Document.GenerateForms && !excluded1)
                        {
                            // The form field starts with the text of the first option only.
                            String txt = "";
                            if (options != null && options.Count >0)
                            {
                                Option o = (Option) options[0];
                                txt = o.Text;
                            }
                            g.addFormElement(inputtype_textarea, new Rectangle(x + 1, y + 1, getOuterWidth() - 5, getOuterHeight() - 5), txt,
                                name, false, options, false, excluded2, 1);

                        }
						break;
				}

                g.Clip = prevclip;
                SupportClass.GraphicsManager.manager.SetColor(g, thecolor);
			}
			// add custom scroll-down
			if (!Document.PdfGeneration || !Document.GenerateForms || excluded1)
			{
				SupportClass.GraphicsManager.manager.SetColor(g, Color.FromArgb(246, 245, 240));
				g.FillRectangle((Brush) SupportClass.GraphicsManager.manager.GetBrush(g), x + Width - 18, y, 18, Height);
				if (!excluded1)
				{
					if (type != inputtype_select)
					{
						if (iconImage == null)
						{
							String srcDown = ICON_IMAGES_SRC[0];
							iconImage = Document.DataCache.getImage(PD4Constants.IMAGE_PROTOCOL + srcDown);
						}
						if (iconImage != null && iconImage.Img != null)
						{
							g.DrawImage(iconImage.Img, x + Width - 18, y, 17, 17);
						}
					}
					if (iconListImage == null)
					{
						String srcDown = ICON_IMAGES_SRC[1];
						iconListImage = Document.DataCache.getImage(PD4Constants.IMAGE_PROTOCOL + srcDown);
					}
					if (iconListImage != null && iconListImage.Img != null)
					{
						g.DrawImage(iconListImage.Img, x + Width - 18, y + Height - 18, 17, 17);
					}
				}
			}
			
			// then draw the borders (which are probably paddings also)
			drawBorders(x, y, g, Width);
		}
		
		/// <summary> Implements the Element interface. Substitutes the place holders with data.
		/// 
		/// </summary>
		/// <seealso cref="Element#substitutePlaceholders">
		/// </seealso>
		public override void  substitutePlaceholders(IDictionary data, int generation)
		{
            // Forwards to every option; each option keeps its own copy of its unsubstituted text.
            IEnumerator iter = options.GetEnumerator();
			while (iter.MoveNext())
			{
				Option o = (Option) iter.Current;
				o.substitutePlaceholders(data, generation);
			}
		}
		
		private String processBidi(String line4)
		{
			// Null and empty text are returned as is; other text is reordered for the document's
			// text direction.
			if (line4 == null || line4.Length < 1) return line4;
			BidiText bidi = new BidiText(line4, Document.Rtl);
			return bidi.ProcessedText;
		}
		
		public virtual void  appendContent(String line, String contentValue, String selectedWord)
		{
			// In a textarea every line becomes a new option and lines are never merged.
			if (Tag == HtmlConstants.TEXTAREA)
			{
				// linebreak is not reviewed in text and can not be found in <select>
				Option o = new Option(line, contentValue, false);
				options.Add(o);
				return ;
			}
			
			bool selected = false;
			// Any non-null selectedWord marks a new option as selected; a line merged into an
			// existing option does not change that option's selection.
			if (selectedWord != null)
			{
				// in SELECT the lines are concatenated if they have equal values
				// in TEXTAREA - never
				
				selected = true;
			}
			
			
			Option io = null;
            IEnumerator iter = options.GetEnumerator();
			while (iter.MoveNext())
			{
				Option oo = (Option) iter.Current;
				// When several options match, the last match receives the line.
				if (oo.Value.Equals(contentValue))
				{
					io = oo;
				}
			}
			
			if (io == null)
			{
				Option o = new Option(line, contentValue, selected);
				options.Add(o);
			}
			else
			{
				io.appendText(line);
			}
		}
		
		/// <summary>
		/// A single line or entry with a display text, a value and a selected flag; a null value
		/// makes the value follow the text.
		/// </summary>
		public class Option
		{
			/// <summary> Never returns null
			/// 
			/// </summary>
			virtual public String Text
			{
				get
				{
					return text;
				}
				
				set
				{
					text = value;
				}
				
			}
			/// <summary> this might be text taken from the content w/o values</summary>
			virtual public String Value
			{
				get
				{
					return value;
				}
				
				set
				{
					this.value = value;
				}
				
			}
			virtual public bool Selected
			{
				get
				{
					return selected;
				}
			}
			
			private String text;
			private String textBackup;
			private String value;
			private bool selected;
			private bool valueAsText;
			private int generationLength = - 1;
			public Option(String text, String value, bool selected)
			{
				this.text = text;
				this.value = value;
				this.selected = selected;
				if (text == null)
				{
					this.text = "";
				}
				if (value == null)
				{
					valueAsText = true;
					this.value = text;
				}
			}

			/// <summary> To be used only internally by owner tag</summary>
			public virtual void  appendText(String line)
			{
				if (text == null)
				{
					text = line;
				}
				else
				{
					// Merged lines are joined with NLAFTEROPEN, the same marker that textarea
					// painting treats as a row break.
					text = text + HtmlConstants.NLAFTEROPEN + line; // NLAFTEROPEN for concatenating two lines in SB ###
				}
				if (valueAsText)
				{
					value = text;
				}
			}
			
			public virtual void  substitutePlaceholders(IDictionary data, int generation)
			{
				// The first call saves the original text, so each new generation substitutes into
				// the unsubstituted text rather than an already replaced one.
				if (textBackup == null)
				{
					textBackup = text;
				}
				if (generation != generationLength)
				{
					String modified = textBackup;
                    IEnumerator iter = new SupportClass.SetSupport(data.Keys).GetEnumerator();
					while (iter.MoveNext())
					{
						String o = (String) iter.Current;
						// Keys and values are cast to String, so the dictionary must hold strings.
						String val = (String) data[o];
						modified = PD4IOBase.replaceString(modified, "/*elbevio." + o + "*/", val);
					}
					text = modified;
					generationLength = generation;
				}
				// An option whose value follows its text gets the substituted text as its value as
				// well.
				if (valueAsText)
				{
					value = text;
				}
			}
		}
	}
}
