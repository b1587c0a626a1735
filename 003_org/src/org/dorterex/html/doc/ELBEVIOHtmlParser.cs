using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Resources;
using System.Collections;
using org.dorterex.cache;
using com.elbevio.util;
using org.dorterex.font;
using org.dorterex.html.doc.css;
using org.dorterex.html.parser;
using org.dorterex.html.parser.tokens;
using Attribute = org.dorterex.html.parser.tokens.Attribute;
namespace org.dorterex.html.doc
{
	/// <summary> Parser for conversion of HTML into documents that are ready 
	/// to render into PDF.
	/// </summary>
	public class ELBEVIOHtmlParser:HtmlConstants
	{
		virtual public bool Debug
		{
			set
			{
				debug = value;
			}
			
		}
		virtual public bool Profile
		{
			set
			{
				profile_Renamed_Field = value;
			}
			
		}
		virtual public bool IgnoreCharset
		{
			get
			{
				return ignoreCharset;
			}
			
			set
			{
				this.ignoreCharset = value;
			}
			
		}
		virtual public System.String Encoding
		{
			get
			{
				return encoding;
			}
			
			set
			{
				this.encoding = value;
			}
			
		}
		virtual public ResourceCache Cache
		{
			get
			{
				return cache;
			}
			
		}
		virtual public System.Uri DocumentBase
		{
			get
			{
				return documentBase;
			}
			
		}
		/// <summary> Font width correction factor.</summary>
		private double scaleFactor = -1;
		
		
		/// <summary> URL of the HTML source, if it is read from a URL.</summary>
		private System.Uri _url = null;
		
		/// <summary> The HTML source.</summary>
		private System.IO.StreamReader streamReader = null;
		
		/// <summary> URL of the document currently being parsed, for purposes of resolving relative references.</summary>
		private System.Uri documentBase;
		
		/// <summary> Set true if the document base is known and has not been over-ridden by an HTML base tag.</summary>
		private bool documentBaseKnown = false;
		
		/// <summary> True if we are generating PDF; if false we are probably generating a dynamic preview</summary>
		private bool generatePdf = false;
		
		/// <summary> 'runtime' for CSS.  The CSS engine.</summary>
		private CssRuntime cssRuntime;
		
		/// <summary> Should we ignore encoding directives?</summary>
		private bool ignoreCharset = false;
		
		/// <summary> Character encoding of the document.</summary>
		private System.String encoding = null;
		
		/// <summary> Are we profiling?</summary>
		private bool profile_Renamed_Field = false;
		
		/// <summary> Are we debugging?</summary>
		private bool debug = false;
		
		/// <summary> Default encoding of the operating system.</summary>
		private System.String osEncoding;
		
		/// <summary> True when called from a tag library.</summary>
		private bool calledFromTaglib = false;

		/// <summary> Time at which we started</summary>
		private long start;
		
		/// <summary> Resource cache which may contain pointers to 'virtual' resources, such as images not stored on the local file system.</summary>
		private ResourceCache cache;
		
		/// <summary> Cookie manager which allows us to fake cookies</summary>
		private CookieManager cookieManager;
		
		/// <summary> Additional stylesheets which have to be parsed after all.</summary>
		private AdditionalStyle[] additionalStyles;

		/// <summary> Construct a ELBEVIOHtmlParser for a specified file
		/// 
		/// </summary>
		/// <param name="filePath">the path to the file to be parsed
		/// </param>
		/// <param name="pdfGeneration">true if this parser is used for PDF generation
		/// </param>
		/// <param name="sessionID">session id of the current end user
		/// </param>
		/// <param name="cm">cookie manager which can be used for CookieAccess
		/// </param>
		/// <param name="debug">activate debug trace output
		/// </param>
		/// <param name="cache">cache implementation for resource access
		/// </param>
		/// <param name="ctx">the external context passed to the resource resolver
		/// </param>
		/// <param name="scaleFactor">font width correction
		/// </param>
		/// <param name="calledFromTaglib">true when called from servlet
		/// </param>
		public ELBEVIOHtmlParser(System.Uri filePath, System.String ttfDir, System.String serif, System.String sansserif, System.String monospace, bool pdfGeneration, System.String sessionID, CookieManager cm, bool debug, ResourceCache cache, System.Object ctx, double scaleFactor, bool calledFromTaglib)
		{
			this._url = filePath;
			this.documentBase = filePath;
			init(ttfDir, pdfGeneration, sessionID, cm, debug, cache, ctx, serif, sansserif, monospace, scaleFactor, calledFromTaglib);
		}

		/// <summary> construct a ELBEVIOHtmlParser for a given HTML source
		/// 
		/// </summary>
		/// <param name="isr">the stream to read the HTML from
		/// </param>
		/// <param name="documentBase">the base path for all relative URLs in the HTML
		/// </param>
		/// <param name="pdfGeneration">true if this parser is used for PDF generation
		/// </param>
		/// <param name="sessionID">session id of the current end user
		/// </param>
		/// <param name="cm">cookie manager which can be used for CookieAccess
		/// </param>
		/// <param name="debug">activate debug trace output
		/// </param>
		/// <param name="cache">cache implementation for resource access
		/// </param>
		/// <param name="ctx">the external context passed to the resource resolver
		/// </param>
		/// <param name="scaleFactor">font width correction
		/// </param>
		/// <param name="calledFromTaglib">true when called from servlet
		/// </param>
		public ELBEVIOHtmlParser(System.IO.StreamReader isr, System.Uri documentBase, System.String ttfDir, System.String serif, System.String sansserif, System.String monospace, bool pdfGeneration, System.String sessionID, CookieManager cm, bool debug, ResourceCache cache, System.Object ctx, double scaleFactor, bool calledFromTaglib)
		{
			
			this.streamReader = isr;
			this.documentBase = documentBase;
			if (documentBase != null && !calledFromTaglib)
			{
				documentBaseKnown = true;
			}
			init(ttfDir, pdfGeneration, sessionID, cm, debug, cache, ctx, serif, sansserif, monospace, scaleFactor, calledFromTaglib);
		}
			
		/// <summary> construct a ELBEVIOHtmlParser for a given HTML source
		/// 
		/// </summary>
		/// <param name="html">the content to be parsed
		/// </param>
		/// <param name="documentBase">the base path for all relative URLs in the HTML
		/// </param>
		/// <param name="pdfGeneration">true if this parser is used for PDF generation
		/// </param>
		/// <param name="sessionID">session id of the current end user
		/// </param>
		/// <param name="cm">cookie manager which can be used for CookieAccess
		/// </param>
		/// <param name="debug">activate debug trace output
		/// </param>
		/// <param name="cache">cache implementation for resource access
		/// </param>
		/// <param name="ctx">the external context passed to the resource resolver
		/// </param>
		/// <param name="scaleFactor">font width correction
		/// </param>
		/// <param name="calledFromTaglib">true when called from servlet
		/// </param>
		public ELBEVIOHtmlParser(System.String html, System.Uri documentBase, System.String ttfDir, System.String serif, System.String sansserif, System.String monospace, bool pdfGeneration, System.String sessionID, CookieManager cm, bool debug, ResourceCache cache, System.Object ctx, double scaleFactor, bool calledFromTaglib)
		{
            this.streamReader = new System.IO.StreamReader(new System.IO.MemoryStream(SupportClass.getBytes(html, "UTF-8")), System.Text.Encoding.GetEncoding("UTF-8"));
			this.documentBase = documentBase;
			if (documentBase != null && !calledFromTaglib)
			{
				documentBaseKnown = true;
			}
			
			init(ttfDir, pdfGeneration, sessionID, cm, debug, cache, ctx, serif, sansserif, monospace, scaleFactor, calledFromTaglib);
		}

		/// <summary> initialise CSS parser: CSS is, of course the most complicated part of
		/// this package.
		/// </summary>
		/// <param name="generatePdf">true if this parser is used for PDF generation
		/// </param>
		/// <param name="sessionID">the sessionId of the current user
		/// </param>
		/// <param name="cm">cookie manager which can be used for CookieAccess
		/// </param>
		/// <param name="debug">activate debug trace output
		/// </param>
		/// <param name="cache">cache implementation for resource access
		/// </param>
		/// <param name="ctx">external context passed to the resource resolver
		/// </param>
		/// <param name="scaleFactor">font width correction
		/// </param>
		/// <param name="calledFromTaglib">true when called from servlet
		/// </param>
		private void  init(System.String ttfDir, bool generatePdf, System.String sessionID, CookieManager cm, bool debug, ResourceCache cache, System.Object ctx, System.String serif, System.String sansserif, System.String monospace, double scaleFactor, bool calledFromTaglib)
		{
			this.generatePdf = generatePdf;
			this.debug = debug;
			this.scaleFactor = scaleFactor;
			this.calledFromTaglib = calledFromTaglib;
			if (cm == null)
			{
				cm = new CookieManager();
			}
			cookieManager = cm;
			
			if (cache != null)
			{
				this.cache = cache;
			}
			else
			{
				this.cache = new ResourceCache(null, null, sessionID, ctx, cm, ttfDir, serif, sansserif, monospace, null, false, debug);
			}

			try
			{
				System.Type.GetType("java.awt.Font");
			}
			catch (System.Exception)
			{
				System.Console.Error.WriteLine("Warning:  java.awt.Font is no implemented in this JVM.  Text measures may be wrong.");
			}
			
			cssRuntime = new CssRuntime(this.cache, debug, scaleFactor);
			
			// configure the FontCache
			if (ttfDir != null)
			{
				try
				{
					FontCache.configure(ttfDir, this.cache, debug);
				}
				catch (System.IO.FileNotFoundException ex)
				{
					System.Console.Error.WriteLine(ex.Message);
				}
			}
			
			try
			{
				osEncoding = System.Environment.GetEnvironmentVariable("file.encoding");
			}
			catch (System.Exception)
			{
				// some security managers are expected to raise exceptions on this		
				osEncoding = "utf-8";
			}
			// Note current time
			start = (System.DateTime.Now.Ticks - 621355968000000000) / 10000;
		}
		
		/// <summary> Build a document from buffer
		/// 
		/// </summary>
		/// <returns> Document the built document
		/// </returns>
		public virtual Document buildDocument()
		{
			if (documentBase == null)
			{
				try
				{
					documentBase = new System.Uri(System.IO.Path.GetFullPath("src/dummyPath")); // a dummy base: a relative Uri cannot be made
				}
				catch (System.UriFormatException)
				{
				}
			}

            Document document = new Document(cache, generatePdf);
			document.DebugOn = debug;
			document.Base = documentBase;

            org.dorterex.html.parser.FlatDocument doc = null;
            try
            {
                doc = this.parse(1, this.Encoding, ignoreCharset);
                profile("completed parsing into flat document");
            }
            catch (IOException e)
            {
                SupportClass.WriteStackTrace(e, System.Console.Error);
                throw e;
            }
            catch (org.dorterex.html.parser.ParseException e)
            {
                SupportClass.WriteStackTrace(e, System.Console.Error);
                throw e;
            }
            if (doc.Elements.Count == 0)
            {
                return null;
            }

            //
            // tidy up some minor problems in the structure of poorly authored
            // HTML, particularly missing ends to elements which can legally
            // be missing their ends, and simple typos.
            //
            document.Encoding = this.Encoding;
            ArrayList elements = PD4HtmlNormalizer.normalizeDocument(doc, debug);

            profile("completed normalise flat document structure");
            //
            // Having now normalized the document, we have `only' to apply CSS
            // to it.  At this point, of course, the fun starts...
            //
            applyAdditionalStyles(true);
            bool initStyle = false;

            JStack stack = new JStack(); // Stack of Elements yet to be closed
            JStack attStack = new JStack(); // every tag put its styles on here;

            JStack spanStack = new JStack();
            Span span = null;
            attStack.Push(new Hashtable());
            bool headFound = false;
            bool bodyFound = false;
            bool fullContent = false;
            TableElement toc = null;
            System.Collections.ArrayList headList = new System.Collections.ArrayList();
            Hashtable tocAttributes = null;
            int autoAnchorIndex = 0;
            int doclen = elements.Count;
            int j = 0;
            for (int i = 0; i < doclen; i ++)
            {
                HtmlElement e = (HtmlElement)elements[i];
                elements[j ++] = null;
                if (e == null)
                {
                    continue;
                }

                BranchElement currentParent = stack.Count == 0 ? null : (BranchElement) stack.Peek();
                if (e is StyleSection)
                {
                    if (currentParent != null)
                    {
                        if ((System.Object) currentParent.Tag == (System.Object) HtmlConstants.HTML)
                        {
                            StyleSection ss = (StyleSection) e;
                            string content = ss.content.ToString();
                            String type = ss.tag.getValue("type");
                            if (type != null
                                && !type.ToUpper().Equals("TEXT/CSS".ToUpper())
                                && !type.ToUpper().Equals("TEXT/CZARMLCSS".ToUpper())
                                && !type.ToUpper().Equals("TEXT/CZSS".ToUpper()))
                            {
                                // ignore not supported styles
                                continue;
                            }
                            else
                            {
                                cssRuntime.parseStyle(content, documentBase, false);
                                continue;
                            }
                        }
                        if ((System.Object)currentParent.Tag == (System.Object)HtmlConstants.HEAD && bodyFound == false)
                        {
                            StyleSection ss = (StyleSection)e;
                            string content = ss.content.ToString();
                            String type = ss.tag.getValue("type");
                            if (type != null
                                && !type.ToUpper().Equals("TEXT/CSS".ToUpper())
                                && !type.ToUpper().Equals("TEXT/CZARMLCSS".ToUpper())
                                && !type.ToUpper().Equals("TEXT/CZSS".ToUpper()))
                            {
                                // ignore not supported styles
                                continue;
                            }
                            else
                            {
                                cssRuntime.parseStyle(content, this.documentBase, false);
                                continue;
                            }
                        }
                    }
                }
                else
                if (e is ScriptSection)
                {
                }
                else
                if (e is Tag)
                {
                    Tag tag = (Tag)e;
                    HtmlTag tagTag = tag.tag;

                    fullContent = false;

                    if ((System.Object)tagTag == (System.Object)HtmlConstants.BASE)
                    {
                        // Get the base of this document that denotes all relative links
                        System.String val = tag.getValue("href");
                        if (val != null && !this.documentBaseKnown)
                        {
                            try
                            {
                                documentBase = new System.Uri(val);
                                document.Base = documentBase;
                            }
                            catch (System.UriFormatException)
                            {
                            }
                        }
                    }
                    if ((System.Object)tagTag == (System.Object)HtmlConstants.BODY)
                    {
                        headFound = false;
                        bodyFound = true;
                        if (!initStyle)
                        {
                            applyAdditionalStyles(false);
                            initStyle = true;
                        }
                    }
                    if (headFound == true && (System.Object)tagTag == (System.Object)HtmlConstants.META && tag != null)
                    {
                        System.String name = tag.getValue("name");
                        System.String content = tag.getValue("content");
                        if (name != null && content != null)
                        {
                            document.addMeta(name.ToLower(), content);
                        }
                    }
                    if (headFound == true && ((System.Object)tagTag == (System.Object)HtmlConstants.LINK))
                    {
                        System.String rel = tag != null ? tag.getValue("rel") : null;
                        if (rel != null && rel.ToUpper().Equals("STYLESHEET".ToUpper()))
                        {
                            // only accept stylesheets which are intended for print
                            System.String media = tag.getValue("media");
                            if (media != null &&
                                !media.ToUpper().Equals("PRINT".ToUpper()))
                            {
                                continue;
                            }

                            media = tag.getValue("type");
                            if (media != null && !media.ToUpper().Equals("TEXT/CSS".ToUpper())
                                && !media.ToUpper().Equals("TEXT/CZARMLCSS".ToUpper())
                                && !media.ToUpper().Equals("TEXT/CZSS".ToUpper()))
                            {
                                // ignore not supported styles
                                continue;
                            }

                            System.String href = tag.getValue("href");
                            if (href != null)
                            {
                                try
                                {
                                    System.Uri hrefUrl = new System.Uri(documentBase, href);
                                    logDebug("parsing style from file '" + hrefUrl.ToString());
                                    try
                                    {
                                        byte[] content = this.cache.getObject(hrefUrl.ToString());
                                        if (content == null)
                                        {
                                            logDebug("missing style '" + hrefUrl.ToString());
                                            continue;
                                        }
                                        // blank out a UTF-8 byte order mark
                                        sbyte b0 = (content == null || content.Length <= 0) ? (sbyte) 0 : (sbyte) content[0];
                                        sbyte b1 = (content == null || content.Length <= 1) ? (sbyte) 0 : (sbyte) content[1];
                                        sbyte b2 = (content == null || content.Length <= 2) ? (sbyte) 0 : (sbyte) content[2];
                                        if (content != null && content.Length > 2 && (b0 & 0xff) == 0xef && (b1 & 0xff) == 0xbb && (b2 & 0xff) == 0xbf)
                                        {
                                            content[0] = 32;
                                            content[1] = 32;
                                            content[2] = 32;
                                        }
                                        cssRuntime.parseStyle(new System.String(SupportClass.ToCharArray(content)), hrefUrl, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        System.Console.Error.WriteLine("Error:  Faulty style sheet: " + hrefUrl.ToString());
                                        SupportClass.WriteStackTrace(ex, System.Console.Error);
                                    }
                                }
                                catch (System.UriFormatException ex)
                                {
                                    SupportClass.WriteStackTrace(ex, System.Console.Error);
                                }
                            }
                        }
                    }
                    else
                    {
                        //
                        // some tag handling which needs to happen before CSS has been
                        // applied
                        //
                        if ((System.Object)tagTag == (System.Object)HtmlConstants.H1 || (System.Object)tagTag == (System.Object)HtmlConstants.H2
                            || (System.Object)tagTag == (System.Object)HtmlConstants.H3 || (System.Object)tagTag == (System.Object)HtmlConstants.H4
                            || (System.Object)tagTag == (System.Object)HtmlConstants.H5 || (System.Object) tagTag == (System.Object) HtmlConstants.H6)
                        {
                            tag.add(new Attribute("pd4AssignedAnchorName", "_PD4_AUTO_ANCHOR_" + (autoAnchorIndex ++)));
                        }
                        if ((System.Object)tagTag == (System.Object)HtmlConstants.A && tag != null)
                        {
                            System.String val = tag.getValue("href");
                            if (val != null)
                            {
                                tag.add(new Attribute("pd4AnchorType", "outeranchor"));
                                tag.add(new Attribute("pd4AnchorValue", "123456"));
                            }
                        }
                        Hashtable attrs = appendStyle(tagTag, tag.attributeList, stack);
                        object sizer;
                        double val2;
                        if (tagTag.isBlock() && currentParent != null)
                        {
                            sizer = attrs["width"];
                            if (sizer is CssRuntime.SizeConverter && ((CssRuntime.SizeConverter)sizer).FontDependent)
                            {
                                val2 = ((CssRuntime.SizeConverter)sizer).Factor;
                                if (val2 > 100000 && currentParent.ChildCount > 0 && currentParent.getPreviousTagElementFrom(currentParent.ChildCount - 1) is BlockElement)
                                {
                                    attrs = (Hashtable)attrs.Clone();
                                    SupportClass.PutElement(attrs, "width", 0);
                                }
                            }
                        }
                        HtmlTag peekTag = null;
                        if (currentParent != null)
                        {
                            peekTag = currentParent.Tag;
                        }
                        Hashtable attributes;
                        if ((System.Object)tagTag == (System.Object)HtmlConstants.SPAN)
                        {
                            attributes = this.appendText(document, tagTag, peekTag, attStack.Count != 0 ? (Hashtable)attStack.Peek() : null, attrs, false);
                            span = new Span(attributes, span);
                            spanStack.Push(span);
                        }
                        attributes = this.appendText(document, tagTag, peekTag, attStack.Count != 0 ? (Hashtable)attStack.Peek() : null, attrs, true);
                        attStack.Push(attributes);
                        if (!tagTag.StyleChanger)
                        {
                            if ((System.Object)tagTag == (System.Object)HtmlConstants.HEAD && bodyFound == false)
                            {
                                headFound = true;
                            }

                            // setting [cssClass] in Element to know, which type it has
                            System.String cssClass = tag != null ? tag.getValue("class") : null;
                            System.String id = tag != null ? tag.getValue("id") : null;
                            if ((System.Object)tagTag == (System.Object)HtmlConstants.BODY)
                            {
                                headFound = false;
                                bodyFound = true;
                                if (tag != null)
                                {
                                    System.String dir = tag.getValue("dir");
                                    if (dir != null && dir.ToUpper().Equals("RTL".ToUpper()))
                                    {
                                        document.Rtl = true;
                                    }
                                }
                            }

                            if (((System.Object)tagTag == (System.Object)HtmlConstants.TOC) && (toc == null))
                            {
                                SupportClass.PutElement(attrs, "width", 0);
                                attrs = this.cssRuntime.getStyle(HtmlConstants.TABLE, "TOCTABLE", null, stack, attrs, "");

                                AbstractElement e2 = AbstractElement.create(currentParent, attrs, HtmlConstants.TABLE, document, span);
                                if (e2 != null)
                                {
                                    e2.setID(id);
                                    e2.setCssClass("TOCTABLE");
                                    toc = (TableElement)e2;
                                    tocAttributes = attributes;
                                    Object wobj = attrs["width"];
                                    if (wobj is int)
                                    {
                                        document.TocPageNumberCorrection = (int)wobj;
                                    }
                                }
                                continue;
                            }

                            if (!tagTag.Empty)
                            {
                                if (headFound == true)
                                {
                                    currentParent = null;
                                }
                                if ((System.Object)tagTag == (System.Object)HtmlConstants.TR)
                                {
                                    string display = (string)attributes["display"];
                                    if (display == null)
                                    {
                                        display = "";
                                    }
                                    if (("none").ToUpper().Equals(display.ToUpper()))
                                    {
                                        attrs = (Hashtable)attrs.Clone();
                                        SupportClass.PutElement(attrs, "display", "none");
                                    }
                                }

                                AbstractElement newel2 = AbstractElement.create(currentParent, attrs, tagTag, document, span);
                                if (newel2 != null)
                                {
                                    newel2.setID(id);
                                    newel2.setCssClass(cssClass);
                                    if (stack.Count == 0)
                                    {
                                        document.Root = (BranchElement)newel2;
                                    }
                                    stack.Push(newel2);
                                    if ((System.Object)tagTag == (System.Object)HtmlConstants.H1 || (System.Object)tagTag == (System.Object)HtmlConstants.H2
                                        || (System.Object)tagTag == (System.Object)HtmlConstants.H3 || (System.Object)tagTag == (System.Object)HtmlConstants.H4
                                        || (System.Object)tagTag == (System.Object)HtmlConstants.H5 || (System.Object)tagTag == (System.Object)HtmlConstants.H6)
                                    {
                                        headList.Add(newel2);
                                    }
                                }
                            }
                            else
                            {
                                if ((System.Object)tagTag == (System.Object)HtmlConstants.IMG || (System.Object)tagTag == (System.Object)HtmlConstants.DOTS
                                    || (System.Object)tagTag == (System.Object)HtmlConstants.ATTACHMENT || (System.Object)tagTag == (System.Object)HtmlConstants.INPUT)
                                {
                                    // it creates problems if we insert the element itself into the attribute table
                                    Hashtable attrs1 = (Hashtable)attrs.Clone();
                                    SupportClass.PutAll(attrs1, attributes);
                                    attrs = attrs1;
                                }
                                AbstractElement newel3 = AbstractElement.create(currentParent, attrs, tagTag, document, span);
                                if (newel3 != null)
                                {
                                    newel3.setID(id);
                                    newel3.setCssClass(cssClass);
                                }
                            }
                        }

                        if (tagTag.isBlock())
                        {
                            span = new Span(null, null);
                            spanStack.Push(span);
                        }
                    } // END: else of application LINK processing
                }
                else
                if (e is EndTag)
                {
                    EndTag tag = (EndTag)e;
                    if (spanStack.Count != 0)
                    {
                        if ((System.Object)tag.tag == (System.Object)HtmlConstants.SPAN || (tag.tag).isBlock())
                        {
                            spanStack.Pop();
                            span = (spanStack.Count != 0)?(Span)spanStack.Peek():null;
                        }
                    }

                    fullContent = false;
                    if ((System.Object)tag.tag == (System.Object)HtmlConstants.HEAD)
                    {
                        // <HEAD> is optional
                        headFound = false;
                        bodyFound = true;
                    }

                    if (headFound == true && ((System.Object)tag.tag == (System.Object)HtmlConstants.LINK))
                    {
                        continue;
                    }

                    if (attStack.Count != 0)
                    {
                        attStack.Pop();
                    }
                    if (!tag.tag.Empty && !tag.tag.StyleChanger)
                    {
                        Element top = (Element)stack.Pop();

                        if ((System.Object)tag.tag == (System.Object)top.Tag && top.Tag.isBlock() && currentParent != null)
                        {
                            for (int chid = 0; chid < top.ChildCount; chid++)
                            {
                                Element element = (Element) top.getChildAt(chid);
                                if (element is BlockElement)
                                {
                                    Object sizer = element.Attributes["width"];
                                    if (sizer is CssRuntime.SizeConverter && ((CssRuntime.SizeConverter)sizer).FontDependent)
                                    {
                                        double factor = ((CssRuntime.SizeConverter)sizer).Factor;
                                        if (factor > 100000 && chid == top.ChildCount - 1)
                                        {
                                            element.updateAttribute("width", 0);
                                        }
                                    }
                                }
                            }
                        }
                        if ((System.Object) top.Tag == (System.Object) HtmlConstants.TABLE)
                        {
                            // remove unnecessary table cells
                            ((TableElement) top).normalizeTable();
                        }
                    }
                }
                else if (e is Content)
                {
                    Content content = (Content) e;

                    //
                    // handle content
                    //
                    if (headFound && (System.Object)currentParent.Tag == (System.Object)HtmlConstants.TITLE)
                    {
                        System.String title = document.Title;
                        title = (title != null)?(title + " ") + content.text:content.text;
                        document.Title = title;
                    }
                    else
                    {
                        Hashtable atts = (Hashtable)attStack.Peek();
                        string display = (string)atts["display"];
                        if (display == null) display = "";
                        if (atts != null && ("none").ToUpper().Equals(display.ToUpper()))
                        {
                            // Ignore things we're not displaying.
                            continue;
                        }

                        if (currentParent != null && !headFound && (System.Object)currentParent.Tag == (System.Object)HtmlConstants.TEXTAREA)
                        {
                            ((TextAreaElement) currentParent).appendContent(content.text, "" + currentParent.GetHashCode(), null);
                        }
                        else
                        if (currentParent != null && !headFound && (System.Object)currentParent.Tag == (System.Object)HtmlConstants.OPTION
                            && (System.Object)currentParent.Parent.Tag == (System.Object)HtmlConstants.SELECT)
                        {
                            //   <SELECT>
                            //     <OPTION> -- current
                            //       Option 1
                            //     </OPTION>
                            //     <OPTION> testa</OPTION>
                            //   </SELECT>
                            string value_Renamed = currentParent.getAttributeValue("value", null, false);
                            string selected = currentParent.getAttributeValue("selected", null, false);
                            ((TextAreaElement)currentParent.Parent).appendContent(content.text, value_Renamed, selected);
                        }
                        else
                        if (stack.Count > 1)
                        {
                            bool whitespaceOK = true;
                            System.String white = currentParent.whiteSpace();
                            if ("PRE".ToUpper().Equals(white.ToUpper()))
                            {
                                whitespaceOK = false;
                            }

                            if (whitespaceOK && fullContent != false && (currentParent is BlockElement) && !currentParent.LastChildIsBranch)
                            {
                                if (!(((BlockElement)currentParent).appendTextToTheLastContent(content.text)))
                                {
                                    new ContentElement(currentParent, (Hashtable)attStack.Peek(), CONTENT, content.text, document, span);
                                }
                            }
                            else
                            {
                                // handle subsequent white spaces within a cell
                                bool withContent = true;
                                if (whitespaceOK && (currentParent is BlockElement) && currentParent.LastChildIsLinebreak)
                                {
                                    withContent = false;
                                    for (int ch = 0; ch < (content.text.Length); ch++)
                                    {
                                        if (!SupportClass.IsWhiteSpace(content.text[ch]))
                                        {
                                            withContent = true;
                                        }
                                    }
                                }

                                if (withContent)
                                {
                                    fullContent = true;
                                    new ContentElement(currentParent, (Hashtable)attStack.Peek(), CONTENT, content.text, document, span);
                                }
                            }
                        }
                    }
                }
                else if (e is Newline)
                {
                    // ignore this completely if the parent is null
                    if (currentParent == null)
                    {
                        continue;
                    }

                    //
                    // handle line-break
                    //
                    if (currentParent != null && !headFound && (System.Object)currentParent.Tag == (System.Object)HtmlConstants.TEXTAREA)
                    {
                        ((TextAreaElement) currentParent).appendContent("\n", "" + currentParent.GetHashCode(), null);
                    }
                    else
                    if (!headFound && stack.Count > 1)
                    {
                        bool whitespaceOK = true;
                        System.String white = currentParent.whiteSpace();
                        if ("PRE".ToUpper().Equals(white.ToUpper()))
                        {
                            whitespaceOK = false;
                        }
                        if (!whitespaceOK)
                        {
                            if ((System.Object)currentParent.Tag != (System.Object)HtmlConstants.TABLE && (System.Object)currentParent.Tag != (System.Object)HtmlConstants.TR)
                            {
                                new LineBreakElement((Element)currentParent, new Hashtable(), document);
                            }
                        }
                        else
                        if ((currentParent is BlockElement) && !currentParent.LastChildIsBranch)
                        {
                            if (fullContent)
                            {
                                if (!currentParent.appendSpaceToLastContent())
                                {
                                    if ((currentParent is BlockElement) && (System.Object)currentParent.Tag != (System.Object)HtmlConstants.HTML && (System.Object) currentParent.Tag != (System.Object) HtmlConstants.HEAD)
                                    {
                                        new ContentElement(currentParent, (Hashtable)attStack.Peek(), CONTENT, " ", document, span);
                                    }
                                }
                            }
                            else
                            {
                                fullContent = true;
                                new ContentElement(currentParent, (Hashtable)attStack.Peek(), CONTENT, " ", document, span);
                            }
                        }
                    }
                }
            }
            if (toc != null && headList.Count != 0)
            {
                document.TocDefined = true;
                System.Collections.IEnumerator it = headList.GetEnumerator();
                while (it.MoveNext())
                {
                    BlockElement be = (BlockElement) it.Current;
                    appendToc(toc, be, tocAttributes);
                }
                toc.normalizeTable();
                document.TocTable = toc;
            }
            profile("converted and applied style");
            document.Stylesheet = this.cssRuntime.ParsedCss;
            return document;
        }

		/// <summary> parse the additional stylesheets of one group
		/// </summary>
		/// <param name="beforeDocumentStyles">true to parse the styles applied before the document styles,
		/// false to parse the styles which should win over the document styles
		/// </param>
		private void applyAdditionalStyles(bool beforeDocumentStyles)
		{
			if (additionalStyles == null)
			{
				return;
			}
			for (int i = 0; i < additionalStyles.Length; i++)
			{
				AdditionalStyle style = additionalStyles[i];
				if (style == null)
				{
					break;
				}
				if (style.afterAll == beforeDocumentStyles)
				{
					continue;
				}
				System.Uri styleBase = documentBase;
				try
				{
					styleBase = new System.Uri(documentBase, "additional_style_" + i + ".css");
				}
				catch (System.UriFormatException)
				{
				}
				System.String css = null;
				bool fromUrl = false;
				if (style.hasUrl())
				{
					styleBase = style.stylesheetUrl;
					fromUrl = true;
					logDebug("parsing additional style sheet " + styleBase.ToString());
					byte[] content = this.cache.getObject(styleBase.ToString());
					if (content == null)
					{
						logDebug("missing style '" + styleBase.ToString());
						continue;
					}
					css = SupportClass.newString(content, "utf-8");
				}
				else
				{
					logDebug("parsing additional style for " + styleBase.ToString());
					css = style.stylesheet;
				}
				try
				{
					cssRuntime.parseStyle(css, styleBase, fromUrl);
				}
				catch (System.Exception ex)
				{
					System.Console.Error.WriteLine("Error:  Faulty style sheet: " + styleBase.ToString());
					SupportClass.WriteStackTrace(ex, System.Console.Error);
				}
			}
		}

		/// <summary> append a row for the given heading to the table of contents
		/// </summary>
		private void appendToc(TableElement toc, BlockElement heading, Hashtable tocAttributes)
		{
			int level = 0;
			if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H1)
			{
				level = 1;
			}
			else if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H2)
			{
				level = 2;
			}
			else if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H3)
			{
				level = 3;
			}
			else if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H4)
			{
				level = 4;
			}
			else if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H5)
			{
				level = 5;
			}
			else if ((System.Object)heading.Tag == (System.Object)HtmlConstants.H6)
			{
				level = 6;
			}
			else
			{
				return;
			}
			System.String title = heading.NestedContent;
			System.String anchor = heading.getAttributeValue("pd4AssignedAnchorName", null, false);
			if (anchor == null)
			{
				return;
			}
			JStack stack = new JStack();
			stack.Push(toc);
			JStack attStack = new JStack();
			attStack.Push(tocAttributes);
			Attributes attributes = new Attributes();

			// the row
			attributes.Add(new Attribute("class", "toc" + level + "row"));
			Hashtable styles = appendStyle(HtmlConstants.TR, attributes, stack);
			Hashtable inherited = appendText(heading.Document, null, HtmlConstants.TABLE, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);
			AbstractElement row = AbstractElement.create(toc, styles, HtmlConstants.TR, toc.Document, null);
			row.setCssClass("toc" + level + "row");
			stack.Push(row);

			// the title cell
			attributes.Clear();
			System.String tocOption = heading.getAttributeValue("pd4toc", "");
			bool noPageNumber = true;
			if (tocOption.IndexOf("nopagenumber") < 0)
			{
				noPageNumber = false;
			}
			System.String pageNumber = "000";
			if (noPageNumber)
			{
				attributes.Add(new Attribute("class", "tocTitleCellNoPage"));
				pageNumber = "";
			}
			else
			{
				attributes.Add(new Attribute("class", "tocTitleCell"));
			}
			styles = appendStyle(HtmlConstants.TD, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TR, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);
			AbstractElement titleCell = AbstractElement.create(row, styles, HtmlConstants.TD, toc.Document, null);
			if (titleCell != null)
			{
				if (noPageNumber)
				{
					titleCell.setCssClass("tocTitleCellNoPage");
				}
				else
				{
					titleCell.setCssClass("tocTitleCell");
				}
			}
			stack.Push(titleCell);

			// the link to the heading
			attributes.Clear();
			attributes.Add(new Attribute("href", "#" + anchor));
			attributes.Add(new Attribute("pd4TocAnchor", "#" + anchor));
			attributes.Add(new Attribute("class", "tocLink"));
			styles = appendStyle(HtmlConstants.A, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TD, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);

			// the title text
			attributes.Clear();
			attributes.Add(new Attribute("class", "toc" + level + "text"));
			styles = appendStyle(HtmlConstants.DIV, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TD, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);
			AbstractElement titleDiv = AbstractElement.create(titleCell, styles, HtmlConstants.DIV, toc.Document, null);
			if (titleDiv != null)
			{
				titleDiv.setCssClass("toc" + level + "text");
			}
			stack.Push(titleDiv);
			new ContentElement(titleDiv, (Hashtable)attStack.Peek(), HtmlConstants.CONTENT, title, toc.Document, null);

			// the leader dots
			attributes.Clear();
			if (noPageNumber)
			{
				attributes.Add(new Attribute("nopagenumber", "true"));
			}
			else
			{
				styles = appendStyle(HtmlConstants.DOTS, attributes, stack);
				inherited = appendText(heading.Document, null, HtmlConstants.DIV, (Hashtable)attStack.Peek(), styles, true);
				AbstractElement.create(titleDiv, styles, HtmlConstants.DOTS, toc.Document, null);
			}
			attStack.Pop();
			attStack.Pop();
			attStack.Pop();
			stack.Pop();
			stack.Pop();

			// the page number cell
			attributes.Clear();
			if (noPageNumber)
			{
				attributes.Add(new Attribute("class", "tocPageCellNoPage"));
			}
			else
			{
				attributes.Add(new Attribute("class", "tocPageCell"));
			}
			styles = appendStyle(HtmlConstants.TD, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TR, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);
			AbstractElement pageCell = AbstractElement.create(row, styles, HtmlConstants.TD, toc.Document, null);
			if (pageCell != null)
			{
				if (noPageNumber)
				{
					pageCell.setCssClass("tocPageCellNoPage");
				}
				else
				{
					pageCell.setCssClass("tocPageCell");
				}
			}
			stack.Push(pageCell);

			attributes.Clear();
			attributes.Add(new Attribute("href", "#" + anchor));
			attributes.Add(new Attribute("pd4TocAnchor", "#" + anchor));
			attributes.Add(new Attribute("class", "tocLink"));
			styles = appendStyle(HtmlConstants.A, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TD, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);

			// the page number
			attributes.Clear();
			attributes.Add(new Attribute("class", "toc" + level + "page"));
			styles = appendStyle(HtmlConstants.DIV, attributes, stack);
			inherited = appendText(heading.Document, null, HtmlConstants.TD, (Hashtable)attStack.Peek(), styles, true);
			attStack.Push(inherited);
			AbstractElement pageDiv = AbstractElement.create(pageCell, styles, HtmlConstants.DIV, toc.Document, null);
			if (pageDiv != null)
			{
				pageDiv.setCssClass("toc" + level + "page");
			}
			stack.Push(pageDiv);
			ContentElement pageEntry = new ContentElement(pageDiv, (Hashtable)attStack.Peek(), HtmlConstants.CONTENT, pageNumber, toc.Document, null);
			toc.Document.addTocPageEntry(anchor, pageEntry);
		}

		/// <summary> compute the text attributes an element inherits from its parent
		/// </summary>
		/// <param name="document">the document being built
		/// </param>
		/// <param name="tag">the tag of the element
		/// </param>
		/// <param name="parentTag">the tag of the parent element
		/// </param>
		/// <param name="parentAttributes">the text attributes of the parent element
		/// </param>
		/// <param name="styles">the styles of the element
		/// </param>
		/// <param name="resetDecoration">true to drop the attributes which are not inherited by nested elements
		/// </param>
		private Hashtable appendText(Document document, HtmlTag tag, HtmlTag parentTag, Hashtable parentAttributes, Hashtable styles, bool resetDecoration)
		{
			Hashtable result = parentAttributes != null ? (Hashtable)parentAttributes.Clone() : new Hashtable();
			if (parentTag != null && parentTag.isBlock())
			{
				SupportClass.HashtableRemove(result, "text-indent");
			}
			System.String whiteSpace;
			if (tag != null && (System.Object)tag == (System.Object)HtmlConstants.TABLE)
			{
				whiteSpace = (System.String)result["white-space"];
				if (whiteSpace != null)
				{
					SupportClass.HashtableRemove(result, "white-space");
					if (!"PRE".Equals(whiteSpace))
					{
						SupportClass.HashtableRemove(result, "font-size");
						SupportClass.HashtableRemove(result, "line-height");
					}
				}
				else
				{
					SupportClass.HashtableRemove(result, "font-size");
					SupportClass.HashtableRemove(result, "line-height");
				}
			}
			System.Collections.IEnumerator keys = new SupportClass.SetSupport(styles.Keys).GetEnumerator();
			while (keys.MoveNext())
			{
				System.String key = (System.String)keys.Current;
				if ("font-size".Equals(key))
				{
					object size = styles[key];
					if (size is CssRuntime.SizeConverter)
					{
						if (tag != null && (System.Object)tag == (System.Object)HtmlConstants.TABLE)
						{
							int converted = ((CssRuntime.SizeConverter)size).convert(document.BaseFontSize);
							SupportClass.PutElement(result, key, converted);
							continue;
						}
						object parentSize = parentAttributes["font-size"];
						if (parentSize == null)
						{
							parentSize = document.BaseFontSize;
						}
						if (parentSize is int)
						{
							int converted = ((CssRuntime.SizeConverter)size).convert((int)parentSize);
							SupportClass.PutElement(result, key, converted);
							continue;
						}
					}
				}
				if (CssRuntime.isTextStyle(key))
				{
					SupportClass.PutElement(result, key, styles[key]);
				}
			}
			if (resetDecoration)
			{
				SupportClass.HashtableRemove(result, "text-decoration");
				SupportClass.HashtableRemove(result, "vertical-align");
				SupportClass.HashtableRemove(result, "background-color");
				SupportClass.HashtableRemove(result, "background-image");
				SupportClass.HashtableRemove(result, "border");
			}
			return result;
		}

		/// <summary> compute the CSS style of an element from its tag and attributes
		/// </summary>
		/// <param name="tag">the tag of the element
		/// </param>
		/// <param name="attributes">the HTML attributes of the element
		/// </param>
		/// <param name="stack">the stack of the open elements
		/// </param>
		private Hashtable appendStyle(HtmlTag tag, Attributes attributes, JStack stack)
		{
			System.String style = null;
			System.String cssClass = null;
			System.String id = null;
			Hashtable htmlAttributes = new Hashtable();
			System.Collections.IEnumerator it;
			Attribute attribute;
			System.String val;
			if (attributes != null)
			{
				it = attributes.GetEnumerator();
				while (it.MoveNext())
				{
					attribute = (Attribute)it.Current;
					val = attribute.Empty ? "" : org.dorterex.html.parser.FlatDocument.dequote(attribute.value_Renamed);
					if (attribute.name.Equals("id") && !attribute.Empty && !"".Equals(val))
					{
						id = val;
					}
					else if (attribute.name.Equals("class") && !attribute.Empty)
					{
						if (cssClass == null)
						{
							cssClass = val.Trim();
						}
					}
					else if (attribute.name.Equals("style") && !attribute.Empty && !"".Equals(val))
					{
						if (style != null)
						{
							if (!style.EndsWith(";"))
							{
								style += ";";
							}
							style += val.Trim();
						}
						else
						{
							style = val.Trim();
						}
					}
					else
					{
						SupportClass.PutElement(htmlAttributes, attribute.name, val);
					}
				}
				htmlAttributes = CssUtil.normalizeHtmlAttributes(tag, htmlAttributes, cssRuntime.CssParser, scaleFactor);
			}
			Hashtable result = cssRuntime.getStyle(tag, cssClass, id, stack, htmlAttributes, style);
			return result;
		}
		
		/// <summary> Parses the html
		/// 
		/// </summary>
		/// <returns> flat document having linear list of tokens
		/// </returns>
        public virtual org.dorterex.html.parser.FlatDocument parse(int attemptNumber, System.String encoding, bool ignoreCarsetDirective)
		{
            if (attemptNumber ++ > 2)
			{
                throw new System.IO.IOException("Couldn't decode the file using any identiable encoding (e.g. '" + encoding + "')");
			}
			if (this._url != null)
			{
				System.String url = this._url.ToString();
				ResourceProvider p;
				if (url.ToLower().StartsWith("jar:"))
				{
					p = new ClassResourceProvider();
				}
				else
				{
					p = new FileResourceProvider();
				}
				p.Cookies = cookieManager;
				byte[] ba = null;
				try
				{
					try
					{
						ba = p.getResourceAsBytes(url, debug);
					}
                    catch (System.IO.IOException ex)
					{
						throw ex;
					}
					if (ba == null)
					{
						throw new System.IO.IOException("Invalid url: " + url);
					}
				}
				catch (System.IO.IOException e)
				{
					this.logDebug(url + " is unavailable, aborted");
					throw e;
				}

                System.IO.MemoryStream stream = new System.IO.MemoryStream(ba);

				//
				// define the reader
				//
				// operating system requires that default encoding is never NULL
				if (osEncoding == null)
				{
					osEncoding = "utf-8";
				}

				// check for detected encoding
				if (!ignoreCarsetDirective)
				{
					if (p.Encoding != null && attemptNumber == 2)
					{
						if (encoding == null || osEncoding.Equals(encoding))
						{
							encoding = p.Encoding;
							this.Encoding = encoding;
							this.logDebug("parsing document using encoding '" + encoding);
						}
					}
				}

				if (encoding == null)
				{
					System.IO.StreamReader sr = new System.IO.StreamReader(stream);
					this.streamReader = sr;
					encoding = sr.CurrentEncoding.WebName;
				}
				else
				{
					this.streamReader = new System.IO.StreamReader(stream, SupportClass.getEncoding(encoding));
				}
			}

		    org.dorterex.html.parser.Parser parser = new org.dorterex.html.parser.Parser(streamReader, encoding, ignoreCarsetDirective);
			
			// The root element of the parsed html is returned
			try
			{
                org.dorterex.html.parser.FlatDocument doc = parser.FlatDocument;
                this.streamReader.Close();
                this.Encoding = encoding;
                return doc;
			}
			catch (org.dorterex.html.parser.ParseException ex)
			{
                String errorMessage = ex.Message;
				// Some badly behaved sites mis-declare their encodings.
				// Many browsers work around this.  This is how we do the work around.
				if (errorMessage != null && errorMessage.StartsWith("67423101_"))
				{
					System.String suggestedEncoding = errorMessage.Substring(9);
					if (_url == null)
					{
                        try
                        {
                            streamReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                            streamReader = new System.IO.StreamReader(streamReader.BaseStream, SupportClass.getEncoding(suggestedEncoding));
                        }
                        catch (System.IO.IOException)
                        {
                            throw new System.IO.IOException("Warning encoding (reset impossible) from: " + encoding + " to: " + suggestedEncoding + ". Use -enc default option to parse from File input.");
                        }
					}
					else
					{
						streamReader.Close();
					}
					this.logDebug("Warning: changing encoding to: " + suggestedEncoding);
					Encoding = suggestedEncoding;
					return parse(attemptNumber, suggestedEncoding, true);
				}
				else
				{
					throw ex;
				}
			}
		}
		
		/// <summary> emit debugging info iff debug is set</summary>
		private void  logDebug(System.String s)
		{
			if (debug)
			{
				System.Console.Out.WriteLine(s);
			}
		}
		
		/// <summary> emit profiling info iff profiling is set</summary>
		public virtual void  profile(System.String msg)
		{
			if (profile_Renamed_Field)
			{
                System.Console.Out.WriteLine(((System.DateTime.Now.Ticks - 621355968000000000) / 10000 - start) + "ms: " + msg);
			}
		}

		/// <summary> Additional stylesheets, applied before or after the styles of the document.
		/// </summary>
        public virtual AdditionalStyle[] MoreStyles
        {
            get
            {
                return additionalStyles;
            }

            set
            {
                this.additionalStyles = value;
            }
        }

        public class AdditionalStyle
        {
            public System.String stylesheet;
            public System.Uri stylesheetUrl;
            public bool afterAll;

            /// <summary> define additional standard stylesheet url
            /// 
            /// </summary>
            /// <param name="style">the style sheet URL
            /// </param>
            /// <param name="after">&lt;false&gt; for styles which have to be applied before document styles
            /// <br>&lt;true&gt; for styles which should win over document sources
            /// </param>
            public AdditionalStyle(System.Uri style, bool after)
            {
                stylesheetUrl = style;
                afterAll = after;
            }

            /// <summary> define additional standard stylesheet user agent stylesheet
            /// 
            /// </summary>
            /// <param name="style">the style sheet as string
            /// </param>
            /// <param name="after">&lt;false&gt; for styles which have to be applied before document styles
            /// <br>&lt;true&gt; for styles which should win over document sources
            /// </param>
            public AdditionalStyle(System.String style, bool after)
            {
                stylesheet = style;
                afterAll = after;
            }

            /// <summary> true if the style sheet is given by URL</summary>
            internal virtual bool hasUrl()
            {
                return null != stylesheetUrl;
            }
        }
	}
}
