using System.Collections;
using System.Drawing;
using System.Text;

namespace org.dorterex.elbevio.pdf
{
	/// <summary>
	/// An embedded TrueType font of the PDF output: collects the characters the document shows so
	/// that PD4OutputStream embeds a subset of the font (org.dorterex.font.TrueType writes its objects).
	/// </summary>
	public class PD4TrueTypeFontMeta : PD4FontMeta
	{
		private org.dorterex.font.TrueType tt;
		/// <summary>
		/// Used as a sorted set. The keys are the characters, compared by UTF-16 code units, and
		/// the values stay null.
		/// </summary>
		private SortedList usedChars = new SortedList(System.StringComparer.Ordinal);

		public PD4TrueTypeFontMeta(string name, FontStyle style, org.dorterex.font.TrueType tt, PD4PdfBase owner) : base(name, style, owner, "PD4Font-" + name)
		{
			this.tt = tt;
		}

		public virtual org.dorterex.font.TrueType Tt
		{
			get
			{
				return tt;
			}
		}

		public virtual void registerChars(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				int n = char.IsSurrogatePair(text, i) ? 2 : 1; // a character outside the BMP is one
				// The indexer overwrites a repeated key, where Add would throw on a duplicate.
				usedChars[text.Substring(i, n)] = null;
				// Steps past the low surrogate of a pair that was just taken.
				i += n - 1;
			}
		}

		/// <summary>The registered characters, each once, in code order.</summary>
		public virtual string UsedChars
		{
			get
			{
				StringBuilder sb = new StringBuilder(usedChars.Count);
				foreach (string c in usedChars.Keys)
				{
					sb.Append(c);
				}
				return sb.ToString();
			}
		}
	}
}
