using System;
using System.Collections;
using System.Collections.Specialized;
using org.dorterex.cache;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using java.awt.font;

namespace org.dorterex.font
{
	/// <summary> Utility that gives access to the system's fonts and allows
	/// embedding of fonts into PDF
	/// </summary>
	public class FontCache
	{
		/// <summary>
		/// Appended to a configured directory to find its mapping file, e.g. "C:\fonts" + PROPS
		/// gives "C:\fonts\fonts.properties" on Windows.
		/// </summary>
		private static System.String PROPSFILE = "fonts.properties";
		public static System.String PROPS = "" + Path.DirectorySeparatorChar + PROPSFILE;
		
		/// <summary>
		/// One PD4FontCacheStruct per path given to configure, after aliasing through fProp2Actual.
		/// The synchronized wrapper covers single calls only, not a lookup followed by an insert.
		/// </summary>
		private static System.Collections.IDictionary fAllMappings = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		/// <summary>
		/// Redirects a requested path to the key used in fAllMappings. configure and getFont must
		/// both apply it before lookup, or they reach different entries.
		/// </summary>
		private static System.Collections.IDictionary fProp2Actual = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		
		public static bool debugOn = false;
		
		private static System.Collections.IDictionary ttfs = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		
		/// <summary>
		/// Stays null until the first configure call that names a directory. That call scans once
		/// and all later directories reuse the result. It also decides which properties entries are
		/// filtered out.
		/// </summary>
		private static System.Collections.Hashtable scannedFontsMap = null;
		
		private static ResourceCache publicCache;
		
		/// <summary>
		/// Every font loaded by lookupFont is added here, so Families keeps growing and includes
		/// families from earlier loads.
		/// </summary>
		private static System.Drawing.Text.PrivateFontCollection pfc;
		
		/// <summary>  Internal cache of a set of font mappings with related TTFs.
		/// 
		/// </summary>
		public class PD4FontCacheStruct
		{
			protected internal IDictionary fonts;
			protected internal IDictionary mapping;
			protected internal SupportClass.SetSupport rejected;
			/// <summary>
			/// Set only when configured with a properties file. getFont then resolves font files
			/// against that file's directory.
			/// </summary>
			protected internal System.String actualFontDir = null;
			
			public PD4FontCacheStruct()
			{
				init();
			}
			
			private void  init()
			{
				fonts = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
				mapping = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
				rejected = SupportClass.CollectionsManager.SynchronizedSet(new SupportClass.HashSetSupport());
			}
		}
		
		static FontCache()
		{
		}
		
		
		/// <summary>  Adds the font specifications to the cache of scanned fonts and
		/// adds the variants to the attributes so that we have mappings from
		/// bold and italic versions of the font that don't exist. This provides
		/// us with a simulated capability to add - for example - the Bold
		/// version of Courier New when it doesn't exist.
		/// 
		/// </summary>
		private static void  checkMissingFontVariants(FontFamilySpec ffs, System.Collections.Hashtable attrs)
		{
			// Files is kept ordinally sorted ignoring '-', so Files[0] is taken as the plain face,
			// e.g. "arial.ttf" sorts before "arialbd.ttf".
			if (ffs.Files.Count < 1)
			{
				return ;
			}
			System.String bold = ffs.Bold;
			System.String italic = ffs.Italic;
			System.String boldItalic = ffs.BoldItalic;
			System.String plain = (System.String) ffs.Files[0];
			if (bold != null)
				attrs[ffs.Family + "-Bold"] = bold;
			if (italic != null)
				attrs[ffs.Family + "-Italic"] = italic;
			if (boldItalic != null)
				attrs[ffs.Family + "-Bold-Italic"] = boldItalic;
			attrs[ffs.Family] = plain;
			
			// Only styles without their own file get here. The plain file is mapped for them if
			// the system renders that family in that style exactly.
			if (((System.String) attrs[ffs.Family + "-Bold"]) == null)
				checkMissingFontVariants(ffs.Family, attrs, FontStyle.Bold, plain);
			if (((System.String) attrs[ffs.Family + "-Italic"]) == null)
				checkMissingFontVariants(ffs.Family, attrs, FontStyle.Italic, plain);
			if (((System.String) attrs[ffs.Family + "-Bold-Italic"]) == null)
				checkMissingFontVariants(ffs.Family, attrs, FontStyle.Bold | FontStyle.Italic, plain);
		}
		
		/// <summary>  Adds the font specifications to the cache by checking to see if the
		/// system actually has access to what we think it has access to.
		/// </summary>
		/// <since>  3.1
		/// </since>
		private static void  checkMissingFontVariants(System.String face, System.Collections.Hashtable attrs, FontStyle style, System.String file)
		{
			// Matches the keys set above, e.g. "Arial" with Bold|Italic gives "Arial-Bold-Italic".
			System.String name = getStyleName(style, face);
			try
			{
				// The size is only for probing; any size would do.
				System.Drawing.Font font = new System.Drawing.Font(face, 16, style);
				// if the desired font face does not exist, the system substitutes
				//   another face (we throw away the font) and if an existing face is
				//   specified, the font it references should be precisely the font
				//   equivalent with the style applied. If not, we throw out the
				//   mapping.
				if (!font.FontFamily.Name.Equals(face))
				{
					throw new System.Exception("Font not precise (no substitution by JDK)");
				}
				if (font.Style != style)
				{
					throw new System.Exception("Style not matching");
				}
				
				// Reached only when both checks pass. Any exception, including one from the
				// constructor, leaves the variant unmapped.
				attrs[name] = file;
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>  Scans the given directory for font files and adds
		/// the font specifications to the cache of scanned fonts.
		/// 
		/// </summary>
		private static void  scanFonts(DirectoryInfo dir, System.String fileSpec, System.Collections.Hashtable attrs)
		{
			System.IO.FileInfo[] fonts = dir.GetFiles(fileSpec);
			
			System.Drawing.FontFamily ff = null;
			
			// True only for the second pass. Its file names get "!" plus the family index inside
			// the file, e.g. "msgothic.ttc!1".
			bool expanded = fileSpec.Equals("*.tt?");
			
			System.Collections.Hashtable expandedFamilies = new System.Collections.Hashtable();
			
			System.Drawing.Text.PrivateFontCollection pfc = null;
			for (int i = 0; i < fonts.Length; i++)
			{
				// do this since the font may be a TTC File set
				pfc = new System.Drawing.Text.PrivateFontCollection();
				// A file that fails to load is logged and leaves this collection empty, so it adds
				// no families.
				try
				{
					pfc.AddFontFile(fonts[i].FullName);
				}
				catch (System.Exception e)
				{
					if (debugOn)
					{
						System.Console.Error.WriteLine(fonts[i].FullName + ": " + e.Message + " (" + e.InnerException);
					}
				}
				for (int j = 0; j < pfc.Families.Length; j++)
				{
					ff = pfc.Families[j];
					// Keyed by family name, so separate regular and bold files of one family
					// collect in one spec.
					FontFamilySpec ffs = (FontFamilySpec) expandedFamilies[ff.Name];
					if (ffs == null)
					{
						ffs = new FontFamilySpec(ff.Name);
						expandedFamilies[ffs.Family] = ffs;
					}
					System.String ffFile = (System.String) fonts[i].Name;
					if (expanded)
					{
						ffFile = ffFile + "!" + j;
					}
					
					ffs.Files.Add(ffFile);
					// Sorting after each add keeps Files[0] the plain face. '-' is ignored, so
					// "Foo-Bold.ttf" compares as "FooBold.ttf", after "Foo.ttf".
					ffs.Files.Sort(System.Collections.Generic.Comparer<object>.Create((a, b) => System.String.CompareOrdinal(((System.String) a).Replace("-", ""), ((System.String) b).Replace("-", ""))));
				}
				pfc.Dispose();
			}
			
			// now stick these into the system cache
			System.Collections.IEnumerator e2 = expandedFamilies.Keys.GetEnumerator();
			while (e2.MoveNext())
			{
				FontFamilySpec ffs = (FontFamilySpec) expandedFamilies[e2.Current];
				if (ffs.Files.Count < 1)
					continue;
				
				checkMissingFontVariants(ffs, attrs);
			}
		}
		
		/// <summary>
		/// Expects an uppercase hex digit, e.g. 'A' gives 10 and 'F' gives 15. Other characters
		/// give meaningless values.
		/// </summary>
		static int toHex(char ch)
		{
			if ((ch >= '0') && (ch <= '9'))
			{
				return ((int) (ch - '0') & unchecked((int) 0xff));
			}
			else
			{
				return ((int) (ch - 'A' + 10) & unchecked((int) 0xff));
			}
		}
		
		/// <summary>  converts embedded "\0xXXXX" into "ddddd" where x is hex and d is
		/// decimal This really only works for Plane 0 characters because we
		/// don't convert to surrogate pairs
		/// </summary>
		static System.String hex2dec(System.String line)
		{
			
			int ind;
			// Each "\0x" must be followed by four hex digits, or Substring throws. The digits
			// become one char, e.g. "\0x00E9" gives 0xE9 = 233, 'é'.
			while ((ind = line.IndexOf("\\0x")) >= 0)
			{
				System.String hex = line.Substring(ind + 3, (ind + 7) - (ind + 3)).ToUpper();
				long val = ((toHex(hex[0]) & unchecked((int) 0xff)) << 12 | (((toHex(hex[1]) & unchecked((int) 0xff)) << 8) | (((toHex(hex[2]) & unchecked((int) 0xff)) << 4) | (toHex(hex[3]) & unchecked((int) 0xff)))));
				char newChar = (char) val;
				line = line.Substring(0, ind) + newChar + line.Substring(ind + 7);
			}
			return line;
		}
		
		/// <summary>  Sets up the font mappings for a path that is either a directory of
		/// TTFs or a properties file holding the mappings of fonts to ttfs.
		/// 
		/// This method does *not* actually "load" the fonts, it simply sets
		/// up the cache from which fonts can be derived.
		/// 
		/// </summary>
		public static void  configure(System.String pathToFontDirs, ResourceCache resourceCache, bool debug)
		{
			
			// single PrivateFontCollection is enough for all
			if (pfc == null)
			{
				// Created before the blank-path return, so lookupFont has a collection once
				// configure has run at all.
				pfc = new System.Drawing.Text.PrivateFontCollection();
			}
			
			// A null or blank path leaves the cache, debug flag and mappings untouched.
			if (pathToFontDirs == null || pathToFontDirs.Trim().Length < 1)
				return ;
			
			
			// These are global, so each call replaces them for every configured path.
			publicCache = resourceCache;
			debugOn = debug;
			
			System.String _key = (System.String) fProp2Actual[pathToFontDirs];
			if (_key != null)
				pathToFontDirs = _key;
			
			PD4FontCacheStruct pd4FontCacheStruct = (PD4FontCacheStruct) (fAllMappings[pathToFontDirs]);
			
			if (pd4FontCacheStruct == null)
			{
				pd4FontCacheStruct = new PD4FontCacheStruct();
				
				System.Collections.Specialized.NameValueCollection map = new System.Collections.Specialized.NameValueCollection();
				
				System.String propertyPath = pathToFontDirs + PROPS;
				
				// see if it's a properties file
				System.IO.FileInfo fd = new System.IO.FileInfo(pathToFontDirs);
				
				// A path that is neither a file nor a directory returns without storing a struct,
				// so a later call tries again.
				bool isFile = System.IO.File.Exists(fd.FullName);
				
				bool isDir = System.IO.Directory.Exists(fd.FullName);
				
				if (isFile)
				{
					// we have a properties file
					propertyPath = pathToFontDirs;
					pd4FontCacheStruct.actualFontDir = fd.DirectoryName;
				}
				else if (!isDir)
				{
					if (debugOn)
						System.Console.Error.WriteLine(">>>>>>>>>>>> Scan: " + fd.FullName + " does not exist!");
					return ;
				}
				
				// scan the fs only once
				if ((isDir) && (scannedFontsMap == null))
				{
					scannedFontsMap = new System.Collections.Hashtable();
					
					System.IO.DirectoryInfo myDir = new System.IO.DirectoryInfo(fd.FullName);
					
					scanFonts(myDir, (System.String) "*.ttf", scannedFontsMap);
					// ".ttf" files match both passes. The second pass overwrites same-named
					// families with "!index" names, which trim later cuts off again.
					scanFonts(myDir, (System.String) "*.tt?", scannedFontsMap);
				}
				
				if (System.IO.File.Exists(propertyPath))
				{
					map = new System.Collections.Specialized.NameValueCollection();
					
					// Read through the resource cache; null or empty bytes give an empty
					// properties mapping.
					byte[] bytes = publicCache.getObject(propertyPath);
					if (bytes != null && bytes.Length > 0)
					{
						System.String text = SupportClass.newString(bytes, "PROPERTIES");
						char[] sep = new char[] {'\n', '\r'};
						System.String[] lines = text.Split(sep);
						for (int i = 0; i < lines.Length; i++)
						{
							System.String line = lines[i].Trim();
							if (line.StartsWith(";"))
							{
								continue;
							}
							int ind = line.IndexOf('=');
							if (ind < 0)
							{
								continue;
							}
							// Escapes: "^o" becomes "%" and "\0xXXXX" is decoded; names also map
							// "^-" to '"' and "*-" to "&quot;".
							System.String propertyName = hex2dec(line.Substring(0, (ind) - (0)).Trim().Replace("^o", "%"));
							propertyName = propertyName.Replace("^-", "\"").Replace("*-", "&quot;");
							System.String value_Renamed = hex2dec(line.Substring(ind + 1).Trim().Replace("^o", "%"));
							// don't add root property mappings
							if (scannedFontsMap == null || scannedFontsMap[propertyName] == null)
							{
								// NameValueCollection keys are case-insensitive, and Add appends,
								// so a repeated name yields comma-joined values such as
								// "a.ttf,b.ttf".
								map.Add(propertyName, value_Renamed);
							}
							else
							{
								if (debugOn)
									System.Console.Error.WriteLine("Filtering out physical mapping for " + propertyName);
							}
						}
					}
				}
				
				// add the root mappings - filesystem font names are the keys
				if (scannedFontsMap != null)
				{
					System.Collections.IEnumerator e2 = scannedFontsMap.Keys.GetEnumerator();
					while (e2.MoveNext())
					{
						System.String fontName = (System.String) e2.Current;
						System.String fontFile = (System.String) scannedFontsMap[fontName];
						map[fontName] = fontFile;
					}
				}
				
				System.Collections.IEnumerator fontNames = map.Keys.GetEnumerator();
				{
					System.Collections.ArrayList keys = new System.Collections.ArrayList();

					while (fontNames.MoveNext())
					{
						System.String key = (System.String) fontNames.Current;
						System.String val = System.Convert.ToString(map[key]);
						// Keys are stored lowercased; getFont and lookupFont lowercase before
						// reading.
						pd4FontCacheStruct.mapping[key.ToLower()] = val;
						keys.Add(key.ToLower());
					}
					
					if (debugOn)
					{
						keys.Sort();
						System.Console.Error.WriteLine(">>>>>>>>>> " + pd4FontCacheStruct.mapping.Count);
						for (int i = 0; i < keys.Count; i++)
						{
							System.Console.Error.WriteLine("  " + keys[i] + " = " + pd4FontCacheStruct.mapping[keys[i]]);
						}
					}
					
					PD4FontCacheStruct tempAux2;
					// Another call may have stored a struct for this path meanwhile; the one
					// stored first is kept.
					tempAux2 = (PD4FontCacheStruct) (fAllMappings[pathToFontDirs]);
					if (tempAux2 == null)
						((System.Collections.IDictionary) fAllMappings)[pathToFontDirs] = pd4FontCacheStruct;
				}
			}
			return ;
		}
		
		public static System.Drawing.Font getFont(System.String pathToFontDirs, System.String fontFace, System.Drawing.FontStyle style, int size)
		{
			System.String[] tempAux = new System.String[1];
			tempAux[0] = fontFace;
			return getFont(pathToFontDirs, tempAux, style, size, true);
		}
		
		/// <summary>  Case insensitive (lowercased). <code>pathToFontDirs</code> points
		/// to a font mapping set up by <code>configure</code>; if it is null or
		/// unknown, null is returned.
		/// 
		/// Faces that cannot be resolved are marked as rejected so that they are
		/// not looked up again.
		/// </summary>
		public static System.Drawing.Font getFont(System.String pathToFontDirs, System.String[] faces, System.Drawing.FontStyle style, int size, bool pdfGeneration)
		{
			
			if (pathToFontDirs == null)
				return null;
			System.String _key = (System.String) fProp2Actual[pathToFontDirs];
			if (_key != null)
				pathToFontDirs = _key;
			
			PD4FontCacheStruct cache = (PD4FontCacheStruct) (fAllMappings[pathToFontDirs]);
			if (cache == null)
				return null;
			
			// With a properties file, font files resolve against the file's directory, not the
			// file path itself.
			if (cache.actualFontDir != null)
				pathToFontDirs = cache.actualFontDir;
			
			// ah the UNC issue again...
			if (pathToFontDirs.StartsWith("" + Path.DirectorySeparatorChar) || (pathToFontDirs.Length > 2 && pathToFontDirs[1] == ':'))
			{
				pathToFontDirs = (pathToFontDirs.StartsWith("/")?"file://":"file:/") + pathToFontDirs;
			}
			
			System.Drawing.Font f = null;
			
			if (faces != null && faces.Length > 0)
			{
				for (int i = 0; i < faces.Length; i++)
				{
					System.String face = faces[i].ToLower();
					
					System.String attribs = getStyleName(style, face);
					
					// Once rejected, a face and style pair is never retried for this cache, even
					// if its file appears later.
					if (cache.rejected.Contains(attribs))
					{
						continue;
					}
					
					// Faces are tried in order, and the first one that resolves is returned.
					f = lookupFont(pathToFontDirs, attribs, style, size, pdfGeneration, cache);
					
					if (f != null)
					{
						// Cached fonts are 36 pt, so each call derives the requested size.
						f = SupportClass.deriveFont(f, (float) size);
						return f;
					}
					
					if (debugOn)
						System.Console.Error.WriteLine("Font " + attribs + " rejected!");
					cache.rejected.Add((Object) attribs);
					if (debugOn)
						System.Console.Error.WriteLine("Marked " + attribs + " as rejected (to speed up pdf generation)");
				}
			}
			return null;
		}
		
		private static System.String getStyleName(FontStyle style, System.String face)
		{
			// Bold is appended before italic, e.g. "arial" gives "arial-Bold-Italic". Other style
			// bits are ignored.
			if ((((int) style) & ((int) FontStyle.Bold)) > 0)
				face += "-Bold";
			if ((((int) style) & ((int) FontStyle.Italic)) > 0)
				face += "-Italic";
			return face;
		}
		
		/// <summary>  Resolves a font face against the mapping of the given cache and
		/// loads the underlying TrueType file on first use.
		/// 
		/// </summary>
		public static System.Drawing.Font lookupFont(System.String pathToFontDirs, System.String fontFace, System.Drawing.FontStyle style, int size, bool pdfGeneration, PD4FontCacheStruct cache)
		{
			// cache.fonts has Font keys lowercased and mapped to Font objects
			fontFace = fontFace.ToLower();
			// A hit returns the cached 36 pt font; getFont resizes it.
			System.Drawing.Font lookupFont = ((Font) cache.fonts[fontFace]);
			
			if (lookupFont != null)
			{
				return lookupFont;
			}
			
			System.String ttfFile = ((System.String) cache.mapping[fontFace]);
			if (ttfFile == null)
			{
				if (debugOn)
					System.Console.Error.WriteLine("Font " + fontFace + " not registered in cache");
				return null;
			}
			
			Font newF = null;
			
			// ttfPointer keeps any "!index" suffix for TrueType, while fullPathTTF is trimmed to
			// read the actual file.
			System.String ttfPointer = pathToFontDirs + "" + Path.DirectorySeparatorChar + ttfFile;
			System.String fullPathTTF = pathToFontDirs + "" + Path.DirectorySeparatorChar + trim(ttfFile);
			
			try
			{
				byte[] ttfBytes = publicCache.getObject(fullPathTTF);
				if (ttfBytes != null && ttfBytes.Length > 0)
				{
					TrueType ttf = new TrueType(ttfBytes, ttfPointer);

					byte[] fontData = ttfBytes;
					// AddMemoryFont reads from unmanaged memory, so the bytes are copied there
					// first.
					System.IntPtr fontPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * fontData.Length);
					Marshal.Copy(fontData, (int) 0, fontPtr, fontData.Length);
					
					pfc.AddMemoryFont(fontPtr, fontData.Length);
					// fontPtr is not freed: pfc reads the font from it as long as pfc lives
					
					System.String workingFontFace = fontFace.Replace("-bold", "").Replace("-italic", "");
					
					// Families includes fonts from earlier loads, so a match may be a family
					// loaded before this file.
					for (int it = 0; it < pfc.Families.Length; it++)
					{
						if (pfc.Families[it].Name.ToLower().Equals(workingFontFace))
						{
							FontStyle fStyle = FontStyle.Regular;
							// "> 0" rather than ">= 0": a suffix at position 0 does not count as a
							// style.
							if (fontFace.IndexOf("-bold") > 0)
								fStyle |= FontStyle.Bold;
							if (fontFace.IndexOf("-italic") > 0)
								fStyle |= FontStyle.Italic;
							newF = new Font(pfc.Families[it].Name, 36, fStyle); // by name: libgdiplus gives no metrics for private families
							if (debugOn)
							System.Console.Error.WriteLine("----------------- found match from font name mapping for " + fontFace + " : " + workingFontFace);
							break;
						}
					}
					if (newF == null)
					{
						// fall back to the last registered family
						FontStyle fStyle = FontStyle.Regular;
						if (fontFace.IndexOf("-bold") > 0)
							fStyle |= FontStyle.Bold;
						if (fontFace.IndexOf("-italic") > 0)
							fStyle |= FontStyle.Italic;
						// Used when no family name equals the requested face, e.g. an alias from
						// the properties file.
						newF = new Font(pfc.Families[pfc.Families.Length - 1].Name, 36, fStyle);
						if (debugOn)
						System.Console.Error.WriteLine("-----------------*NOT* found match from font name mapping for " + fontFace + " so using " + newF.FontFamily.Name);
					}
					
					// Keyed by the real family and style and, if different, by the requested face,
					// so getTTF works with either name.
					System.String key = "ttf://" + getStyleName(newF.Style, newF.Name).ToLower();
					ttfs[key] = ttf;
					
					if (!fontFace.ToLower().Equals(newF.Name.ToLower()))
					{
						key = "ttf://" + fontFace.ToLower();
						ttfs[key] = ttf;
					}
				}
				else
				{
					if (debugOn)
						System.Console.Error.WriteLine("Font " + fontFace + " has no reference file at " + fullPathTTF);
					return null;
				}
			}
			catch (IOException e)
			{
				if (debugOn)
					System.Console.Error.WriteLine("Font " + fontFace + " has a bad underlying file at " + fullPathTTF + ": " + e.Message);
				if (debugOn)
					SupportClass.WriteStackTrace(e, System.Console.Error);
				return null;
			}
			catch (System.Exception e)
			{
				if (debugOn)
					System.Console.Error.WriteLine("Font " + fontFace + " has a bad font mapping at " + fullPathTTF + ": " + e.Message);
				if (debugOn)
					SupportClass.WriteStackTrace(e, System.Console.Error);
				return null;
			}
			
			if (debugOn)
				System.Console.Error.WriteLine("Font " + fontFace + " registered against " + fullPathTTF);
			
			// Only successful loads are cached.
			cache.fonts[fontFace] = newF;
			return newF;
		}
		
		// cuts off anything that follows the ".ttf" extension
		private static System.String trim(System.String ttfFile)
		{
			// Case-insensitive, e.g. "msgothic.TTF!1" becomes "msgothic.TTF". Names without ".ttf"
			// are returned unchanged.
			int endINdex = ttfFile.ToLower().IndexOf(".ttf");
			if (endINdex < 0)
				return ttfFile;
			return ttfFile.Substring(0, (endINdex + 4) - (0));
		}
		
		public static TrueType getTTF(System.String fontFace)
		{
			// Null until lookupFont has loaded this face; fontFace must include any style suffix.
			System.String key = "ttf://" + fontFace.ToLower();
			return (TrueType) ttfs[key];
		}
		
		/// <summary>The TrueType of a font that getFont returned (family and style). </summary>
		public static TrueType getTTF(System.Drawing.Font font)
		{
			// font.Name is the family only, so the key gets its style suffix from font.Style, as
			// lookupFont built it.
			return getTTF(getStyleName(font.Style, font.Name));
		}

		/// <summary>
		/// Method replaces the font family name with one of 3 standard PDF fonts
		/// </summary>
		public static System.String translateFontName(System.String name)
		{
			name = name.ToLower();
			
			// Tests run in order and the first match wins. A name containing "serif" and a later
			// "sans" goes to Courier before the Helvetica test. Unknown names return null.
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
			
			
			return null;
		}
		
		/// <summary>
		/// Style is an int: bit 1 means bold and bit 2 means italic; these are not FontStyle
		/// values. On this fresh map the Remove calls do nothing.
		/// </summary>
		private static System.Collections.IDictionary buildAttrMap(System.String face, int style, int size)
		{
			System.Collections.IDictionary attrs = new System.Collections.Hashtable();
			if ((style & 1) != 0)
			{
				attrs[TextAttribute.WEIGHT] = TextAttribute.WEIGHT_BOLD;
			}
			else
			{
				attrs.Remove(TextAttribute.WEIGHT);
			}
			if ((style & 2) != 0)
			{
				attrs[TextAttribute.POSTURE] = TextAttribute.POSTURE_OBLIQUE;
			}
			else
			{
				attrs.Remove(TextAttribute.POSTURE);
			}
			attrs[TextAttribute.FAMILY] = face;
			attrs[TextAttribute.SIZE] = (System.Int32)size;
			return attrs;
		}
		
	}
}
