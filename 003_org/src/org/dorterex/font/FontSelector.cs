/*
 * Maps font family names to the standard PDF fonts, and reads a font mapping properties file. The
 * constructor gets the file's bytes from the ResourceCache, parses key=value lines into a
 * NameValueCollection, then walks the keys by prefix. Load failures are written to standard error
 * rather than thrown. toStandardFont is static and uses no instance state: it tests a lowercased
 * name for monospaced, then sans-serif, then serif hints. alg builds a three-bit mask from the
 * character ranges found in a text sample.
 */
using System;
using System.Configuration;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using org.dorterex.cache;

namespace org.dorterex.font
{
	
	/// <summary> a set of utils to migrate to logical font naming.
	/// Loads the font selector configuration and maps font family names
	/// to the standard PDF fonts.
	/// </summary>
	public class FontSelector
	{
		private System.String[] familyRanking;
		private ResourceCache resourceCache;
		
		public FontSelector(ResourceCache cache)
		{
			resourceCache = cache;
			
			System.Collections.Specialized.NameValueCollection map = new System.Collections.Specialized.NameValueCollection();
			
			// If the cache returns null, the MemoryStream constructor throws
			// ArgumentNullException, which the handler below reports.
			byte[] bytes = resourceCache.getObject("font\\FONTS.properties");
			try
			{
				System.IO.StreamReader props = new System.IO.StreamReader(new System.IO.MemoryStream(bytes), System.Text.Encoding.Latin1);
				// A line is kept only if '=' appears after its first character and it is not a '#'
				// comment. Key and value are split at the first '=' and trimmed. A repeated key
				// overwrites the earlier value.
				for (System.String line = props.ReadLine(); line != null; line = props.ReadLine())
					if (line.IndexOf('=') > 0 && !line.TrimStart().StartsWith("#"))
						map[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
				System.Collections.IEnumerator keys = map.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					System.String key = (System.String) keys.Current;
					System.String value_Renamed = map[key];
					
					if (key.StartsWith("WindowsTrueTypeOvr"))
					{
					}
					else
					{
						if (key.StartsWith("PSPDFInstalledMM"))
						{
							continue;
						}
						if (key.StartsWith("LinuxXORGTrueType"))
						{
							continue;
						}
						if (key.StartsWith("PSPDFAvailable"))
						{
							continue;
						}
						if (key.StartsWith("physicalFontsSet"))
						{
						}
					}
				}
			}
			catch (System.IO.IOException)
			{
				// Each handler only logs, so the constructor still returns normally after a load
				// failure.
				System.Console.Error.WriteLine("Unable to load Font-Face properties from mapping file");
			}
			catch (System.ArgumentNullException)
			{
				System.Console.Error.WriteLine("Unable to load Font-Face properties from mapping file");
			}
			catch (System.NullReferenceException)
			{
				System.Console.Error.WriteLine("Unable to load Font-Face properties from mapping file");
			}
		}

		public class Sequence
		{
			private void  InitBlock(FontSelector enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private FontSelector enclosingInstance;
			private System.String face;
			private System.String encoding;
			private System.Object[] value_Renamed;
			
			public FontSelector Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
			}
			
			/// <summary>  Splits the value into its single lines.
			/// </summary>
			public Sequence(FontSelector enclosingInstance, System.String face, System.String encoding, System.String value_Renamed)
			{
				InitBlock(enclosingInstance);
				this.face = face;
				this.encoding = encoding;
				System.Collections.ArrayList v = new System.Collections.ArrayList();
				// With a null value, the token array stays null instead of becoming empty.
				if (value_Renamed != null)
				{
					SupportClass.Tokenizer scanner = new SupportClass.Tokenizer(value_Renamed, "\n");
					while (scanner.HasMoreTokens())
					{
						System.String dimVal = scanner.NextToken(); 
						v.Add(dimVal);
					}
					this.value_Renamed = v.ToArray();
				}
			}
		}
		[STAThread]
		public static void  Main(System.String[] args)
		{
			FontSelector loader = new FontSelector(new ResourceCache(null, null, null, null, null, "", null, null, null, null, false, true));
		}
		
		
		public System.String getMatchingFont(bool ttfEnabled, System.String fontFaces, System.String encoding, System.String textSample)
		{
			int mask = alg(textSample);
			
			return null;
		}
		
		private System.String match(System.String fShedule)
		{
			return null;
		}

		private static int alg(System.String textSample)
		{
			// Each bit starts set and is cleared when a character in its range group appears. The
			// first group clears bit 0, the second clears bit 1 and the third clears bit 2.
			int T = 0x07; // 0000 0111
			char[] cs = textSample.ToCharArray();
			for (int i = 0; i < cs.Length; i++)
			{
				if (((cs[i] >= 0x0700) && (cs[i] <= 0x1EDF)) || ((cs[i] >= 0x1F00) && (cs[i] <= 0x20AB)) || ((cs[i] >= 0x20AD) && (cs[i] <= 0xF8FF)))
				{
					T = T & 0x6;
				}
				if (((cs[i] >= 0x0390) && (cs[i] <= 0x03D6)) || ((cs[i] >= 0x2200) && (cs[i] <= 0x22EF)) || ((cs[i] >= 0x2701) && (cs[i] <= 0x27BE)))
				{
					T = T & 0x5;
				}
				// The final test, at or below 0x20AC, matches every character up to that point.
				// For example, Greek 'α' (0x03B1) gives 7 & 5 = 5, then 5 & 3 = 1.
				if (((cs[i] >= 0x0041) && (cs[i] <= 0x005A)) || ((cs[i] >= 0x0060) && (cs[i] <= 0x007A)) || ((cs[i] >= 0x007F) && (cs[i] <= 0x00FF)) || (cs[i] <= 0x20AC))
				{
					T = T & 0x3;
				}
			}
			// An empty sample returns 7, and 'A' alone returns 3. A null sample throws at
			// ToCharArray.
			return T;
		}
		
		/// <summary> minimum adjustment for known strict character sets
		/// 
		/// </summary>
		public static System.String toStandardFont(System.String name)
		{
			name = name.ToLower();

			// Order matters: "microsoft sans serif" contains "serif" and a non-leading "sans", so
			// it returns Courier before the Helvetica test is reached.
			if (name.StartsWith("courier") || name.StartsWith("monotype") || (name.IndexOf("serif") >= 0 && name.IndexOf("sans")>0) || name.IndexOf("coupe")>=0 || name.IndexOf("narrow")>=0 || name.StartsWith("square"))
			{
				// MonoSpaced
				return "Courier";
			}
			if (name.IndexOf("sans") >= 0 || name.StartsWith("arial")
			|| name.StartsWith("helvetica") || name.StartsWith("microsoft")
			|| name.StartsWith("verdana") || name.StartsWith("trebuchet")
			|| name.StartsWith("tahoma") || name.StartsWith("segoe")
			|| name.StartsWith("lucida"))
			{
				// Helvetica
				return "Helvetica";
			}
			if (name.IndexOf("times") >= 0 || name.IndexOf("bookman")>=0 || name.IndexOf("cambria")>=0 || name.StartsWith("euclid"))
			{
				return "Times-Roman";
			}
			// Names matching none of the three groups yield null, and a null name throws at
			// ToLower.
			return null;
		}
	}
}
