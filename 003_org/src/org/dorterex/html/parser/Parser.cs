namespace org.dorterex.html.parser
{
	using org.dorterex.html.parser.tokens;
	using HtmlTag = org.dorterex.html.doc.HtmlTag;
	using HtmlConstants = org.dorterex.html.doc.HtmlConstants;
	using Document = org.dorterex.html.doc.Document;
	
	/// <summary> Reads an HTML source into a FlatDocument: start tags with their attributes,
	/// end tags, text runs (entities replaced) and line breaks, style and script sections.
	/// Comments, declarations and processing instructions are dropped. Nothing is repaired
	/// here; PD4HtmlNormalizer does that.
	/// </summary>
	public class Parser
	{
		/// <summary> Message prefix of the ParseException thrown when the document declares
		/// another encoding than the one it is read with; the declared encoding follows it.
		/// </summary>
		public const System.String ENCODING_CHANGE = "67423101_";
		
		private System.IO.TextReader reader;
		private System.String encoding;
		private bool ignoreCharsetDirective;
		
		private System.String src;
		private int pos;
		private Elements elements;
		private FlatDocument flatDocument;
		
		/// <param name="reader">the HTML source
		/// </param>
		/// <param name="encoding">the encoding the reader decodes with, or null if unknown
		/// </param>
		/// <param name="ignoreCharsetDirective">true to ignore the charset a META tag declares
		/// </param>
		public Parser(System.IO.StreamReader reader, System.String encoding, bool ignoreCharsetDirective)
		{
			this.reader = reader;
			this.encoding = encoding;
			this.ignoreCharsetDirective = ignoreCharsetDirective;
		}
		
		/// <summary> the parsed document (the source is read at the first call)</summary>
		/// <exception cref="ParseException">if the document declares another encoding
		/// (message ENCODING_CHANGE + encoding)</exception>
		public virtual FlatDocument FlatDocument
		{
			get
			{
				if (flatDocument == null)
				{
					src = reader.ReadToEnd();
					pos = 0;
					elements = new Elements();
					parse();
					flatDocument = new FlatDocument(elements);
				}
				return flatDocument;
			}
		}
		
		private void  parse()
		{
			int len = src.Length;
			int textStart = 0;
			while (pos < len)
			{
				if (src[pos] != '<' || pos + 1 >= len)
				{
					pos++;
					continue;
				}
				char next = src[pos + 1];
				bool markup = next == '!' || next == '?' || System.Char.IsLetter(next) || (next == '/' && pos + 2 < len && System.Char.IsLetter(src[pos + 2]));
				if (!markup)
				{
					pos++;
					continue;
				}
				addText(src.Substring(textStart, pos - textStart));
				if (next == '!' && string.CompareOrdinal(src, pos, "<!--", 0, 4) == 0)
				{
					int end = src.IndexOf("-->", pos + 4, System.StringComparison.Ordinal);
					pos = end < 0 ? len : end + 3;
				}
				else if (next == '!' || next == '?')
				{
					// <!DOCTYPE ...>, <![CDATA[...]>, <?xml ...?>
					int end = src.IndexOf('>', pos);
					pos = end < 0 ? len : end + 1;
				}
				else if (next == '/')
				{
					int p = pos + 2;
					System.String name = readName(ref p);
					int end = src.IndexOf('>', p);
					pos = end < 0 ? len : end + 1;
					elements.Add(new EndTag(HtmlTag.getTagForName(name.ToUpperInvariant())));
				}
				else
				{
					startTag();
				}
				textStart = pos;
			}
			addText(src.Substring(textStart));
		}
		
		/// <summary> reads the start tag at pos, and the raw content of a style or script element</summary>
		private void  startTag()
		{
			int len = src.Length;
			int p = pos + 1;
			Tag tag = new Tag(readName(ref p).ToUpperInvariant(), new Attributes());
			while (true)
			{
				while (p < len && System.Char.IsWhiteSpace(src[p]))
				{
					p++;
				}
				if (p >= len)
				{
					break;
				}
				if (src[p] == '>')
				{
					p++;
					break;
				}
				if (src[p] == '/')
				{
					p++;
					if (p < len && src[p] == '>')
					{
						tag.empty = true;
						p++;
						break;
					}
					continue;
				}
				int nameStart = p;
				while (p < len && src[p] != '=' && src[p] != '>' && src[p] != '/' && !System.Char.IsWhiteSpace(src[p]))
				{
					p++;
				}
				if (p == nameStart)
				{
					// a stray '='
					p++;
					continue;
				}
				System.String name = src.Substring(nameStart, p - nameStart).ToLowerInvariant();
				int q = p;
				while (q < len && System.Char.IsWhiteSpace(src[q]))
				{
					q++;
				}
				System.String value_Renamed = null;
				if (q < len && src[q] == '=')
				{
					q++;
					while (q < len && System.Char.IsWhiteSpace(src[q]))
					{
						q++;
					}
					int valueStart = q;
					if (q < len && (src[q] == '"' || src[q] == '\''))
					{
						int close = src.IndexOf(src[q], q + 1);
						q = close < 0 ? len : close + 1;
					}
					else
					{
						while (q < len && src[q] != '>' && !System.Char.IsWhiteSpace(src[q]))
						{
							q++;
						}
					}
					value_Renamed = FlatDocument.replaceEntities(src.Substring(valueStart, q - valueStart));
					p = q;
				}
				tag.add(new Attribute(name, value_Renamed));
			}
			pos = p;
			
			if (tag.tag == HtmlConstants.META)
			{
				checkCharset(tag);
			}
			if ((tag.tag == HtmlConstants.STYLE || tag.tag == HtmlConstants.SCRIPT) && !tag.empty)
			{
				System.String endTag = "</" + tag.tag;
				int end = src.IndexOf(endTag, pos, System.StringComparison.OrdinalIgnoreCase);
				System.String content = src.Substring(pos, (end < 0 ? len : end) - pos);
				if (end < 0)
				{
					pos = len;
				}
				else
				{
					int close = src.IndexOf('>', end);
					pos = close < 0 ? len : close + 1;
				}
				if (tag.tag == HtmlConstants.STYLE)
				{
					elements.Add(new StyleSection(tag, content));
				}
				else
				{
					elements.Add(new ScriptSection(tag, content));
				}
				return;
			}
			elements.Add(tag);
		}
		
		private System.String readName(ref int p)
		{
			int start = p;
			while (p < src.Length && src[p] != '>' && src[p] != '/' && !System.Char.IsWhiteSpace(src[p]))
			{
				p++;
			}
			return src.Substring(start, p - start);
		}
		
		/// <summary> adds a text run: one Content per line (entities replaced), a Newline between lines</summary>
		private void  addText(System.String text)
		{
			int start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c != '\n' && c != '\r')
				{
					continue;
				}
				if (i > start)
				{
					elements.Add(new Content(FlatDocument.replaceEntities(text.Substring(start, i - start))));
				}
				elements.Add(new Newline());
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				start = i + 1;
			}
			if (start < text.Length)
			{
				elements.Add(new Content(FlatDocument.replaceEntities(text.Substring(start))));
			}
		}
		
		/// <summary> a META tag that declares another encoding than the one the source is read
		/// with asks the caller to read the source again with that encoding
		/// </summary>
		private void  checkCharset(Tag meta)
		{
			if (ignoreCharsetDirective || encoding == null)
			{
				return;
			}
			System.String charset = meta.getValue("charset");
			System.String contentType = meta.getValue("content");
			if (charset == null && contentType != null && "content-type".Equals(("" + meta.getValue("http-equiv")).ToLowerInvariant()))
			{
				int i = contentType.ToLowerInvariant().IndexOf("charset=");
				if (i >= 0)
				{
					charset = contentType.Substring(i + 8).Split(';')[0].Trim().Trim('"', '\'');
				}
			}
			if (charset == null || charset.Length == 0 || Document.charsetsEqual(encoding, charset))
			{
				return;
			}
			try
			{
				SupportClass.getEncoding(charset);
			}
			catch (System.Exception)
			{
				// an encoding nobody knows: keep the one we have
				return;
			}
			throw new ParseException(ENCODING_CHANGE + charset);
		}
	}
}
