using System;
using System.Globalization;
using System.Text;

namespace org.dorterex.html.doc.bidi
{
	/// <summary>
	/// Right-to-left text: Text is the text in logical (typed) order, ProcessedText and substring give
	/// it in visual (painted) order. A simplified Unicode bidirectional algorithm: strong right-to-left
	/// letters (Hebrew, Arabic and the scripts between them, their presentation forms) and left-to-right
	/// letters set the direction of runs, digits stay left-to-right, neutrals follow their neighbours or
	/// the paragraph direction; runs are reversed level by level and mirrored brackets swapped. Grapheme
	/// clusters (StringInfo) move as a whole.
	/// </summary>
	public class BidiText
	{
		/// <summary>
		/// Pairs sit at even and odd positions, and m ^ 1 gives the partner, so pairs must stay
		/// adjacent.
		/// </summary>
		private const string MIRRORED = "()[]{}<>\u00ab\u00bb";

		private string text;
		private bool rtl;

		public BidiText(string text, bool rtl)
		{
			this.text = text ?? string.Empty;
			this.rtl = rtl;
		}

		/// <summary>The text in logical order.</summary>
		public virtual string Text
		{
			get
			{
				return text;
			}
		}

		/// <summary>The whole text in visual order.</summary>
		public virtual string ProcessedText
		{
			get
			{
				return reorder(text);
			}
		}

		/// <summary>The logical characters start..end-1 (one line) in visual order.</summary>
		public virtual string substring(int start, int end)
		{
			// The line is reordered on its own, so its order does not depend on the surrounding
			// text.
			return reorder(text.Substring(start, end - start));
		}

		private string reorder(string s)
		{
			int[] idx = StringInfo.ParseCombiningCharacters(s);
			int n = idx.Length;
			string[] el = new string[n];
			int[] type = new int[n]; // 1: L, -1: R, 2: digit, 0: neutral
			for (int i = 0; i < n; i++)
			{
				el[i] = i + 1 < n ? s.Substring(idx[i], idx[i + 1] - idx[i]) : s.Substring(idx[i]);
				type[i] = classify(el[i]);
			}
			int baseLevel = rtl ? 1 : 0;
			int[] level = new int[n];
			int lastStrong = rtl ? -1 : 1;
			for (int i = 0; i < n; i++)
			{
				if (type[i] == 1 || type[i] == -1)
				{
					lastStrong = type[i];
					// R gets level 1. L stays at 0 in an ltr paragraph and gets 2 in an rtl one.
					level[i] = type[i] == -1 ? 1 : (baseLevel == 1 ? 2 : 0);
				}
				else if (type[i] == 2)
				{
					// Digits get 2 in an rtl paragraph or after right-to-left letters.
					level[i] = (baseLevel == 1 || lastStrong == -1) ? 2 : 0;
				}
			}
			for (int i = 0; i < n; i++)
			{
				if (type[i] != 0)
				{
					continue;
				}
				int j = i;
				while (j < n && type[j] == 0)
				{
					j++;
				}
				// Neutrals take their neighbours' level when both agree, else the base level. The
				// text ends count as the base direction. A digit at level 0 counts as L, and other
				// digits count as R.
				int before = i == 0 ? (rtl ? -1 : 1) : (type[i - 1] == 2 && level[i - 1] == 0 ? 1 : direction(type[i - 1]));
				int after = j == n ? (rtl ? -1 : 1) : (type[j] == 2 && level[j] == 0 ? 1 : direction(type[j]));
				int lv = before == after ? (before == -1 ? 1 : (baseLevel == 1 ? 2 : 0)) : baseLevel;
				for (int k = i; k < j; k++)
				{
					level[k] = lv;
				}
				i = j - 1;
			}
			int max = 0;
			for (int i = 0; i < n; i++)
			{
				max = Math.Max(max, level[i]);
			}
			int[] order = new int[n];
			for (int i = 0; i < n; i++)
			{
				order[i] = i;
			}
			// Reverses every run at or above each level, highest level first. Example, rtl:
			// right-to-left letters x y, a space, then "12" give levels 1,1,1,2,2 and the result
			// "12 yx".
			for (int lv = max; lv >= 1; lv--)
			{
				for (int i = 0; i < n; i++)
				{
					if (level[order[i]] < lv)
					{
						continue;
					}
					int j = i;
					while (j < n && level[order[j]] >= lv)
					{
						j++;
					}
					Array.Reverse(order, i, j - i);
					i = j - 1;
				}
			}
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < n; i++)
			{
				string e = el[order[i]];
				int m = e.Length == 1 ? MIRRORED.IndexOf(e[0]) : -1;
				sb.Append(m >= 0 && level[order[i]] % 2 == 1 ? MIRRORED[m ^ 1].ToString() : e);
			}
			return sb.ToString();
		}

		private static int direction(int type)
		{
			return type == 2 ? -1 : type;
		}

		private static int classify(string element)
		{
			// The first code point decides the type of the whole cluster. Digits inside the
			// right-to-left ranges still count as digits.
			int c = char.ConvertToUtf32(element, 0);
			if ((c >= 0x0590 && c <= 0x08FF) || (c >= 0xFB1D && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF) || (c >= 0x10800 && c <= 0x10FFF) || (c >= 0x1E800 && c <= 0x1EFFF))
			{
				return char.IsDigit(element, 0) ? 2 : -1;
			}
			if (char.IsDigit(element, 0))
			{
				return 2;
			}
			return char.IsLetter(element, 0) ? 1 : 0;
		}
	}
}
