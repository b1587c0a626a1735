/*
 * Checks the HTML side by feeding markup strings, or a byte stream, to ELBEVIOHtmlParser and
 * inspecting the element tree that buildDocument returns. Build, Child and Text shorten the walk
 * through that tree. The tests cover entity decoding, implied and auto-closed elements, a style
 * section reaching table cells, re-reading a stream in its declared charset, and table border
 * attributes. The border test inspects the tree only after a layout pass at 600.
 */
using System.Drawing;
using System.IO;
using System.Text;
using org.dorterex.html.doc;
using Xunit;

namespace Elbevio.Tests;

/// <summary>The HTML side of the engine: Parser tokenises (entities, comments, script and style sections),
/// PD4HtmlNormalizer repairs, ELBEVIOHtmlParser.buildDocument builds the element tree with the styles applied.</summary>
public class HtmlParserTests
{
    /// <summary>
    /// Every optional argument is null, false or -1.0, so the tree comes from the markup alone.
    /// Each call builds a fresh parser, so no state carries over between documents.
    /// </summary>
    private static Document Build(string html) =>
        new ELBEVIOHtmlParser(html, null, null, null, null, null, false, null, null, false, null, null, -1.0, false).buildDocument();

    private static Element Child(Element e, int i) => e.getChildAt(i);

    /// <summary>
    /// The cast to BlockElement throws InvalidCastException on a bare text child. For those
    /// children the tests read ContentElement.Content instead.
    /// </summary>
    private static string Text(Element e) => ((BlockElement)e).NestedContent;

    [Fact]
    public void BuildDocumentNormalisesTheTreeAndAppliesTheStyleSection()
    {
        // The comment and the script's document.write output must leave no trace: the body is
        // expected to hold exactly the four children checked below.
        Document doc = Build("<!DOCTYPE html><html><head><title>Menu</title><style type=\"text/css\">td { color: #ff0000 }</style>" +
                             "<script>document.write('<p>no</p>')</script></head>" +
                             "<body><p>Fish &amp; chips &#169; &#xE9;<!-- not shown --><p>Tea&nbsp;time<br>at four</p>" +
                             "<table><tr><td>a<td bgcolor=\"&#35;00ff00\">b</table><blink>odd</blink></body></html>");

        Assert.Equal("Menu", doc.Title);
        Element html = doc.Root;
        Assert.Same(HtmlConstants.HTML, html.Tag);
        Element body = html.getChildAt(0);
        Assert.Same(HtmlConstants.BODY, body.Tag);
        Assert.Equal(4, body.ChildCount);                      // the unclosed <p> is closed by the next one
        // &amp;, &#169; and &#xE9; decode to &, U+00A9 and U+00E9. The comment between them adds
        // no text.
        Assert.Equal("Fish & chips \u00a9 \u00e9", Text(Child(body, 0)));
        Element p2 = Child(body, 1);
        // &nbsp; decodes to U+00A0 rather than a plain space, and the <br> becomes a
        // LineBreakElement as the paragraph's second child.
        Assert.Equal("Tea\u00a0time", ((ContentElement)p2.getChildAt(0)).Content);
        Assert.IsType<LineBreakElement>(p2.getChildAt(1));
        Element row = Child(body, 2).getChildAt(0);
        Assert.Same(HtmlConstants.TR, row.Tag);
        Assert.Equal(2, row.ChildCount);                       // the unclosed <td>s become two cells
        var cell = (AbstractElement)Child(row, 1);
        Assert.Equal("b", Text(cell));
        // The red comes from the td rule in the style section and is read on the cell's text
        // child. The bgcolor value is written with &#35;, which must decode to # before it parses
        // as a color. Comparing ToArgb values avoids Color equality, which also compares how the
        // color was named.
        Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ((Color)((AbstractElement)cell.getChildAt(0)).getColorAttributeValue("color", null, true)).ToArgb());
        Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), ((Color)cell.getColorAttributeValue("background-color", null, false)).ToArgb());
        Assert.Equal("odd", ((ContentElement)Child(body, 3)).Content); // an unknown tag keeps its text
    }

    [Fact]
    public void BuildDocumentRepairsBrokenMarkup()
    {
        // no html/head/body, an end tag that closes nothing, a <b> left open across </p>, a row without </tr>,
        // options without </option>
        Document doc = Build("Intro</div><p>one <b>bold</p><table><tr><td>x</td></table><select><option>a<option selected>b</select>");

        // There is no html, head or body in the input, yet the tree still has an HTML root with
        // BODY as its first child. The stray </div> adds nothing.
        Element body = doc.Root.getChildAt(0);
        Assert.Same(HtmlConstants.HTML, doc.Root.Tag);
        Assert.Same(HtmlConstants.BODY, body.Tag);
        Assert.Equal(4, body.ChildCount);
        Assert.Equal("Intro", ((ContentElement)Child(body, 0)).Content);
        Element p = Child(body, 1);
        Assert.Same(HtmlConstants.P, p.Tag);
        // The paragraph's nested text joins both runs. The bold run is its second child, with
        // font-weight resolved from the <b> tag.
        Assert.Equal("one bold", Text(p));
        Assert.Equal("bold", ((AbstractElement)p.getChildAt(1)).getAttributeValue("font-weight", null, false));
        Element table = Child(body, 2);
        Assert.Same(HtmlConstants.TABLE, table.Tag);
        Assert.Equal("x", Text(table.getChildAt(0).getChildAt(0)));
        Element select = Child(body, 3);
        Assert.Equal(2, select.ChildCount);                    // the second <option> closes the first
        Assert.Same(HtmlConstants.OPTION, select.getChildAt(1).Tag);
        // A separate document: Root, then body, then the dl as the body's first child.
        Element dl = Build("<dl><dt>a<dd>b<dt>c<dd>d</dl>").Root.getChildAt(0).getChildAt(0);
        Assert.Equal(4, dl.ChildCount);                        // each <dt> or <dd> closes the one before it
    }

    [Fact]
    public void ADeclaredCharsetMakesTheParserReadTheStreamAgainInIt()
    {
        // In Latin-1 the é is one byte, but the reader below decodes the bytes as UTF-8. The text
        // only comes out right if the meta charset makes the parser read the stream again in
        // iso-8859-1.
        byte[] latin1 = Encoding.Latin1.GetBytes("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\">" +
                                                 "</head><body><p>caf\u00e9</p></body></html>");
        var parser = new ELBEVIOHtmlParser(new StreamReader(new MemoryStream(latin1), Encoding.UTF8), null, null, null, null, null,
            false, null, null, false, null, null, -1.0, false);
        // Setting UTF-8 first lets the final assertion show that the declared charset replaced it.
        parser.Encoding = "UTF-8";

        Document doc = parser.buildDocument();

        Assert.Equal("caf\u00e9", Text(doc.Root.getChildAt(0).getChildAt(0)));
        Assert.Equal("iso-8859-1", parser.Encoding);
    }

    [Fact]
    public void TheBorderAttributeOfATableFramesItsCells()
    {
        Document doc = Build("<table border=\"1\"><tr><th>h</th></tr><tr><td>c</td></tr></table><table><tr><td>n</td></tr></table>");
        // Cell borders are asserted after layout, on the laid-out state.
        doc.layout(600);

        Element body = doc.Root.getChildAt(0);
        var th = (AbstractElement)body.getChildAt(0).getChildAt(0).getChildAt(0);
        // border=1 gives the header cell a 1 pixel top border. The second table has no border
        // attribute, so its cell's top border stays 0.
        Assert.Equal(1, th.TopBorder);
        Assert.Equal("center", th.getAttributeValue("text-align", null, false));   // a bare <th> is centred
        Assert.Equal(1, ((AbstractElement)body.getChildAt(0).getChildAt(1).getChildAt(0)).LeftBorder);
        Assert.Equal(0, ((AbstractElement)body.getChildAt(1).getChildAt(0).getChildAt(0)).TopBorder);
    }
}
