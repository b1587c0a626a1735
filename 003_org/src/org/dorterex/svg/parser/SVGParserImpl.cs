/*
 * Reads SVG presentation values for one element by combining its XML attributes with an inline CSS
 * rule, and turns them into strings, unit-scaled floats, hex integers and System.Drawing colors.
 * Properties does the reading: getProperty checks the inline style first and then the attribute
 * with the same local name, and getString, getHex, getColor and getFloat build on it, while the
 * *Attr methods read attributes only. getColor can fall back to an inherited fill or stroke color
 * and opacity taken from a Context. Rectangle is a mutable four-edge box, SVG holds bounds fixed
 * at construction plus settable limits, and SVGDefs holds three hashtables for clip paths and
 * gradients.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using com.adobe.dp.css;
using com.adobe.dp.xml.util;

namespace org.dorterex.svg.parser {
    /// <summary>
    /// Holds one element's attribute list and optional inline style; getFloatAttr and
    /// getScalledFloatAttr return their default when attributes is null, while the other attribute
    /// readers index it directly.
    /// </summary>
    public class Properties {
        internal XuAttributes attributes;
        internal InlineRule style;

        /// <summary>
        /// Joins every attribute as name=value with ", " only between entries, so attributes x=1
        /// and y=2 give "x=1, y=2".
        /// </summary>
        public override string ToString() {
            string s = "";
            for (int i = 0; i < attributes.Count; i++) {
                s = s + attributes[i].Name + "=" + attributes[i].Value;
                if (i < attributes.Count - 1)
                    s += ", ";
            }
            return s;
        }

        public Properties(XuAttributes atts, InlineRule style) {
            this.attributes = atts;
            this.style = style;
        }

        /// <summary>
        /// The style wins: a rule entry is turned into its string form, and the attribute with that
        /// local name is read only when the rule is null or has no entry; null when neither has the
        /// name.
        /// </summary>
        public virtual string getProperty(string name) {
            string o = null;
            if (style != null) {
                object cp = style.Get(name);
                if (cp != null) {
                    o = cp.ToString();
                }
            }
            if (o == null) {
                o = getStringAttr(name);
            }
            return o;
        }

        /// <summary>
        /// Only "display" is special: when display is unset and visibility is exactly "hidden" it
        /// reports "none", so one property answers hiddenness; an explicit display value is
        /// returned even if visibility is hidden.
        /// </summary>
        public virtual string getString(string name) {
            if (name.Equals("display")) {
                string display = getProperty(name);
                if (display == null) {
                    string visibility = getProperty("visibility");
                    if (visibility != null && visibility.Equals("hidden"))
                        return "none";
                }
                return display;
            } else
                return getProperty(name);
        }

        /// <summary>
        /// Returns a boxed int of the text after '#', e.g. "#ff0000" gives 16711680, or null when
        /// the value is missing, lacks '#', or isn't valid hex.
        /// </summary>
        public virtual object getHex(string name) {
            string s = getProperty(name);
            if (s == null || !s.StartsWith("#"))
                return null;
            else {
                try {
                    return Convert.ToInt32(s.Substring(1), 16);
                } catch (FormatException) {
                    return null;
                }
            }
        }

        /// <summary>
        /// The name prefix decides which opacity property is read and which inherited Context
        /// values act as fallback; "stop" names read stop-opacity with no inherited color, and any
        /// other name reads plain "opacity" because the prefix stays empty.
        /// </summary>
        public virtual object getColor(string name, Context c) {
            string pfx = "";
            object base_opacity = null;
            object base_color = null;
            if (name.StartsWith("fill")) {
                pfx = "fill-";
                base_opacity = c != null ? c.fillOpacity : null;
                base_color = c != null ? c.fillColor : null;
            }

            if (name.StartsWith("stroke")) {
                pfx = "stroke-";
                base_opacity = c != null ? c.strokeOpacity : null;
                base_color = c != null ? c.strokeColor : null;
            }

            if (name.StartsWith("stop")) {
                pfx = "stop-";
            }

            // Opacity lookup order is the prefixed property, then the Context's inherited fill or
            // stroke opacity, then the plain "opacity" property; the last is reached only when the
            // inherited value is null.
            object oo = getFloat(pfx + "opacity");
            if (oo == null) {
                if (base_opacity == null)
                    oo = getFloat("opacity");
                else
                    oo = base_opacity;
            }
            // The opacity becomes the alpha byte: 0.5 gives 255 × 0.5 = 127.5, which Math.Round
            // takes to 128, shifted to 0x80000000.
            int opacity = 0;
            if (oo != null) {
                int op = (int)System.Math.Round((double)(255f * (float)oo));
                opacity = op << 24;
            }

            string s = getProperty(name);
            // Without a '#' value, a known opacity replaces the alpha of the inherited or named
            // color while keeping its RGB; with no opacity, that color is returned as is; null
            // when no color is found.
            if (s == null || !s.StartsWith("#")) {
                if (oo != null) {
                    object base_color1 = null;
                    if (s == null) {
                        base_color1 = base_color;
                    } else {
                        base_color1 = getNamedColor(s);
                    }
                    if (base_color1 == null)
                        return null;
                    else {
                        int rgb = ((Color)base_color1).ToArgb() & 0xffffff;
                        return Color.FromArgb(rgb | opacity);
                    }
                } else {
                    if (s == null)
                        return base_color;
                    else
                        return getNamedColor(s);
                }
            } else {
                try {
                    s = s.Substring(1).Trim();
                    // Three-digit shorthand doubles each digit, so "#f80" becomes "ff8800".
                    if (s.Length == 3) {
                        char t = s[0];
                        char u = s[1];
                        char v = s[2];
                        s = "" + t + t + u + u + v + v;
                    }
                    // With an opacity its alpha byte is ORed in, otherwise the color is fully
                    // opaque; e.g. "#ff8800" with opacity 0.5 yields ARGB 0x80FF8800.
                    int i = Convert.ToInt32(s, 16);
                    if (oo != null)
                        return Color.FromArgb(i | opacity);
                    return Color.FromArgb(unchecked((int)0xFF000000) | i);
                } catch (FormatException) {
                    // Text that isn't valid hex is tried as a color name, with the '#' already
                    // removed.
                    return getNamedColor(s);
                }
            }
        }

        /// <summary>
        /// Suffix checks run one after another, not as alternatives: "in" ×96, "cm" ×37.795, "mm"
        /// ×3.7795, "em" and "rem" ×16, "%" ×0.01, "ms" ×0.001, "s" ×1, and px, pt, vh, vw and deg
        /// are stripped unscaled. E.g. "2.5cm" gives 2.5 × 37.795 = 94.4875 as a boxed float. Text
        /// that still doesn't parse throws FormatException.
        /// </summary>
        public virtual object getFloat(string name, object defaultValue) {
            string s = getProperty(name);
            if (s == null)
                return defaultValue;
            else {
                float multiplier = 1;
                if (s.EndsWith("in")) {
                    multiplier = 96;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("px")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("pt")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("cm")) {
                    multiplier = 37.795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("mm")) {
                    multiplier = 3.7795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("rem")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 3);
                }
                if (s.EndsWith("em")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("%")) {
                    multiplier = 0.01f;
                    s = s.Substring(0, s.Length - 1);
                }
                if (s.EndsWith("ms")) {
                    multiplier = 0.001f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("s")) {
                    multiplier = 1;
                    s = s.Substring(0, s.Length - 1);
                }
                if (s.EndsWith("vh")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("vw")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("deg")) {
                    s = s.Substring(0, s.Length - 3);
                }

                float f = float.Parse(s, CultureInfo.InvariantCulture);
                return f * multiplier;
            }
        }

        /// <summary>
        /// Same conversion, with null when the property is absent.
        /// </summary>
        public virtual object getFloat(string name) {
            return getFloat(name, null);
        }

        /// <summary>
        /// Parses the first attribute with this local name through Numbers.parseNumbers, ignoring
        /// the style; null when there is none.
        /// </summary>
        public virtual Numbers getNumberParseAttr(string name) {
            int count = attributes.Count;
            for (int i = 0; i < count; i++) {
                if (attributes[i].LocalName.Equals(name)) {
                    return Numbers.parseNumbers(attributes[i].Value);
                }
            }
            return null;
        }

        public virtual string getStringAttr(string name) {
            return getStringAttr(name, null);
        }

        /// <summary>
        /// Linear scan that returns the first attribute whose local name matches, so any namespace
        /// prefix is ignored; the default otherwise.
        /// </summary>
        public virtual string getStringAttr(string name, string defaultValue) {
            int count = attributes.Count;
            for (int i = 0; i < count; i++) {
                if (attributes[i].LocalName.Equals(name)) {
                    return attributes[i].Value;
                }
            }
            return defaultValue;
        }

        public virtual object getFloatAttr(string name) {
            return getFloatAttr(name, null);
        }

        /// <summary>
        /// Reads the attribute only, with getFloat's unit table, except that a percentage is taken
        /// of baseValue, which is also the default: "50%" with baseValue 200f gives 0.5 × 200 =
        /// 100. baseValue must be a boxed float whenever a percentage can occur, since it is
        /// unboxed directly.
        /// </summary>
        public virtual object getScalledFloatAttr(string name, object baseValue) {
            if (attributes == null)
                return baseValue;
            string s = getStringAttr(name);
            if (s == null)
                return baseValue;
            else {
                float multiplier = 1;
                if (s.EndsWith("in")) {
                    multiplier = 96;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("px")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("pt")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("cm")) {
                    multiplier = 37.795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("mm")) {
                    multiplier = 3.7795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("rem")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 3);
                }
                if (s.EndsWith("em")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("%")) {
                    s = s.Substring(0, s.Length - 1);
                    return float.Parse(s, CultureInfo.InvariantCulture) * 0.01f * (float)baseValue;
                }
                if (s.EndsWith("ms")) {
                    multiplier = 0.001f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("s")) {
                    multiplier = 1;
                    s = s.Substring(0, s.Length - 1);
                }
                if (s.EndsWith("vh")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("vw")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("deg")) {
                    s = s.Substring(0, s.Length - 3);
                }
                // When the remaining text doesn't parse, the number before the first comma or
                // space is used, e.g. "10,20" gives 10; a separator at index 0 or none at all
                // rethrows the FormatException.
                float f;
                try
                {
                    f = float.Parse(s, CultureInfo.InvariantCulture);
                }
                catch (FormatException e)
                {
                    int i = s.IndexOf(',');
                    int j = s.IndexOf(' ');
                    int k = -1;
                    if (i >= 0)
                    {
                        if (j > 0)
                            k = System.Math.Min(i, j);
                        else
                            k = i;
                        i = -1;
                        j = -1;
                    }
                    if (j >= 0)
                    {
                        if (i > 0)
                            k = System.Math.Min(i, j);
                        else
                            k = j;
                    }
                    if (k > 0)
                    {
                        f = float.Parse(s.Substring(0, k), CultureInfo.InvariantCulture);
                    }
                    else
                        throw e;
                }
                return f * multiplier;
            }
        }

        /// <summary>
        /// Like getFloat but reading the attribute only, with percentages scaled by 0.01 and no
        /// base value.
        /// </summary>
        public virtual object getFloatAttr(string name, object defaultValue) {
            if (attributes == null)
                return defaultValue;
            string s = getStringAttr(name);
            if (s == null)
                return defaultValue;
            else {
                float multiplier = 1;
                if (s.EndsWith("in")) {
                    multiplier = 96;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("px")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("pt")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("cm")) {
                    multiplier = 37.795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("mm")) {
                    multiplier = 3.7795f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("rem")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 3);
                }
                if (s.EndsWith("em")) {
                    multiplier = 16;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("%")) {
                    multiplier = 0.01f;
                    s = s.Substring(0, s.Length - 1);
                }
                if (s.EndsWith("ms")) {
                    multiplier = 0.001f;
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("s")) {
                    multiplier = 1;
                    s = s.Substring(0, s.Length - 1);
                }
                if (s.EndsWith("vh")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("vw")) {
                    s = s.Substring(0, s.Length - 2);
                }
                if (s.EndsWith("deg")) {
                    s = s.Substring(0, s.Length - 3);
                }
                // The cut at the first space comes after suffix stripping, so "5 6" gives 5, but
                // "5px 6px" is reduced to "5px 6", then cut to "5px", and parsing throws. Because
                // spaces are gone by this point, the fallback below can only split on a comma,
                // e.g. "3,4" gives 3.
                int ind = s.IndexOf(' ');
                if (ind > 0) {
                    s = s.Substring(0, ind);
                }
                float f;
                try{
                    f = float.Parse(s, CultureInfo.InvariantCulture);
                } catch (FormatException e) {
                    int i = s.IndexOf(',');
                    int j = s.IndexOf(' ');
                    int k = -1;
                    if (i >= 0) {
                        if (j > 0)
                            k = System.Math.Min(i, j);
                        else
                            k = i;
                        i = -1;
                        j = -1;
                    }
                    if (j >= 0) {
                        if (i > 0)
                            k = System.Math.Min(i, j);
                        else
                            k = j;
                    }
                    if (k > 0) {
                        f = float.Parse(s.Substring(0, k), CultureInfo.InvariantCulture);
                    } else
                        throw e;
                }
                return f * multiplier;
            }
        }

        /// <summary>
        /// Drops the first character without checking that it is '#' and parses the rest as hex;
        /// null when the attribute is absent or not hex.
        /// </summary>
        public virtual object getHexAttr(string name) {
            string s = getStringAttr(name);
            if (s == null)
                return null;
            else {
                try {
                    return Convert.ToInt32(s.Substring(1), 16);
                } catch (FormatException) {
                    return null;
                }
            }
        }

        /// <summary>
        /// Text containing "rgb" is read as exactly three comma-separated decimal integers between
        /// the first "(" and the first ")", e.g. "rgb(255, 128, 0)" gives an opaque (255,128,0). A
        /// fourth component gives null, and a percentage such as "100%" makes int.Parse throw.
        /// "none" in any case gives null, and other names go to Colors.getColor.
        /// </summary>
        public static object getNamedColor(string colorName) {
            if (colorName == null) {
                return null;
            } else if (colorName.IndexOf("rgb") >= 0) { // e.g. "rgb(255,255,255)"
                int brckt1 = colorName.IndexOf("(");
                int brckt2 = colorName.IndexOf(")");
                if (brckt2 > brckt1) {
                    string[] cc = colorName.Substring(brckt1 + 1, brckt2 - (brckt1 + 1)).Split(',');
                    if (cc.Length == 3) {
                        int r = int.Parse(cc[0].Trim());
                        int g = int.Parse(cc[1].Trim());
                        int b = int.Parse(cc[2].Trim());
                        return Color.FromArgb(r, g, b);
                    }
                }
                return null;
            } else if (EqIC("none", colorName))
                return null;
            else
                return Colors.getColor(colorName);
        }

        /// <summary>
        /// Case-insensitive equality through ToLower; its one caller passes a non-null literal
        /// first and a name already checked for null.
        /// </summary>
        private static bool EqIC(string a, string b) {
            if (a == null && b != null)
                return false;
            else if (a != null && b == null)
                return false;

            a = a.ToLower();
            b = b.ToLower();
            return a.Equals(b);
        }
    }

    /// <summary>
    /// Stores edges, not width and height; nothing keeps left ≤ right or top ≤ bottom.
    /// </summary>
    public class Rectangle {
        public float left;
        public float top;
        public float right;
        public float bottom;

        public Rectangle() {
        }

        public Rectangle(float left, float top, float right, float bottom) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public virtual void set(float left, float top, float right, float bottom) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }

    /// <summary>
    /// The constructor is internal, so only this assembly creates instances; bounds cannot change
    /// afterwards, and limits stays null until set.
    /// </summary>
    public class SVG {
        Rectangle bounds, limits;

        public virtual Rectangle Limits {
            get {
                return limits;
            }
            set {
                this.limits = value;
            }
        }

        public virtual Rectangle Bounds {
            get {
                return bounds;
            }
        }

        internal SVG(Rectangle bounds) {
            this.bounds = bounds;
        }
    }

    /// <summary>
    /// Public, mutable, untyped tables for clip paths, gradients and gradient references.
    /// </summary>
    public class SVGDefs {
        public Hashtable clipPathMap = new Hashtable();
        public Hashtable gradientMap = new Hashtable();
        public Hashtable gradientRefMap = new Hashtable();
    }
}
