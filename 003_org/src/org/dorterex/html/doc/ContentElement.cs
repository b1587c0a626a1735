using System;
using System.Text;
using System.Collections;
using System.Drawing;
using HtmlAttributeProperties = org.dorterex.html.doc.HtmlAttribute;
using org.dorterex.font;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
using org.dorterex.html.doc.bidi;

namespace org.dorterex.html.doc
{
	/// <summary><p>ContentElement is a leaf of the parsing tree. (String painted on
	/// a document grapic surface)</p>
	/// </summary>
	
	public sealed class ContentElement:LeafElement
	{
		
		/// <summary>Returns font of the text.
		/// </summary>
		/// <returns>font of the text
		/// </returns>
		public System.Drawing.Font Font
		{
			get
			{
				return fontMetrics.Font;
			}
			
		}
		/// <summary>Returns color of the text.
		/// </summary>
		/// <returns>font color
		/// </returns>
		public System.Object Color
		{
			get
			{
				return getColorAttributeValue(HtmlAttributeProperties.COLOR, System.Drawing.Color.Black, true);
			}
			
		}
		/// <summary>Returns color of the text background.
		/// </summary>
		/// <returns>background color
		/// </returns>
		public System.Object BackgroundColor
		{
			get
			{
				return getColorAttributeValue(HtmlAttributeProperties.BACKGROUND, null, false);
			}
			
		}
		/// <summary>Returns width of the space.
		/// </summary>
		/// <returns>width of the space
		/// </returns>
		public int SpaceWidth
		{
			get
			{
				return fontMetrics.charWidth(' ');
			}
			
		}
		/// <summary>Returns specific font metrics.
		/// </summary>
		/// <returns>font metrics of PD4FontMetrics
		/// </returns>
		public PD4FontMetrics FontMetrics
		{
			get
			{
				return fontMetrics;
			}
			
		}
		/// <summary>Returns the visible text.
		/// </summary>
		/// <returns>visible text
		/// </returns>
		public System.String Content
		{
			get
			{
				appendSegments();
				return content;
			}
			
		}
		/// <summary>Returns true if the bidirectional processing of the text has
		/// already been applied.
		/// </summary>
		/// <returns>true if the text is already processed
		/// </returns>
		public bool Bibi
		{
			
			get
			{
				return (state & BIBI_FLAG) > 0;
			}
			
			set
			{
				if (value)
					state |= BIBI_FLAG;
				else
					state &= (byte) (BIBI_FLAG ^ 0xFF);
			}
			
		}
		/// <summary>Returns true if the text is in PRE formatting way - ignores built in
		/// word wrapping, see the official HTML specification for more
		/// details about this layout.
		/// </summary>
		/// <returns>true if text is in PRE state
		/// </returns>
		public bool Pre
		{
			
			get
			{
				return (state & PRE_FLAG) > 0;
			}
			
			set
			{
				if (value)
					state |= PRE_FLAG;
				else
					state &= (byte) (PRE_FLAG ^ 0xFF);
			}
			
		}
		/// <summary>Returns true if the text is in NOWRAP formatting way - ignores built in
		/// word wrapping, see the official HTML specification for more
		/// details about this layout.
		/// </summary>
		/// <returns>true if text is in NOWRAP state
		/// </returns>
		public bool Nowrap
		{
			
			get
			{
				return (state & NOWRAP_FLAG) > 0;
			}
			
			set
			{
				if (value)
					state |= NOWRAP_FLAG;
				else
					state &= (byte) (NOWRAP_FLAG ^ 0xFF);
			}
			
		}
		/// <summary>Returns true if the text is in WORDWRAP formatting way - words
		/// may be split when they do not fit the line.
		/// </summary>
		/// <returns>true if text is in WORDWRAP state
		/// </returns>
		public bool Wordwrap
		{
			
			get
			{
				return (state & WORDWRAP_FLAG) > 0;
			}
			
			set
			{
				if (value)
					state |= WORDWRAP_FLAG;
				else
					state &= (byte) (WORDWRAP_FLAG ^ 0xFF);
			}
			
		}

		private const int BIBI_FLAG = 1;
		private const int PRE_FLAG = 2;
		private const int NOWRAP_FLAG = 4;
		private const int WORDWRAP_FLAG = 8;

		/// <summary>original content used for placeholder substitution</summary>
		private System.String orig = null;
		/// <summary>content of the element</summary>
		private System.String content = null;
		private System.String td = null;
		/// <summary>bidirectional representation of the content</summary>
		private BidiText texter = null;
		/// <summary>buffer for adding some stuff</summary>
		private System.Collections.ArrayList buff = null;
		/// <summary>state mask</summary>
		private System.Int16 state = 0;
		private System.Int16 substituted = - 1;
		
		/// <summary>Creates a new instance of ContentElement</summary>
		/// <param name="parent"><ref>Element</ref>Parent</param>
		/// <param name="attributes">set of all <ref>attr</ref> attributes</param>
		/// <param name="tag"><ref>tag</ref>String value w/o &lt;&gt;</param>
		/// <param name="text"><ref>text</ref>displayable (value without HTML tags).</param>
		public ContentElement(Element parent, Hashtable attributes, HtmlTag tag, System.String text, Document document, Span span):base(parent, attributes, tag, document, span)
		{
			// The table is cloned before BACKGROUND is removed so the BODY's own attribute table
			// stays unchanged.
			if (parent != null && parent.Tag == HtmlConstants.BODY)
			{
				this.attributes = (Hashtable) attributes.Clone();
				// set non inherited from BODY element attributes
				SupportClass.HashtableRemove(this.attributes, HtmlAttributeProperties.BACKGROUND);
			}
			
			System.String ls = whiteSpace();
			if (HtmlValues.CSS_PRE.ToUpper().Equals(ls.ToUpper()))
			{
				Pre = true;
			}
			if (HtmlValues.CSS_NOWRAP.ToUpper().Equals(ls.ToUpper()))
			{
				Nowrap = true;
			}
			System.String ww = getAttributeValue(HtmlAttributeProperties.WORDWRAP, System.String.Empty, true);
			if (HtmlValues.CSS_WORDWRAP.ToUpper().Equals(ww.ToUpper()))
			{
				Wordwrap = true;
			}
			// Wordwrap overrides NOWRAP when both are set.
			if (Wordwrap)
			{
				Nowrap = false;
			}
			
			// Order matters: whitespace is collapsed, then case is changed, then font metrics are
			// chosen from the final text. orig keeps that text as the base for placeholder
			// substitution.
			content = supressWhitespaces(text, Pre);
			this.td = getAttributeValue(HtmlAttributeProperties.TEXT_TRANSFORMATION, null);
			content = changeCase(content, td);
			initFontMetrics(content);
			orig = content;

		}
		/// <summary>Returns String representation of the element.
		/// </summary>
		/// <returns>textual node representation of the elements
		/// </returns>
		public override System.String ToString()
		{
			return "TextNode(tag=" + Tag + ":" + content + ", attr:" + SupportClass.ToString(attributes) + ")";
		}
		
		/// <summary>Adds space to the string buffer.
		/// </summary>
		public void  appendSpace()
		{
			if (buff == null)
				buff = new System.Collections.ArrayList();
			buff.Add(" ");
		}
		
		/// <summary>Replaces the String content with the new content. Used from
		/// HTMLDocument to replace form element placeholders and also from
		/// FormTextareaElement to apply the text inside textarea
		/// </summary>
		/// <param name="newContent">content to replace original
		/// </param>
		public void  replaceContent(System.String newContent)
		{
			// Pending segments are discarded because the new text replaces everything. Bibi is
			// reset so the text is reordered on the next layout.
			buff = null;
			newContent = changeCase(newContent, td);
			this.content = supressWhitespaces(newContent, Pre);
			orig = this.content;
			Bibi = false;
		}
		
		/// <summary>Adds text to the string buffer.
		/// </summary>
		/// <param name="text">new text to be added
		/// </param>
		public void  appendText(System.String text)
		{
			// Case is transformed per segment; whitespace collapsing waits until the merge.
			text = changeCase(text, td);
			if (buff == null)
				buff = new System.Collections.ArrayList();
			buff.Add(text);
		}

        /// <summary>Performs the operation of string concatenation.
        /// </summary>
        private void appendSegments()
        {
            // Segments buffered by appendText and appendSpace are merged lazily, so every reader
            // of content must call this first.
            if (buff == null || buff.Count == 0)
                return ;
            int len = 0;
            System.Collections.IEnumerator e1 = buff.GetEnumerator();
            while (e1.MoveNext())
            {
                System.String s = (System.String)e1.Current;
                len += s.Length;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(len + ((content != null ? content.Length : 0)) + 16);
            sb.Append(content);
            System.Collections.IEnumerator e = buff.GetEnumerator();
            while (e.MoveNext())
            {
                System.String s = (System.String)e.Current;
                sb.Append(s);
            }
            buff.Clear();
            buff = null;
            // Whitespace is collapsed again across segment joins, so "a " + " " + "b" gives "a b".
            // orig is reset so placeholders apply to the merged text.
            content = supressWhitespaces(sb.ToString(), Pre);
            orig = content;
        }
		
		/// <summary>Returns true if the element has something to display.
		/// </summary>
		/// <returns>true in this case
		/// </returns>
		public bool hasVisibleContent()
		{
			// PRE text counts as visible even when it is only whitespace.
			if (Pre)
				return true;
			appendSegments();
			for (int i = 0; i < content.Length; i++)
			{
				char c = content[i];
				if (!(SupportClass.IsWhiteSpace(c)))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary> baseline position inside of the textline;
		/// gain the space for span-tag inline vertical-align
		/// </summary>
		public static int calculateOrigin(PD4FontMetrics fontMetrics, int size, int lineHeight)
		{
			int ascent = SupportClass.GetAscent(fontMetrics.Font);
			
			// A zero ascent is treated as unset and estimated from size and line height. A zero
			// descent likewise falls back to a third of the line height.
			if (ascent == 0)
			// not set
			{
				ascent = size + lineHeight / 3;
			}
			
			int descent = SupportClass.GetDescent(fontMetrics.Font);
			
			if (descent == 0)
				descent = lineHeight / 3;
			
			// Integer division truncates. With size 12, lineHeight 18, ascent 10 and descent 3:
			// space = 5/2 - 1 = 1, and textOrigin = 10 + 1 + 6/2 = 14.
			int space = (lineHeight - ascent - descent) / 2 - 1;
			int textOrigin = ascent + space + (lineHeight - size) / 2;
			
			return textOrigin;
		}
		
		/// <summary>Returns the portion of the element is formatted for the certain
		/// bounds.
		/// 
		/// </summary>
		/// <param name="index">of the String buffer
		/// </param>
		/// <param name="maxWidth">maximal available width
		/// </param>
		/// <param name="first">is the portion the first in the line or not
		/// </param>
		/// <param name="reduced">if true the portion could be only limited demo size or wordwrap...
		/// </param>
		/// <param name="nowrap">if true the portion line cannot be broken - IE 5.5 and over only
		/// </param>
		/// <returns>ContentElement.ContentPortion formatted portion
		/// </returns>
		public ContentPortion getContentPortion(int index, int maxWidth, bool first, bool reduced, bool nowrap)
		{
			
			appendSegments();
			
			// Bidi reordering runs once per content. content is replaced by the visual order, and
			// all later indices, including ContentPortion ranges, refer to that order.
			// replaceContent and substitutePlaceholders clear Bibi so that new text is reordered
			// again.
			if (!Bibi)
			{
				if (content != null && content.Length > 0 && containsRtlChars(content))
				{
					texter = new BidiText(content, Document.Rtl);
					content = texter.Text;
				}
				
				Bibi = true;
			}
			nowrap |= Nowrap;
			
			// Clearing Pre here is permanent for the element, so later Whitespace and
			// hasVisibleContent checks treat its text as non-PRE.
			if (Wordwrap)
				Pre = false;
			
			int size = FontSize;
			int lineHeight = LineHeight;
			int textOrigin = ContentElement.calculateOrigin(fontMetrics, size, lineHeight);
			
			int shift = 0;
			// maxWidth 0 short-circuits only for reduced requests. Otherwise scanning proceeds as
			// usual.
			if (maxWidth == 0)
			{
				if (reduced)
					return new ContentPortion(this, this, - 1, - 1, 0, lineHeight, textOrigin, shift, index);
			}
			
			// Empty content yields a dummy portion with rest -1, which ends the element.
			if (content.Length == 0)
			{
				return new ContentPortion(this, this, - 1, - 1, 0, lineHeight, textOrigin, shift, - 1);
			}
			
			
			System.String attr = getAttributeValue(HtmlAttributeProperties.VERTICAL_ALIGN, HtmlValues.CSS_BASELINE);
			if (attr != null)
			{
				if (attr.ToUpper().Equals(HtmlValues.CSS_SUB.ToUpper()))
				{
					// Subscript lowers the baseline by half the font size. With textOrigin 14,
					// descent 3 and size 12 the bottom is 14 + 3 + 6 = 23, so a line height of 18
					// grows to 23.
					shift = size / 2;
					int bottom = textOrigin + SupportClass.GetDescent(fontMetrics.Font) + shift;
					if (bottom > lineHeight)
					// lineHeight must be enlarged
					{
						lineHeight += bottom - lineHeight;
					}
				}
				else if (attr.ToUpper().Equals(HtmlValues.CSS_SUPER.ToUpper()))
				{
					// Superscript raises the baseline by half the size. With ascent 10 the top is
					// 14 - 10 - 6 = -2, so textOrigin becomes 16 and lineHeight grows by 2.
					shift = - size / 2;
					int top = textOrigin - SupportClass.GetAscent(fontMetrics.Font) + shift;
					if (top < 0)
					// textOrigin and lineHeight must be enlarged
					{
						textOrigin -= top; // top is negative, adding to textOrigin
						lineHeight -= top; // top is negative, extracting from lineHeight
					}
				}
			}

			if (index >= content.Length)
			{
				debug("ohohoh: index=" + index + " string= " + content + "...");
			}
			
			if (first)
			{
				// A leading space at line start is skipped. Content of a single space still yields
				// a one-char portion with no rest, so the element is consumed.
				if (content[index] == ' ')
				{
					// first is space or first two are spaces; skip the space
					if (content.Length == 1)
					{
						int width = fontMetrics.stringWidth(" ");
						return new ContentPortion(this, this, 0, 1, width, lineHeight, textOrigin, shift, - 1);
					}
					index++;
				}
			}
			
			
			// start is the exclusive end of the last accepted break, and width2 is the width of
			// content[index..start). trail is how many chars after start the next line skips: 1
			// when a space is consumed at the break.
			int start = index;
			int width2 = 0;
			int trail = 0;
			System.Text.StringBuilder tmp = new System.Text.StringBuilder();
			
			char c, next;
			int i;
			// With nowrap set no break candidates arise, so the loop runs to the last char and the
			// whole remainder is taken or rejected in one piece.
			for (i = index; i < content.Length; i++)
			{
				c = content[i];
				next = (i != (content.Length - 1)?content[i + 1]:(char) 0);
				if (i == content.Length - 1)
				{
					// A trailing space that alone pushes past maxWidth is left out. The portion
					// ends before it and its width is not counted in width2.
					if (c == ' ')
					{
						int width3 = fontMetrics.stringWidth(tmp.ToString());
						if (width3 <= maxWidth && width3 + SpaceWidth > maxWidth)
						{
							start = i;
							width2 = width3;
							trail = 0;
							break;
						}
					}
					tmp.Append(c);
					int width = fontMetrics.stringWidth(tmp.ToString());
					if (width > maxWidth)
					{
						// A sole char wider than maxWidth is still returned, with no rest, so
						// layout always advances.
						if (i == 0)
						{
							return new ContentPortion(this, this, 0, 1, width, lineHeight, textOrigin, shift, - 1);
						}
						else if (start == index)
						{
							// No earlier break fits. A reduced request gets a dummy portion whose
							// rest is index, so the caller can retry the same text elsewhere.
							if (reduced)
								return new ContentPortion(this, this, - 1, - 1, 0, lineHeight, textOrigin, shift, index);
						}
						// At line start nothing earlier can move down, so the overflowing text is
						// accepted to guarantee progress.
						if (first && start == index)
						{
							start = i + 1;
							width2 = width;
							trail = 0;
						}
						break;
					}
					// Everything remaining fits. start reaches the end, so rest becomes -1 below.
					start = i + 1;
					width2 = width;
					trail = 0;
					break;
				}
				else if (!nowrap && allowedBreakAfter(c, next))
				{
					tmp.Append(c);
					int width = fontMetrics.stringWidth(tmp.ToString());
					if (width > maxWidth)
					{
						if (i == 0)
						{
							// rest is 1 here because chars after this break char remain.
							return new ContentPortion(this, this, 0, 1, width, lineHeight, textOrigin, shift, 1);
						}
						else if (start == index)
						{
							if (reduced)
								return new ContentPortion(this, this, - 1, - 1, 0, lineHeight, textOrigin, shift, index);
						}
						if (first && start == index)
						{
							start = i + 1;
							width2 = width;
							trail = 0;
						}
						break;
					}
					// A break candidate is recorded after a hyphen or CJK char, and scanning
					// continues to look for a later one that still fits.
					start = i + 1;
					width2 = width;
					trail = 0;
				}
				else
				{
					if (!nowrap)
					{
						if (c == ' ' || c == '\u3000')
						{
							// Width is measured without the space, since a space at the end of a
							// line is not counted.
							int width = fontMetrics.stringWidth(tmp.ToString());
							if (width > maxWidth)
							{
								if (start == index)
								{
									if (reduced)
										return new ContentPortion(this, this, - 1, - 1, 0, lineHeight, textOrigin, shift, index);
								}
								if (first && start == index)
								{
									start = i;
									width2 = width;
									trail = 0;
								}
								break;
							}
							else
							{
								// HI splitting, common
								start = i;
								tmp.Append(c);
								width2 = width;
								// The space stays in tmp for later measurement but is excluded
								// from the portion. trail 1 makes the next line start after it.
								trail = 1;
								continue;
							}
						}
					}
					
					tmp.Append(c);
					// Splitting inside a word applies only while no break candidate has been found
					// on this line.
					if (Wordwrap && start == index)
					{
						// the only one allowed to split word is this one
						// break first if fits; wrap otherwise
						System.String str = tmp.ToString();
						int width = fontMetrics.stringWidth(str);
						if (width > maxWidth)
						{
							// A first char that alone overflows is kept rather than ending an
							// empty portion.
							if (i == index)
							{
								// the char doesn't fit to width; check the next
								continue;
							}
							else
							{
								start = i;
								// The width excludes the overflowing char, which starts the next
								// line (trail 0).
								width2 = fontMetrics.stringWidth(str.Substring(0, (str.Length - 1) - (0)));
								trail = 0;
								break;
							}
						}
					}
				}
			}

			// rest -1 tells the caller the element is fully consumed.
			int rest = start + trail;
			if (rest >= content.Length)
			{
				rest = - 1;
			}
			ContentPortion p = new ContentPortion(this, this, index, start, width2, lineHeight, textOrigin, shift, rest);
			return p;
		}
		
		/// <summary>
		/// Returns whether a line may break between c and next. Breaks are allowed after '-' and
		/// around chars in U+3000..U+9FFF. next is 0 at the end of content, which skips the
		/// lookahead check.
		/// </summary>
		public static bool allowedBreakAfter(char c, char next)
		{
			if (c == '-')
			{
				return true;
			}
			else if ((c >= '\u3000' && c <= '\u9fff') || (next >= '\u3000' && next <= '\u9fff'))
			{
				// CJK char - may break after any in CJK region
				if (StaticFontData.isPi(c) || StaticFontData.isPs(c))
				{
					// never break after opening bracket
					return false;
				}
				else if (next != 0)
				{
					if (StaticFontData.isPf(next) || StaticFontData.isPe(next) || StaticFontData.isPo(next))
					{
						// never break before opening/closing bracket or punctuation
						return false;
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>Corrects content of the text. Must be called only once when finishing the document.
		/// </summary>
		/// <param name="pre">should be PRE ignored (true) or applied (false)?
		/// </param>
		public static System.String supressWhitespaces(System.String content, bool pre)
		{
			// first simple check
			if (content.Length < 1)
				return content;
			// PRE keeps all whitespace. Each tab becomes exactly one space, not a tab stop.
			if (pre)
			{
				if (content.IndexOf((System.Char) '\t') >= 0)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					for (int i = 0; i < content.Length; i++)
					{
						char c = content[i];
						if (c == '\t')
							sb.Append(' ');
						else
							sb.Append(c);
					}
					return sb.ToString();
				}
				else
					return content;
			}
			
			// Each whitespace run becomes one space, kept at both ends: "  a \t b  " gives " a b
			// ".
			System.Text.StringBuilder newStringBuffer = new System.Text.StringBuilder(content.Length);
			// remember whether there were wsp-s or not so we can then simply return
			// the original uncropped content
			bool cropped = false;
			int startWordIndex = - 1;
			bool text = false;
			for (int i = 0; i < content.Length; i++)
			{
				if (!(SupportClass.IsWhiteSpace(content[i])))
				{
					// text char
					if (!text)
					{
						startWordIndex = i;
						text = true;
					}
				}
				else if (SupportClass.IsWhiteSpace(content[i]))
				{
					// whitespace
					cropped = true;
					if (i == 0)
					{
						// first char is whitespace
						// keep one space
						newStringBuffer.Append(' ');
					}
					else
					{
						if (text)
						{
							// one space after each text word we need (we can crop it in the Line business class
							// if it apears as the last segment in the line)
							newStringBuffer.Append(content.Substring(startWordIndex, (i) - (startWordIndex))).Append(' ');
						}
						text = false;
					}
				}
			}

			// All-whitespace input collapses to a single space.
			if (startWordIndex < 0)
			{
				return " ";
			}
			
			// Input without any whitespace is returned as the same instance.
			if (cropped == false)
			{
				return content;
			}
			
			// append the last part of the string
			if (text)
			{
				newStringBuffer.Append(content.Substring(startWordIndex));
			}
			
			return newStringBuffer.ToString();
		}
		
		/// <summary>Gets the width of the text.
		/// </summary>
		/// <param name="str">the text to be measured
		/// </param>
		/// <returns>the width of the text
		/// </returns>
		public int getStringWidth(System.String str)
		{
			return fontMetrics.stringWidth(str);
		}
		
		public override void  substitutePlaceholders(System.Collections.IDictionary data, int generation)
		{
			// Runs at most once per generation. Substitution always starts from orig, so a new
			// generation never sees values from the previous one.
			if (generation != substituted)
			{
				System.String c = this.orig;
				System.Collections.IEnumerator it = new SupportClass.SetSupport(data.Keys).GetEnumerator();
				while (it.MoveNext())
				{
					System.String key = (System.String) it.Current;
					System.String value_Renamed = (System.String) data[key];
					// Each key is matched wrapped in PLACEHOLDER_PRE and PLACEHOLDER_POST. Keys
					// are applied in set order, so a value containing another placeholder may or
					// may not be replaced.
					c = org.dorterex.elbevio.pdf.PD4IOBase.replaceString(c, org.dorterex.html.ExtHtmlDoc.PLACEHOLDER_PRE + key + org.dorterex.html.ExtHtmlDoc.PLACEHOLDER_POST, value_Renamed);
				}
				content = c;
				// The bidi form is dropped and Bibi cleared so the substituted text is reordered
				// on the next layout.
				texter = null;
				substituted = (short) generation;
				Bibi = false;
			}
		}

        private static System.String changeCase(System.String str, System.String ls)
        {
            if (ls != null && str != null && str.Length > 0)
            {
                if (HtmlValues.CSS_UPPERCASE.ToUpper().Equals(ls.ToUpper()))
                {
                    str = str.ToUpper();
                }
                if (HtmlValues.CSS_LOWERCASE.ToUpper().Equals(ls.ToUpper()))
                {
                    str = str.ToLower();
                }
                // Capitalize upper-cases each letter at the start or after any non-letter, so
                // "o'neil x1y" becomes "O'Neil X1Y".
                if (HtmlValues.CSS_CAPITALIZE.ToUpper().Equals(ls.ToUpper()))
                {
                    System.Text.StringBuilder newStringBuffer = new System.Text.StringBuilder();
                    for (int i = 0; i < (str.Length); i++)
                    {
                        char c = str[i];
                        if (i == 0 || (!char.IsLetter(str[i - 1])))
                        {
                            if ((char.IsLetter(c)))
                            {
                                newStringBuffer.Append((System.Char) char.ToUpper((char)c));
                                continue;
                            }
                        }
                        newStringBuffer.Append((System.Char)c);
                    }
                    str = newStringBuffer.ToString();
                }
            }
            return str;
        }

        private bool containsRtlChars(System.String str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // Only code points U+0590..U+07BF trigger bidi processing.
                if ((((int)c) >= 1424 && ((int)c) <= 1983))
                {
                    return true;
                }
            }
            return false;
        }
		/// <summary>
		/// A run content[start..end) of the owning element laid out on one line. Indices refer to
		/// content after bidi reordering. A dummy portion has start -1 and also reports Empty.
		/// </summary>
		public sealed class ContentPortion
		{
			private ContentElement enclosingInstance = null;
			/// <summary># of the first char</summary>
			private int start = 0;
			/// <summary>one after the last char</summary>
			private int end = 0;
			/// <summary>line's width</summary>
			private int width = 0;
			/// <summary>line's height</summary>
			private short height = 0;
			/// <summary>first char on a new line</summary>
			private int restIndex = - 1;
			/// <summary>the str baseline position inside of the textline;
			/// gain the space for span-tag inline vertical-align
			/// </summary>
			private short origin = 0;
			/// <summary>the shift of the baseline position for superscripting and subscripting;
			/// gain the space for span-tag inline vertical-align
			/// </summary>
			private short verticalShift = 0;
			private ContentElement owner = null;

			/// <summary>Returns height of the text.
			/// </summary>
			/// <returns>height of the text
			/// </returns>
			public int Height
			{
				get
				{
					return height;
				}
				
			}
			/// <summary>Returns width of the text - it is always text width independantly of the element
			/// layout flow (vertical or horizontal).
			/// </summary>
			/// <returns>width of the text
			/// </returns>
			public int Width
			{
				get
				{
					return width;
				}
				
			}
			/// <summary>Returns true if the portion is empty (length is 0 chars).
			/// </summary>
			/// <returns>true in this case
			/// </returns>
			public bool Empty
			{
				get
				{
					return start == end;
				}
				
			}
			/// <summary>Returns true if the portion is used as a limited layout instance.
			/// </summary>
			/// <returns>true in this case
			/// </returns>
			public bool Dummy
			{
				get
				{
					return start < 0;
				}
				
			}
			/// <summary>Returns true if the portion is whitespace (empty charset as well).
			/// </summary>
			/// <returns>true in this case
			/// </returns>
			public bool Whitespace
			{
				get
				{
					// PRE portions never count as whitespace.
					if (Enclosing_Instance.Pre)
						return false;
					
					for (int i = start; i < end; i++)
					{
						char c = Enclosing_Instance.content[i];
						if (!(SupportClass.IsWhiteSpace(c)))
						{
							return false;
						}
					}
					return true;
				}
				
			}
			/// <summary>Returns the portion text value.
			/// </summary>
			/// <returns>the portion text value
			/// </returns>
			public System.String Text
			{
				get
				{
					try
					{
						if (Empty)
						{
							return System.String.Empty;
						}
						
						if (Enclosing_Instance.texter != null)
						{
							// After bidi processing the text comes from texter using the same
							// indices.
							return Enclosing_Instance.texter.substring(start, end);
						}
						
						return Enclosing_Instance.content.Substring((start) - (0), (end) - (start));
					}
					catch (System.ArgumentOutOfRangeException e)
					{
						SupportClass.WriteStackTrace(e, Console.Error);
					}
					return System.String.Empty;
				}
				
			}
			/// <summary>Returns color of the portion text.
			/// </summary>
			/// <returns>color of the portion text
			/// </returns>
			public System.Object Color
			{
				get
				{
					return owner.Color;
				}
				
			}
			/// <summary>Returns background of the portion text.
			/// </summary>
			/// <returns>background of the portion text
			/// </returns>
			public System.Object BackgroundColor
			{
				get
				{
					return owner.BackgroundColor;
				}
				
			}
			/// <summary>Returns text bsaeline origin.
			/// </summary>
			/// <returns>text baseline origin
			/// </returns>
			public int Origin
			{
				get
				{
					return origin;
				}
				
			}
			/// <summary>Returns a font of the portion.
			/// </summary>
			/// <returns>font of the portion
			/// </returns>
			public System.Drawing.Font Font
			{
				get
				{
					return owner.Font;
				}
				
			}
			/// <summary>Returns vertical shift of the portion text baseline.
			/// </summary>
			/// <returns>vertical shift of the portion text baseline
			/// </returns>
			public int VerticalShift
			{
				get
				{
					return verticalShift;
				}
				
			}
			/// <summary>Returns width of the space inside of the text for particular portion.
			/// </summary>
			/// <returns>width of the space inside of the text for particular
			/// portion
			/// </returns>
			public int SpaceWidth
			{
				get
				{
					return owner.SpaceWidth;
				}
				
			}
			/// <summary>Returns number of the spaces in the portion.
			/// </summary>
			/// <returns>number of the spaces in the portion
			/// </returns>
			public int SpaceNum
			{
				get
				{
					int num = 0;
					for (int i = start; i < end; i++)
					{
						if (Enclosing_Instance.content[i] == ' ')
							num++;
					}
					return num;
				}
				
			}
			/// <summary>Returns the HTML document this portion comes from.
			/// </summary>
			/// <returns>the HTML document this portion comes from
			/// </returns>
			public Document Document
			{
				get
				{
					return owner.Document;
				}
				
			}
			/// <summary>Returns font metrics of the portion.
			/// </summary>
			/// <returns>font metrics of the portion
			/// </returns>
			public PD4FontMetrics FontMetrics
			{
				get
				{
					return owner.FontMetrics;
				}
				
			}
			/// <summary>Returns decoration option of the portion.
			/// </summary>
			/// <returns>decoration allowed
			/// </returns>
			public int Decoration
			{
				get
				{
					System.String dec = owner.getAttributeValue(HtmlAttributeProperties.TEXT_DECORATION, System.String.Empty, false);
					// Returns 1 for overline, 2 for underline and 0 otherwise, so any other
					// decoration value is drawn as none.
					if (HtmlValues.CSS_OVERLINE.ToUpper().Equals(dec.ToUpper()))
					{
						return 1;
					}
					else if (HtmlValues.CSS_UNDERLINE.ToUpper().Equals(dec.ToUpper()))
					{
						return 2;
					}
					else
					{
						return 0;
					}
				}
				
			}
			
			/// <summary>Returns enclosing instance of the ContentPortion.
			/// </summary>
			/// <returns>the ContentPortion
			/// </returns>
			public ContentElement Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}

			public ContentPortion(ContentElement enclosingInstance, ContentElement e, int start, int end, int width, int height, int origin, int verticalShift, int rest)
			{
				InitBlock(enclosingInstance);
				this.start = start;
				this.end = end;
				this.width = width;
				// Height, origin and vertical shift are narrowed to short.
				this.height = (short) height;
				this.restIndex = rest;
				this.owner = e;
				this.origin = (short) origin;
				this.verticalShift = (short) verticalShift;
			}
			
			private void  InitBlock(ContentElement enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			
			public override System.String ToString()
			{
				return "..." + Text + "...";
			}
			
			/// <summary>Returns position of the first char mttached to the new line.<br>Returns -1 if no rest exists.
			/// </summary>
			/// <returns>position of the first char mttached to the new <tt>Line</tt> or -1.
			/// </returns>
			public int rest()
			{
				return restIndex;
			}
			
			/// <summary>Returns true if is in PRE mode.
			/// </summary>
			/// <returns>true in this case
			/// </returns>
			public bool pre()
			{
				return Enclosing_Instance.Pre;
			}
			
			/// <summary>Crops spaces from the end of the portion.
			/// </summary>
			/// <returns>crop length
			/// </returns>
			public int trimSpace()
			{
				if (Empty)
					return 0;
				System.String text = Enclosing_Instance.content.Substring((start) - (0), (end) - (start));
				int last = text.Length - 1;
				if (last < 0)
					return 0;
				// Only one trailing space is removed. Its width is returned so the caller can
				// shrink the line width.
				if (text[last] == ' ')
				{
					end--;
					return owner.SpaceWidth;
				}
				return 0;
			}
			
			/// <summary>Gets the length of the text in this portion.
			/// </summary>
			/// <param name="str">the text
			/// </param>
			/// <returns>the width
			/// </returns>
			public int getStringWidth(System.String str)
			{
				return owner.getStringWidth(str);
			}

			public ContentElement getContentElement()
			{
				return owner;
			}
		}
		
	}
}
