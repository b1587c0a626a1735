/*
 * Turns CSS text and HTML presentation attributes into typed values and collects them as
 * properties of a Declaration. normalizeHtmlAttributes maps each attribute of a tag to zero, one
 * or several target keys, converting values through convertToSACValue_. That method parses the
 * string with the CssParser and hands the resulting LexicalUnit to convertToSACValue, which yields
 * scaled integer lengths, doubles, SizeConverter objects, Colors or strings. addProperty expands
 * shorthand properties through the parse*Shorthand helpers, which call addProperty back, and
 * stores every result through updateProperty, which replaces an earlier entry of the same name.
 * The static colour and font size tables are built by doStatic_conversions before any conversion
 * reads them; formatNumber is a separate byte-count formatter.
 */
using System;
using System.Collections;
using System.Drawing;
using com.steadystate.css.parser;
using org.w3c.css.sac;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc.css
{
	/// <summary>
	/// Some utilities class.
	/// </summary>
	public class CssUtil : HtmlConstants
	{
		public const double MM_PER_INCH = 25.4;
		public static readonly double PIXELS_PER_PICA = 16.200000000000003;
		/// <summary>
		/// Points per millimetre; convertToSACValue multiplies centimetre and millimetre lengths by
		/// it before applying the scale multiplier q.
		/// </summary>
		public const double POINTS_PER_MM = 2.835;
		/// <summary>
		/// Points per inch, used the same way for inch lengths: 1in at the default q of 1.35 gives
		/// 72 * 1.35 + 0.5 = 97.7, truncated to 97.
		/// </summary>
		public const double POINTS_PER_INCH = 72;
		/// <summary>
		/// Default multiplier q in convertToSACValue when scaleFactor is zero or negative; a
		/// positive scaleFactor replaces it with 1 / scaleFactor.
		/// </summary>
		public const double PIXELS_PER_POINT = 1.35;
				
		/// <summary>
		/// Backing table of COLOR_MAP, mapping colour names to packed 24-bit RGB integers; filled
		/// by doStatic_conversions.
		/// </summary>
		private static Hashtable COLORS;
		/// <summary>
		/// Maps the size steps 1 to 7 to the integer sizes 10, 13, 16, 18, 24, 32 and 48;
		/// normalizeHtmlAttributes clamps out-of-range steps to the entries for 1 or 7.
		/// </summary>
		public static Hashtable FONT_SIZE_STEPS;
		/// <summary>
		/// Maps size keywords to either an integer size or a CssRuntime.SizeConverter factor;
		/// lookups use the string as given, so a key matches only when written exactly as stored.
		/// </summary>
		public static Hashtable FONT_SIZE_NAMES;
		
		/// <summary>
		/// Names accepted by isColor, compared case-insensitively. It holds 18 names, two of which
		/// have no entry in COLORS, so isColor can be true for a name that COLOR_MAP cannot
		/// resolve.
		/// </summary>
		private static readonly System.String[] CSS_COLORS = new System.String[]{z.gb(507502917), z.gb(507502926), z.gb(507502970), z.gb(507502951), z.gb(507502869), z.gb(507502878), z.gb(507502858), z.gb(507502903), z.gb(507502882), z.gb(507502895), z.gb(507503067), z.gb(507503046), z.gb(507503088), z.gb(507503103), z.gb(507503080), z.gb(507502996), z.gb(507502979), z.gb(507502991)};
		
		public CssUtil()
		{
		}
		
		static CssUtil()
		{
			doStatic_conversions(); // FONT_SIZE_NAMES / FONT_SIZE_STEPS are read directly, not only through COLOR_MAP
		}
		
		/// <summary>
		/// Uses parseIdent false, so a plain integer comes back as an int rather than a
		/// SizeConverter.
		/// </summary>
		private static System.Object convertToSACValue(LexicalUnit t, double scaleFactor)
		{
			return convertToSACValue(t, scaleFactor, false);
		}
		
		/// <summary>
		/// Converts one lexical unit to a runtime value: absolute lengths become rounded integers
		/// scaled by q, pixels stay integers, em and percentages become SizeConverter objects,
		/// rgb() and known colour names become opaque Colors, and other units become strings. A
		/// null unit gives null.
		/// </summary>
		private static System.Object convertToSACValue(LexicalUnit t, double scaleFactor, bool parseIdent)
		{
			if (t == null)
			{
				return null;
			}
			
			// q turns points into the output unit. With scaleFactor 0.75, q is 1.333..., so 12pt
			// becomes (int)(16 + 0.5) = 16; with scaleFactor 0 the default 1.35 gives (int)(16.2 +
			// 0.5) = 16 as well.
			double q = CssUtil.PIXELS_PER_POINT;
			if (scaleFactor > 0)
				q = 1 / scaleFactor;
			
			switch (t.LexicalUnitType)
			{
				
				// Plain integers leave the switch and are handled after it, where parseIdent
				// decides their form.
				case org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER: 
					break;
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_PIXEL: 
				// Pixel values are returned as the unit's integer value; q is not applied to them.
				return t.IntegerValue;
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_REAL: 
				return (double) t.FloatValue;
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_EM: 
				
				// An em value keeps its factor: 1.5em becomes SizeConverter(1.5, true), the same
				// flag FONT_SIZE_NAMES uses for its relative entries.
				return new CssRuntime.SizeConverter(t.FloatValue, true);

			case org.w3c.css.sac.LexicalUnit_Fields.SAC_PERCENTAGE: 
				
			    // A percentage is stored as a fraction with the flag false: 150% becomes
			    // SizeConverter(1.5, false).
			    return new CssRuntime.SizeConverter(t.FloatValue / 100, false);

			case org.w3c.css.sac.LexicalUnit_Fields.SAC_CENTIMETER: 
				
				// Centimetres go through millimetres and points, then q; adding 0.5 before the
				// integer cast rounds positive results to the nearest integer. Example at q =
				// 1.35: 2cm gives 20 * 2.835 * 1.35 = 76.545, plus 0.5 is 77.045, cast to 77.
				return (System.Int32) (t.FloatValue * 10 * POINTS_PER_MM * q + 0.5);
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_MILLIMETER: 
				
				return (System.Int32) (t.FloatValue * POINTS_PER_MM * q + 0.5);
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_INCH: 
				
				return (System.Int32) (t.FloatValue * POINTS_PER_INCH * q + 0.5);
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_POINT: 
				
				// Points need only q: 10pt at the default q gives (int)(13.5 + 0.5) = 14.
				return (System.Int32) (t.FloatValue * q + 0.5);
				
			case org.w3c.css.sac.LexicalUnit_Fields.SAC_PICA: 
				
				// A pica counts as 12 points here, so 1pc at the default q gives (int)(16.2 + 0.5)
				// = 16.
				return (System.Int32) (t.FloatValue * 12 * q + 0.5);

			case org.w3c.css.sac.LexicalUnit_Fields.SAC_RGBCOLOR: 
					
				// The parameters of rgb() come as value, comma, value, comma, value, so after each
				// component the comma unit is skipped with a second NextLexicalUnit.
				t = t.Parameters;
				int r = t.IntegerValue;
				t = t.NextLexicalUnit;
				t = t.NextLexicalUnit;
				int g = t.IntegerValue;
				t = t.NextLexicalUnit;
				t = t.NextLexicalUnit;
				int b = t.IntegerValue;
				// Components are passed unchanged to Color.FromArgb, which throws
				// ArgumentException for any value outside 0 to 255.
				return System.Drawing.Color.FromArgb(r, g, b);

            default: 
					
				// Any other unit is tried as a colour name using its lowercased string; a unit
				// with no string value looks up the empty string instead.
				System.Object col = COLOR_MAP[t.StringValue != null ? t.StringValue.ToLower() : System.String.Empty];
				if (col != null)
				{
					// Masking with 16777215 keeps only the red, green and blue bytes before the
					// alpha of 255 is set.
					int rgb = ((System.Int32) col);
					return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(rgb & 16777215)); // opaque, as rgb() and #hex
				}
				
				// Values that are not known colours fall back to the unit's text, with an
				// enclosing pair of the delimiter that normalize looks for removed.
				return normalize(t.ToString());
			}
			// Reached only for SAC_INTEGER: with parseIdent, as used for the line height, the
			// number becomes a relative SizeConverter factor; otherwise it stays an int.
			if (parseIdent)
				return new CssRuntime.SizeConverter(t.FloatValue, true);
			return t.IntegerValue;
		}
		
		/// <summary>
		/// Strips one enclosing pair of the z.gb(507502795) delimiter. Writing D for it, the text '
		/// DabcD tail' returns 'abc': only whitespace may precede the first D, and everything after
		/// the second D is dropped. Text with another character before the first D, or with no
		/// second D, is returned unchanged.
		/// </summary>
		private static System.String normalize(System.String val)
		{
			int q = 0;
			if ((q = val.IndexOf(z.gb(507502795))) >= 0)
			{
				int i;
				for (i = 0; i < q; i++)
				{
					if (!SupportClass.IsWhiteSpace(val[i]))
					{
						return val;
					}
				}
				int q1 = 0;
				if ((q1 = val.IndexOf(z.gb(507502795), q + 1)) > 0)
				{
					val = val.Substring(q + 1, (q1) - (q + 1));
				}
			}
			return val;
		}
		
		private static System.Object convertToSACValue_(System.String value_Renamed, CssParser cssParser_, double scaleFactor)
		{
			return convertToSACValue_(value_Renamed, cssParser_, scaleFactor, false);
		}
		
		/// <summary>
		/// Parses raw attribute or property text with the CssParser and converts the first
		/// resulting unit. Any of the four caught failures gives back the original string, so
		/// callers may receive a string for any attribute.
		/// </summary>
		private static System.Object convertToSACValue_(System.String value_Renamed, CssParser cssParser_, double scaleFactor, bool parseIdent)
		{
			try
			{
				LexicalUnit lu = cssParser_.parsePropertyValue(value_Renamed);
				return convertToSACValue(lu, scaleFactor, parseIdent);
			}
			catch (System.FormatException)
			{
				return value_Renamed;
			}
			catch (TokenMgrError)
			{
				return value_Renamed;
			}
			catch (org.w3c.css.sac.CSSException)
			{
				return value_Renamed;
			}
			catch (System.IO.IOException)
			{
				return value_Renamed;
			}
		}
		
		/// <summary>Method normalizes the sets of html-attributes converting Strings to SAC values.
		/// All CSS-attributes are converted to SAC LexicalUnits.
		/// </summary>
		/// <param name="tag">The type of tag in the HTML document (p, a, table ...)</param>
		/// <param name="htmlAttributes">The set of attributes</param>
		/// <param name="cssParser">The CSS parser used to normalize the attributes values.</param>
		/// <param name="scaleFactor">The current 'pixels-to-points' scale factor.</param>
		public static Hashtable normalizeHtmlAttributes(HtmlTag tag, Hashtable htmlAttributes, CssParser cssParser, double scaleFactor)
		{
			if (htmlAttributes.Count == 0 && tag != HtmlConstants.TH) // a TH is centred below
			{
				return htmlAttributes;
			}
			// The input table is only read; results go into this new table, and one attribute may
			// produce several output keys or none.
			Hashtable new_attrs = new Hashtable();
			
			System.Collections.IEnumerator it = new SupportClass.SetSupport(htmlAttributes.Keys).GetEnumerator();
			while (it.MoveNext())
			{				
				System.String atrname = ((System.String) it.Current);
				System.String atrval = ((System.String) htmlAttributes[atrname]);
				if (atrval.Length == 0 && !atrname.Equals(z.gb(507503426))) // a bare nowrap (<td nowrap>) is handled below
				{
					// Empty values are copied under their own name with no conversion and none of
					// the tag rules below.
					SupportClass.PutElement(new_attrs, atrname, atrval);
					continue;
				}
				
				// For tag A, three attributes are copied under a second key. No continue follows
				// those copies, so each also reaches the final else and is stored under its own
				// name as well; only z.gb(507499581) is converted, and no A attribute reaching
				// this block goes on to the later rules.
				if (tag == HtmlConstants.A)
				{
					if (atrname.Equals(z.gb(507503034)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499846), atrval);
					}
					// no break
					if (atrname.Equals(z.gb(507496780)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499902), atrval);
					}
					// no break
					if (atrname.Equals(z.gb(507503015)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499798), atrval);
					}
					// no break
					if (atrname.Equals(z.gb(507499581)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499581), convertToSACValue_(atrval, cssParser, scaleFactor));
					}
					else
					{
						SupportClass.PutElement(new_attrs, atrname, atrval);
					}
					continue;
				}
				
				// These five names are copied unconverted for every tag, except that the first is
				// left to the LI/OL/UL rule further down when the tag is LI.
				if ((atrname.Equals(z.gb(507503187)) && tag != HtmlConstants.LI) || atrname.Equals(z.gb(507503199)) || atrname.Equals(z.gb(507503181)) || atrname.Equals(z.gb(507500009)) || atrname.Equals(z.gb(507503227)))
				{
					SupportClass.PutElement(new_attrs, atrname, atrval);
					continue;
				}
				
				// z.gb(507499581) survives only on FONT, where the FONT branch below converts it;
				// every other tag drops it.
				if (atrname.Equals(z.gb(507499581)) && tag != HtmlConstants.FONT)
				{
					continue;
				}


                // Only TD, TH and TR keep this attribute. Its converted value goes to
                // z.gb(507499706), with the z.gb(507503127) value rewritten as z.gb(507503106)
                // regardless of case; the generic branch near the end performs the opposite
                // rewrite for z.gb(507503473).
                if (atrname.Equals(z.gb(507503208))) {
                    if (tag != HtmlConstants.TD && tag != HtmlConstants.TH && tag != HtmlConstants.TR) {
                        continue;
                    }

                    object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
                    if (z.gb(507503127).ToUpper().Equals(((string)valueObj).ToUpper()))
                        valueObj = z.gb(507503106);
                    SupportClass.PutElement(new_attrs, z.gb(507499706), valueObj);
                    continue;
                    
                }
				
				// Converted and kept under the same name, for any tag.
				if (atrname.Equals(z.gb(507503153)))
				{
					SupportClass.PutElement(new_attrs, z.gb(507503153), convertToSACValue_(atrval, cssParser, scaleFactor));
					continue;
				}
				
				// Converted and moved to z.gb(507499857), the same key the background shorthand in
				// addProperty writes its colour to.
				if (atrname.Equals(z.gb(507503164)))
				{
					SupportClass.PutElement(new_attrs, z.gb(507499857), convertToSACValue_(atrval, cssParser, scaleFactor));
					continue;
				}
				
				// Stored raw under z.gb(507503325), the key addProperty fills from a url() value,
				// so no parsing is attempted.
				if (atrname.Equals(z.gb(507503146)))
				{
					SupportClass.PutElement(new_attrs, z.gb(507503325), atrval);
					continue;
				}
				
				if (atrname.Equals(z.gb(507503346)))
				{
					SupportClass.PutElement(new_attrs, z.gb(507503346), convertToSACValue_(atrval, cssParser, scaleFactor));
					continue;
				}
				
				// Only APPLET and IMG keep this attribute; one converted value goes to the two
				// keys that the z.gb(507506162) shorthand in addProperty fills with its third and
				// first values.
				if (atrname.Equals(z.gb(507503358)))
				{
					if (tag != HtmlConstants.APPLET && tag != HtmlConstants.IMG)
					{
						continue;
					}
					System.Object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
					SupportClass.PutElement(new_attrs, z.gb(507503341), valueObj);
					SupportClass.PutElement(new_attrs, z.gb(507503233), valueObj);
					continue;
				}
				
				// Same rule as above, writing the keys that the z.gb(507506162) shorthand fills
				// with its fourth and second values.
				if (atrname.Equals(z.gb(507503280)))
				{
					if (tag != HtmlConstants.APPLET && tag != HtmlConstants.IMG)
					{
						continue;
					}
					System.Object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
					SupportClass.PutElement(new_attrs, z.gb(507503295), valueObj);
					SupportClass.PutElement(new_attrs, z.gb(507503441), valueObj);
					continue;
				}
				

                // The attribute's value is ignored: for TD and TH it becomes z.gb(507499673)
                // holding the attribute's own name, which is why an empty value was let through
                // earlier; other tags drop it.
                if (atrname.Equals(z.gb(507503426))) {
                    if (tag != HtmlConstants.TD && tag != HtmlConstants.TH) {
                        continue;
                    }

                    SupportClass.PutElement(new_attrs, z.gb(507499673), z.gb(507503426));
                    continue;
                    
                }
				
				// For IMG and TABLE, a value equal to z.gb(507499820) or z.gb(507499993) is also
				// stored under z.gb(507503485). There is no continue here, so the same attribute
				// then passes through the block below as well.
				if (atrname.Equals(z.gb(507503473)))
				{
					if (tag == HtmlConstants.IMG || tag == HtmlConstants.TABLE)
					{
						if (atrval.ToUpper().Equals(z.gb(507499820).ToUpper()) || atrval.ToUpper().Equals(z.gb(507499993).ToUpper()))
						{
							SupportClass.PutElement(new_attrs, z.gb(507503485), convertToSACValue_(atrval, cssParser, scaleFactor));
						}
					}
				}
				
				// For IMG and INPUT, any other value of z.gb(507503473) moves to z.gb(507499706);
				// for TABLE, the value z.gb(507503127) is kept as a raw string; every remaining
				// case of that attribute is converted under its own name.
				if (tag == HtmlConstants.IMG || tag == HtmlConstants.INPUT || tag == HtmlConstants.TABLE)
				{
					if (tag != HtmlConstants.TABLE && atrname.Equals(z.gb(507503473)) && !atrval.ToUpper().Equals(z.gb(507499820).ToUpper()) && !atrval.ToUpper().Equals(z.gb(507499993).ToUpper()))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499706), convertToSACValue_(atrval, cssParser, scaleFactor));
						continue;
					}
					
					if (tag == HtmlConstants.TABLE && atrname.Equals(z.gb(507503473)) && atrval.ToUpper().Equals(z.gb(507503127).ToUpper()))
					{
						SupportClass.PutElement(new_attrs, z.gb(507503473), z.gb(507503127));
						continue;
					}
					
					
					if (atrname.Equals(z.gb(507503473)))
					{
						SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor));
						continue;
					}
					
					// z.gb(507503465) is kept unparsed for these three tags.
					if (atrname.Equals(z.gb(507503465)))
					{
						SupportClass.PutElement(new_attrs, atrname, atrval);
						continue;
					}
				}
				
				// For IMG and INPUT, one converted value fills the four keys the z.gb(507506207)
				// shorthand expands into, plus the attribute itself; TABLE stores it only under
				// z.gb(507503390).
				if (tag == HtmlConstants.TABLE || tag == HtmlConstants.IMG || tag == HtmlConstants.INPUT)
				{
					if (atrname.Equals(z.gb(507503379)))
					{
						System.Object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
						if (tag == HtmlConstants.TABLE)
						{
							SupportClass.PutElement(new_attrs, z.gb(507503390), valueObj);
						}
						else
						{
							SupportClass.PutElement(new_attrs, z.gb(507503411), valueObj);
							SupportClass.PutElement(new_attrs, z.gb(507503403), valueObj);
							SupportClass.PutElement(new_attrs, z.gb(507503554), valueObj);
							SupportClass.PutElement(new_attrs, z.gb(507503611), valueObj);
							SupportClass.PutElement(new_attrs, atrname, valueObj);
						}
						continue;
					}
				}
				
				// For TABLE, the four keys the z.gb(507506311) shorthand expands into get the
				// fixed string z.gb(507503495), and the converted attribute is stored under its
				// own name. This branch heads an else-if chain, so at most one of the tag-specific
				// branches below runs for an attribute.
				if (tag == HtmlConstants.TABLE && atrname.Equals(z.gb(507503509)))
				{
					System.Object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
					System.String borderVal = z.gb(507503495);
					SupportClass.PutElement(new_attrs, z.gb(507503539), borderVal);
					SupportClass.PutElement(new_attrs, z.gb(507503531), borderVal);
					SupportClass.PutElement(new_attrs, z.gb(507505728), borderVal);
					SupportClass.PutElement(new_attrs, z.gb(507505787), borderVal);
					// no break;
					SupportClass.PutElement(new_attrs, atrname, valueObj);
					// no break;
				}
				else if (tag == HtmlConstants.ATTACHMENT)
				{
					// ATTACHMENT keeps every remaining attribute unconverted.
					SupportClass.PutElement(new_attrs, atrname, atrval);
				}
				else if (tag == HtmlConstants.FONT)
				{
					if (atrname.Equals(z.gb(507505685)))
					{
						// The face list is split on the z.gb(507479842) separator, and the array
						// is sized from the tokenizer's count.
						SupportClass.Tokenizer st = new SupportClass.Tokenizer(atrval, z.gb(507479842));
						System.String[] facenames = new System.String[st.Count];
						for (int i = 0; i < facenames.Length && st.HasMoreTokens(); i++)
						{
							facenames[i] = normalize(st.NextToken().Trim()); // "Arial, Helvetica": no blank before a name
						}
						SupportClass.PutElement(new_attrs, z.gb(507499589), facenames);
					}
					else if (atrname.Equals(z.gb(507505694)))
					{
						// Values starting with z.gb(507505675) or z.gb(507505715) are looked up in
						// FONT_SIZE_NAMES by their raw text, and the lookup result is stored
						// whether or not that key exists.
						if (atrval.StartsWith(z.gb(507505675)) || atrval.StartsWith(z.gb(507505715)))
						{
							SupportClass.PutElement(new_attrs, z.gb(507499533), FONT_SIZE_NAMES[atrval]);
						}
						else
						{
							// Other values are parsed, and an int result is treated as a size
							// step. Example: 5 gives FONT_SIZE_STEPS[5] = 24, 9 has no step and is
							// clamped to step 7 = 48, and 0 clamps to step 1 = 10. Results that
							// are not ints, such as a SizeConverter from an em value, are stored
							// as they are.
							System.Object relSize = convertToSACValue_(atrval, cssParser, scaleFactor);
							System.Object sacValue = relSize;
							if (relSize is System.Int32)
							{
								sacValue = FONT_SIZE_STEPS[relSize];
								if (sacValue == null)
								{
									System.Int32 size = (System.Int32) relSize;
									if (size < 1)
									{
										sacValue = FONT_SIZE_STEPS[1];
									}
									if (size > 7)
									{
										sacValue = FONT_SIZE_STEPS[7];
									}
								}
							}
							if (sacValue != null)
							{
								SupportClass.PutElement(new_attrs, z.gb(507499533), sacValue);
							}
						}
					}
					else if (atrname.Equals(z.gb(507499581)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499581), convertToSACValue_(atrval, cssParser, scaleFactor));
					}
				}
				else if (tag == HtmlConstants.BASEFONT)
				{
					// BASEFONT keeps only its size attribute, converted directly without the step
					// table.
					if (atrname.Equals(z.gb(507505694)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507499533), convertToSACValue_(atrval, cssParser, scaleFactor));
					}
				}
				else if (tag == HtmlConstants.LI || tag == HtmlConstants.OL || tag == HtmlConstants.UL)
				{
					
					// For LI, OL and UL three attributes are converted; z.gb(507505723) moves to
					// z.gb(507505700), the first key parseRectangleShorthand writes for the
					// z.gb(507506145) shorthand.
					if (atrname.Equals(z.gb(507505723)))
					{
						SupportClass.PutElement(new_attrs, z.gb(507505700), convertToSACValue_(atrval, cssParser, scaleFactor));
					}
					if (atrname.Equals(z.gb(507505882)))
					{
						SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor));
					}
					if (atrname.Equals(z.gb(507503187)))
					{
						SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor));
					}
				}
				else if (atrname.Equals(z.gb(507503473)))
				{
					// For tags not handled above, z.gb(507503473) is converted, the value
					// z.gb(507503106) is rewritten as z.gb(507503127), and the result goes to
					// z.gb(507499659), the key the TH default after the loop checks.
					System.Object valueObj = convertToSACValue_(atrval, cssParser, scaleFactor);
					if (z.gb(507503106).ToUpper().Equals(((string)valueObj).ToUpper()))
						valueObj = z.gb(507503127);

					SupportClass.PutElement(new_attrs, z.gb(507499659), valueObj);
				}
				else if (atrname.Equals(z.gb(507505862)))
				{
					// Page header and footer tags, and two tags matched by name, keep this
					// attribute unparsed; on all other tags it is converted.
					if (tag == HtmlConstants.PAGE_FOOTER || tag == HtmlConstants.PAGE_HEADER || tag.ToString().ToUpper().Equals(z.gb(507505906).ToUpper()) || tag.ToString().ToUpper().Equals(z.gb(507505898).ToUpper()))
					{
						SupportClass.PutElement(new_attrs, atrname, atrval);
						continue;
					}
					//else: do 'default' action and add the converted value
					SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor));
				}
				else if (atrname.Equals(z.gb(507499751)))
				{
					// parseIdent turns a plain integer here into a relative SizeConverter instead
					// of an int.
					SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor, true));
				}
				else
				{
					SupportClass.PutElement(new_attrs, atrname, convertToSACValue_(atrval, cssParser, scaleFactor));
				}
			} // end-while
			
			if (tag == HtmlConstants.TH)
			{
				// A TH with no value under z.gb(507499659) gets z.gb(507503127); this is why an
				// empty TH attribute table is not returned early.
				if (new_attrs[z.gb(507499659)] == null)
				{
					SupportClass.PutElement(new_attrs, z.gb(507499659), z.gb(507503127));
				}
			}
			return new_attrs;
		}
		
		/// <summary>Applies a property in the Declaration</summary>
		/// <param name="p">the property to be applied</param>
		/// <param name="destination">where to apply</param>
		public static void  addProperty(Declaration.Property p, Declaration destination, double scaleFactor)
		{
			
			// Values still in lexical form go through the parsing overload; already converted
			// values, such as those the shorthand helpers produce, are stored directly.
			if (p.value_Renamed is LexicalUnit)
				addProperty(p.name, (LexicalUnit) p.value_Renamed, p.important, destination, scaleFactor);
			else
			{
				// An existing entry of the same name is replaced, or kept if it is important and
				// the new one is not; only when no entry matches is the property appended.
				if (updateProperty(p.name, p, destination))
				{
					return ;
				}
				// The properties array grows by 20 slots when full: a full array of 10 is copied
				// into one of 30, and cnt stays the next free index.
				if (destination.cnt == destination.properties.Length)
				{
					Declaration.Property[] nq = new Declaration.Property[destination.properties.Length + 20];
					System.Array.Copy((System.Array) destination.properties, 0, (System.Array) nq, 0, (System.Int32) destination.properties.Length);
					destination.properties = nq;
				}
				destination.properties[destination.cnt++] = p;
			}
		}
		
		/// <summary>
		/// Converts a parsed value and stores it under name, expanding the shorthands it
		/// recognises. Each shorthand branch returns after emitting its parts through
		/// addProperty(Property), so only other names reach the store at the end, where a valueObj
		/// set by the early checks replaces the default conversion.
		/// </summary>
		public static void  addProperty(System.String name, LexicalUnit value_Renamed, bool importance, Declaration destination, double scaleFactor)
		{
			System.Object valueObj = null;
			
			// A url() value under z.gb(507503325) keeps only its string.
			if (name.Equals(z.gb(507503325)) && value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_URI)
			{
				valueObj = value_Renamed.StringValue;
			}
			
			// Nine size keywords map through FONT_SIZE_NAMES, seven to integers from 10 to 48 and
			// two to relative factors 1.17 and 0.83; the lookup uses the text as written.
			if (name.Equals(z.gb(507499533)))
			{
				System.String s = value_Renamed.ToString();
				if (s.ToUpper().Equals(z.gb(507505794).ToUpper()) || s.ToUpper().Equals(z.gb(507505843).ToUpper()) || s.ToUpper().Equals(z.gb(507505825).ToUpper()) || s.ToUpper().Equals(z.gb(507505837).ToUpper()) || s.ToUpper().Equals(z.gb(507506008).ToUpper()) || s.ToUpper().Equals(z.gb(507505988).ToUpper()) || s.ToUpper().Equals(z.gb(507506034).ToUpper()) || s.ToUpper().Equals(z.gb(507506019).ToUpper()) || s.ToUpper().Equals(z.gb(507506030).ToUpper()))
				{
					valueObj = FONT_SIZE_NAMES[(System.String) s];
				}
			}
			
			// These two names also add a copy of the same value under another name, marked
			// important whatever importance was passed in; processing then continues, so the
			// original name is stored as well.
			if (name.Equals(z.gb(507505948)))
			{
				addProperty(new Declaration.Property(z.gb(507505973), value_Renamed, true), destination, scaleFactor);
			}
			
			if (name.Equals(z.gb(507505956)))
			{
				addProperty(new Declaration.Property(z.gb(507499825), value_Renamed, true), destination, scaleFactor);
			}
			
			// A font family list becomes a string array with one entry per comma-separated group,
			// which the recursive call stores as a converted value.
			if (name.Equals(z.gb(507499589)))
			{
				System.String[] fnames = convertToArray(value_Renamed);
				addProperty(new Declaration.Property(z.gb(507499589), fnames, importance), destination, scaleFactor);
				return ;
			}
			
			if (name.Equals(z.gb(507499547)))
			{
				// Weight defaults to z.gb(507506136); an integer weight above 500 becomes
				// z.gb(507478441), so 600 maps to z.gb(507478441) while 500 keeps the default.
				valueObj = z.gb(507506136);
				if (value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER)
				{
					
					if (value_Renamed.IntegerValue > 500)
					{
						valueObj = z.gb(507478441);
					}
				}
				else
				{
					System.String stringValue = value_Renamed.ToString();
					if (stringValue.ToUpper().Equals(z.gb(507478441).ToUpper()) || stringValue.ToUpper().Equals(z.gb(507506119).ToUpper()))
					{
						valueObj = FONT_SIZE_NAMES[(System.String) stringValue];
					}
				}
			}
			
			// Four-value shorthands fill four keys in parameter order: one value fills all four,
			// two values give (a, b, a, b), three give (a, b, c, b), and four give each key its
			// own value.
			if (name.Equals(z.gb(507506162)))
			{
				parseFourDimensionShorthand(value_Renamed, importance, z.gb(507503233), z.gb(507503441), z.gb(507503341), z.gb(507503295), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506145)))
			{
				// This shorthand is split into up to three keys by parseRectangleShorthand
				// instead.
				parseRectangleShorthand(value_Renamed, importance, z.gb(507505700), z.gb(507506064), z.gb(507506058), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506083)))
			{
				parseFourDimensionShorthand(value_Renamed, importance, z.gb(507506257), z.gb(507506243), z.gb(507506295), z.gb(507506282), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506207)))
			{
				parseFourDimensionShorthand(value_Renamed, importance, z.gb(507503554), z.gb(507503403), z.gb(507503611), z.gb(507503411), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506224)))
			{
				parseFourDimensionShorthand(value_Renamed, importance, z.gb(507506213), z.gb(507506394), z.gb(507506421), z.gb(507506415), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506311)))
			{
				parseFourDimensionShorthand(value_Renamed, importance, z.gb(507503531), z.gb(507505728), z.gb(507505787), z.gb(507503539), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506360)))
			{
				// Each per-side shorthand goes through parseBackgroundPositionShorthand, which
				// sorts its units into a main value, a keyword and a colour for three keys.
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503554), z.gb(507503531), z.gb(507506213), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506347)))
			{
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503403), z.gb(507505728), z.gb(507506394), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506524)))
			{
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503611), z.gb(507505787), z.gb(507506421), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506544)))
			{
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503411), z.gb(507503539), z.gb(507506415), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507503379)))
			{
				// This name applies the same per-side parsing to all four sides, writing the same
				// twelve keys as the four branches above.
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503554), z.gb(507503531), z.gb(507506213), destination, scaleFactor);
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503403), z.gb(507505728), z.gb(507506394), destination, scaleFactor);
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503611), z.gb(507505787), z.gb(507506421), destination, scaleFactor);
				parseBackgroundPositionShorthand(value_Renamed, importance, z.gb(507503411), z.gb(507503539), z.gb(507506415), destination, scaleFactor);
				return ;
			}
			else if (name.Equals(z.gb(507506530)))
			{
				// Parses a font shorthand unit by unit into up to six parts, then emits each part
				// found as its own property. A number seen before the size is held as the weight
				// and moved to size once the z.gb(507479065) separator or a non-numeric word shows
				// it was the size.
				System.Object style = null;
				System.Object variant = null;
				System.Object weight = null;
				System.Object size = null;
				System.Object lineHeight = null;
				System.Object family = null;
				bool lineHeightNext = false;
				bool weightSet = false;
				bool sizeSet = false;
				
				do 
				{
					// The unit after the z.gb(507479065) separator is the line height, converted
					// with parseIdent so a plain integer becomes a relative factor.
					if (lineHeightNext)
					{
						lineHeightNext = false;
						lineHeight = convertToSACValue(value_Renamed, scaleFactor, true);
					}
					else
					{
						System.String lowerCase = (System.String) value_Renamed.ToString().ToLower();
						// Size keywords are taken only while no size is set; continue in a
						// do-while jumps to the loop condition, so the next unit is still fetched.
						if (!sizeSet)
						{
							if (lowerCase.ToUpper().Equals(z.gb(507505794).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507505843).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507505825).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507505837).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506008).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507505988).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506034).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506019).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506030).ToUpper()))
							{
								
								size = (System.Object) FONT_SIZE_NAMES[(System.String) lowerCase];
								sizeSet = true;
								continue; //Font size was set
							}
						}

						// Example with integer units: in [12, separator, 14, family], 12 is first
						// taken as the weight, the separator moves it to size, 14 becomes the line
						// height, and the family word ends the loop.
						if (z.gb(507479065).Equals(lowerCase))
						{
							if (weightSet && !sizeSet)
							{
								size = weight;
								weight = null;
								weightSet = false;
								sizeSet = true;
							}
							lineHeightNext = true;
						}
						else if (value_Renamed.StringValue == null)
						{
							// A unit with no string value is numeric: the first integer becomes
							// the weight while no size is set, and a non-integer number, or a
							// later integer, becomes the size if none is set yet.
							if (!weightSet && value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER && !sizeSet)
							{
								weight = convertToSACValue(value_Renamed, scaleFactor);
								weightSet = true;
							}
							else if (!sizeSet)
							{
								size = convertToSACValue(value_Renamed, scaleFactor);
								sizeSet = true;
							}
						}
						else if (lowerCase.ToUpper().Equals(z.gb(507506543).ToUpper()))
						{
							variant = lowerCase;
						}
						else if (lowerCase.ToUpper().Equals(z.gb(507478593).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506462).ToUpper()))
						{
							style = lowerCase;
						}
						else if (lowerCase.ToUpper().Equals(z.gb(507478441).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506119).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506444).ToUpper()))
						{
							weight = lowerCase;
							weightSet = true;
						}
						else if (lowerCase.ToUpper().Equals(z.gb(507506136).ToUpper()))
						{
							// z.gb(507506136) fills the first empty slot among style, variant and
							// weight, in that order.
							if (style == null)
							{
								style = lowerCase;
							}
							else if (variant == null)
							{
								variant = lowerCase;
							}
							else if (weight == null)
							{
								weight = lowerCase;
								weightSet = true;
							}
						}
						else
						{
							// Any other word is the family once a size is known, a held weight
							// being moved to size first. convertToArray reads from this unit to
							// the end of the list, so the loop stops here; words met before any
							// size is known are dropped.
							if (weightSet && value_Renamed.LexicalUnitType != org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER && !sizeSet)
							{
								size = weight;
								weight = null;
								sizeSet = true;
								weightSet = false;
							}
							if (sizeSet)
							{
                                family = (System.Object)convertToArray(value_Renamed);
								break;
							}
						}
					}
				}
				while ((value_Renamed = value_Renamed.NextLexicalUnit) != null);
				
				// The parts are already converted, so each goes straight to updateProperty and the
				// array, in this fixed order.
				if (size != null)
				{
					addProperty(new Declaration.Property(z.gb(507499533), size, importance), destination, scaleFactor);
				}
				if (style != null)
				{
					addProperty(new Declaration.Property(z.gb(507499639), style, importance), destination, scaleFactor);
				}
				if (variant != null)
				{
					addProperty(new Declaration.Property(z.gb(507499622), variant, importance), destination, scaleFactor);
				}
				if (weight != null)
				{
					addProperty(new Declaration.Property(z.gb(507499547), weight, importance), destination, scaleFactor);
				}
				if (lineHeight != null)
				{
					addProperty(new Declaration.Property(z.gb(507499751), lineHeight, importance), destination, scaleFactor);
				}
				if (family != null)
				{
					addProperty(new Declaration.Property(z.gb(507499589), family, importance), destination, scaleFactor);
				}
				return ;
			}
			else if (name.Equals(z.gb(507503146)))
			{
				// Background shorthand: each unit is classed as image, repeat, attachment, colour
				// or position, the scan stops at the first integer unit, and the parts found are
				// emitted under their own keys.
				System.Object temp_background_color = null;
				System.Object temp_background_image = null;
				System.Object temp_background_repeat = null;
				System.Object temp_background_attachment = null;
				System.Object temp_background_position_x = null;
				System.Object temp_background_position_y = null;
				do 
				{
					System.String lowerCase = (System.String) value_Renamed.ToString().ToLower();
					// This keyword sets the image to itself and, if no colour is set yet, the
					// colour to z.gb(507506471); a colour unit later in the list overwrites that.
					if (lowerCase.ToUpper().Equals(z.gb(507506490).ToUpper()))
					{
						temp_background_image = z.gb(507506490);
						if (temp_background_color == null)
						{
							temp_background_color = z.gb(507506471);
						}
					}
					else if (lowerCase.ToUpper().Equals(z.gb(507506649).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506628).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506677).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506658).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506578).ToUpper()))
					{
						temp_background_repeat = lowerCase;
					}
					else if (lowerCase.ToUpper().Equals(z.gb(507506590).ToUpper()) || lowerCase.ToUpper().Equals(z.gb(507506573).ToUpper()))
					{
						temp_background_attachment = lowerCase;
					}
					else if (lowerCase.ToUpper().Equals(z.gb(507506471).ToUpper()))
					{
						temp_background_color = lowerCase;
					}
					else if (isColor(lowerCase))
					{
						System.Object o = COLOR_MAP[(System.String) lowerCase];
						if (o != null)
						{
							temp_background_color = Color.FromArgb(255, Color.FromArgb(((System.Int32) o))); // opaque
						}
					}
					else if (value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_RGBCOLOR)
					{
						// rgb() 
						temp_background_color = convertToSACValue(value_Renamed, scaleFactor);
					}
					else if (lowerCase.ToUpper().Equals(z.gb(507506490).ToUpper()) || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_URI)
					{
						// url()
						temp_background_image = value_Renamed.StringValue;
					}
					else if (lowerCase.ToUpper().Equals(z.gb(507506617).ToUpper()))
					{
						// Units equal to z.gb(507506617) are skipped; continue goes to the loop
						// condition, which advances to the next unit.
						continue;
					}
					else if (value_Renamed.LexicalUnitType != org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER)
					{
						// Any other non-integer unit is a position: the first goes to x and each
						// later one to y, so with three such units the last wins for y.
						if (temp_background_position_x != null)
						{
							temp_background_position_y = convertToSACValue(value_Renamed, scaleFactor);
						}
						else
						{
							temp_background_position_x = convertToSACValue(value_Renamed, scaleFactor);
						}
					}
					else
					{
						// An integer unit ends the scan; units after it are ignored.
						break;
					}
				}
				while ((value_Renamed = value_Renamed.NextLexicalUnit) != null);
				
				if (temp_background_color != null)
				{
					addProperty(new Declaration.Property(z.gb(507499857), temp_background_color, importance), destination, scaleFactor);
				}
				if (temp_background_image != null)
				{
					addProperty(new Declaration.Property(z.gb(507503325), temp_background_image, importance), destination, scaleFactor);
				}
				if (temp_background_repeat != null)
				{
					addProperty(new Declaration.Property(z.gb(507506599), temp_background_repeat, importance), destination, scaleFactor);
				}
				if (temp_background_attachment != null)
				{
					addProperty(new Declaration.Property(z.gb(507504735), temp_background_attachment, importance), destination, scaleFactor);
				}
				if (temp_background_position_x != null)
				{
					addProperty(new Declaration.Property(z.gb(507504763), temp_background_position_x, importance), destination, scaleFactor);
				}
				if (temp_background_position_y != null)
				{
					addProperty(new Declaration.Property(z.gb(507504663), temp_background_position_y, importance), destination, scaleFactor);
				}
				return ;
			}
			else if (name.Equals(z.gb(507504691)))
			{
				// Position shorthand: up to two lengths become x then y; before any length,
				// keywords choose their axis, and the scan stops at z.gb(507506617) or after the
				// second length.
				System.Object x = null;
				System.Object y = null;
				bool lengthFound = false;
				
				do 
				{
					System.String s = value_Renamed.ToString().ToLower();
					if (s.ToUpper().Equals(z.gb(507506617).ToUpper()))
					{
						break;
					}
					// Only these eight unit types count as lengths; em and percentage values take
					// the keyword path below.
					if (value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_INTEGER || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_PIXEL || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_REAL || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_INCH || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_POINT || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_PICA || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_MILLIMETER || value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_CENTIMETER)
					{
						lengthFound = true;
						if (x != null)
						{
							if (y == null)
							{
								y = convertToSACValue(value_Renamed, scaleFactor);
							}
							break;
						}
						x = convertToSACValue(value_Renamed, scaleFactor);
					}
					else if (!lengthFound)
					{
						// The first two keywords set y and the next two set x, with continue
						// advancing to the next unit; any other unit goes to x if y is already
						// set, otherwise to y.
						System.Object keyword = convertToSACValue(value_Renamed, scaleFactor);
						if (keyword != null && keyword.ToString() != null)
						{
							if (z.gb(507499973).ToUpper().Equals(keyword.ToString().ToUpper()))
							{
								y = keyword;
								continue;
							}
							if (z.gb(507499983).ToUpper().Equals(keyword.ToString().ToUpper()))
							{
								y = keyword;
								continue;
							}
							if (z.gb(507499820).ToUpper().Equals(keyword.ToString().ToUpper()))
							{
								x = keyword;
								continue;
							}
							if (z.gb(507499993).ToUpper().Equals(keyword.ToString().ToUpper()))
							{
								x = keyword;
								continue;
							}
						}
						if (y != null)
						{
							x = convertToSACValue(value_Renamed, scaleFactor);
						}
						else
						{
							y = convertToSACValue(value_Renamed, scaleFactor);
						}
					}
				}
				while ((value_Renamed = value_Renamed.NextLexicalUnit) != null);
				
				// When only one axis was found, the other is defaulted to z.gb(507503127); with
				// neither found, nothing is stored.
				if (x != null)
				{
					addProperty(new Declaration.Property(z.gb(507504763), x, importance), destination, scaleFactor);
					if (y == null)
					{
						addProperty(new Declaration.Property(z.gb(507504663), z.gb(507503127), importance), destination, scaleFactor);
					}
				}
				if (y != null)
				{
					addProperty(new Declaration.Property(z.gb(507504663), y, importance), destination, scaleFactor);
					if (x == null)
					{
						addProperty(new Declaration.Property(z.gb(507504763), z.gb(507503127), importance), destination, scaleFactor);
					}
				}
				return ;
			}
			// Plain path: the line height key converts with parseIdent so integers become relative
			// factors, and every other name uses the default conversion unless valueObj was set
			// above.
			Declaration.Property p = null;
			if (valueObj == null)
			{
				if (name.Equals(z.gb(507499751)))
				{
					p = new Declaration.Property(name, convertToSACValue(value_Renamed, scaleFactor, true), importance);
				}
				else
				{
					p = new Declaration.Property(name, convertToSACValue(value_Renamed, scaleFactor), importance);
				}
			}
			else
			{
				p = new Declaration.Property(name, valueObj, importance);
			}
			
			if (updateProperty(name, p, destination))
			{
				return ;
			}
			if (destination.cnt == destination.properties.Length)
			{
				Declaration.Property[] nq = new Declaration.Property[destination.properties.Length + 20];
				System.Array.Copy((System.Array) destination.properties, 0, (System.Array) nq, 0, (System.Int32) destination.properties.Length);
				destination.properties = nq;
			}
			destination.properties[destination.cnt++] = p;
		}
		
		/// <summary>Searches for a property that will be replaces
		/// This is important for e.g. the border: if one value is set individual
		/// for a side the shorthand element cannot replace this property only if
		/// it is given after this property.
		/// </summary>
		/// <param name="name">of the property to be updated</param>
		/// <param name="newOne">the new propert of same type</param>
		/// <param name="destination">where to apply</param>
		public static bool updateProperty(System.String name, Declaration.Property newOne, Declaration destination)
		{
			// Linear scan over the first cnt slots; stored names are compared with the lowercased
			// name, so a match needs the stored name to be lowercase.
			for (int i = 0; i < destination.cnt; i++)
			{
				if (destination.properties[i] != null)
				{
					// is this a perfect hit ?
					if (destination.properties[i].name.Equals(name.ToLower()))
					{
						// Returning true tells the caller not to append, so the important entry
						// survives and the new one is discarded.
						if (destination.properties[i].important && !newOne.important)
						{
							// ignore, cause the old one was 'more important'
							// and there can at most be 1 'more important'
							return true;
						}
						// found a property that can be replaced
						destination.properties[i] = newOne;
						return true;
					}
				}
			}
			// no perfect hit
			return false;
		}
		
		/// <summary>
		/// Splits a list into up to three parts: units starting with z.gb(507505715) are skipped,
		/// z.gb(507504685) or z.gb(507504856) goes to top, URIs go to bottom, z.gb(507506490) goes
		/// to allSides the first time and to bottom after that, and any other unit becomes the
		/// allSides value, later ones overwriting earlier ones. Values are kept as lowercase text,
		/// not converted.
		/// </summary>
		private static void  parseRectangleShorthand(LexicalUnit value_Renamed, bool importance, System.String allSides, System.String top, System.String bottom, Declaration destination, double scaleFactor)
		{
			System.Object t = null;
			System.Object r = null;
			System.Object b = null;
			do 
			{
				System.String s = value_Renamed.ToString().ToLower();
				if (!s.StartsWith(z.gb(507505715)))
				{
	                if (s.ToUpper().Equals(z.gb(507504685).ToUpper()) || s.ToUpper().Equals(z.gb(507504856).ToUpper()))
	                {
						r = s;
					}
					else if (s.ToUpper().Equals(z.gb(507506490).ToUpper()))
					{
						if (t == null)
						{
							t = s;
						}
						else
						{
							b = s;
						}
					}
					else if (value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_URI)
					{
						b = value_Renamed.StringValue;
					}
					else
						t = s;
				}
			}
			while ((value_Renamed = value_Renamed.NextLexicalUnit) != null);
			if (t != null)
			{
				addProperty(new Declaration.Property(allSides, t, importance), destination, scaleFactor);
			}
			if (r != null)
			{
				addProperty(new Declaration.Property(top, r, importance), destination, scaleFactor);
			}
			if (b != null)
			{
				addProperty(new Declaration.Property(bottom, b, importance), destination, scaleFactor);
			}
		}
		
		/// <summary>
		/// Splits a per-side shorthand into three parts: rgb() units and CSS_COLORS names are
		/// converted into the bottom value, the first of three keywords becomes the allSides value,
		/// the first of nine keywords becomes the top value, and other units are converted into the
		/// allSides value, the last one winning. z.gb(507506490) also sets the allSides value to 0
		/// when none is set yet.
		/// </summary>
		private static void  parseBackgroundPositionShorthand(LexicalUnit value_Renamed, bool importance, System.String allSides, System.String top, System.String bottom, Declaration destination, double scaleFactor)
		{
			System.Object t = null;
			System.Object r = null;
			System.Object b = null;
			do 
			{
				System.String s = value_Renamed.ToString().ToLower();
				
				if (value_Renamed.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_RGBCOLOR || isColor(s))
				{
					b = convertToSACValue(value_Renamed, scaleFactor);
				}
				else if (s.ToUpper().Equals(z.gb(507504838).ToUpper()) || s.ToUpper().Equals(z.gb(507505837).ToUpper()) || s.ToUpper().Equals(z.gb(507504883).ToUpper()))
				{
					if (r == null)
					{
						r = s;
					}
				}
				else
				{
					if (s.ToUpper().Equals(z.gb(507506490).ToUpper()) && r == null)
					{
						r = 0;
					}
					
					if (s.ToUpper().Equals(z.gb(507506490).ToUpper()) || s.ToUpper().Equals(z.gb(507504895).ToUpper()) || s.ToUpper().Equals(z.gb(507504874).ToUpper()) || s.ToUpper().Equals(z.gb(507503495).ToUpper()) || s.ToUpper().Equals(z.gb(507504793).ToUpper()) || s.ToUpper().Equals(z.gb(507504772).ToUpper()) || s.ToUpper().Equals(z.gb(507504819).ToUpper()) || s.ToUpper().Equals(z.gb(507504831).ToUpper()) || s.ToUpper().Equals(z.gb(507504811).ToUpper()))
					{
						
						if (t == null)
						{
							t = s;
						}
					}
					else
					{
						r = convertToSACValue(value_Renamed, scaleFactor);
					}
				}
			}
			while ((value_Renamed = value_Renamed.NextLexicalUnit) != null);
			if (r != null)
			{
				addProperty(new Declaration.Property(allSides, r, importance), destination, scaleFactor);
			}
			if (t != null)
			{
				addProperty(new Declaration.Property(top, t, importance), destination, scaleFactor);
			}
			if (b != null)
			{
				addProperty(new Declaration.Property(bottom, b, importance), destination, scaleFactor);
			}
		}
		
		/// <summary>
		/// Reads up to four values and writes them to the four keys in parameter order. Example:
		/// units 1 2 3 give 1, 2, 3 and 2, because a missing fourth value copies the second and a
		/// missing third copies the first.
		/// </summary>
		private static System.Object parseFourDimensionShorthand(LexicalUnit value_Renamed, bool importance, System.String allSides, System.String top, System.String right, System.String bottom, Declaration destination, double scaleFactor)
		{
			// Each read is preceded by forwardIterate, so a skipped unit does not count toward the
			// four values.
			value_Renamed = forwardIterate(value_Renamed);
			System.Object topValue = convertToSACValue(value_Renamed, scaleFactor);
			System.Object rightValue = topValue;
			System.Object bottomValue = topValue;
			System.Object leftValue = topValue;
			if (value_Renamed != null)
			{
				value_Renamed = value_Renamed.NextLexicalUnit;
				value_Renamed = forwardIterate(value_Renamed);
				if (value_Renamed != null)
				{
					// The second value stands for both the second and fourth positions until a
					// fourth value is read.
					rightValue = leftValue = convertToSACValue(value_Renamed, scaleFactor);
					value_Renamed = value_Renamed.NextLexicalUnit;
					value_Renamed = forwardIterate(value_Renamed);
					if (value_Renamed != null)
					{
						bottomValue = convertToSACValue(value_Renamed, scaleFactor);
						value_Renamed = value_Renamed.NextLexicalUnit;
						value_Renamed = forwardIterate(value_Renamed);
						if (value_Renamed != null)
						{
							leftValue = convertToSACValue(value_Renamed, scaleFactor);
						}
					}
				}
			}
			// The results are stored as already converted values. The return value is the
			// conversion of the fourth unit when one was read, and null otherwise.
			addProperty(new Declaration.Property(allSides, topValue, importance), destination, scaleFactor);
			addProperty(new Declaration.Property(top, rightValue, importance), destination, scaleFactor);
			addProperty(new Declaration.Property(right, bottomValue, importance), destination, scaleFactor);
			addProperty(new Declaration.Property(bottom, leftValue, importance), destination, scaleFactor);
			//the next attribute is expected to be the shorthands spacing value
			return convertToSACValue(value_Renamed, scaleFactor);
		}
		
		
		/// <summary>
		/// Moves past units whose text has at least two characters, starts with z.gb(507505715) and
		/// has a non-digit second character; it stops at the first other unit, so that prefix
		/// followed by a digit is kept as a value, and returns null at the end of the list.
		/// </summary>
		private static LexicalUnit forwardIterate(LexicalUnit unit)
		{
			while (unit != null)
			{
				System.String value_Renamed = unit.ToString();
				//is signedInteger
				if (value_Renamed.Length < 2)
					break;
				else if (!value_Renamed.StartsWith(z.gb(507505715)) || System.Char.IsDigit(value_Renamed, 1))
					break;
				else
					unit = unit.NextLexicalUnit;
			}
			return unit;
		}
		
		/// <summary>
		/// If COLORS is null this rebuilds all three tables, including new FONT_SIZE_STEPS and
		/// FONT_SIZE_NAMES instances.
		/// </summary>
		public static Hashtable COLOR_MAP
		{
			get
			{
				if (COLORS == null)
				{
					doStatic_conversions();
				}
				return COLORS;
			}
			
		}
		
		/// <summary>
		/// Case-insensitive linear search of CSS_COLORS; null gives false.
		/// </summary>
		public static bool isColor(System.String color)
		{
			if (color == null)
				return false;
			
			color = color.ToLower();
			for (int i = 0; i < CSS_COLORS.Length; i++)
			{
				if (CSS_COLORS[i].ToUpper().Equals(color.ToUpper()))
					return true;
			}
			return false;
		}

        /// <summary>
        /// Builds one string per comma-separated group of a font family list. A first pass counts
        /// commas to size the array; the second appends each string or identifier unit followed by
        /// z.gb(507478452) and trims a group when a comma or the end is reached. Example: units [a,
        /// b, comma, c] give two entries, the first built from a and b. Units of other types are
        /// left out; the list must not be null.
        /// </summary>
        private static string[] convertToArray(LexicalUnit list)
        {
            LexicalUnit val = list;
            int len = 1;
            //count the number of string elements
            //the (string) family value looks like 'courier new', serif, sans-serif
            //The result is a value having quotes and/or comma
            //=> LexicalUnit.SAC_OPERATOR_COMMA is an indicator for a new family name

            do
            {
                if (val.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_OPERATOR_COMMA)
                    len++;
            }
            while ((val = val.NextLexicalUnit) != null);

            string[] result = new string[len];
            val = list;
            len = 0;
            // result[0] starts empty so += can append to it; each comma starts the next slot the
            // same way.
            result[0] = "";

            do
            {
                if (val.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_STRING_VALUE ||
                    val.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_IDENT)
                {
                    result[len] += val.StringValue + z.gb(507478452);
                }

                if (val.LexicalUnitType == org.w3c.css.sac.LexicalUnit_Fields.SAC_OPERATOR_COMMA)
                {
                    result[len] = result[len].Trim();
                    len++;
                    result[len] = "";
                }

            }
            while ((val = val.NextLexicalUnit) != null);

            result[len] = result[len].Trim();
            return result;

        }
		
		
		/// <summary>
		/// Formats a byte count with a unit suffix and up to two decimal digits. The thresholds are
		/// strict, so exactly 1024 bytes is written as a plain count; 1 has its own fixed string,
		/// and every other count up to 1024, zero and negatives included, gets the count plus a
		/// suffix.
		/// </summary>
		public static System.String formatNumber(long number)
		{
			// size of 1 KB is 1024 bytes 
			long KB_SIZE = 1024;
			// size of 1 MB is 1024 * 1024 bytes 
			long MB_SIZE = 1048576;
			// size of 1 GB is 1024 * 1024 * 1024 bytes 
			long GB_SIZE = 1073741824;
			long intPart;
			System.String decPart;
			System.String unit;
			if (number > GB_SIZE)
			{
				intPart = number / GB_SIZE;
				// Decimals are the remainder divided by a hundredth of the unit, padded to two
				// digits; GB_SIZE / 100 is 10737418 by integer division.
				decPart = (number % GB_SIZE / (GB_SIZE / 100)).ToString("D2");
				unit = z.gb(507504982);
			}
			else if (number > MB_SIZE)
			{
				intPart = number / MB_SIZE;
				// For megabytes the divisor is 1048576 / 10000 = 104 by integer division and the
				// result is padded to four digits; only the first two are kept below. Example:
				// 1572864 bytes leaves 524288 / 104 = 5041, so decPart becomes 50.
				decPart = (number % MB_SIZE / (MB_SIZE / 10000)).ToString("D4");
				unit = z.gb(507504960);
			}
			else if (number > KB_SIZE)
			{
				intPart = number / KB_SIZE;
				// Example: 1536 bytes gives intPart 1 and 512 / 10 = 51; 2047 bytes gives 1023 /
				// 10 = 102, cut to 10 by the length check.
				decPart = (number % KB_SIZE / (KB_SIZE / 100)).ToString("D2");
				unit = z.gb(507504970);
			}
			else
			{
				if (number == 1)
				{
					return z.gb(507505012);
				}
				else
				{
					return System.Convert.ToString(number) + z.gb(507504995);
				}
			}
			if (decPart.Length > 2)
			{
				decPart = decPart.Substring(0, 2);
			}
			// Two copies of z.gb(507505006) mean no decimals are shown; a single trailing one is
			// dropped, leaving one digit after the z.gb(507479842) separator.
			if ((z.gb(507505006) + z.gb(507505006)).Equals(decPart))
			{
				decPart = System.String.Empty;
			}
			else if (decPart.EndsWith(z.gb(507505006)))
			{
				decPart = z.gb(507479842) + decPart.Substring(0, 1);
			}
			else
			{
				decPart = z.gb(507479842) + decPart;
			}
			return System.Convert.ToString(intPart) + decPart + unit;
		}
		
		/// <summary>
		/// Creates new instances of all three tables and fills them, so the Count checks below run
		/// on the fresh tables. Called from the static constructor and from COLOR_MAP when COLORS
		/// is null.
		/// </summary>
		private static void  doStatic_conversions()
		{
			// make sure all this 'statics' are built
			
			COLORS = new Hashtable();
			FONT_SIZE_STEPS = new Hashtable();
			FONT_SIZE_NAMES = new Hashtable();
			
			// Colour values are packed 24-bit RGB integers; the last entry maps z.gb(507506471) to
			// null, so looking it up gives null just as for an unknown name.
			if (COLORS.Count == 0)
			{
				SupportClass.PutElement(COLORS, z.gb(507502926), 0);
				SupportClass.PutElement(COLORS, z.gb(507502878), 32768);
				SupportClass.PutElement(COLORS, z.gb(507503088), 12632256);
				SupportClass.PutElement(COLORS, z.gb(507502858), 65280);
				SupportClass.PutElement(COLORS, z.gb(507502869), 8421504);
				SupportClass.PutElement(COLORS, z.gb(507502895), 8421376);
				SupportClass.PutElement(COLORS, z.gb(507503080), 16777215);
				SupportClass.PutElement(COLORS, z.gb(507502996), 16776960);
				SupportClass.PutElement(COLORS, z.gb(507502903), 8388608);
				SupportClass.PutElement(COLORS, z.gb(507502882), 128);
				SupportClass.PutElement(COLORS, z.gb(507503046), 16711680);
				SupportClass.PutElement(COLORS, z.gb(507502970), 255);
				SupportClass.PutElement(COLORS, z.gb(507503067), 8388736);
				SupportClass.PutElement(COLORS, z.gb(507503103), 32896);
				SupportClass.PutElement(COLORS, z.gb(507502951), 16711935);
				SupportClass.PutElement(COLORS, z.gb(507502917), 65535);
				SupportClass.PutElement(COLORS, z.gb(507506471), null);
			}
			if (FONT_SIZE_STEPS.Count == 0)
			{
				// Steps 1 to 7 map to integer sizes; the same seven numbers are the values of the
				// first seven named sizes below.
				SupportClass.PutElement(FONT_SIZE_STEPS, 1, 10);
				SupportClass.PutElement(FONT_SIZE_STEPS, 2, 13);
				SupportClass.PutElement(FONT_SIZE_STEPS, 3, 16);
				SupportClass.PutElement(FONT_SIZE_STEPS, 4, 18);
				SupportClass.PutElement(FONT_SIZE_STEPS, 5, 24);
				SupportClass.PutElement(FONT_SIZE_STEPS, 6, 32);
				SupportClass.PutElement(FONT_SIZE_STEPS, 7, 48);
			}
			if (FONT_SIZE_NAMES.Count == 0)
			{
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507505794), 10);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507505843), 13);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507505825), 16);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507505837), 18);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507506008), 24);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507505988), 32);
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507506034), 48);
				// The remaining named sizes are relative SizeConverter factors with the em flag,
				// ranging from 0.65 to 3.
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507506019), new CssRuntime.SizeConverter(1.17, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507506030), new CssRuntime.SizeConverter(0.83, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504918), new CssRuntime.SizeConverter(0.65, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504897), new CssRuntime.SizeConverter(0.83, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504904), new CssRuntime.SizeConverter(1.17, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504947), new CssRuntime.SizeConverter(1.5, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504954), new CssRuntime.SizeConverter(2, true));
				SupportClass.PutElement(FONT_SIZE_NAMES, z.gb(507504933), new CssRuntime.SizeConverter(3, true));
			}
		}
	}
}
