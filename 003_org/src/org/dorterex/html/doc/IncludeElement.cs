/*
 * Replaces this element's content with a nested document that is parsed on the first layout call.
 * The source is either a data-cache entry named by the src attribute or Base64 text held as nested
 * content. Cached entries, and payloads that start with a marker, are split as MIME multipart, and
 * their text parts are decoded as quoted-printable, Base64 or plain text and joined. The result
 * goes to a fresh ELBEVIOHtmlParser, and the first child of the built root becomes this element's
 * only child, retagged as DIV. The constructor must set the encoding and the XML/MHTML flags
 * before layout reads them.
 */
namespace org.dorterex.html.doc
{
    using System;
    using System.IO;

    using Area = org.dorterex.html.util.Area;
    using UTF8Encoding = org.dorterex.html.doc.util.UTF8Encoding;
    using MimeReader = org.dorterex.html.doc.util.MimeReader;
    using JCharacter = java.lang.JCharacter;

    using Color = System.Drawing.Color;
    using Graphics = System.Drawing.Graphics;
    using Rectangle = System.Drawing.Rectangle;
    using Pow = org.dorterex.elbevio.JCommon.Pow;

	/// <summary>
	/// Represents an element that includes nested or cached content.
	/// </summary>	
	public class IncludeElement:BlockElement
	{
        /// <summary>
        /// contentType holds the src attribute, which serves as the data-cache key and as the base
        /// URI of the nested parse; encoding is the charset used to decode the whole payload.
        /// </summary>
        private string contentType, encoding;
        /// <summary>
        /// When true, decoded content and encoding failures are written to standard error.
        /// </summary>
        private bool rawdebug = false;
        /// <summary>
        /// Set by the encoding values "xml" and STYLE; parts without a transfer-encoding header
        /// then count as both quoted-printable and Base64.
        /// </summary>
        private bool isXML;
        /// <summary>
        /// Charset from the most recent part header that named one; it is never reset, so it
        /// carries over to later parts, and null means ASCII.
        /// </summary>
        private string partCharset;
        /// <summary>
        /// Guards layout so that fetching and parsing happen once per element.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Set only by the STYLE encoding value; it wraps each part and the final content in angle
        /// brackets.
        /// </summary>
        private bool isMHTML;

        public IncludeElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document, Span span)
			: base(parent, a, tag, document, span)
		{
            contentType = getAttributeValue(HtmlConstants.SRC, null, false);
            // Encoding defaults to ISO-8859-1, and the values "default", "xml" and STYLE, in any
            // case, also map back to ISO-8859-1, with the last two setting flags as well.
            encoding = getAttributeValue(HtmlConstants.ENCODING, HtmlConstants.ISO_8859_1, false);
            if ("default".Equals(encoding.ToLower()))
                encoding = HtmlConstants.ISO_8859_1;
            else if (SupportClass.EqIC("xml", encoding))
            {
                encoding = HtmlConstants.ISO_8859_1;
                isXML = true;
            } else if (SupportClass.EqIC(HtmlConstants.STYLE, encoding))
            {
                encoding = HtmlConstants.ISO_8859_1;
                isXML = true;
                isMHTML = true;
            }
            // A missing RAWDEBUG attribute counts as false, and any value other than "true" in any
            // case leaves debugging off.
            String temp = getAttributeValue(HtmlConstants.RAWDEBUG, "false", false);
            if (temp == null) temp = "false";
            rawdebug = "true".Equals(temp.ToLower());
		}
        public override void layout(Area parent, int mode)
        {
            // Later calls skip straight to the base layout with the nested root already attached.
            if (!isLoaded)
            {
                byte[] buf = null;
                String cnt = null;
                if (contentType != null)
                {
                    // With src present, the raw bytes come from the document's data cache and are
                    // decoded with the configured encoding.
                    buf = Document.DataCache.getObject(contentType);
                    cnt = SupportClass.newString(buf, encoding);
                }
                else
                {
                    // Without src, the nested text is read as Base64; if those bytes fail to
                    // decode with the configured encoding, ISO-8859-1 is used instead.
                    cnt = NestedContent;
                    buf = org.dorterex.html.util.Base64.decode(cnt);
                    try
                    {
                        cnt = SupportClass.newString(buf, encoding);
                    }
                    catch (Exception)
                    {
                        if (rawdebug) Console.Error.WriteLine("IncludeElement problem with encoding: " + encoding + " ");
                        cnt = SupportClass.newString(buf, HtmlConstants.ISO_8859_1);
                    }
                }

                if (rawdebug) Console.Error.WriteLine(cnt);
                // Collects the decoded parts; if the multipart walk finds no text part, the
                // content ends up empty.
                String newCnt = String.Empty;
                // check for multipart document
                if (contentType != null || // multipart always comes from cache
                    (buf != null && buf.Length > 2 &&
                    buf[0] == '\x0002' && buf[1] == 0))
                // flag for cached file loaded from MHTML
                {
                    try
                    {
                        // The string is turned back into ASCII bytes so that MimeReader can step
                        // through the parts as a stream.
                        MimeReader multi =
                            new MimeReader(new MemoryStream(SupportClass.getBytes(cnt,
                                HtmlConstants.ENCODING_ASCII)));
                        while(multi.nextPart())
                        {
                            MemoryStream dest = new MemoryStream();                           
                            String ct = multi.getPartType();
                            // A part without a type ends the walk: the text from two characters
                            // after the first CONTENT_TYPE marker is wrapped in angle brackets and
                            // replaces everything collected so far.
                            if (ct == null)
                            {
                                // HTML already present at that point
                                String nFull = cnt.Substring(cnt.IndexOf(UTF8Encoding.CONTENT_TYPE)+2);
                                newCnt = "<" + nFull + ">";
                                break;
                            }
                            // Only parts whose type begins with the text MIME prefix contribute;
                            // the rest are skipped before their data is read.
                            if (!ct.StartsWith(HtmlConstants.MIMETEXTTYPE)) continue;
                            
                            // The transfer-encoding header is matched by substring; when it is
                            // absent, both flags follow isXML, and because quoted-printable is
                            // tested first, such parts are decoded as quoted-printable.
                            bool isQuotedPrintable = multi.getPartEncoding() == null ? 
                                isXML :
                                multi.getPartEncoding().IndexOf(HtmlConstants.ENCODING_QUOTEDPRINTABLE) >= 0;
                            bool isBase64 = multi.getPartEncoding() == null ?
                                isXML :
                                multi.getPartEncoding().IndexOf(HtmlConstants.BASE64) >= 0;


                            String headers = multi.getPartHeader();
                            if (headers.IndexOf(HtmlConstants.MIME_CHARSET) >= 0)
                            {
                                // The charset is the text after the MIME_CHARSET token up to the
                                // first line break, passed through CssUtil.dequote; for example, a
                                // tail of utf-8 followed by CR LF and more headers yields utf-8.
                                String token = HtmlConstants.MIME_CHARSET;
                                int pos = headers.IndexOf(token);
                                if(pos > 0 )
                                {
                                    String charset = headers.Substring(pos+token.Length);
                                    pos = charset.IndexOf('\n');
                                    int pos1 = charset.IndexOf('\r');
                                    // When CR comes before LF the cut moves to the CR, so a CRLF
                                    // ending leaves no stray CR in the name.
                                    if (pos1 > 0 && pos1 < pos) pos = pos1;
                                    if (pos > 0)
                                        partCharset = charset.Substring(0, pos);
                                    else
                                        partCharset = charset;
                                    partCharset = org.dorterex.html.doc.css.CssUtil.dequote(partCharset);
                                }
                            }
                            
                            long size = multi.getPartData(dest);
                            String s = null;
                            if (isQuotedPrintable)
                            {
                                s = GetQuotedPrintableString(dest.ToArray(), true);
                            }
                            else if (isXML || isBase64 )
                            {
                                if (isBase64)
                                {
                                    byte[] b64 = org.dorterex.html.util.Base64.decode(dest.ToArray(), 0, (int)dest.Length);
                                    // Base64 parts are read in the part charset, or in ASCII when
                                    // none has been seen.
                                    s = SupportClass.newString(b64, partCharset==null?HtmlConstants.ENCODING_ASCII:partCharset);
                                }
                                else
                                {
                                    // Reached only when a part's encoding header names neither
                                    // marker in XML mode; if an escape is invalid, the raw bytes
                                    // are read as ASCII instead.
                                    s = GetQuotedPrintableString(dest.ToArray(), false);
                                    if (s == null)
                                    {
                                        s = SupportClass.newString(dest.ToArray(), HtmlConstants.ENCODING_ASCII);
                                    }
                                }
                            }
                            else
                                s = SupportClass.newString(dest.ToArray(), HtmlConstants.ENCODING_ASCII);

                            // XHTML parts, and every part in MHTML mode, are wrapped in angle
                            // brackets before they are appended.
                            if (ct.StartsWith(HtmlConstants.MIMEXHTMLTYPE) || isMHTML)
                            {
                                s = "<"+s+">";
                            }


                            newCnt += s;
                        }                       

                    }
                    catch (Exception e)
                    {
                        SupportClass.WriteStackTrace(e, Console.Error);
                    }
                    // Runs after success or an exception alike, so an error partway through keeps
                    // the parts decoded before it.
                    cnt = newCnt;
                }
                if (isMHTML)
                {
                    // In MHTML mode the joined content is wrapped once more, outside any per-part
                    // brackets.
                    cnt = "<" + cnt + ">";
                }

                Document doc = Document;
                if (rawdebug) Console.Error.WriteLine(cnt);
                // References resolve against the current directory unless src is set; in that case
                // the src string is parsed as a Uri, which throws if it is not an absolute URI.
                Uri uri = (Uri)Pow.CurrentDirURI;
                if (contentType != null)
                    uri = new Uri(contentType);
                // The nested parser reuses the host document's font directory, default families,
                // PDF and debug flags and runtime properties, so the included content renders with
                // the same settings.
                ELBEVIOHtmlParser parser = new ELBEVIOHtmlParser(cnt, uri, doc.DataCache.getTtfDir(),
                                                             doc.DataCache.DefaultSerif, doc.DataCache.DefaultSansSerif, doc.DataCache.DefaultMonospace,
                                                             this.Document.PdfGeneration, null, null, this.Document.DebugOn,
                                                             null, null, -1d, false, doc.RuntimeProperties);
                parser.Encoding = HtmlConstants.ISO_8859_1;
                Document nestedDoc = parser.buildDocument();
                AbstractElement newRoot = nestedDoc.Root;
                // Existing children are dropped so that the parsed tree becomes the only child.
                if (children != null)
                    children.Clear();
                // clearing up artificial tags
                if (newRoot.ChildCount > 0)
                    newRoot = (AbstractElement)newRoot.getChildAt(0);
                
                // Attaching the root's first child and retagging it as DIV lays it out as an
                // ordinary block under this element; a root without children is attached itself.
                addChild(newRoot);
                newRoot.Parent = this;
                newRoot.Tag = HtmlConstants.DIV;

                isLoaded = true;

            }

            // The base layout runs on every call, after the nested tree is in place.
            base.layout(parent, mode);
        }

        /// <summary>
        /// Turns =XX hex escapes into single bytes, copies other bytes unchanged and reads the
        /// result in partCharset or ASCII; for example, "=41" becomes byte 65. It returns null on
        /// an invalid pair so that callers can fall back.
        /// </summary>
        private String GetQuotedPrintableString(byte[] dest, bool needsSigns)
        {
            // mhtml -Q-encoded text content
            byte[] ca = new byte[2];
            MemoryStream str = new MemoryStream();
            for (int j = 0; j < dest.Length; j++)
            {
                byte ch = dest[j];
                // An escape needs exactly two bytes after the '='; an '=' among the last two bytes
                // is copied as a literal.
                if (ch == (byte)'=' &&
                    (j < dest.Length - 2))
                {
                    ca[0] = dest[++j];
                    ca[1] = dest[++j];
                    // A soft line break ("=" then CR LF) or a doubled '=' is dropped together with
                    // both bytes that follow the sign.
                    if (ca[0] == '\r' || ca[0] == '\n' || ca[0] == '=')
                        continue; // ignoring this special sequences
                    try
                    {
                        str.WriteByte((byte)IncludeElement.parseInt(ca, 0/*start*/, 2/*end*/, 16 /* radix 16 = hex*/));
                    }
                    catch (Exception e)
                    {
                        if (rawdebug) Console.Error.WriteLine("Problem: " + e.Message);
                        str.WriteByte((byte)'=');
                        j -= 2;
                        return null;
                    }
                }
                else
                    str.WriteByte(ch);
            }
            return SupportClass.newString(str.ToArray(), partCharset == null ? HtmlConstants.ENCODING_ASCII : partCharset);
        }


        /// <summary>
        /// Resolves the height attribute to pixels, with -1 meaning none: a plain integer value
        /// wins, a Double is truncated (120.7 gives 120), and a SizeConverter is scaled against the
        /// parent's predefined height, so the parent must be a BlockElement or the cast throws.
        /// </summary>
        public override int PredefinedHeight
        {
            get
            {
                int preValue = getIntAttributeValue(HtmlConstants.HEIGHT, -1, false);
                if (preValue >= 0)
                    return preValue;
                Object value = attributes[HtmlConstants.HEIGHT];
                if (value == null)
                    return -1;
                if (value is Double)
                {
                    int scaledValue = (int)(double)value;
                    return scaledValue;
                }
                else if (value is org.dorterex.html.doc.css.CssRuntime.SizeConverter)
                {
                    int factorHeight = ((BlockElement)Parent).PredefinedHeight;
                    preValue = getScaledAttributeValue(HtmlConstants.HEIGHT, factorHeight, -1);
                    if (preValue >= 0)
                        return preValue;
                }
                return -1;
            }
        }

        public override System.String ToString()
		{
			return "[include: tag="+Tag+", attributes="+(id!=null?", id="+id+" ":"")+SupportClass.ToString(attributes);
		}

        #region byte parsing
        /// <summary>
        /// Parses the specified part of this <tt>byte-array</tt>'s array
        /// into an <tt>int</tt> in the specified radix.
        /// 
        /// <p>The characters in the substring must all be digits of the
        /// specified radix, except that the first
        /// character may be an ASCII minus sign <code>'-'</code>
        /// to indicate a negative value.
        /// 
        /// </summary>
        /// <param name="b">     a <tt>byte-array</tt> containing a number.
        /// </param>
        /// <param name="start">    the start position in the byte array (inclusive).
        /// </param>
        /// <param name="end">   the end position in the byte array (exclusive).
        /// </param>
        /// <param name="radix">   the radix (base) to use in the conversion.
        /// </param>
        /// <returns>the result as an <tt>int</tt>.
        /// </returns>
        /// <exception cref="System.FormatException"> if the value could not be converted to an integer.
        /// </exception>
        public static int parseInt(byte[] b, int start, int end, int radix)
        {
            if (b == null)
                throw new System.FormatException("null");

            // The result is built as a negative number because the negative range holds one more
            // value than the positive one, which makes Int32.MinValue parseable.
            int result = 0;
            bool negative = false;

            int pos = start;
            int len = end;
            // end is an absolute index, and an empty range (end not greater than start) is
            // rejected.
            if (len > start)
            {
                int limit;
                if (b[pos] == '-')
                {
                    negative = true;
                    limit = System.Int32.MinValue;
                    pos++;
                }
                else
                {
                    // For unsigned input the limit is minus Int32.MaxValue, so negating the result
                    // at the end cannot overflow.
                    limit = -2147483647;
                }
                // multmin is the lowest value that can still be multiplied by the radix without
                // passing the limit; for radix 16 and the positive limit it is -134217727.
                int multmin = limit / radix;
                int digit;
                if (pos < len)
                {
                    // A negative digit marks a character that is invalid in this radix.
                    digit = JCharacter.digit((char)b[pos++], radix);
                    if (digit < 0)
                    {
                        throw new System.FormatException("illegal string: " + toString(b, start, end));
                    }
                    result = -digit;
                }
                while (pos < len)
                {
                    digit = JCharacter.digit((char)b[pos++], radix);
                    if (digit < 0)
                    {
                        throw new System.FormatException("illegal string");
                    }
                    if (result < multmin)
                    {
                        throw new System.FormatException("illegal string");
                    }
                    result *= radix;
                    // Comparing against limit plus digit checks the bound without computing the
                    // value that would overflow.
                    if (result < limit + digit)
                    {
                        throw new System.FormatException("illegal string");
                    }
                    result -= digit;
                }
            }
            else
            {
                throw new System.FormatException("illegal string");
            }
            if (negative)
            {
                // With a sign, at least one digit must follow it.
                if (pos > start + 1)
                {
                    return result;
                }
                else
                {
                    /* Only got "-" */
                    throw new System.FormatException("illegal string");
                }
            }
            else
            {
                // Unsigned input is negated back; for example, "1F" in radix 16 builds -1, then
                // -16 - 15 = -31, and returns 31.
                return -result;
            }
        }


        /*
	 * Creates a string from the specified part of the byte array.
	 * 
	 * Does no checks of the indexes. If you pass illegal indexes
	 * you can expect unpredicted behavior.
	 * 
	 * @param b       the byte array
	 * @param start   the start position in the byte array (inclusive)
	 * @param end     the end position in the byte array (exclusive)
	 * 				  pass b.length to get the string from start to
	 * 				  the end of the byte array.
	 */

        public static String toString(byte[] b, int start, int end)
        {
            // Each byte is masked to 0 through 255 and widened to a char, so bytes map one to one
            // onto Latin-1 code points; equal start and end give an empty string.
            int len = end - start;
            char[] c = new char[len];
            int s = 0;
            int i = start;
            while (s < len)
                c[s++] = (char)(b[i++] & 0xff);
            return new String(c);
        }
        #endregion byte parsing
    }
}
