/*
 * Looks up fixed strings by integer id: one static table pairs each id with its text, and gb
 * returns the text for an id. The texts are grouped by the code that asks for them: style keys,
 * media names, log messages, the rules of the default style sheet, property and colour names, HTML
 * entity names with their code points, form-field names and icon file parts, page-break
 * attributes, and replacement pairs for TLD descriptions. The table is filled once, when the class
 * is first used. The shown code only reads it after that, so callers need no set-up and may call
 * gb in any order.
 */
using System.Collections;
namespace org.dorterex.elbevio
{
	/// <summary> The strings that the engine names by number: <c>z.gb(id)</c>, with <c>using z=org.dorterex.elbevio.Localizer;</c>.
	/// Each value is what the code that asks for it needs; where the code cannot tell, the value is the plainest one that
	/// lets its caller work, and its comment says why.
	/// </summary>
	public class Localizer
	{
		/// <summary>
		/// The collection initializer calls Hashtable.Add once per pair, so a repeated id would
		/// throw while the type initializes and make every later gb call fail; a new entry
		/// therefore needs an id not already in the table. Keys are boxed ints, so a lookup matches
		/// only when the id is passed as an int, not a long. Several values occur under more than
		/// one id (for example "checked" and "center"), which is allowed because only keys must be
		/// unique. The order of entries does not matter to the lookup.
		/// </summary>
		private static readonly Hashtable strings = new Hashtable
		{
			// CssConstants.TEXT_STYLE_KEYS: the style keys that a text run inherits
			{507499533, "font-size"},
			{507499547, "font-weight"},
			{507499561, "text-decoration"},
			{507499581, "color"},
			{507499589, "font-family"},
			{507499622, "font-variant"},
			{507499639, "font-style"},
			{507499659, "text-align"},
			{507499673, "white-space"},
			{507499706, "vertical-align"},
			{507499743, "text-indent"},
			{507499751, "line-height"},
			{507499760, "text-transform"},
			{507499798, "elbevio-anchor-title"},
			{507499820, "left"},
			{507499825, "display"},
			{507499839, "position"},
			{507499846, "elbevio-anchor-href"},
			{507499857, "background-color"},
			{507499902, "elbevio-anchor-name"},
			{507499973, "top"},
			{507499983, "bottom"},
			{507499993, "right"},
			{507500009, "action"}, // a form's action and method are inherited text keys: the form's buttons read them
			{507500026, "method"},
			// CssParser: the media a style sheet is read for (print, as ELBEVIOHtmlParser takes only print style sheet links)
			{507499907, "pdf"},
			{507499917, "all"},
			{507499924, "print"},
			// CssRuntime: messages, cache keys, BOM/comment marks, pseudo classes, the collapsed-table rule
			{507478452, " "},
			{507499941, "]"},
			{507499959, "SizeConverter[factor="},
			{507502616, "imported: "},
			{507502630, "{"},
			{507502638, "}"},
			{507502641, "<!--"},
			{507502650, "-->"},
			{507502665, "already parsed, skipped: "},
			{507502681, "file:///default.css"}, // location of the built-in style sheet
			{507502696, "importing: "},
			{507502724, "collapse"},
			{507502759, "first-child"},
			{507502773, "cellspacing"},
			{507502795, "\""},
			{507502806, "cannot parse local style \""},
			{507502820, ";"},
			{507502830, "border-collapse"},
			{507502835, "=["},
			{507502842, "|"},
			{507502937, "empty"},
			// CssRuntime.defCss: the default HTML style sheet, one rule each, in the order CssRuntime appends them
			{507499949, "html { margin: 0px; padding: 0px }\n"},
			{507500125, "body { margin: 8px }\n"},
			{507500110, "div { margin: 0px }\n"},
			{507500132, "p { margin-top: 1em; margin-bottom: 1em }\n"},
			{507500053, "center { text-align: center }\n"}, // appended twice (5th and 26th): the same rule again changes nothing
			{507500042, "blockquote { margin-top: 1em; margin-bottom: 1em; margin-left: 40px; margin-right: 40px }\n"},
			{507500091, "address { font-style: italic }\n"},
			{507500241, "h1 { font-size: 2em; margin-top: 0.67em; margin-bottom: 0.67em }\n"},
			{507500226, "h2 { font-size: 1.5em; margin-top: 0.83em; margin-bottom: 0.83em }\n"},
			{507500238, "h3 { font-size: 1.17em; margin-top: 1em; margin-bottom: 1em }\n"},
			{507500184, "h4 { font-size: 1em; margin-top: 1.33em; margin-bottom: 1.33em }\n"},
			{507500198, "h5 { font-size: 0.83em; margin-top: 1.67em; margin-bottom: 1.67em }\n"},
			{507500401, "h6 { font-size: 0.67em; margin-top: 2.33em; margin-bottom: 2.33em }\n"},
			{507500337, "h1, h2, h3, h4, h5, h6 { font-weight: bold }\n"},
			{507500533, "b { font-weight: bold }\n"},
			{507500423, "strong { font-weight: bold }\n"},
			{507498580, "i { font-style: italic }\n"},
			{507498594, "em { font-style: italic }\n"},
			{507498557, "cite, var, dfn { font-style: italic }\n"},
			{507498748, "u, ins { text-decoration: underline }\n"},
			{507498657, "s, strike { text-decoration: line-through }\n"},
			{507498848, "del { text-decoration: line-through }\n"},
			{507498787, "tt, code, kbd, samp { font-family: courier, monospace }\n"},
			{507498980, "pre { font-family: courier, monospace; white-space: pre; margin-top: 1em; margin-bottom: 1em }\n"},
			{507498921, "xmp { font-family: courier, monospace; white-space: pre }\n"},
			{507499119, "big { font-size: 1.17em }\n"},
			{507499009, "small { font-size: 0.83em }\n"},
			{507499054, "sub { font-size: 0.83em; vertical-align: sub }\n"},
			{507499259, "sup { font-size: 0.83em; vertical-align: super }\n"},
			{507499192, "nobr { white-space: nowrap }\n"},
			{507499385, "abbr, acronym { font-variant: normal }\n"},
			{507499276, "a[href] { color: blue; text-decoration: underline }\n"},
			{507499488, "ul { margin-top: 1em; margin-bottom: 1em; padding-left: 40px }\n"},
			{507499432, "ol { margin-top: 1em; margin-bottom: 1em; padding-left: 40px }\n"},
			{507501617, "ul ul, ul ol, ol ul, ol ol { margin-top: 0px; margin-bottom: 0px }\n"},
			{507501785, "dir, menu { padding-left: 40px }\n"},
			{507501792, "li { list-style-position: outside }\n"},
			{507501716, "dl { margin-top: 1em; margin-bottom: 1em }\n"},
			{507501732, "dt { margin: 0px }\n"},
			{507501914, "dd { margin-left: 40px }\n"},
			{507501932, "table { border-collapse: separate }\n"},
			{507502064, "caption { margin: 0px }\n"},
			{507501982, "th { font-weight: bold }\n"},
			{507501997, ""}, // no padding rule for td/th: TableElement gives the cells the cellpadding of their table (1px if none)
			{507502201, "hr { margin-top: 0.5em; margin-bottom: 0.5em }\n"},
			{507502086, "form { margin-bottom: 1em }\n"},
			{507502297, "fieldset { margin-left: 2px; margin-right: 2px; padding: 0.35em 0.63em 0.75em 0.63em; border-width: 2px; border-style: groove }\n"},
			{507502224, "legend { padding-left: 2px; padding-right: 2px }\n"},
			{507502252, "input, select, textarea, button { font-size: 13px; font-weight: normal; font-style: normal }\n"},
			{507502400, "textarea { font-family: courier, monospace; white-space: pre }\n"},
			{507502447, "input, select, button { font-family: helvetica, sans-serif }\n"},
			{507502347, "option { font-weight: normal }\n"},
			{507502532, "label { white-space: normal }\n"},
			{507502490, "area { display: none }\n"},
			{507502504, "head, script, style, title, noscript, noframes { display: none }\n"},
			{507500647, "span { margin: 0px }\n"},
			{507500600, ".TOCTABLE { margin-top: 1em; margin-bottom: 1em }\n"},
			{507500751, ".tocTitleCell { text-align: left }\n"},
			{507500678, ".tocTitleCellNoPage { text-align: left }\n"},
			{507500873, ".tocPageCell { text-align: right; white-space: nowrap }\n"},
			{507500814, ".tocPageCellNoPage { width: 0px }\n"},
			{507501285, ".tocLink { color: black; text-decoration: none }\n"},
			{507501385, ".toc1row { font-weight: bold }\n"},
			{507501534, ".toc2row { font-weight: normal }\n"},
			{507501440, ".toc3row { font-weight: normal }\n"},
			{507503704, ".toc4row { font-weight: normal }\n"},
			{507503821, ".toc5row { font-weight: normal }\n"},
			{507503748, ".toc6row { font-weight: normal }\n"},
			{507503893, ".toc1text { margin-left: 0px }\n"},
			{507504097, ".toc2text { margin-left: 20px }\n"},
			{507504215, ".toc3text { margin-left: 40px }\n"},
			{507504227, ".toc4text { margin-left: 60px }\n"},
			{507504142, ".toc5text { margin-left: 80px }\n"},
			{507504349, ".toc6text { margin-left: 100px }\n"},
			{507504360, ".toc1page { text-align: right }\n"},
			{507504311, ".toc2page { text-align: right }\n"},
			{507504450, ".toc3page { text-align: right }\n"},
			{507504400, ".toc4page { text-align: right }\n"},
			{507504425, ".toc5page { text-align: right }\n"},
			{507504543, ".toc6page { text-align: right }\n"},
			// CssUtil: HTML attribute, CSS property, value and colour names; font size names; formatNumber units
			{507478441, "bold"},
			{507478593, "italic"},
			{507479065, "/"},
			{507479842, ","},
			{507496780, "name"},
			{507502858, "lime"},
			{507502869, "gray"},
			{507502878, "green"},
			{507502882, "navy"},
			{507502895, "olive"},
			{507502903, "maroon"},
			{507502917, "aqua"},
			{507502926, "black"},
			{507502951, "fuchsia"},
			{507502970, "blue"},
			{507502979, "brown"},
			{507502991, "tomato"},
			{507502996, "yellow"},
			{507503015, "title"},
			{507503034, "href"},
			{507503046, "red"},
			{507503067, "purple"},
			{507503080, "white"},
			{507503088, "silver"},
			{507503103, "teal"},
			{507503106, "middle"},
			{507503127, "center"},
			{507503146, "background"},
			{507503153, "height"},
			{507503164, "bgcolor"},
			{507503181, "onclick"},
			{507503187, "value"},
			{507503199, "onsubmit"},
			{507503208, "valign"},
			{507503227, "content"},
			{507503233, "margin-top"},
			{507503280, "hspace"},
			{507503295, "margin-left"},
			{507503325, "background-image"},
			{507503341, "margin-bottom"},
			{507503346, "width"},
			{507503358, "vspace"},
			{507503379, "border"},
			{507503390, "table-border"},
			{507503403, "border-right-width"},
			{507503411, "border-left-width"},
			{507503426, "nowrap"},
			{507503441, "margin-right"},
			{507503465, "src"},
			{507503473, "align"},
			{507503485, "float"},
			{507503495, "solid"},
			{507503509, "bordercolor"},
			{507503531, "border-top-style"},
			{507503539, "border-left-style"},
			{507503554, "border-top-width"},
			{507503611, "border-bottom-width"},
			{507504663, "background-position-y"},
			{507504685, "inside"},
			{507504691, "background-position"},
			{507504735, "background-attachment"},
			{507504763, "background-position-x"},
			{507504772, "groove"},
			{507504793, "double"},
			{507504811, "outset"},
			{507504819, "ridge"},
			{507504831, "inset"},
			{507504838, "thin"},
			{507504856, "outside"},
			{507504874, "dashed"},
			{507504883, "thick"},
			{507504895, "dotted"},
			{507504897, "-1"},
			{507504904, "+1"},
			{507504918, "-2"},
			{507504933, "+4"},
			{507504947, "+2"},
			{507504954, "+3"},
			{507504960, " MB"},
			{507504970, " KB"},
			{507504982, " GB"},
			{507504995, " bytes"},
			{507505006, "0"},
			{507505012, "1 byte"},
			{507505675, "+"},
			{507505685, "face"},
			{507505694, "size"},
			{507505700, "list-style-type"},
			{507505715, "-"},
			{507505723, "type"},
			{507505728, "border-right-style"},
			{507505787, "border-bottom-style"},
			{507505794, "xx-small"},
			{507505825, "small"},
			{507505837, "medium"},
			{507505843, "x-small"},
			{507505862, "pnum"},
			{507505882, "start"},
			{507505898, "elbevio:page.footer"},
			{507505906, "elbevio:page.header"}, // the header/footer tags under their written names
			{507505948, "elbevio-visibility"},
			{507505956, "elbevio-display"},
			{507505973, "visibility"},
			{507505988, "x-large"},
			{507506008, "large"},
			{507506019, "larger"},
			{507506030, "smaller"},
			{507506034, "xx-large"},
			{507506058, "list-style-image"},
			{507506064, "list-style-position"},
			{507506083, "padding"},
			{507506119, "bolder"},
			{507506136, "normal"},
			{507506145, "list-style"},
			{507506162, "margin"},
			{507506207, "border-width"},
			{507506213, "border-top-color"},
			{507506224, "border-color"},
			{507506243, "padding-right"},
			{507506257, "padding-top"},
			{507506282, "padding-left"},
			{507506295, "padding-bottom"},
			{507506311, "border-style"},
			{507506347, "border-right"},
			{507506360, "border-top"},
			{507506394, "border-right-color"},
			{507506415, "border-left-color"},
			{507506421, "border-bottom-color"},
			{507506444, "lighter"},
			{507506462, "oblique"},
			{507506471, "transparent"},
			{507506490, "none"},
			{507506524, "border-bottom"},
			{507506530, "font"},
			{507506543, "small-caps"},
			{507506544, "border-left"},
			{507506573, "scroll"},
			{507506578, "scale"},
			{507506590, "fixed"},
			{507506599, "background-repeat"},
			{507506617, "inherit"},
			{507506628, "repeat-x"},
			{507506649, "repeat"},
			{507506658, "no-repeat"},
			{507506677, "repeat-y"},
			// FlatDocument: the line-separator setting, entity syntax, then the HTML 4 entity names (code point in the comment)
			{507451588, "line.separator"},
			{507455459, "#x"},
			{507455483, "&"},
			{507478405, "#"},
			{507478668, "'"},
			{507455013, "quot"}, // 34
			{507455022, "amp"}, // 38
			{507451643, "apos"}, // 39
			{507455192, "lt"}, // 60
			{507455171, "gt"}, // 62
			{507451620, "nbsp"}, // 160
			{507451537, "iexcl"}, // 161
			{507489007, "cent"}, // 162
			{507451549, "pound"}, // 163
			{507451529, "curren"}, // 164
			{507495277, "yen"}, // 165
			{507451572, "brvbar"}, // 166
			{507451555, "sect"}, // 167
			{507451564, "uml"}, // 168
			{507451734, "copy"}, // 169
			{507451715, "ordf"}, // 170
			{507451724, "laquo"}, // 171
			{507451768, "not"}, // 172
			{507451746, "shy"}, // 173
			{507451756, "reg"}, // 174
			{507451670, "macr"}, // 175
			{507451651, "deg"}, // 176
			{507451661, "plusmn"}, // 177
			{507451704, "sup2"}, // 178
			{507451685, "sup3"}, // 179
			{507485840, "acute"}, // 180
			{507451694, "micro"}, // 181
			{507451866, "para"}, // 182
			{507451847, "middot"}, // 183
			{507451890, "cedil"}, // 184
			{507451902, "sup1"}, // 185
			{507451883, "ordm"}, // 186
			{507451796, "raquo"}, // 187
			{507451776, "frac14"}, // 188
			{507451791, "frac12"}, // 189
			{507451834, "frac34"}, // 190
			{507451817, "iquest"}, // 191
			{507481729, "Agrave"}, // 192
			{507481704, "Aacute"}, // 193
			{507451988, "Acirc"}, // 194
			{507481906, "Atilde"}, // 195
			{507451968, "Auml"}, // 196
			{507481977, "Aring"}, // 197
			{507451981, "AElig"}, // 198
			{507452025, "Ccedil"}, // 199
			{507480546, "Egrave"}, // 200
			{507480394, "Eacute"}, // 201
			{507452004, "Ecirc"}, // 202
			{507451920, "Euml"}, // 203
			{507483155, "Igrave"}, // 204
			{507481081, "Iacute"}, // 205
			{507451933, "Icirc"}, // 206
			{507451913, "Iuml"}, // 207
			{507451954, "ETH"}, // 208
			{507483760, "Ntilde"}, // 209
			{507483813, "Ograve"}, // 210
			{507483705, "Oacute"}, // 211
			{507451964, "Ocirc"}, // 212
			{507484140, "Otilde"}, // 213
			{507451944, "Ouml"}, // 214
			{507481166, "times"}, // 215
			{507483950, "Oslash"}, // 216
			{507485244, "Ugrave"}, // 217
			{507483042, "Uacute"}, // 218
			{507452117, "Ucirc"}, // 219
			{507452097, "Uuml"}, // 220
			{507485585, "Yacute"}, // 221
			{507452106, "THORN"}, // 222
			{507452150, "szlig"}, // 223
			{507489823, "agrave"}, // 224
			{507485892, "aacute"}, // 225
			{507452130, "acirc"}, // 226
			{507488469, "atilde"}, // 227
			{507452142, "auml"}, // 228
			{507490117, "aring"}, // 229
			{507452059, "aelig"}, // 230
			{507452039, "ccedil"}, // 231
			{507491890, "egrave"}, // 232
			{507491928, "eacute"}, // 233
			{507452082, "ecirc"}, // 234
			{507452094, "euml"}, // 235
			{507491169, "igrave"}, // 236
			{507490981, "iacute"}, // 237
			{507452075, "icirc"}, // 238
			{507452247, "iuml"}, // 239
			{507492301, "eth"}, // 240
			{507494229, "ntilde"}, // 241
			{507494356, "ograve"}, // 242
			{507494242, "oacute"}, // 243
			{507452224, "ocirc"}, // 244
			{507492725, "otilde"}, // 245
			{507452236, "ouml"}, // 246
			{507491699, "divide"}, // 247
			{507492516, "oslash"}, // 248
			{507494850, "ugrave"}, // 249
			{507494662, "uacute"}, // 250
			{507452281, "ucirc"}, // 251
			{507452261, "uuml"}, // 252
			{507495260, "yacute"}, // 253
			{507496445, "thorn"}, // 254
			{507452270, "yuml"}, // 255
			{507455178, "OElig"}, // 338
			{507455222, "oelig"}, // 339
			{507482794, "Scaron"}, // 352
			{507495873, "scaron"}, // 353
			{507455202, "Yuml"}, // 376
			{507452187, "fnof"}, // 402
			{507455215, "circ"}, // 710
			{507494416, "tilde"}, // 732
			{507481790, "Alpha"}, // 913
			{507482075, "Beta"}, // 914
			{507480785, "Gamma"}, // 915
			{507480267, "Delta"}, // 916
			{507480489, "Epsilon"}, // 917
			{507485732, "Zeta"}, // 918
			{507480695, "Eta"}, // 919
			{507483125, "Theta"}, // 920
			{507483180, "Iota"}, // 921
			{507483301, "Kappa"}, // 922
			{507483503, "Lambda"}, // 923
			{507483527, "Mu"}, // 924
			{507483665, "Nu"}, // 925
			{507485683, "Xi"}, // 926
			{507483919, "Omicron"}, // 927
			{507484095, "Pi"}, // 928
			{507482166, "Rho"}, // 929
			{507482911, "Sigma"}, // 931
			{507482942, "Tau"}, // 932
			{507485337, "Upsilon"}, // 933
			{507484085, "Phi"}, // 934
			{507480090, "Chi"}, // 935
			{507484070, "Psi"}, // 936
			{507483920, "Omega"}, // 937
			{507489846, "alpha"}, // 945
			{507488506, "beta"}, // 946
			{507490591, "gamma"}, // 947
			{507491564, "delta"}, // 948
			{507492213, "epsilon"}, // 949
			{507495315, "zeta"}, // 950
			{507492306, "eta"}, // 951
			{507496386, "theta"}, // 952
			{507491240, "iota"}, // 953
			{507493423, "kappa"}, // 954
			{507493524, "lambda"}, // 955
			{507493803, "mu"}, // 956
			{507494208, "nu"}, // 957
			{507495085, "xi"}, // 958
			{507494331, "omicron"}, // 959
			{507493054, "pi"}, // 960
			{507495786, "rho"}, // 961
			{507452164, "sigmaf"}, // 962
			{507495986, "sigma"}, // 963
			{507496223, "tau"}, // 964
			{507495034, "upsilon"}, // 965
			{507493003, "phi"}, // 966
			{507489107, "chi"}, // 967
			{507493182, "psi"}, // 968
			{507494289, "omega"}, // 969
			{507452211, "thetasym"}, // 977
			{507452192, "upsih"}, // 978
			{507452204, "piv"}, // 982
			{507455128, "ensp"}, // 8194
			{507455109, "emsp"}, // 8195
			{507455118, "thinsp"}, // 8201
			{507455165, "zwnj"}, // 8204
			{507455142, "zwj"}, // 8205
			{507455312, "lrm"}, // 8206
			{507455322, "ndash"}, // 8211
			{507455302, "mdash"}, // 8212
			{507455346, "lsquo"}, // 8216
			{507455358, "rsquo"}, // 8217
			{507455338, "sbquo"}, // 8218
			{507455254, "ldquo"}, // 8220
			{507455234, "rdquo"}, // 8221
			{507455246, "bdquo"}, // 8222
			{507491338, "dagger"}, // 8224
			{507455290, "Dagger"}, // 8225
			{507452374, "bull"}, // 8226
			{507452355, "hellip"}, // 8230
			{507455273, "permil"}, // 8240
			{507452366, "prime"}, // 8242
			{507452410, "Prime"}, // 8243
			{507455444, "lsaquo"}, // 8249
			{507455427, "rsaquo"}, // 8250
			{507452390, "oline"}, // 8254
			{507452306, "frasl"}, // 8260
			{507455438, "euro"}, // 8364
			{507508126, "image"}, // 8465
			{507452318, "weierp"}, // 8472
			{507452301, "real"}, // 8476
			{507452342, "trade"}, // 8482
			{507452322, "alefsym"}, // 8501
			{507454544, "larr"}, // 8592
			{507454557, "uarr"}, // 8593
			{507454534, "rarr"}, // 8594
			{507454579, "darr"}, // 8595
			{507454588, "harr"}, // 8596
			{507454569, "crarr"}, // 8629
			{507454485, "lArr"}, // 8656
			{507454494, "uArr"}, // 8657
			{507454475, "rArr"}, // 8658
			{507454516, "dArr"}, // 8659
			{507454497, "hArr"}, // 8660
			{507454506, "forall"}, // 8704
			{507454681, "part"}, // 8706
			{507454658, "exist"}, // 8707
			{507454670, "nabla"}, // 8711
			{507454714, "isin"}, // 8712
			{507454695, "notin"}, // 8713
			{507454611, "ni"}, // 8715
			{507454618, "prod"}, // 8719
			{507454599, "sum"}, // 8721
			{507493760, "minus"}, // 8722
			{507454641, "lowast"}, // 8727
			{507454652, "radic"}, // 8730
			{507454632, "prop"}, // 8733
			{507454805, "infin"}, // 8734
			{507454785, "ang"}, // 8736
			{507454795, "and"}, // 8743
			{507454837, "or"}, // 8744
			{507454844, "cap"}, // 8745
			{507454822, "cup"}, // 8746
			{507454736, "int"}, // 8747
			{507454746, "there4"}, // 8756
			{507454729, "sim"}, // 8764
			{507454771, "cong"}, // 8773
			{507454780, "asymp"}, // 8776
			{507454760, "ne"}, // 8800
			{507454931, "equiv"}, // 8801
			{507454943, "le"}, // 8804
			{507454918, "ge"}, // 8805
			{507507562, "sub"}, // 8834
			{507450603, "sup"}, // 8835
			{507454961, "nsub"}, // 8836
			{507454970, "sube"}, // 8838
			{507454951, "supe"}, // 8839
			{507454864, "oplus"}, // 8853
			{507454876, "otimes"}, // 8855
			{507454859, "perp"}, // 8869
			{507454900, "sdot"}, // 8901
			{507454881, "lceil"}, // 8968
			{507454893, "rceil"}, // 8969
			{507455065, "lfloor"}, // 8970
			{507455044, "rfloor"}, // 8971
			{507455091, "lang"}, // 9001
			{507455100, "rang"}, // 9002
			{507455081, "loz"}, // 9674
			{507454995, "spades"}, // 9824
			{507455006, "clubs"}, // 9827
			{507454986, "hearts"}, // 9829
			{507455033, "diams"}, // 9830
			// InputElement: input types, form attributes and values, icon image names
			{507449477, "InputElement --> tag: "},
			{507449508, "reset"},
			{507449529, "submit"},
			{507449609, "readonly"},
			{507449631, "no"},
			{507449636, "radio_"}, // icon file name parts: prefix + radio_/checkbox_ + yes/no [+ _pdf] [+ _disabled] + .gif
			{507449646, "checkbox_"},
			{507449654, "checked"},
			{507449665, "radio"},
			{507449677, "checkbox"},
			{507449680, "password"},
			{507449703, "*"},
			{507449710, "disabled"},
			{507449722, "    "}, // padding added to a button's caption width
			{507449739, "off.gif"}, // form-field icons: unchecked
			{507449752, "on.gif"}, // form-field icons: checked
			{507449789, "post"}, // default form method
			{507449795, "_pdf"},
			{507449804, "_disabled"},
			{507449816, "yes"},
			{507449839, ".gif"},
			{507449847, "elbevio_resources/html/attributes/"},
			{507450831, "button"},
			{507451140, "avoidpagebreak"},
			{507451160, "Yes"},
			{507451196, "No"},
			{507478862, ""}, // see 507507488
			{507479149, "http://elbevio_inner_resource/"}, // the inner-resource prefix (as Attachment's icons); equals PD4Constants.IMAGE_PROTOCOL
			{507479457, "true"},
			{507479477, "false"},
			{507507488, ""}, // placeholder text is the key itself ($B$, $E$, $T$), as in the header templates
			{507508004, "checked"}, // checked="checked" (XHTML) marks a box checked too
			{507508106, "  "}, // left padding before a button's caption
			{507508180, "hidden"},
			{507508616, ", attr: "},
			{507451177, "elbevio_resources/html/attributes/radio_yes.gif"}, // ICON_IMAGES_SRC (read nowhere): names the paint code builds
			{507451336, "elbevio_resources/html/attributes/radio_no.gif"},
			{507451370, "elbevio_resources/html/attributes/checkbox_yes.gif"},
			{507451279, "elbevio_resources/html/attributes/checkbox_no.gif"},
			{507449427, "elbevio_resources/html/attributes/radio_yes_pdf.gif"},
			{507449458, "elbevio_resources/html/attributes/radio_no_pdf.gif"},
			{507449364, "elbevio_resources/html/attributes/checkbox_yes_pdf.gif"},
			{507449401, "elbevio_resources/html/attributes/checkbox_no_pdf.gif"},
			{507449565, "elbevio_resources/html/attributes/radio_on.gif"},
			{507449569, "elbevio_resources/html/attributes/checkbox_on.gif"},
			// PageBreakElement: page break attributes and values
			{507449868, "pageformat"}, // a page size, "reset" or "rotate"
			{507449884, "htmlwidth"}, // new width of the HTML user space ("reset": the initial one)
			{507449919, "keeppage"}, // break to the next column, not the next page
			{507449955, "spacebelow"}, // break only if less than this height is left on the page
			{507449968, "PageBreak --> tag: "},
			{507450065, "rotate"},
			{507495077, "x"}, // the "WxH" form of Document.getInitialPageSize
			// element ToString texts (Leaf, LineBreak, PageHeader; InputElement and PageBreakElement use them too)
			{507449767, "LeafElement --> tag: "},
			{507449944, "LineBreak --> tag: "},
			{507450076, "PageHeader --> tag: "},
			// TldDocPreparer: usage text and the replacement pairs
			{507461810, "usage: TldDocPreparer input output"},
			{507461800, "<description>"}, // TLD descriptions hold HTML: wrapped in CDATA for the doc build
			{507461975, "<description><![CDATA["},
			{507461954, "</description>"},
			{507461966, "]]></description>"},
			{507462012, "<info>"},
			{507461995, "<info><![CDATA["},
			{507461910, "</info>"},
			{507461890, "]]></info>"},
		};

		/// <returns> the string with the given id (null for an id the engine does not use)
		/// </returns>
		public static string gb(int id)
		{
			// The Hashtable indexer returns null for a key it does not hold instead of throwing,
			// and the cast then passes that null through, so callers must check the result. For
			// example, gb(507499581) returns "color" and gb(0) returns null. The cast to string
			// succeeds here because every value in the table is a string literal.
			return (string) strings[id];
		}
	}
}
