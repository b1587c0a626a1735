/*
 * Holds a parsed element list and provides static helpers that turn character references in HTML
 * text into characters and strip matching delimiters from tokens. The static constructor fills one
 * shared Hashtable before any member is used: each name string maps to a character code, and some
 * numeric codes map to a different code. replaceEntities scans the text for a marker string and
 * reads up to the next semicolon. It resolves the text in between as a numeric or named reference
 * through that table and copies anything it cannot resolve back unchanged. Only the static
 * initialisation writes the table; afterwards it is only read.
 */
namespace org.dorterex.html.parser{
	using org.dorterex.html.parser.tokens;
	using System;
	using System.Collections;
	using z=org.dorterex.elbevio.Localizer;
	
	
	public class FlatDocument{
		
		/// <summary>
		/// Shared lookup table with two kinds of keys: name strings, whose values are character
		/// codes, and boxed Int32 codes, which redirect one numeric reference to another code.
		/// Hashtable compares keys with Equals, so a string key never matches an Int32 key, and
		/// both kinds share one table without clashing.
		/// </summary>
		private static Hashtable entities;
		
		/// <summary>
		/// Read once from a process environment variable in the static constructor;
		/// Environment.GetEnvironmentVariable yields null when that variable is not set.
		/// </summary>
		public static readonly System.String NEWLINE;
		
		/// <summary>
		/// Element list passed to the constructor; the same reference is kept rather than copied,
		/// and the Elements property returns it.
		/// </summary>
		public org.dorterex.html.parser.tokens.Elements elements;
		
		static FlatDocument() {
			{
				NEWLINE = System.Environment.GetEnvironmentVariable(z.gb(507451588));
				{
					// The table must exist before the addEntity calls below, since each call
					// writes into it.
					entities = new Hashtable();
					// Each call passes a name key, a source code and a target code. Where the two
					// codes are equal, only the name is stored, so a numeric reference such as
					// code 160 is not in the table and is later used as-is.
					addEntity(z.gb(507451643), 39, 39);
					addEntity(z.gb(507451620), 160, 160);
					addEntity(z.gb(507451537), 161, 161);
					addEntity(z.gb(507489007), 162, 162);
					addEntity(z.gb(507451549), 163, 163);
					addEntity(z.gb(507451529), 164, 164);
					addEntity(z.gb(507495277), 165, 165);
					addEntity(z.gb(507451572), 166, 166);
					addEntity(z.gb(507451555), 167, 167);
					addEntity(z.gb(507451564), 168, 168);
					addEntity(z.gb(507451734), 169, 169);
					addEntity(z.gb(507451715), 170, 170);
					addEntity(z.gb(507451724), 171, 171);
					addEntity(z.gb(507451768), 172, 172);
					addEntity(z.gb(507451746), 173, 173);
					addEntity(z.gb(507451756), 174, 174);
					addEntity(z.gb(507451670), 175, 175);
					addEntity(z.gb(507451651), 176, 176);
					addEntity(z.gb(507451661), 177, 177);
					addEntity(z.gb(507451704), 178, 178);
					addEntity(z.gb(507451685), 179, 179);
					addEntity(z.gb(507485840), 180, 180);
					addEntity(z.gb(507451694), 181, 181);
					addEntity(z.gb(507451866), 182, 182);
					addEntity(z.gb(507451847), 183, 183);
					addEntity(z.gb(507451890), 184, 184);
					addEntity(z.gb(507451902), 185, 185);
					addEntity(z.gb(507451883), 186, 186);
					addEntity(z.gb(507451796), 187, 187);
					addEntity(z.gb(507451776), 188, 188);
					addEntity(z.gb(507451791), 189, 189);
					addEntity(z.gb(507451834), 190, 190);
					addEntity(z.gb(507451817), 191, 191);
					addEntity(z.gb(507481729), 192, 192);
					addEntity(z.gb(507481704), 193, 193);
					addEntity(z.gb(507451988), 194, 194);
					addEntity(z.gb(507481906), 195, 195);
					addEntity(z.gb(507451968), 196, 196);
					addEntity(z.gb(507481977), 197, 197);
					addEntity(z.gb(507451981), 198, 198);
					addEntity(z.gb(507452025), 199, 199);
					addEntity(z.gb(507480546), 200, 200);
					addEntity(z.gb(507480394), 201, 201);
					addEntity(z.gb(507452004), 202, 202);
					addEntity(z.gb(507451920), 203, 203);
					addEntity(z.gb(507483155), 204, 204);
					addEntity(z.gb(507481081), 205, 205);
					addEntity(z.gb(507451933), 206, 206);
					addEntity(z.gb(507451913), 207, 207);
					addEntity(z.gb(507451954), 208, 208);
					addEntity(z.gb(507483760), 209, 209);
					addEntity(z.gb(507483813), 210, 210);
					addEntity(z.gb(507483705), 211, 211);
					addEntity(z.gb(507451964), 212, 212);
					addEntity(z.gb(507484140), 213, 213);
					addEntity(z.gb(507451944), 214, 214);
					addEntity(z.gb(507481166), 215, 215);
					addEntity(z.gb(507483950), 216, 216);
					addEntity(z.gb(507485244), 217, 217);
					addEntity(z.gb(507483042), 218, 218);
					addEntity(z.gb(507452117), 219, 219);
					addEntity(z.gb(507452097), 220, 220);
					addEntity(z.gb(507485585), 221, 221);
					addEntity(z.gb(507452106), 222, 222);
					addEntity(z.gb(507452150), 223, 223);
					addEntity(z.gb(507489823), 224, 224);
					addEntity(z.gb(507485892), 225, 225);
					addEntity(z.gb(507452130), 226, 226);
					addEntity(z.gb(507488469), 227, 227);
					addEntity(z.gb(507452142), 228, 228);
					addEntity(z.gb(507490117), 229, 229);
					addEntity(z.gb(507452059), 230, 230);
					addEntity(z.gb(507452039), 231, 231);
					addEntity(z.gb(507491890), 232, 232);
					addEntity(z.gb(507491928), 233, 233);
					addEntity(z.gb(507452082), 234, 234);
					addEntity(z.gb(507452094), 235, 235);
					addEntity(z.gb(507491169), 236, 236);
					addEntity(z.gb(507490981), 237, 237);
					addEntity(z.gb(507452075), 238, 238);
					addEntity(z.gb(507452247), 239, 239);
					addEntity(z.gb(507492301), 240, 240);
					addEntity(z.gb(507494229), 241, 241);
					addEntity(z.gb(507494356), 242, 242);
					addEntity(z.gb(507494242), 243, 243);
					addEntity(z.gb(507452224), 244, 244);
					addEntity(z.gb(507492725), 245, 245);
					addEntity(z.gb(507452236), 246, 246);
					addEntity(z.gb(507491699), 247, 247);
					addEntity(z.gb(507492516), 248, 248);
					addEntity(z.gb(507494850), 249, 249);
					addEntity(z.gb(507494662), 250, 250);
					addEntity(z.gb(507452281), 251, 251);
					addEntity(z.gb(507452261), 252, 252);
					addEntity(z.gb(507495260), 253, 253);
					addEntity(z.gb(507496445), 254, 254);
					addEntity(z.gb(507452270), 255, 255);
					// The two codes differ here, so besides the name, numeric key 131 is stored
					// with value 402. A decimal reference reading 131 therefore comes out as
					// character 402 rather than character 131.
					addEntity(z.gb(507452187), 131, 402);
					addEntity(z.gb(507481790), 913, 913);
					addEntity(z.gb(507482075), 914, 914);
					addEntity(z.gb(507480785), 915, 915);
					addEntity(z.gb(507480267), 916, 916);
					addEntity(z.gb(507480489), 917, 917);
					addEntity(z.gb(507485732), 918, 918);
					addEntity(z.gb(507480695), 919, 919);
					addEntity(z.gb(507483125), 920, 920);
					addEntity(z.gb(507483180), 921, 921);
					addEntity(z.gb(507483301), 922, 922);
					addEntity(z.gb(507483503), 923, 923);
					addEntity(z.gb(507483527), 924, 924);
					addEntity(z.gb(507483665), 925, 925);
					addEntity(z.gb(507485683), 926, 926);
					addEntity(z.gb(507483919), 927, 927);
					addEntity(z.gb(507484095), 928, 928);
					addEntity(z.gb(507482166), 929, 929);
					addEntity(z.gb(507482911), 931, 931);
					addEntity(z.gb(507482942), 932, 932);
					addEntity(z.gb(507485337), 933, 933);
					addEntity(z.gb(507484085), 934, 934);
					addEntity(z.gb(507480090), 935, 935);
					addEntity(z.gb(507484070), 936, 936);
					addEntity(z.gb(507483920), 937, 937);
					addEntity(z.gb(507489846), 945, 945);
					addEntity(z.gb(507488506), 946, 946);
					addEntity(z.gb(507490591), 947, 947);
					addEntity(z.gb(507491564), 948, 948);
					addEntity(z.gb(507492213), 949, 949);
					addEntity(z.gb(507495315), 950, 950);
					addEntity(z.gb(507492306), 951, 951);
					addEntity(z.gb(507496386), 952, 952);
					addEntity(z.gb(507491240), 953, 953);
					addEntity(z.gb(507493423), 954, 954);
					addEntity(z.gb(507493524), 955, 955);
					addEntity(z.gb(507493803), 956, 956);
					addEntity(z.gb(507494208), 957, 957);
					addEntity(z.gb(507495085), 958, 958);
					addEntity(z.gb(507494331), 959, 959);
					addEntity(z.gb(507493054), 960, 960);
					addEntity(z.gb(507495786), 961, 961);
					addEntity(z.gb(507452164), 962, 962);
					addEntity(z.gb(507495986), 963, 963);
					addEntity(z.gb(507496223), 964, 964);
					addEntity(z.gb(507495034), 965, 965);
					addEntity(z.gb(507493003), 966, 966);
					addEntity(z.gb(507489107), 967, 967);
					addEntity(z.gb(507493182), 968, 968);
					addEntity(z.gb(507494289), 969, 969);
					addEntity(z.gb(507452211), 977, 977);
					addEntity(z.gb(507452192), 978, 978);
					addEntity(z.gb(507452204), 982, 982);
					// Code 149 is redirected to 8226 in the same way; numeric references to 133
					// and 153 below are likewise rewritten to 8230 and 8482.
					addEntity(z.gb(507452374), 149, 8226);
					addEntity(z.gb(507452355), 133, 8230);
					addEntity(z.gb(507452366), 8242, 8242);
					addEntity(z.gb(507452410), 8243, 8243);
					addEntity(z.gb(507452390), 8254, 8254);
					addEntity(z.gb(507452306), 8260, 8260);
					addEntity(z.gb(507452318), 8472, 8472);
					addEntity(z.gb(507508126), 8465, 8465);
					addEntity(z.gb(507452301), 8476, 8476);
					addEntity(z.gb(507452342), 153, 8482);
					addEntity(z.gb(507452322), 8501, 8501);
					addEntity(z.gb(507454544), 8592, 8592);
					addEntity(z.gb(507454557), 8593, 8593);
					addEntity(z.gb(507454534), 8594, 8594);
					addEntity(z.gb(507454579), 8595, 8595);
					addEntity(z.gb(507454588), 8596, 8596);
					addEntity(z.gb(507454569), 8629, 8629);
					addEntity(z.gb(507454485), 8656, 8656);
					addEntity(z.gb(507454494), 8657, 8657);
					addEntity(z.gb(507454475), 8658, 8658);
					addEntity(z.gb(507454516), 8659, 8659);
					addEntity(z.gb(507454497), 8660, 8660);
					addEntity(z.gb(507454506), 8704, 8704);
					addEntity(z.gb(507454681), 8706, 8706);
					addEntity(z.gb(507454658), 8707, 8707);
					addEntity(z.gb(507502937), 8709, 8709);
					addEntity(z.gb(507454670), 8711, 8711);
					addEntity(z.gb(507454714), 8712, 8712);
					addEntity(z.gb(507454695), 8713, 8713);
					addEntity(z.gb(507454611), 8715, 8715);
					addEntity(z.gb(507454618), 8719, 8719);
					addEntity(z.gb(507454599), 8721, 8721);
					addEntity(z.gb(507493760), 8722, 8722);
					addEntity(z.gb(507454641), 8727, 8727);
					addEntity(z.gb(507454652), 8730, 8730);
					addEntity(z.gb(507454632), 8733, 8733);
					addEntity(z.gb(507454805), 8734, 8734);
					addEntity(z.gb(507454785), 8736, 8736);
					addEntity(z.gb(507454795), 8743, 8743);
					addEntity(z.gb(507454837), 8744, 8744);
					addEntity(z.gb(507454844), 8745, 8745);
					addEntity(z.gb(507454822), 8746, 8746);
					addEntity(z.gb(507454736), 8747, 8747);
					addEntity(z.gb(507454746), 8756, 8756);
					addEntity(z.gb(507454729), 8764, 8764);
					addEntity(z.gb(507454771), 8773, 8773);
					addEntity(z.gb(507454780), 8776, 8776);
					addEntity(z.gb(507454760), 8800, 8800);
					addEntity(z.gb(507454931), 8801, 8801);
					addEntity(z.gb(507454943), 8804, 8804);
					addEntity(z.gb(507454918), 8805, 8805);
					addEntity(z.gb(507507562), 8834, 8834);
					addEntity(z.gb(507450603), 8835, 8835);
					addEntity(z.gb(507454961), 8836, 8836);
					addEntity(z.gb(507454970), 8838, 8838);
					addEntity(z.gb(507454951), 8839, 8839);
					addEntity(z.gb(507454864), 8853, 8853);
					addEntity(z.gb(507454876), 8855, 8855);
					addEntity(z.gb(507454859), 8869, 8869);
					addEntity(z.gb(507454900), 8901, 8901);
					addEntity(z.gb(507454881), 8968, 8968);
					addEntity(z.gb(507454893), 8969, 8969);
					addEntity(z.gb(507455065), 8970, 8970);
					addEntity(z.gb(507455044), 8971, 8971);
					addEntity(z.gb(507455091), 9001, 9001);
					addEntity(z.gb(507455100), 9002, 9002);
					addEntity(z.gb(507455081), 9674, 9674);
					addEntity(z.gb(507454995), 9824, 9824);
					addEntity(z.gb(507455006), 9827, 9827);
					addEntity(z.gb(507454986), 9829, 9829);
					addEntity(z.gb(507455033), 9830, 9830);
					addEntity(z.gb(507455013), 34, 34);
					addEntity(z.gb(507455022), 38, 38);
					addEntity(z.gb(507455192), 60, 60);
					addEntity(z.gb(507455171), 62, 62);
					// This and the following calls redirect further low codes, for example 140 to
					// 338 and 128 to 8364, each alongside its name entry.
					addEntity(z.gb(507455178), 140, 338);
					addEntity(z.gb(507455222), 156, 339);
					addEntity(z.gb(507482794), 138, 352);
					addEntity(z.gb(507495873), 154, 353);
					addEntity(z.gb(507455202), 159, 376);
					addEntity(z.gb(507455215), 136, 710);
					addEntity(z.gb(507494416), 152, 732);
					addEntity(z.gb(507455128), 8194, 8194);
					addEntity(z.gb(507455109), 8195, 8195);
					addEntity(z.gb(507455118), 8201, 8201);
					addEntity(z.gb(507455165), 8204, 8204);
					addEntity(z.gb(507455142), 8205, 8205);
					addEntity(z.gb(507455312), 8206, 8206);
					addEntity(z.gb(507455322), 150, 8211);
					addEntity(z.gb(507455302), 151, 8212);
					addEntity(z.gb(507455346), 145, 8216);
					addEntity(z.gb(507455358), 146, 8217);
					addEntity(z.gb(507455338), 130, 8218);
					addEntity(z.gb(507455254), 147, 8220);
					addEntity(z.gb(507455234), 148, 8221);
					addEntity(z.gb(507455246), 132, 8222);
					addEntity(z.gb(507491338), 134, 8224);
					addEntity(z.gb(507455290), 135, 8225);
					addEntity(z.gb(507455273), 137, 8240);
					addEntity(z.gb(507455444), 139, 8249);
					addEntity(z.gb(507455427), 155, 8250);
					addEntity(z.gb(507455438), 128, 8364);
				}
			}
		}
		
		/// <summary>
		/// Keeps the caller's list reference; null is accepted and stored as given.
		/// </summary>
		public FlatDocument(org.dorterex.html.parser.tokens.Elements list) {
			elements = list;
		}
		
		/// <summary>
		/// Read-only access to the public elements field; assigning that field directly changes
		/// what this returns.
		/// </summary>
		public virtual org.dorterex.html.parser.tokens.Elements Elements {
			get {
				return elements;
			}
			
		}
		
		/// <summary> Converts special HTML character sequnces to their Unicode equivalents.
		/// 
		/// </summary>
		/// <returns> Body with sequences replaced; or the initial body if no sequences
		/// were found.
		/// </returns>
		/// <param name="body">HTML body to process.
		/// </param>
		public static System.String replaceEntities(System.String body) {
			// Null input is returned as null rather than as an empty string.
			if (body == null) {
				return body;
			}
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			// Position of the first marker string; text with none is returned as the same
			// instance, with no copy built.
			int i = body.IndexOf(z.gb(507455483));
			if (i < 0) {
				return body;
			}
			// lastAmp marks the last input position already consumed; starting at -1 makes the
			// first copy begin at index 0.
			int lastAmp = - 1;
			while (i != - 1) {
				// Copies the plain text between the end of the previous reference and the current
				// marker; for example, with lastAmp 4 and i 9 it copies indices 5 to 8.
				System.String nonamp = body.Substring(lastAmp + 1, (i) - (lastAmp + 1));
				buf.Append(nonamp);
				// The reference ends at the first semicolon after the marker, so any characters in
				// between, spaces included, become part of the sequence.
				lastAmp = body.IndexOf(';', i + 1);
				// With no semicolon left, the marker is emitted literally and lastAmp is set to i,
				// so later iterations copy the rest of the text verbatim; the code treats the
				// marker as one character at i.
				if (lastAmp < 0) {
					buf.Append(z.gb(507455483));
					lastAmp = i;
				}
				else {
					// Text strictly between the marker and the semicolon.
					System.String sequence = body.Substring(i + 1, (lastAmp) - (i + 1));
					try {
						int code;
						// The outer prefix selects a numeric reference, and the longer inner
						// prefix selects hexadecimal parsing from the third character. Otherwise
						// the characters after the first are parsed as decimal. Invalid digits
						// throw and fall to the catch below.
						if (sequence.StartsWith(z.gb(507478405))) {
							if (sequence.StartsWith(z.gb(507455459))) {
								code = System.Convert.ToInt32(sequence.Substring(2), 16);
							}
							else {
								code = System.Int32.Parse(sequence.Substring(1));
							}
							System.Object mapped = null;
							{
								// Numeric codes present as Int32 keys are redirected, for example
								// 150 becomes 8211; codes not in the table pass through unchanged.
								if (entities[(System.Int32) code] != null) {
									mapped = entities[(System.Int32) code];
								}
							}
							if (mapped != null) {
								code = ((System.Int32) mapped);
							}
						}
						else {
							// Otherwise the whole sequence is a name looked up as a string key. An
							// unknown name throws FormatException, so it is handled like any other
							// unreadable reference.
							System.Object value_Renamed = entities[(System.Object) sequence];
							if (value_Renamed == null) {
								throw new System.FormatException();
							}
							code = ((System.Int32) value_Renamed);
						}
						// Codes above 0xFFFF do not fit in one char, so ConvertFromUtf32 emits a
						// surrogate pair; it throws for values it cannot encode, and the catch
						// handles that.
						if (code > 0xFFFF) {
							buf.Append(System.Char.ConvertFromUtf32(code));
						}
						else {
							buf.Append((char) code);
						}
					}
					catch (System.Exception e) {
						// On any failure the marker is written back and lastAmp is reset to i. The
						// unresolved text and its semicolon are then copied as plain text on the
						// next pass. The exception and its stack trace go to standard error.
						buf.Append(z.gb(507455483));
						lastAmp = i;
						System.Console.Error.WriteLine(e);
						SupportClass.WriteStackTrace(e, System.Console.Error);
					}
				}
				// Searching from lastAmp + 1 resumes after the semicolon on success, or just after
				// the marker on failure.
				i = body.IndexOf(z.gb(507455483), lastAmp + 1);
			}
			// Appends whatever follows the last consumed position; when the final reference ended
			// the input, this is empty.
			buf.Append(body.Substring(lastAmp + 1));
			return buf.ToString();
		}
		
		/// <summary>
		/// ascii is the numeric key to redirect and i is the character code stored under both keys;
		/// it is called only from the static constructor.
		/// </summary>
		private static void  addEntity(System.String key, int ascii, int i) {
			SupportClass.PutElement(entities, key, (System.Int32) i);
			if (ascii != i) {
				SupportClass.PutElement(entities, (System.Int32) ascii, (System.Int32) i);
			}
		}
		
		/// <summary> Replaces quotes in a token if they are present.
		/// 
		/// </summary>
		/// <returns> Token with quotes removed; empty string if token is null.
		/// </returns>
		/// <param name="token">To process.
		/// </param>
		public static System.String dequote(System.String token) {
			// Null yields the empty string, unlike replaceEntities, which returns null.
			if (token == null) {
				return System.String.Empty;
			}
			// Stripping needs at least two characters and the same one of two marker strings at
			// both ends. A single-character token is returned whole, and a token with mismatched
			// ends is not stripped.
			if (token.Length >= 2 && ((token.StartsWith(z.gb(507502795)) && token.EndsWith(z.gb(507502795))) || (token.StartsWith(z.gb(507478668)) && token.EndsWith(z.gb(507478668))))) {
				// Drops the first and last character: a length-5 token yields its middle 3.
				return token.Substring(1, (token.Length - 1) - (1));
			}
			return token;
		}
	}
}
