/*
 * Defines one shared HtmlTag instance per supported element name, plus a static Hashtable that
 * maps tag names to those instances. Each tag is built with six 0/1 flags in this order: block,
 * style changer, empty, head element, paragraph element, text container. The static constructor
 * fills the table. HtmlTag.getTagForName reads it and stores a new tag the first time it meets an
 * unknown name, so repeated lookups of one name yield the same object. A few extra keys map
 * alternative names onto existing instances. The class derives from CssConstants, so inherited
 * constants can also be reached through HtmlConstants.
 */
namespace org.dorterex.html.doc
{
	public class HtmlConstants:org.dorterex.html.doc.css.CssConstants
	{
		/// <summary>
		/// HTML has only the block flag set: (1,0,0,0,0,0) makes isBlock() true and Empty,
		/// StyleChanger, HeadElement, ParagraphElement and TextContainer all false.
		/// </summary>
		public static readonly HtmlTag HTML = new HtmlTag("HTML", 1, 0, 0, 0, 0, 0);
		/// <summary>
		/// TITLE is at once a block, a head element and a text container; it is the only head tag
		/// here with the text-container flag.
		/// </summary>
		public static readonly HtmlTag TITLE = new HtmlTag("TITLE", 1, 0, 0, 1, 0, 1);
		/// <summary>
		/// ISINDEX, META, LINK and BASE are head tags marked empty, while SCRIPT and STYLE below
		/// are head tags that are neither empty nor block.
		/// </summary>
		public static readonly HtmlTag ISINDEX = new HtmlTag("ISINDEX", 0, 0, 1, 1, 0, 0);
		public static readonly HtmlTag META = new HtmlTag("META", 0, 0, 1, 1, 0, 0);
		public static readonly HtmlTag LINK = new HtmlTag("LINK", 0, 0, 1, 1, 0, 0);
		public static readonly HtmlTag BASE = new HtmlTag("BASE", 0, 0, 1, 1, 0, 0);
		public static readonly HtmlTag SCRIPT = new HtmlTag("SCRIPT", 0, 0, 0, 1, 0, 0);
		public static readonly HtmlTag STYLE = new HtmlTag("STYLE", 0, 0, 0, 1, 0, 0);
		
		/// <summary>
		/// All six heading levels share the same flags: block only, with no paragraph flag, unlike
		/// P below.
		/// </summary>
		public static readonly HtmlTag H1 = new HtmlTag("H1", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag H2 = new HtmlTag("H2", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag H3 = new HtmlTag("H3", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag H4 = new HtmlTag("H4", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag H5 = new HtmlTag("H5", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag H6 = new HtmlTag("H6", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// List containers and their items are block tags with no other flag set.
		/// </summary>
		public static readonly HtmlTag UL = new HtmlTag("UL", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag OL = new HtmlTag("OL", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag DIR = new HtmlTag("DIR", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag MENU = new HtmlTag("MENU", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag LI = new HtmlTag("LI", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag DL = new HtmlTag("DL", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag DT = new HtmlTag("DT", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag DD = new HtmlTag("DD", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// P, PRE, XMP, BLOCKQUOTE and DIV carry both the block and the paragraph flag, while
		/// CENTER in this group is block only.
		/// </summary>
		public static readonly HtmlTag P = new HtmlTag("P", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag PRE = new HtmlTag("PRE", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag XMP = new HtmlTag("XMP", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag BLOCKQUOTE = new HtmlTag("BLOCKQUOTE", 1, 0, 0, 0, 1, 0);
		/// <summary>
		/// ADDRESS differs from its neighbours: it is a style changer and a paragraph element but
		/// not a block.
		/// </summary>
		public static readonly HtmlTag ADDRESS = new HtmlTag("ADDRESS", 0, 1, 0, 0, 1, 0);
		public static readonly HtmlTag DIV = new HtmlTag("DIV", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag CENTER = new HtmlTag("CENTER", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// The phrase tags from here down to LABEL are style changers only, neither block nor
		/// empty.
		/// </summary>
		public static readonly HtmlTag EM = new HtmlTag("EM", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag STRONG = new HtmlTag("STRONG", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag DFN = new HtmlTag("DFN", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag CODE = new HtmlTag("CODE", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag SAMP = new HtmlTag("SAMP", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag KBD = new HtmlTag("KBD", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag VAR = new HtmlTag("VAR", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag CITE = new HtmlTag("CITE", 0, 1, 0, 0, 0, 0);
		
		public static readonly HtmlTag TT = new HtmlTag("TT", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag I = new HtmlTag("I", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag B = new HtmlTag("B", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag U = new HtmlTag("U", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag INS = new HtmlTag("INS", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag STRIKE = new HtmlTag("STRIKE", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag S = new HtmlTag("S", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag DEL = new HtmlTag("DEL", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag BIG = new HtmlTag("BIG", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag SMALL = new HtmlTag("SMALL", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag SUB = new HtmlTag("SUB", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag SUP = new HtmlTag("SUP", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag NOBR = new HtmlTag("NOBR", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag FONT = new HtmlTag("FONT", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag A = new HtmlTag("A", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag LABEL = new HtmlTag("LABEL", 0, 1, 0, 0, 0, 0);

		/// <summary>
		/// BASEFONT is the only tag that is both a style changer and empty.
		/// </summary>
		public static readonly HtmlTag BASEFONT = new HtmlTag("BASEFONT", 0, 1, 1, 0, 0, 0);
		/// <summary>
		/// IMG is empty and inline: it has no block or style flag, so Empty is its only flag that
		/// is true.
		/// </summary>
		public static readonly HtmlTag IMG = new HtmlTag("IMG", 0, 0, 1, 0, 0, 0);
		public static readonly HtmlTag APPLET = new HtmlTag("APPLET", 1, 0, 0, 0, 0, 0);
		/// <summary>
		/// PARAM is both block and empty, while APPLET and OBJECT around it are block containers.
		/// </summary>
		public static readonly HtmlTag PARAM = new HtmlTag("PARAM", 1, 0, 1, 0, 0, 0);
		public static readonly HtmlTag OBJECT = new HtmlTag("OBJECT", 1, 0, 0, 0, 0, 0);

		/// <summary>
		/// EMBED has no entry in tags, so getTagForName("EMBED") builds and stores a separate
		/// empty, non-block tag instead of returning this instance.
		/// </summary>
		public static readonly HtmlTag EMBED = new HtmlTag("EMBED", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// HR is block and empty; BR below is empty but not block.
		/// </summary>
		public static readonly HtmlTag HR = new HtmlTag("HR", 1, 0, 1, 0, 0, 0);
		public static readonly HtmlTag BR = new HtmlTag("BR", 0, 0, 1, 0, 0, 0);
		
		public static readonly HtmlTag MAP = new HtmlTag("MAP", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag AREA = new HtmlTag("AREA", 0, 0, 1, 0, 0, 0);
		
		/// <summary>
		/// FORM is flagged as a style changer and not a block, while FIELDSET, LEGEND and BUTTON
		/// are block paragraph elements.
		/// </summary>
		public static readonly HtmlTag FORM = new HtmlTag("FORM", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag FIELDSET = new HtmlTag("FIELDSET", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag LEGEND = new HtmlTag("LEGEND", 1, 0, 0, 0, 1, 0);
		public static readonly HtmlTag INPUT = new HtmlTag("INPUT", 0, 0, 1, 0, 0, 0);
		public static readonly HtmlTag SELECT = new HtmlTag("SELECT", 1, 0, 0, 0, 0, 0);
		/// <summary>
		/// OPTION and TEXTAREA set the text-container flag alongside the block flag.
		/// </summary>
		public static readonly HtmlTag OPTION = new HtmlTag("OPTION", 1, 0, 0, 0, 0, 1);
		public static readonly HtmlTag TEXTAREA = new HtmlTag("TEXTAREA", 1, 0, 0, 0, 0, 1);
		public static readonly HtmlTag BUTTON = new HtmlTag("BUTTON", 1, 0, 0, 0, 1, 0);
		
		public static readonly HtmlTag TABLE = new HtmlTag("TABLE", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag CAPTION = new HtmlTag("CAPTION", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag TR = new HtmlTag("TR", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag TH = new HtmlTag("TH", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag TD = new HtmlTag("TD", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// P_IMPLIED has every flag cleared, so all of its properties and isBlock() return false.
		/// </summary>
		public static readonly HtmlTag P_IMPLIED = new HtmlTag("P_IMPLIED", 0, 0, 0, 0, 0, 0);
		public static readonly HtmlTag SPAN = new HtmlTag("SPAN", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag BODY = new HtmlTag("BODY", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag HEAD = new HtmlTag("HEAD", 1, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// TBODY is flagged like the inline phrase tags: a style changer, not a block.
		/// </summary>
		public static readonly HtmlTag TBODY = new HtmlTag("TBODY", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag ABBR = new HtmlTag("ABBR", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag ACRONYM = new HtmlTag("ACRONYM", 0, 1, 0, 0, 0, 0);
		public static readonly HtmlTag NOSCRIPT = new HtmlTag("NOSCRIPT", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag NOFRAMES = new HtmlTag("NOFRAMES", 1, 0, 0, 0, 0, 0);
		
		public static readonly HtmlTag SPACER = new HtmlTag("SPACER", 0, 0, 1, 0, 0, 0);
		
		/// <summary>
		/// CONTENT's name begins with '#', so its table key is "#content" rather than an upper-case
		/// tag name, and a lookup must include the '#'.
		/// </summary>
		public static readonly HtmlTag CONTENT = new HtmlTag("#content", 0, 0, 0, 0, 0, 0);
		
		/// <summary>
		/// PAGE_BREAK, TOC and DOTS are empty, non-block tags.
		/// </summary>
		public static readonly HtmlTag PAGE_BREAK = new HtmlTag("PAGE_BREAK", 0, 0, 1, 0, 0, 0);

		public static readonly HtmlTag TOC = new HtmlTag("TOC", 0, 0, 1, 0, 0, 0);
		public static readonly HtmlTag ATTACHMENT = new HtmlTag("ATTACHMENT", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag DOTS = new HtmlTag("DOTS", 0, 0, 1, 0, 0, 0);

		/// <summary>
		/// PAGE_HEADER and PAGE_FOOTER are block containers. EMPTYBLOCK below adds the paragraph
		/// flag but has no entry in tags.
		/// </summary>
		public static readonly HtmlTag PAGE_HEADER = new HtmlTag("PAGE_HEADER", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag PAGE_FOOTER = new HtmlTag("PAGE_FOOTER", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag EMPTYBLOCK = new HtmlTag("EMPTYBLOCK", 1, 0, 0, 0, 1, 0);

		// tags of element classes that the tag table does not map (nothing creates their elements from HTML yet)
		public static readonly HtmlTag COL = new HtmlTag("COL", 1, 0, 1, 0, 0, 0);
		/// <summary>
		/// FOOTNOTE and FOOTNOTECAPTION are block-only tags.
		/// </summary>
		public static readonly HtmlTag FOOTNOTE = new HtmlTag("FOOTNOTE", 1, 0, 0, 0, 0, 0);
		public static readonly HtmlTag FOOTNOTECAPTION = new HtmlTag("FOOTNOTECAPTION", 1, 0, 0, 0, 0, 0);

		// attribute names
		public const string PAGE_BREAK_MODE = "page-break-mode";
		public const string NOSHADE = "noshade";

		// the line separator of multi-line form values
		public const string NLAFTEROPEN = "\n";
		
		/// <summary>
		/// Maps each name string to its tag. Hashtable's default comparer is case-sensitive, so
		/// "img" and "IMG" are different keys. The table is public and writable, and getTagForName
		/// adds entries to it at run time.
		/// </summary>
		public static System.Collections.Hashtable tags = new System.Collections.Hashtable();
		
		/// <summary>
		/// Runs once, before the first use of any static member. C# runs the static field
		/// initializers above before this body, so every HtmlTag field and the tags table already
		/// exist when the entries are made.
		/// </summary>
		static HtmlConstants()
		{
			// Each key is the tag's ToString(), which returns the name it was built with; for
			// example, HTML.ToString() gives "HTML".
			SupportClass.PutElement(tags, HTML.ToString(), HTML);
			SupportClass.PutElement(tags, TITLE.ToString(), TITLE);
			SupportClass.PutElement(tags, ISINDEX.ToString(), ISINDEX);
			SupportClass.PutElement(tags, META.ToString(), META);
			SupportClass.PutElement(tags, LINK.ToString(), LINK);
			SupportClass.PutElement(tags, BASE.ToString(), BASE);
			SupportClass.PutElement(tags, SCRIPT.ToString(), SCRIPT);
			SupportClass.PutElement(tags, STYLE.ToString(), STYLE);
			
			SupportClass.PutElement(tags, H1.ToString(), H1);
			SupportClass.PutElement(tags, H2.ToString(), H2);
			SupportClass.PutElement(tags, H3.ToString(), H3);
			SupportClass.PutElement(tags, H4.ToString(), H4);
			SupportClass.PutElement(tags, H5.ToString(), H5);
			SupportClass.PutElement(tags, H6.ToString(), H6);
			
			SupportClass.PutElement(tags, UL.ToString(), UL);
			SupportClass.PutElement(tags, OL.ToString(), OL);
			SupportClass.PutElement(tags, DIR.ToString(), DIR);
			SupportClass.PutElement(tags, MENU.ToString(), MENU);
			SupportClass.PutElement(tags, LI.ToString(), LI);
			SupportClass.PutElement(tags, DL.ToString(), DL);
			SupportClass.PutElement(tags, DT.ToString(), DT);
			SupportClass.PutElement(tags, DD.ToString(), DD);
			
			SupportClass.PutElement(tags, P.ToString(), P);
			SupportClass.PutElement(tags, PRE.ToString(), PRE);
			SupportClass.PutElement(tags, BLOCKQUOTE.ToString(), BLOCKQUOTE);
			SupportClass.PutElement(tags, ADDRESS.ToString(), ADDRESS);
			SupportClass.PutElement(tags, DIV.ToString(), DIV);
			SupportClass.PutElement(tags, CENTER.ToString(), CENTER);
			
			SupportClass.PutElement(tags, EM.ToString(), EM);
			SupportClass.PutElement(tags, STRONG.ToString(), STRONG);
			SupportClass.PutElement(tags, DFN.ToString(), DFN);
			SupportClass.PutElement(tags, CODE.ToString(), CODE);
			SupportClass.PutElement(tags, SAMP.ToString(), SAMP);
			SupportClass.PutElement(tags, KBD.ToString(), KBD);
			SupportClass.PutElement(tags, VAR.ToString(), VAR);
			SupportClass.PutElement(tags, CITE.ToString(), CITE);
			
			// XMP is registered among the phrase tags but carries block and paragraph flags; the
			// position in this list has no effect on lookups.
			SupportClass.PutElement(tags, XMP.ToString(), XMP);
			SupportClass.PutElement(tags, TT.ToString(), TT);
			SupportClass.PutElement(tags, I.ToString(), I);
			SupportClass.PutElement(tags, B.ToString(), B);
			SupportClass.PutElement(tags, U.ToString(), U);
			SupportClass.PutElement(tags, INS.ToString(), INS);
			SupportClass.PutElement(tags, STRIKE.ToString(), STRIKE);
			SupportClass.PutElement(tags, S.ToString(), S);
			SupportClass.PutElement(tags, DEL.ToString(), DEL);
			SupportClass.PutElement(tags, BIG.ToString(), BIG);
			SupportClass.PutElement(tags, SMALL.ToString(), SMALL);
			SupportClass.PutElement(tags, SUB.ToString(), SUB);
			SupportClass.PutElement(tags, SUP.ToString(), SUP);
			SupportClass.PutElement(tags, FONT.ToString(), FONT);
			SupportClass.PutElement(tags, A.ToString(), A);

			SupportClass.PutElement(tags, BASEFONT.ToString(), BASEFONT);
			SupportClass.PutElement(tags, IMG.ToString(), IMG);
			SupportClass.PutElement(tags, APPLET.ToString(), APPLET);
			SupportClass.PutElement(tags, PARAM.ToString(), PARAM);
			SupportClass.PutElement(tags, OBJECT.ToString(), OBJECT);
			
			SupportClass.PutElement(tags, HR.ToString(), HR);
			SupportClass.PutElement(tags, BR.ToString(), BR);
			
			SupportClass.PutElement(tags, MAP.ToString(), MAP);
			SupportClass.PutElement(tags, AREA.ToString(), AREA);
			
			SupportClass.PutElement(tags, FORM.ToString(), FORM);
			SupportClass.PutElement(tags, FIELDSET.ToString(), FIELDSET);
			SupportClass.PutElement(tags, LEGEND.ToString(), LEGEND);
			SupportClass.PutElement(tags, INPUT.ToString(), INPUT);
			SupportClass.PutElement(tags, SELECT.ToString(), SELECT);
			SupportClass.PutElement(tags, OPTION.ToString(), OPTION);
			SupportClass.PutElement(tags, TEXTAREA.ToString(), TEXTAREA);
			SupportClass.PutElement(tags, BUTTON.ToString(), BUTTON);
			
			SupportClass.PutElement(tags, TABLE.ToString(), TABLE);
			SupportClass.PutElement(tags, CAPTION.ToString(), CAPTION);
			SupportClass.PutElement(tags, TR.ToString(), TR);
			SupportClass.PutElement(tags, TH.ToString(), TH);
			SupportClass.PutElement(tags, TD.ToString(), TD);
			
			SupportClass.PutElement(tags, P_IMPLIED.ToString(), P_IMPLIED);
			SupportClass.PutElement(tags, SPAN.ToString(), SPAN);
			SupportClass.PutElement(tags, TBODY.ToString(), TBODY);
			SupportClass.PutElement(tags, BODY.ToString(), BODY);
			SupportClass.PutElement(tags, HEAD.ToString(), HEAD);
			
			SupportClass.PutElement(tags, NOSCRIPT.ToString(), NOSCRIPT);
			SupportClass.PutElement(tags, NOFRAMES.ToString(), NOFRAMES);
			
			SupportClass.PutElement(tags, SPACER.ToString(), SPACER);
			
			SupportClass.PutElement(tags, CONTENT.ToString(), CONTENT);
			
			SupportClass.PutElement(tags, PAGE_BREAK.ToString(), PAGE_BREAK);
			// This alternative key points at the same PAGE_BREAK instance, so either name resolves
			// to one object. PAGE_HEADER, PAGE_FOOTER, ATTACHMENT and TOC get extra keys in the
			// same way.
			SupportClass.PutElement(tags, "PD4MLPAGEBREAKHOLDER", PAGE_BREAK);
			SupportClass.PutElement(tags, PAGE_HEADER.ToString(), PAGE_HEADER);
			SupportClass.PutElement(tags, "PD4MLHEADERHOLDER", PAGE_HEADER);
			SupportClass.PutElement(tags, PAGE_FOOTER.ToString(), PAGE_FOOTER);
			SupportClass.PutElement(tags, "PD4MLFOOTERHOLDER", PAGE_FOOTER);

			SupportClass.PutElement(tags, ATTACHMENT.ToString(), ATTACHMENT);
			// This key contains a colon, which the table treats as an ordinary character of the
			// key.
			SupportClass.PutElement(tags, "ELBEVIO:ATTACHMENT", ATTACHMENT);
			
			// NOBR and LABEL are registered here, away from where their fields are declared; their
			// place in this list does not change lookups.
			SupportClass.PutElement(tags, NOBR.ToString(), NOBR);
			SupportClass.PutElement(tags, LABEL.ToString(), LABEL);
			
			SupportClass.PutElement(tags, ABBR.ToString(), ABBR);
			SupportClass.PutElement(tags, ACRONYM.ToString(), ACRONYM);

			SupportClass.PutElement(tags, TOC.ToString(), TOC);
			SupportClass.PutElement(tags, "PD4MLTOCHOLDER", TOC);

			// DOTS is the last entry. The tags declared in this class that are not registered
			// above are EMBED, EMPTYBLOCK, COL, FOOTNOTE and FOOTNOTECAPTION.
			SupportClass.PutElement(tags, DOTS.ToString(), DOTS);
		}
	}
}
