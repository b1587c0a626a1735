/*
 * Maps lowercase color names to 24-bit RGB integers and answers lookups by name. The static
 * constructor fills the public COLOR_MAP table once and then copies its keys into CSS_COLORS. Both
 * lookup methods rely on that constructor having run, and the runtime runs it before the class is
 * first used. isColor and getColor lowercase the name and scan CSS_COLORS one entry at a time.
 * getColor then reads the matching integer from COLOR_MAP and turns it into an opaque Color.
 */
using System.Collections;
using System.Drawing;

namespace org.dorterex.svg.parser {

	public class Colors {
		
		/// <summary>
		/// Keys are lowercase names and values are boxed ints holding 0xRRGGBB with no alpha byte.
		/// The table is publicly writable, but a name added later only reaches getColor if
		/// CSS_COLORS also holds it.
		/// </summary>
		public static Hashtable COLOR_MAP = new Hashtable();
		/**
		Array with the color names.
		*/
		private static string[] CSS_COLORS;
		/**
		Can be used to test if the String argument corresponds to a
		SMIL defined color
        @param color a color name
		@return  true if color is a known SMIL 1.0 color, false otherwise
		*/
		public static bool isColor(string color) {
			// A null name is reported as unknown instead of failing in ToLower.
			if (color == null)
				return false;

			// Lowercasing makes the match case-insensitive: "Red" and "RED" both match the key
			// "red".
			color = color.ToLower();

			// Each entry is compared by exact string equality, so a name with surrounding spaces
			// is not found.
			for (int i = 0; i < CSS_COLORS.Length; i++) {
				if (CSS_COLORS[i].Equals(color)) {
					return true;
				}
			}
			
			return false;
		}

		/**
		Can be used to test if the String argument corresponds to a
		CSS 2.0 color
		@param color a color name
		@return the Color object when color name, null of not valid
		*/
		public static object getColor(string color) {
			// Null gives null, the same result as an unknown name, so callers cannot tell the two
			// apart.
			if (color == null)
				return null;

			color = color.ToLower();

			for (int i = 0; i < CSS_COLORS.Length; i++) {
				if (CSS_COLORS[i].Equals(color)) {
					// Unboxes the int stored for this name. The scan above only matches names that
					// were copied from COLOR_MAP's keys.
					int intRGB = (int)COLOR_MAP[color];
					// FromArgb(int) reads the top byte as alpha, which is 0 for every stored
					// value, so the color is rebuilt with alpha 255. For example, "red" gives
					// 0xFF0000, which becomes A=0 R=255 G=0 B=0 and then A=255, an opaque red. The
					// result is returned boxed as object.
					return Color.FromArgb(255, Color.FromArgb(intRGB));
				}
			}
			
			return null;
		}
		
		static Colors() {
			// COLOR_MAP is still empty from its field initializer when this body runs, so the
			// table is filled here. Writing by key means a repeated name would only overwrite its
			// earlier value.
			if (COLOR_MAP.Count == 0) {
				COLOR_MAP["aliceblue"] = 0xF0F8FF;
				COLOR_MAP["antiquewhite"] = 0xFAEBD7;
				COLOR_MAP["aqua"] = 0x00FFFF;
				COLOR_MAP["aquamarine"] = 0x7FFFD4;
				COLOR_MAP["azure"] = 0xF0FFFF;
				COLOR_MAP["beige"] = 0xF5F5DC;
				COLOR_MAP["bisque"] = 0xFFE4C4;
				COLOR_MAP["black"] = 0x000000;
				COLOR_MAP["blanchedalmond"] = 0xFFEBCD;
				COLOR_MAP["blue"] = 0x0000FF;
				COLOR_MAP["blueviolet"] = 0x8A2BE2;
				COLOR_MAP["brown"] = 0xA52A2A;
				COLOR_MAP["burlywood"] = 0xDEB887;
				COLOR_MAP["cadetblue"] = 0x5F9EA0;
				COLOR_MAP["chartreuse"] = 0x7FFF00;
				COLOR_MAP["chocolate"] = 0xD2691E;
				COLOR_MAP["coral"] = 0xFF7F50;
				COLOR_MAP["cornflowerblue"] = 0x6495ED;
				COLOR_MAP["cornsilk"] = 0xFFF8DC;
				COLOR_MAP["crimson"] = 0xDC143C;
				// cyan repeats aqua's value, as magenta repeats fuchsia's. Every gray name also
				// has a grey spelling with the same value.
				COLOR_MAP["cyan"] = 0x00FFFF;
				COLOR_MAP["darkblue"] = 0x00008B;
				COLOR_MAP["darkcyan"] = 0x008B8B;
				COLOR_MAP["darkgoldenrod"] = 0xB8860B;
				COLOR_MAP["darkgray"] = 0xA9A9A9;
				COLOR_MAP["darkgrey"] = 0xA9A9A9;
				COLOR_MAP["darkgreen"] = 0x006400;
				COLOR_MAP["darkkhaki"] = 0xBDB76B;
				COLOR_MAP["darkmagenta"] = 0x8B008B;
				COLOR_MAP["darkolivegreen"] = 0x556B2F;
				COLOR_MAP["darkorange"] = 0xFF8C00;
				COLOR_MAP["darkorchid"] = 0x9932CC;
				COLOR_MAP["darkred"] = 0x8B0000;
				COLOR_MAP["darksalmon"] = 0xE9967A;
				COLOR_MAP["darkseagreen"] = 0x8FBC8B;
				COLOR_MAP["darkslateblue"] = 0x483D8B;
				COLOR_MAP["darkslategray"] = 0x2F4F4F;
				COLOR_MAP["darkslategrey"] = 0x2F4F4F;
				COLOR_MAP["darkturquoise"] = 0x00CED1;
				COLOR_MAP["darkviolet"] = 0x9400D3;
				COLOR_MAP["deeppink"] = 0xFF1493;
				COLOR_MAP["deepskyblue"] = 0x00BFFF;
				COLOR_MAP["dimgray"] = 0x696969;
				COLOR_MAP["dimgrey"] = 0x696969;
				COLOR_MAP["dodgerblue"] = 0x1E90FF;
				COLOR_MAP["firebrick"] = 0xB22222;
				COLOR_MAP["floralwhite"] = 0xFFFAF0;
				COLOR_MAP["forestgreen"] = 0x228B22;
				COLOR_MAP["fuchsia"] = 0xFF00FF;
				COLOR_MAP["gainsboro"] = 0xDCDCDC;
				COLOR_MAP["ghostwhite"] = 0xF8F8FF;
				COLOR_MAP["gold"] = 0xFFD700;
				COLOR_MAP["goldenrod"] = 0xDAA520;
				COLOR_MAP["gray"] = 0x808080;
				COLOR_MAP["grey"] = 0x808080;
				COLOR_MAP["green"] = 0x008000;
				COLOR_MAP["greenyellow"] = 0xADFF2F;
				COLOR_MAP["honeydew"] = 0xF0FFF0;
				COLOR_MAP["hotpink"] = 0xFF69B4;
				COLOR_MAP["indianred"] = 0xCD5C5C;
				COLOR_MAP["indigo"] = 0x4B0082;
				COLOR_MAP["ivory"] = 0xFFFFF0;
				COLOR_MAP["khaki"] = 0xF0E68C;
				COLOR_MAP["lavender"] = 0xE6E6FA;
				COLOR_MAP["lavenderblush"] = 0xFFF0F5;
				COLOR_MAP["lawngreen"] = 0x7CFC00;
				COLOR_MAP["lemonchiffon"] = 0xFFFACD;
				COLOR_MAP["lightblue"] = 0xADD8E6;
				COLOR_MAP["lightcoral"] = 0xF08080;
				COLOR_MAP["lightcyan"] = 0xE0FFFF;
				COLOR_MAP["lightgoldenrodyellow"] = 0xFAFAD2;
				COLOR_MAP["lightgray"] = 0xD3D3D3;
				COLOR_MAP["lightgrey"] = 0xD3D3D3;
				COLOR_MAP["lightgreen"] = 0x90EE90;
				COLOR_MAP["lightpink"] = 0xFFB6C1;
				COLOR_MAP["lightsalmon"] = 0xFFA07A;
				COLOR_MAP["lightseagreen"] = 0x20B2AA;
				COLOR_MAP["lightskyblue"] = 0x87CEFA;
				COLOR_MAP["lightslategray"] = 0x778899;
				COLOR_MAP["lightslategrey"] = 0x778899;
				COLOR_MAP["lightsteelblue"] = 0xB0C4DE;
				COLOR_MAP["lightyellow"] = 0xFFFFE0;
				COLOR_MAP["lime"] = 0x00FF00;
				COLOR_MAP["limegreen"] = 0x32CD32;
				COLOR_MAP["linen"] = 0xFAF0E6;
				COLOR_MAP["magenta"] = 0xFF00FF;
				COLOR_MAP["maroon"] = 0x800000;
				COLOR_MAP["mediumaquamarine"] = 0x66CDAA;
				COLOR_MAP["mediumblue"] = 0x0000CD;
				COLOR_MAP["mediumorchid"] = 0xBA55D3;
				COLOR_MAP["mediumpurple"] = 0x9370DB;
				COLOR_MAP["mediumseagreen"] = 0x3CB371;
				COLOR_MAP["mediumslateblue"] = 0x7B68EE;
				COLOR_MAP["mediumspringgreen"] = 0x00FA9A;
				COLOR_MAP["mediumturquoise"] = 0x48D1CC;
				COLOR_MAP["mediumvioletred"] = 0xC71585;
				COLOR_MAP["midnightblue"] = 0x191970;
				COLOR_MAP["mintcream"] = 0xF5FFFA;
				COLOR_MAP["mistyrose"] = 0xFFE4E1;
				COLOR_MAP["moccasin"] = 0xFFE4B5;
				COLOR_MAP["navajowhite"] = 0xFFDEAD;
				COLOR_MAP["navy"] = 0x000080;
				COLOR_MAP["oldlace"] = 0xFDF5E6;
				COLOR_MAP["olive"] = 0x808000;
				COLOR_MAP["olivedrab"] = 0x6B8E23;
				COLOR_MAP["orange"] = 0xFFA500;
				COLOR_MAP["orangered"] = 0xFF4500;
				COLOR_MAP["orchid"] = 0xDA70D6;
				COLOR_MAP["palegoldenrod"] = 0xEEE8AA;
				COLOR_MAP["palegreen"] = 0x98FB98;
				COLOR_MAP["paleturquoise"] = 0xAFEEEE;
				COLOR_MAP["palevioletred"] = 0xD87093;
				COLOR_MAP["papayawhip"] = 0xFFEFD5;
				COLOR_MAP["peachpuff"] = 0xFFDAB9;
				COLOR_MAP["peru"] = 0xCD853F;
				COLOR_MAP["pink"] = 0xFFC0CB;
				COLOR_MAP["plum"] = 0xDDA0DD;
				COLOR_MAP["powderblue"] = 0xB0E0E6;
				COLOR_MAP["purple"] = 0x800080;
				COLOR_MAP["red"] = 0xFF0000;
				COLOR_MAP["rosybrown"] = 0xBC8F8F;
				COLOR_MAP["royalblue"] = 0x4169E1;
				COLOR_MAP["saddlebrown"] = 0x8B4513;
				COLOR_MAP["salmon"] = 0xFA8072;
				COLOR_MAP["sandybrown"] = 0xF4A460;
				COLOR_MAP["seagreen"] = 0x2E8B57;
				COLOR_MAP["seashell"] = 0xFFF5EE;
				COLOR_MAP["sienna"] = 0xA0522D;
				COLOR_MAP["silver"] = 0xC0C0C0;
				COLOR_MAP["skyblue"] = 0x87CEEB;
				COLOR_MAP["slateblue"] = 0x6A5ACD;
				COLOR_MAP["slategray"] = 0x708090;
				COLOR_MAP["slategrey"] = 0x708090;
				COLOR_MAP["snow"] = 0xFFFAFA;
				COLOR_MAP["springgreen"] = 0x00FF7F;
				COLOR_MAP["steelblue"] = 0x4682B4;
				COLOR_MAP["tan"] = 0xD2B48C;
				COLOR_MAP["teal"] = 0x008080;
				COLOR_MAP["thistle"] = 0xD8BFD8;
				COLOR_MAP["tomato"] = 0xFF6347;
				COLOR_MAP["turquoise"] = 0x40E0D0;
				COLOR_MAP["violet"] = 0xEE82EE;
				COLOR_MAP["wheat"] = 0xF5DEB3;
				COLOR_MAP["white"] = 0xFFFFFF;
                // windowtext and window are stored as black and white, so isColor and getColor
                // accept them like the other names.
                COLOR_MAP["windowtext"] = 0x000000;
                COLOR_MAP["window"] = 0xFFFFFF;
				COLOR_MAP["whitesmoke"] = 0xF5F5F5;
				COLOR_MAP["yellow"] = 0xFFFF00;
				COLOR_MAP["yellowgreen"] = 0x9ACD32;

				// The array is sized after every insert, giving exactly one slot per key. Its
				// order is whatever the Hashtable enumerator yields, and neither lookup depends on
				// that order.
				CSS_COLORS = new string[COLOR_MAP.Count];
				IEnumerator enum_Renamed = COLOR_MAP.Keys.GetEnumerator();
				int i = 0;
				while (enum_Renamed.MoveNext()) {
					string color = (string)enum_Renamed.Current;
					// i is the next free slot and ends equal to COLOR_MAP.Count.
					CSS_COLORS[i] = color;
					i++;
				}

			}
		}
	}
}
