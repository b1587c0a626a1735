/*
 * Parses a TrueType font from a byte array and builds the pieces a PDF needs to embed it as a
 * Type0/CIDFontType2 font. The constructor does all the reading up front: the table directory goes
 * into tables, and the metrics come from head, maxp, hhea, hmtx, loca, post and OS/2. The best
 * Unicode cmap becomes a code point to glyph dictionary, and the names come from the name table.
 * After that, getWidth and convertToHex work on text, and setUsedChars collects the glyphs to
 * embed and sets subsetTag. That same glyph table then feeds getOptimizedFontBytes,
 * getCIDFontType2 and getToUnicode. BaseFont includes subsetTag, so setUsedChars must run before
 * the font dictionaries are built.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using bcg = System.Collections.Generic;

namespace org.dorterex.font
{
	
	
	/// <summary>  A TrueType font file (.ttf, or one font of a .ttc collection):
	/// its names, metrics, glyph widths and character to glyph map, and what a
	/// PDF needs to embed it: a subset of the file, the FontDescriptor, the
	/// CIDFontType2 and Type0 font dictionaries and the ToUnicode map.
	/// Glyphs are addressed by their glyph index (Identity-H, CIDToGIDMap Identity).
	/// 
	/// </summary>
	/// <seealso cref="BytesReader">
	/// </seealso>
	public class TrueType
	{
		/// <summary>the tables an embedded TrueType font keeps </summary>
		private static readonly System.String[] EMBEDDED_TABLES = new System.String[]{"OS/2", "cmap", "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "name", "post", "prep"};
		
		/// <summary>
		/// The whole file; every offset in tables is used as an absolute position in this array.
		/// </summary>
		private byte[] data;
		private System.String fileName;
		/// <summary>
		/// Start of the chosen font's offset table: 0 for a plain .ttf, or the entry read from a
		/// collection header.
		/// </summary>
		private int fontOffset = 0;
		
		// tag -> int[]{offset, length}
		private Hashtable tables = new Hashtable();
		
		private System.String familyName;
		private System.String fullName;
		private System.String postscriptName;
		
		/// <summary>
		/// Metrics in font units; scale and getGlyphWidth convert them to 1/1000 em.
		/// </summary>
		private int unitsPerEm;
		private int xMin, yMin, xMax, yMax;
		private int macStyle;
		private int indexToLocFormat;
		private int numGlyphs;
		private int ascent;
		private int descent;
		private int capHeight;
		/// <summary>
		/// Stays 400 when there is no OS/2 table; only StemV uses it.
		/// </summary>
		private int weightClass = 400;
		private float italicAngle;
		private bool fixedPitch;
		private bool serif;
		private bool symbolic;
		
		/// <summary>
		/// Has numberOfHMetrics entries; glyphs past the end take the last width.
		/// </summary>
		private int[] advanceWidths;
		/// <summary>
		/// numGlyphs + 1 byte offsets into glyf; loca[g + 1] - loca[g] is the length of glyph g,
		/// and 0 means an empty glyph.
		/// </summary>
		private int[] loca;
		/// <summary>
		/// Filled by readCmap; characters with no glyph are absent, and getGlyph turns them into 0.
		/// </summary>
		private bcg.Dictionary<int, int> cmap = new bcg.Dictionary<int, int>();
		
		/// <summary>
		/// Kept until setUsedChars computes a tag from the glyph set.
		/// </summary>
		private System.String subsetTag = "AAAAAA";
		
		/// <summary>  Reads the font from its bytes. <code>name</code> is the path of
		/// the file; "!n" after it picks the n-th font of a TrueType collection.
		/// </summary>
		public TrueType(byte[] data, System.String name)
		{
			this.data = data;
			this.fileName = name;
			
			BytesReader r = new BytesReader(data);
			// A collection header is "ttcf", a version, numFonts and then one offset per font.
			if ("ttcf".Equals(r.readString(4)))
			{
				int index = 0;
				// "!n" picks the font; for example "x.ttc!1" gives index 1, so the first offset is
				// skipped and the second one is read.
				int mark = name == null?- 1:name.LastIndexOf('!');
				if (mark >= 0)
				{
					index = System.Int32.Parse(name.Substring(mark + 1));
				}
				r.skipBytes(4);
				int numFonts = r.readInt();
				if (index >= numFonts)
				{
					throw new System.IO.IOException(name + ": the collection has " + numFonts + " fonts");
				}
				r.skipBytes(4 * index);
				fontOffset = r.readInt();
			}
			// Skips the sfnt version, reads numTables, then skips searchRange, entrySelector and
			// rangeShift.
			r.seek(fontOffset + 4);
			int numTables = r.readUnsignedShort();
			r.skipBytes(6);
			for (int i = 0; i < numTables; i++)
			{
				System.String tag = r.readString(4);
				// Each 16-byte directory record holds tag, checksum (skipped), offset and length.
				r.skipBytes(4);
				int offset = r.readInt();
				int length = r.readInt();
				tables[tag] = new int[]{offset, length};
			}
			// OS/2, post and name are optional; any table in this list that is missing makes the
			// constructor throw.
			System.String[] required = new System.String[]{"head", "hhea", "maxp", "hmtx", "cmap", "loca", "glyf"};
			for (int i = 0; i < required.Length; i++)
			{
				if (tables[required[i]] == null)
				{
					throw new System.IO.IOException(name + " is not a TrueType font: no " + required[i] + " table");
				}
			}
			
			int head = tableOffset("head");
			// In head, unitsPerEm is at 18, the bounding box at 36, macStyle follows it at 44, and
			// indexToLocFormat is at 50.
			r.seek(head + 18);
			unitsPerEm = r.readUnsignedShort();
			r.seek(head + 36);
			xMin = r.readShort();
			yMin = r.readShort();
			xMax = r.readShort();
			yMax = r.readShort();
			macStyle = r.readUnsignedShort();
			r.seek(head + 50);
			indexToLocFormat = r.readShort();
			
			r.seek(tableOffset("maxp") + 4);
			numGlyphs = r.readUnsignedShort();
			
			int hhea = tableOffset("hhea");
			// In hhea, ascender and descender are at 4, and numberOfHMetrics is at 34.
			r.seek(hhea + 4);
			ascent = r.readShort();
			descent = r.readShort();
			r.seek(hhea + 34);
			int numberOfHMetrics = r.readUnsignedShort();
			
			advanceWidths = new int[numberOfHMetrics];
			r.seek(tableOffset("hmtx"));
			for (int i = 0; i < numberOfHMetrics; i++)
			{
				advanceWidths[i] = r.readUnsignedShort();
				r.skipBytes(2);
			}
			
			loca = new int[numGlyphs + 1];
			r.seek(tableOffset("loca"));
			for (int i = 0; i <= numGlyphs; i++)
			{
				// The short format stores half the offset, so a stored 16 means byte offset 32.
				loca[i] = indexToLocFormat == 0?r.readUnsignedShort() * 2:r.readInt();
			}
			
			if (tables["post"] != null)
			{
				r.seek(tableOffset("post") + 4);
				// A 16.16 fixed-point value; for example -786432 / 65536 gives -12.
				italicAngle = r.readInt() / 65536f;
				// Skips underline position and thickness to reach isFixedPitch.
				r.skipBytes(4);
				fixedPitch = r.readInt() != 0;
			}
			
			// readCmap must run before the OS/2 block, because the cap height fallback looks up
			// 'H' through the cmap.
			readCmap(r);
			readNames(r);
			
			capHeight = ascent;
			if (tables["OS/2"] != null)
			{
				int os2 = tableOffset("OS/2");
				r.seek(os2);
				int version = r.readUnsignedShort();
				r.skipBytes(2);
				// Skips xAvgCharWidth to reach usWeightClass.
				weightClass = r.readUnsignedShort();
				// Reads the first two PANOSE bytes. serif is set only for family type 2 with a
				// serif style from 2 to 10.
				r.seek(os2 + 32);
				int familyType = r.readUnsignedByte();
				int serifStyle = r.readUnsignedByte();
				serif = familyType == 2 && serifStyle >= 2 && serifStyle <= 10;
				// sCapHeight exists from OS/2 version 2 on, at offset 88; the length check keeps
				// the read inside the table.
				if (version >= 2 && tableLength("OS/2") >= 90)
				{
					r.seek(os2 + 88);
					capHeight = r.readShort();
				}
				else
				{
					// the height of the capital H
					int h = getGlyph('H');
					// For a non-empty 'H', the glyph header (contour count, then xMin, yMin, xMax)
					// puts yMax at offset 8, and yMax becomes the cap height.
					if (h > 0 && loca[h + 1] > loca[h])
					{
						r.seek(tableOffset("glyf") + loca[h] + 8);
						capHeight = r.readShort();
					}
				}
			}
		}
		
		private int tableOffset(System.String tag)
		{
			return ((int[]) tables[tag])[0];
		}
		
		private int tableLength(System.String tag)
		{
			return ((int[]) tables[tag])[1];
		}
		
		/// <summary>  Reads the best Unicode subtable of the cmap: (3,10) or (0,4+) first,
		/// then (3,1) or (0,x), then the symbol (3,0) and Macintosh (1,0) maps.
		/// </summary>
		private void  readCmap(BytesReader r)
		{
			int cmapOffset = tableOffset("cmap");
			// After the version come the count and 8-byte records of platform, encoding and offset
			// from the cmap start.
			r.seek(cmapOffset + 2);
			int count = r.readUnsignedShort();
			int best = - 1;
			int bestOffset = - 1;
			int bestPlatform = - 1;
			for (int i = 0; i < count; i++)
			{
				int platform = r.readUnsignedShort();
				int encoding = r.readUnsignedShort();
				int offset = r.readInt();
				int rank = - 1;
				if ((platform == 3 && encoding == 10) || (platform == 0 && encoding >= 4))
					rank = 4;
				else if ((platform == 3 && encoding == 1) || platform == 0)
					rank = 3;
				else if (platform == 3 && encoding == 0)
					rank = 2;
				else if (platform == 1 && encoding == 0)
					rank = 1;
				// Only a higher rank replaces the choice, so on a tie the first subtable wins.
				if (rank > best)
				{
					best = rank;
					bestOffset = cmapOffset + offset;
					bestPlatform = platform;
				}
			}
			if (bestOffset < 0)
			{
				throw new System.IO.IOException(fileName + ": no usable cmap");
			}
			// Only a Windows symbol map sets this, which turns on getGlyph's 0xF000 fallback.
			symbolic = best == 2;
			
			r.seek(bestOffset);
			int format = r.readUnsignedShort();
			switch (format)
			{
				case 0: 
					// Skips length and language; the subtable holds 256 one-byte glyph ids.
					r.skipBytes(4);
					for (int c = 0; c < 256; c++)
					{
						cmap[c] = r.readUnsignedByte();
					}
					break;
				
				case 4: 
					{
						r.skipBytes(4);
						// The format 4 header is 14 bytes, ending with segCountX2. A 2-byte pad
						// sits between the end codes and the start codes.
						int segCount = r.readUnsignedShort() / 2;
						int endCodes = bestOffset + 14;
						int startCodes = endCodes + 2 * segCount + 2;
						int idDeltas = startCodes + 2 * segCount;
						int idRangeOffsets = idDeltas + 2 * segCount;
						for (int s = 0; s < segCount; s++)
						{
							r.seek(endCodes + 2 * s);
							int end = r.readUnsignedShort();
							r.seek(startCodes + 2 * s);
							int start = r.readUnsignedShort();
							r.seek(idDeltas + 2 * s);
							int delta = r.readShort();
							r.seek(idRangeOffsets + 2 * s);
							int rangeOffset = r.readUnsignedShort();
							// 0xFFFF is left out; it is the end marker of the last segment.
							for (int c = start; c <= end && c != 0xFFFF; c++)
							{
								int g;
								if (rangeOffset == 0)
								{
									// Modulo 65536; for example c 0x41 with delta -29 gives glyph
									// 36.
									g = (c + delta) & 0xFFFF;
								}
								else
								{
									// idRangeOffset counts from its own position in the array:
									// that address plus rangeOffset plus 2 per code after start.
									r.seek(idRangeOffsets + 2 * s + rangeOffset + 2 * (c - start));
									g = r.readUnsignedShort();
									if (g != 0)
										g = (g + delta) & 0xFFFF;
								}
								// Glyph 0 is never stored, so unmapped characters fall through to
								// 0 in getGlyph.
								if (g != 0)
									cmap[c] = g;
							}
						}
					}
					break;
				
				case 6: 
					{
						r.skipBytes(4);
						// After length and language come firstCode and entryCount, then one glyph
						// id per code.
						int first = r.readUnsignedShort();
						int entries = r.readUnsignedShort();
						for (int i = 0; i < entries; i++)
						{
							cmap[first + i] = r.readUnsignedShort();
						}
					}
					break;
				
				case 12: 
					{
						// Skips the reserved, length and language fields after the 16-bit format;
						// each group is start code, end code and first glyph.
						r.skipBytes(10);
						int groups = r.readInt();
						for (int i = 0; i < groups; i++)
						{
							int start = r.readInt();
							int end = r.readInt();
							int glyph = r.readInt();
							// The cap stops at the highest Unicode code point.
							for (int c = start; c <= end && c <= 0x10FFFF; c++)
							{
								cmap[c] = glyph + (c - start);
							}
						}
					}
					break;
				
				default: 
					// Any other format, such as 2, 13 or 14, rejects the font.
					throw new System.IO.IOException(fileName + ": cmap format " + format + " (platform " + bestPlatform + ") is not supported");
				
			}
		}
		
		/// <summary>  Reads family (1), full (4) and PostScript (6) names, Windows English first.
		/// </summary>
		private void  readNames(BytesReader r)
		{
			if (tables["name"] == null)
				return ;
			int nameOffset = tableOffset("name");
			r.seek(nameOffset + 2);
			int count = r.readUnsignedShort();
			// String storage starts at this offset inside the name table; each 12-byte record
			// after the 6-byte header points into it.
			int strings = nameOffset + r.readUnsignedShort();
			int[] ranks = new int[]{- 1, - 1, - 1};
			for (int i = 0; i < count; i++)
			{
				r.seek(nameOffset + 6 + 12 * i);
				int platform = r.readUnsignedShort();
				int encoding = r.readUnsignedShort();
				int language = r.readUnsignedShort();
				int nameId = r.readUnsignedShort();
				int length = r.readUnsignedShort();
				int offset = r.readUnsignedShort();
				int slot = nameId == 1?0:(nameId == 4?1:(nameId == 6?2:- 1));
				if (slot < 0)
					continue;
				// Windows US English ranks 3, other Windows 2, Unicode 1 and Mac Roman 0.
				// Everything else gets -1 and is never taken, since it cannot beat the starting
				// -1.
				int rank = platform == 3?(language == 0x409?3:2):(platform == 0?1:(platform == 1 && encoding == 0?0:- 1));
				if (rank <= ranks[slot])
					continue;
				ranks[slot] = rank;
				r.seek(strings + offset);
				// Mac strings are read byte by byte; all other platforms use readUnicodeString.
				System.String value_Renamed = platform == 1?r.readString(length):r.readUnicodeString(length);
				if (slot == 0)
					familyName = value_Renamed;
				else if (slot == 1)
					fullName = value_Renamed;
				else
					postscriptName = value_Renamed;
			}
		}
		
		/// <summary>  The glyph index of a character, 0 (.notdef) when the font does not have it.
		/// </summary>
		private int getGlyph(int c)
		{
			int g;
			if (cmap.TryGetValue(c, out g))
				return g;
			// In a symbol font, for example, 'A' (0x41) is also looked up as 0xF041.
			if (symbolic && c < 0x100 && cmap.TryGetValue(0xF000 | c, out g))
				return g;
			return 0;
		}
		
		/// <summary>  The character at <code>i</code>, a surrogate pair taken as one. </summary>
		private static int codePointAt(System.String s, int i)
		{
			// Callers add an extra i++ when the result is above 0xFFFF, so the low surrogate is
			// skipped.
			return System.Char.IsSurrogatePair(s, i)?System.Char.ConvertToUtf32(s, i):s[i];
		}
		
		/// <summary>  Advance width of a glyph in 1/1000 em. </summary>
		private int getGlyphWidth(int glyph)
		{
			// With unitsPerEm 2048, an advance of 1229 gives 600.09, which rounds to 600.
			int w = advanceWidths[System.Math.Min(glyph, advanceWidths.Length - 1)];
			return (int) System.Math.Round(w * 1000.0 / unitsPerEm);
		}
		
		/// <summary>  Width of the string in 1/1000 em (the units of the PDF /W array).
		/// </summary>
		public virtual int getWidth(System.String str)
		{
			int width = 0;
			for (int i = 0; i < str.Length; i++)
			{
				int c = codePointAt(str, i);
				width += getGlyphWidth(getGlyph(c));
				if (c > 0xFFFF)
					i++;
			}
			return width;
		}
		
		/// <summary>  The glyph indexes of the string as a hex string (4 digits per
		/// character) for a Tj operator of an Identity-H font.
		/// </summary>
		public virtual System.String convertToHex(System.String text)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length * 4);
			for (int i = 0; i < text.Length; i++)
			{
				int c = codePointAt(text, i);
				// Four hex digits per character; glyph 36 gives "0024", and a character the font
				// lacks gives "0000".
				sb.Append(getGlyph(c).ToString("X4"));
				if (c > 0xFFFF)
					i++;
			}
			return sb.ToString();
		}
		
		/// <summary>  Takes the characters the document uses. Returns the glyphs to embed,
		/// glyph index (Int32) -> character; empty when none of them is in the font.
		/// </summary>
		public virtual Hashtable setUsedChars(System.String text)
		{
			Hashtable used = new Hashtable();
			for (int i = 0; text != null && i < text.Length; i++)
			{
				int c = codePointAt(text, i);
				int g = getGlyph(c);
				// Glyph 0 is left out. When several characters share a glyph, the first one seen
				// is the one ToUnicode reports.
				if (g > 0 && !used.ContainsKey(g))
				{
					used[g] = text.Substring(i, c > 0xFFFF ? 2 : 1);
				}
				if (c > 0xFFFF)
					i++;
			}
			// the subset tag: six capitals that follow from the glyphs embedded
			ulong hash = 17;
			int[] glyphs = sortedGlyphs(used);
			for (int i = 0; i < glyphs.Length; i++)
			{
				hash = hash * 1000003 + (ulong) glyphs[i];
			}
			char[] tag = new char[6];
			for (int i = 0; i < tag.Length; i++)
			{
				tag[i] = (char) ('A' + (int) (hash % 26));
				hash /= 26;
			}
			subsetTag = new System.String(tag);
			return used;
		}
		
		private static int[] sortedGlyphs(Hashtable used)
		{
			int[] glyphs = new int[used.Count];
			used.Keys.CopyTo(glyphs, 0);
			System.Array.Sort(glyphs);
			return glyphs;
		}
		
		/// <summary>  The font file to embed (FontFile2): the tables a PDF viewer needs, with
		/// the outlines of the used glyphs only (glyph indexes kept), glyph names dropped.
		/// </summary>
		public virtual byte[] getOptimizedFontBytes(Hashtable usedGlyphs)
		{
			BytesReader r = new BytesReader(data);
			int glyf = tableOffset("glyf");
			
			// .notdef, the used glyphs and the parts of composite glyphs
			bool[] keep = new bool[numGlyphs];
			bcg.Stack<int> todo = new bcg.Stack<int>();
			// .notdef is always kept.
			todo.Push(0);
			foreach (int g in usedGlyphs.Keys)
				todo.Push(g);
			while (todo.Count > 0)
			{
				int g = todo.Pop();
				// Indexes at or past numGlyphs, which can come from composite components, are
				// dropped, and this keeps keep[g] in range.
				if (g >= numGlyphs || keep[g])
					continue;
				keep[g] = true;
				if (loca[g + 1] <= loca[g])
					continue;
				r.seek(glyf + loca[g]);
				// A negative contour count marks a composite glyph; the skip passes over its
				// bounding box to reach the components.
				if (r.readShort() >= 0)
					continue;
				r.skipBytes(8);
				int flags;
				do 
				{
					flags = r.readUnsignedShort();
					todo.Push(r.readUnsignedShort());
					// Arguments take 4 bytes when flag 1 is set, otherwise 2. Then comes a scale
					// of 2 bytes (flag 8), 4 bytes (0x40) or 8 bytes (0x80). Flag 0x20 means
					// another component follows.
					r.skipBytes(((flags & 1) != 0?4:2) + ((flags & 8) != 0?2:((flags & 0x40) != 0?4:((flags & 0x80) != 0?8:0))));
				}
				while ((flags & 0x20) != 0);
			}
			
			System.IO.MemoryStream newGlyf = new System.IO.MemoryStream();
			int[] newLoca = new int[numGlyphs + 1];
			// Every glyph keeps its index; dropped glyphs just get zero length. Padding to 4 keeps
			// the offsets even, which the short loca needs.
			for (int g = 0; g < numGlyphs; g++)
			{
				newLoca[g] = (int) newGlyf.Length;
				int length = loca[g + 1] - loca[g];
				if (keep[g] && length > 0)
				{
					newGlyf.Write(data, glyf + loca[g], length);
					while (newGlyf.Length % 4 != 0)
						newGlyf.WriteByte(0);
				}
			}
			newLoca[numGlyphs] = (int) newGlyf.Length;
			
			// A short loca stores offset / 2 in 16 bits, so 0xFFFF * 2 = 0x1FFFE is its largest
			// offset.
			bool shortLoca = newGlyf.Length <= 0x1FFFE;
			byte[] newLocaBytes = new byte[(numGlyphs + 1) * (shortLoca?2:4)];
			for (int g = 0; g <= numGlyphs; g++)
			{
				if (shortLoca)
					putInt(newLocaBytes, 2 * g, newLoca[g] / 2, 2);
				else
					putInt(newLocaBytes, 4 * g, newLoca[g], 4);
			}
			
			bcg.List<System.String> tags = new bcg.List<System.String>();
			bcg.List<byte[]> contents = new bcg.List<byte[]>();
			for (int i = 0; i < EMBEDDED_TABLES.Length; i++)
			{
				System.String tag = EMBEDDED_TABLES[i];
				if (tables[tag] == null)
					continue;
				byte[] table;
				if (tag.Equals("glyf"))
				{
					table = newGlyf.ToArray();
				}
				else if (tag.Equals("loca"))
				{
					table = newLocaBytes;
				}
				else
				{
					// post is cut to its 32-byte header and marked as version 3.0, which has no
					// glyph names. A shorter post is copied unchanged.
					int length = tag.Equals("post")?System.Math.Min(32, tableLength(tag)):tableLength(tag);
					table = new byte[length];
					r.seek(tableOffset(tag));
					r.readFully(table);
					if (tag.Equals("post") && length == 32)
					{
						// version 3: no glyph names
						putInt(table, 0, 0x00030000, 4);
					}
					else if (tag.Equals("head"))
					{
						// checkSumAdjustment is zeroed before any checksum is taken, and
						// indexToLocFormat is set to match the new loca.
						putInt(table, 8, 0, 4);
						putInt(table, 50, shortLoca?0:1, 2);
					}
				}
				tags.Add(tag);
				contents.Add(table);
			}
			
			int numTables = tags.Count;
			int entrySelector = 0;
			// entrySelector is floor(log2(numTables)). For 11 tables it is 3, searchRange is 128
			// and rangeShift is 176 - 128 = 48.
			while ((2 << entrySelector) <= numTables)
				entrySelector++;
			int searchRange = 16 << entrySelector;
			
			// The 12-byte header, 16 bytes per directory entry, and each table padded to 4 bytes.
			int size = 12 + 16 * numTables;
			for (int i = 0; i < numTables; i++)
				size += (contents[i].Length + 3) & ~ 3;
			byte[] font = new byte[size];
			putInt(font, 0, 0x00010000, 4);
			putInt(font, 4, numTables, 2);
			putInt(font, 6, searchRange, 2);
			putInt(font, 8, entrySelector, 2);
			putInt(font, 10, numTables * 16 - searchRange, 2);
			int offset = 12 + 16 * numTables;
			int headOffset = - 1;
			for (int i = 0; i < numTables; i++)
			{
				byte[] table = contents[i];
				int entry = 12 + 16 * i;
				for (int c = 0; c < 4; c++)
					font[entry + c] = (byte) tags[i][c];
				System.Array.Copy(table, 0, font, offset, table.Length);
				// The array starts zero-filled, so padding bytes count as zeros in the checksum.
				putInt(font, entry + 4, (int) checksum(font, offset, (table.Length + 3) & ~ 3), 4);
				putInt(font, entry + 8, offset, 4);
				putInt(font, entry + 12, table.Length, 4);
				if (tags[i].Equals("head"))
					headOffset = offset;
				offset += (table.Length + 3) & ~ 3;
			}
			if (headOffset >= 0)
			{
				// The whole-file checksum is taken while the adjustment is still 0; subtracting it
				// from 0xB1B0AFBA gives the value the TrueType format stores there.
				putInt(font, headOffset + 8, (int) (0xB1B0AFBAL - checksum(font, 0, font.Length)), 4);
			}
			return font;
		}
		
		private static void  putInt(byte[] b, int at, int value_Renamed, int bytes)
		{
			// Big-endian low bytes; putInt(b, 0, 0x00010000, 4) writes 00 01 00 00.
			for (int i = bytes - 1; i >= 0; i--)
			{
				b[at + i] = (byte) value_Renamed;
				value_Renamed >>= 8;
			}
		}
		
		private static long checksum(byte[] b, int from, int length)
		{
			long sum = 0;
			for (int i = from; i < from + length; i += 4)
			{
				// Sums big-endian 32-bit words modulo 2^32; from and length must be multiples of
				// 4.
				sum += ((b[i] & 0xFFL) << 24) | ((b[i + 1] & 0xFFL) << 16) | ((b[i + 2] & 0xFFL) << 8) | (b[i + 3] & 0xFFL);
			}
			return sum & 0xFFFFFFFFL;
		}
		
		/// <summary>  The font name in the PDF: subset tag and PostScript name. </summary>
		private System.String BaseFont
		{
			get
			{
				// PostScript name first, then full name, then family name. Spaces, control
				// characters, non-ASCII characters and PDF delimiters are dropped, so "Noto Sans"
				// becomes "NotoSans" after the tag and '+'.
				System.String name = postscriptName != null?postscriptName:(fullName != null?fullName:familyName);
				System.Text.StringBuilder sb = new System.Text.StringBuilder(subsetTag).Append('+');
				for (int i = 0; name != null && i < name.Length; i++)
				{
					char c = name[i];
					if (c > 32 && c < 127 && "()<>[]{}/%#".IndexOf(c) < 0)
						sb.Append(c);
				}
				return sb.ToString();
			}
			
		}
		
		private int scale(int units)
		{
			return (int) System.Math.Round(units * 1000.0 / unitsPerEm);
		}
		
		/// <summary>  The entries of the FontDescriptor dictionary (the caller opens and closes it); <code>fontFileObject</code> is the
		/// object number of the embedded font stream.
		/// </summary>
		public virtual System.String getFontDescriptor(int fontFileObject)
		{
			// PDF descriptor bits: 1 FixedPitch, 2 Serif, 4 Symbolic or else 32 Nonsymbolic, 64
			// Italic.
			int flags = (fixedPitch?1:0) | (serif?2:0) | (symbolic?4:32) | ((macStyle & 2) != 0 || italicAngle != 0?64:0);
			// An estimate from the weight class: 400 gives 50 + 37.9, truncated to 87, and 700
			// gives 165.
			int stemV = (int) (50 + System.Math.Pow(weightClass / 65.0, 2));
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("/Type/FontDescriptor/FontName/").Append(BaseFont);
			sb.Append("/Flags ").Append(flags);
			sb.Append("/FontBBox[").Append(scale(xMin)).Append(' ').Append(scale(yMin)).Append(' ').Append(scale(xMax)).Append(' ').Append(scale(yMax)).Append(']');
			// The invariant culture makes sure the decimal separator is '.'.
			sb.Append("/ItalicAngle ").Append(italicAngle.ToString(CultureInfo.InvariantCulture));
			sb.Append("/Ascent ").Append(scale(ascent));
			sb.Append("/Descent ").Append(scale(descent));
			sb.Append("/CapHeight ").Append(scale(capHeight));
			sb.Append("/StemV ").Append(stemV);
			sb.Append("/FontFile2 ").Append(fontFileObject).Append(" 0 R");
			return sb.ToString();
		}
		
		/// <summary>  The CIDFontType2 dictionary with the widths of the used glyphs.
		/// <code>registry</code> and <code>ordering</code> are the PDF strings of its
		/// CIDSystemInfo.
		/// </summary>
		public virtual System.String getCIDFontType2(int fontDescriptorObject, Hashtable usedGlyphs, System.String registry, System.String ordering)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("/Type/Font/Subtype/CIDFontType2/BaseFont/").Append(BaseFont);
			// registry and ordering are pasted in as given, so the caller passes complete PDF
			// strings such as "(Adobe)".
			sb.Append("/CIDSystemInfo<</Registry ").Append(registry).Append("/Ordering ").Append(ordering).Append("/Supplement 0>>");
			sb.Append("/FontDescriptor ").Append(fontDescriptorObject).Append(" 0 R");
			// The default width is that of .notdef, which covers glyphs missing from /W.
			sb.Append("/DW ").Append(getGlyphWidth(0));
			sb.Append("/W[");
			int[] glyphs = sortedGlyphs(usedGlyphs);
			for (int i = 0; i < glyphs.Length; i++)
			{
				// Consecutive glyphs share one run. Glyphs 3, 4 and 7 give "3[w3 w4] 7[w7]", and
				// an empty set gives "/W[]".
				if (i == 0 || glyphs[i] != glyphs[i - 1] + 1)
				{
					if (i > 0)
						sb.Append("] ");
					sb.Append(glyphs[i]).Append('[');
				}
				else
				{
					sb.Append(' ');
				}
				sb.Append(getGlyphWidth(glyphs[i]));
			}
			if (glyphs.Length > 0)
				sb.Append(']');
			sb.Append("]/CIDToGIDMap/Identity");
			return sb.ToString();
		}
		
		/// <summary>  The ToUnicode CMap (glyph index -> character) of the used glyphs.
		/// </summary>
		public virtual System.String getToUnicode(Hashtable usedGlyphs)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
			sb.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
			sb.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
			sb.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
			int[] glyphs = sortedGlyphs(usedGlyphs);
			// bfchar blocks hold at most 100 entries each.
			for (int i = 0; i < glyphs.Length; i += 100)
			{
				int n = System.Math.Min(100, glyphs.Length - i);
				sb.Append(n).Append(" beginbfchar\n");
				for (int j = i; j < i + n; j++)
				{
					// The glyph index is written as 4 hex digits, and the character as UTF-16BE
					// hex; a supplementary character becomes a surrogate pair of 8 digits.
					sb.Append('<').Append(glyphs[j].ToString("X4")).Append("> <").Append(System.Convert.ToHexString(System.Text.Encoding.BigEndianUnicode.GetBytes((System.String) usedGlyphs[glyphs[j]]))).Append(">\n");
				}
				sb.Append("endbfchar\n");
			}
			sb.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
			return sb.ToString();
		}
		
		/// <summary>  The Type0 font dictionary that the pages refer to.
		/// </summary>
		public virtual System.String getFontBaseType(int cidFontObject, int toUnicodeObject)
		{
			// Identity-H reads 2-byte codes, which are the glyph indexes written by convertToHex.
			return "/Type/Font/Subtype/Type0/BaseFont/" + BaseFont + "/Encoding/Identity-H/DescendantFonts[" + cidFontObject + " 0 R]/ToUnicode " + toUnicodeObject + " 0 R";
		}
	}
}
