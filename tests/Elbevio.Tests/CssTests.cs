/*
 * Checks the CSS cascade at two levels. Runtime and Style drive CssRuntime directly: a sheet is
 * parsed once, then the attributes of each tag are normalized and merged with class, id and style
 * attribute into a Hashtable of computed values. Build runs the whole ELBEVIOHtmlParser on a
 * string. Those tests walk the resulting element tree by child index and read the attributes that
 * text runs and elements end up with. Rgb lets colours be compared by their RGB value alone.
 */
using System;
using System.Collections;
using System.Drawing;
using org.dorterex;
using org.dorterex.cache;
using org.dorterex.html;
using org.dorterex.html.doc;
using org.dorterex.html.doc.css;
using Xunit;

namespace Elbevio.Tests;

/// <summary>The style cascade, driven the way ELBEVIOHtmlParser drives it: a &lt;style&gt; section goes to
/// CssRuntime.parseStyle, each tag's attributes through CssUtil.normalizeHtmlAttributes and then
/// CssRuntime.getStyle with the tag's class, id and style attribute; then through ELBEVIOHtmlParser itself, down to the
/// text runs that inherit the styles.</summary>
public class CssTests
{
    /// <summary>
    /// Builds a runtime over a ResourceCache given no sources and parses the sheet with a fixed
    /// page address as base; each test calls it once and queries it many times.
    /// </summary>
    private static CssRuntime Runtime(string css)
    {
        var cache = new ResourceCache(null, null, null, null, null, null, null, null, null, null, false, false);
        var runtime = new CssRuntime(cache, false, -1.0);
        runtime.parseStyle(css, new Uri("http://localhost/page.html"), false);
        return runtime;
    }

    /// <summary>
    /// Attributes default to an empty table, so a tag can be styled with no HTML attributes at all.
    /// </summary>
    private static Hashtable Style(CssRuntime runtime, HtmlTag tag, string cssClass, string id, string style, Hashtable attributes = null)
    {
        var attrs = CssUtil.normalizeHtmlAttributes(tag, attributes ?? new Hashtable(), runtime.CssParser, -1.0);
        return runtime.getStyle(tag, cssClass, id, new JStack(), attrs, style);
    }

    /// <summary>
    /// ToArgb puts alpha in the top byte; masking with 0xFFFFFF keeps just red, green and blue, so
    /// Color.Red (0xFFFF0000) compares as 0xFF0000.
    /// </summary>
    private static int Rgb(object color) => ((Color)color).ToArgb() & 0xFFFFFF;

    [Fact]
    public void RulesApplyBySpecificityAndTheStyleAttributeComesLast()
    {
        // The rules sit inside an HTML comment marker, as older style sections wrap them; they
        // must still be read.
        var runtime = Runtime(@"<!--
            div { color: red; text-align: right; letter-spacing: 3px }
            #main { color: #00ff00; }
            .note { color: blue; text-align: left; width: 50% }
            div.note { word-spacing: 7px }
            span { color: red }
        -->");

        // For color, three rules compete: div is red, .note is blue and #main is green. Green wins
        // because an id outranks a class, which outranks an element.
        var style = Style(runtime, HtmlConstants.DIV, "note", "main", "text-align: center; letter-spacing: 9px");

        Assert.Equal(0x00FF00, Rgb(style["color"]));                       // id beats class beats element
        Assert.Equal(7, style["word-spacing"]);                             // element + class rule
        // A percentage width comes back as a SizeConverter whose Factor is the fraction, here 50%
        // as 0.5.
        Assert.Equal(0.5, ((CssRuntime.SizeConverter)style["width"]).Factor); // percentage
        Assert.Equal("center", style["text-align"]);                         // style attribute over the rules
        Assert.Equal(9, style["letter-spacing"]);

        // With no class, id or style attribute, only the plain div rule applies.
        var plain = Style(runtime, HtmlConstants.DIV, null, null, null);
        Assert.Equal(0xFF0000, Rgb(plain["color"]));
        Assert.Equal("right", plain["text-align"]);
        // div.note needs the class, so word-spacing is absent here.
        Assert.Null(plain["word-spacing"]);

        // an element of another class: only its own element rule, the class rules are no match
        var other = Style(runtime, HtmlConstants.SPAN, "other", null, null);
        Assert.Equal(0xFF0000, Rgb(other["color"]));
        Assert.Null(other["width"]);
    }

    [Fact]
    public void MalformedRulesAndDeclarationsAreSkippedWithoutLosingTheRest()
    {
        // Each broken part is dropped alone. "div..broken" loses its whole rule, an empty value or
        // a bare word loses one declaration, and rgb() or rgb(10, 20) with too few values is
        // rejected. The declarations beside them survive, and the @media blocks apply for "all"
        // and "print" but not for "screen, aural".
        var runtime = Runtime(@"
            div { color: red }
            div..broken { color: blue }
            div { text-align: right; color: ; nonsense here; letter-spacing: 4px }
            div { background-color: rgb(); text-transform: uppercase; color: rgb(10, 20) }
            @media all { div { word-spacing: 2px } }
            @media screen, aural { div { word-spacing: 99px; text-indent: 99px } }
            @media print { div { font-variant: small-caps } }
            div { font-style: italic }");

        // The class "broken" matches nothing because its rule was dropped. In the style attribute,
        // "!bad" is skipped, but green and text-indent 5 still apply.
        var style = Style(runtime, HtmlConstants.DIV, "broken", null, "color: green; !bad; text-indent: 5px");

        Assert.Equal(0x008000, Rgb(style["color"]));
        Assert.Equal("right", style["text-align"]);
        Assert.Equal(4, style["letter-spacing"]);
        Assert.Equal("uppercase", style["text-transform"]);
        // The invalid rgb() leaves no background-color, and no other rule sets one.
        Assert.Null(style["background-color"]);
        Assert.Equal(2, style["word-spacing"]);
        Assert.Equal("italic", style["font-style"]);
        Assert.Equal("small-caps", style["font-variant"]);                 // print media rules apply, screen ones not
        Assert.Equal(5, style["text-indent"]);
    }

    [Fact]
    public void HtmlAttributesBecomeStyleValuesThatRulesOverride()
    {
        var runtime = Runtime("td { background-color: #0000ff }");

        // These are presentational attributes of a table cell, which normalizeHtmlAttributes turns
        // into CSS values before the sheet is applied.
        var cell = Style(runtime, HtmlConstants.TD, null, null, null,
            new Hashtable { { "bgcolor", "#ff0000" }, { "valign", "center" }, { "width", "40%" }, { "nowrap", "" } });

        // The bgcolor attribute asked for red, but the td rule's blue wins, because rules outrank
        // attributes.
        Assert.Equal(0x0000FF, Rgb(cell["background-color"]));
        // The attribute value "center" is mapped to the CSS value "middle".
        Assert.Equal("middle", cell["vertical-align"]);
        // 40% becomes a factor of 0.4, compared to 6 decimal places.
        Assert.Equal(0.4, ((CssRuntime.SizeConverter)cell["width"]).Factor, 6);
        Assert.Equal("nowrap", cell["white-space"]);                        // a bare <td nowrap>

        var font = Style(runtime, HtmlConstants.FONT, null, null, null, new Hashtable { { "face", "Arial, Helvetica" }, { "color", "red" } });
        // The face list is split at commas and the spaces around each name are trimmed.
        Assert.Equal(new[] { "Arial", "Helvetica" }, (string[])font["font-family"]);
        Assert.Equal(Color.Red.ToArgb(), ((Color)font["color"]).ToArgb());
    }

    /// <summary>
    /// Parses the HTML from a string with no base address and returns the built Document.
    /// </summary>
    private static Document Build(string html) =>
        new ELBEVIOHtmlParser(html, null, null, null, null, null, false, null, null, false, null, null, -1.0, false).buildDocument();

    [Fact]
    public void TheCascadeThroughTheParserInheritsToTheText()
    {
        Document doc = Build("<html><head><style>div{color:#0000ff;font-weight:bold} .x{color:red} #y{color:green} " +
                             "p{font-style:italic !important} div p{text-align:right}</style></head>" +
                             "<body><div class=\"x\" id=\"y\"><p style=\"font-style:normal\">text</p></div>" +
                             "<div style=\"display:none\">hidden <b>too</b></div></body></html>");

        // Root's first child is the body; below it the div, then the p, then the p's text run.
        Element body = doc.Root.getChildAt(0);
        var p = (AbstractElement)body.getChildAt(0).getChildAt(0);
        var text = (ContentElement)p.getChildAt(0);
        Assert.Equal("text", text.Content);
        // The text run has no colour rule of its own, so it inherits the div's green.
        Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), ((Color)text.getColorAttributeValue("color", null, false)).ToArgb()); // id beats class beats element; a named colour is opaque
        Assert.Equal("bold", text.getAttributeValue("font-weight", null, false));   // inherited from the div
        Assert.Equal("italic", text.getAttributeValue("font-style", null, false));  // !important beats the style attribute
        Assert.Equal("right", p.getAttributeValue("text-align", null, false));      // descendant selector
        // The hidden div keeps no children at all, including the nested <b>.
        Assert.Equal(0, body.getChildAt(1).ChildCount);                            // display:none content is dropped
    }

    [Fact]
    public void AChildSelectorReachingTheRootAndAnAttributeSelectorOnANumberMatch()
    {
        // In "div > * span", the p is the child of div that * matches, and span is a descendant of
        // that p. The width attribute is compared after it has been normalized.
        Document doc = Build("<html><head><style>div > * span{color:red} td[width='50']{color:blue}</style></head>" +
                             "<body><div><p><span>s</span></p></div><table><tr><td width=\"50\">c</td></tr></table></body></html>");

        Element body = doc.Root.getChildAt(0);
        var span = (AbstractElement)body.getChildAt(0).getChildAt(0).getChildAt(0);
        Assert.Equal(0xFF0000, Rgb(span.getColorAttributeValue("color", null, false)));
        // Index path body, then table, then row, then cell, with no row group between table and
        // row.
        var cell = (AbstractElement)body.getChildAt(1).getChildAt(0).getChildAt(0);
        Assert.Equal(0x0000FF, Rgb(cell.getColorAttributeValue("color", null, false))); // the width attribute is a number by now
    }

    [Fact]
    public void InlineDecorationsOfTheDefaultStyleSheetReachTheirText()
    {
        // The p has a red background and mixes plain text with u, a, sub and a yellow-backed span,
        // so each inline run can be checked on its own.
        Document doc = Build("<p style=\"background-color:red\">a <u>u</u> <a href=\"x.html\">link</a> H<sub>2</sub>O <span style=\"background-color:yellow\">y</span></p>");

        Element p = doc.Root.getChildAt(0).getChildAt(0);
        // Finds a direct child text run of the p by its exact text, including spaces, and fails
        // the test if there is none.
        AbstractElement Run(string content)
        {
            for (int i = 0; i < p.ChildCount; i++)
                if (p.getChildAt(i) is ContentElement c && c.Content == content) return c;
            throw new Xunit.Sdk.XunitException("no text " + content);
        }
        Assert.Null(Run("a ").getAttributeValue("text-decoration", null, false));
        Assert.Null(Run("a ").getColorAttributeValue("background-color", null, false));   // the block paints its own background
        Assert.Equal("underline", Run("u").getAttributeValue("text-decoration", null, false));
        Assert.Equal("underline", Run("link").getAttributeValue("text-decoration", null, false));
        Assert.Equal(0x0000FF, Rgb(Run("link").getColorAttributeValue("color", null, false)));
        Assert.Equal("sub", Run("2").getAttributeValue("vertical-align", null, false));
        Assert.Equal(0xFFFF00, Rgb(Run("y").getColorAttributeValue("background-color", null, false)));
    }
}
