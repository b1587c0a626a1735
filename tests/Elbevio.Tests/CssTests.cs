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
/// CssRuntime.getStyle with the tag's class, id and style attribute.</summary>
public class CssTests
{
    private static CssRuntime Runtime(string css)
    {
        var cache = new ResourceCache(null, null, null, null, null, null, null, null, null, null, false, false);
        var runtime = new CssRuntime(cache, false, -1.0);
        runtime.parseStyle(css, new Uri("http://localhost/page.html"), false);
        return runtime;
    }

    private static Hashtable Style(CssRuntime runtime, HtmlTag tag, string cssClass, string id, string style, Hashtable attributes = null)
    {
        var attrs = CssUtil.normalizeHtmlAttributes(tag, attributes ?? new Hashtable(), runtime.CssParser, -1.0);
        return runtime.getStyle(tag, cssClass, id, new JStack(), attrs, style);
    }

    private static int Rgb(object color) => ((Color)color).ToArgb() & 0xFFFFFF;

    [Fact]
    public void RulesApplyBySpecificityAndTheStyleAttributeComesLast()
    {
        var runtime = Runtime(@"<!--
            div { color: red; text-align: right; letter-spacing: 3px }
            #main { color: #00ff00; }
            .note { color: blue; text-align: left; width: 50% }
            div.note { word-spacing: 7px }
            span { color: red }
        -->");

        var style = Style(runtime, HtmlConstants.DIV, "note", "main", "text-align: center; letter-spacing: 9px");

        Assert.Equal(0x00FF00, Rgb(style["color"]));                       // id beats class beats element
        Assert.Equal(7, style["word-spacing"]);                             // element + class rule
        Assert.Equal(0.5, ((CssRuntime.SizeConverter)style["width"]).Factor); // percentage
        Assert.Equal("center", style["text-align"]);                         // style attribute over the rules
        Assert.Equal(9, style["letter-spacing"]);

        var plain = Style(runtime, HtmlConstants.DIV, null, null, null);
        Assert.Equal(0xFF0000, Rgb(plain["color"]));
        Assert.Equal("right", plain["text-align"]);
        Assert.Null(plain["word-spacing"]);

        // an element of another class: only its own element rule, the class rules are no match
        var other = Style(runtime, HtmlConstants.SPAN, "other", null, null);
        Assert.Equal(0xFF0000, Rgb(other["color"]));
        Assert.Null(other["width"]);
    }

    [Fact]
    public void ImportantDeclarationIsNotOverriddenByLaterRulesOrTheStyleAttribute()
    {
        var runtime = Runtime("div { color: #123456 !important; text-align: right } div { color: red } .x { color: blue }");

        var style = Style(runtime, HtmlConstants.DIV, "x", null, "color: yellow; text-align: left");

        Assert.Equal(0x123456, Rgb(style["color"]));
        Assert.Equal("left", style["text-align"]);
    }

    [Fact]
    public void MalformedRulesAndDeclarationsAreSkippedWithoutLosingTheRest()
    {
        var runtime = Runtime(@"
            div { color: red }
            div..broken { color: blue }
            div { text-align: right; color: ; nonsense here; letter-spacing: 4px }
            @media all { div { word-spacing: 2px } }
            @media aural { div { word-spacing: 99px; text-indent: 99px } }
            div { font-style: italic }");

        var style = Style(runtime, HtmlConstants.DIV, "broken", null, "color: green; !bad; text-indent: 5px");

        Assert.Equal(0x008000, Rgb(style["color"]));
        Assert.Equal("right", style["text-align"]);
        Assert.Equal(4, style["letter-spacing"]);
        Assert.Equal(2, style["word-spacing"]);
        Assert.Equal("italic", style["font-style"]);
        Assert.Equal(5, style["text-indent"]);
    }

    [Fact]
    public void HtmlAttributesBecomeStyleValuesThatRulesOverride()
    {
        var runtime = Runtime("td { background-color: #0000ff }");

        var cell = Style(runtime, HtmlConstants.TD, null, null, null,
            new Hashtable { { "bgcolor", "#ff0000" }, { "valign", "center" }, { "width", "40%" } });

        Assert.Equal(0x0000FF, Rgb(cell["background-color"]));
        Assert.Equal("middle", cell["vertical-align"]);
        Assert.Equal(0.4, ((CssRuntime.SizeConverter)cell["width"]).Factor, 6);
    }
}
