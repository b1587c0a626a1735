using System.Drawing;

namespace org.dorterex.elbevio.pdf
{
	/// <summary>
	/// A font of the PDF output: one of the standard 14 fonts (PD4IOBase.javaFontToPdf names it),
	/// registered with the document under its name and style and referenced from the content as /Fn.
	/// </summary>
	public class PD4FontMeta
	{
		protected internal string name;
		protected internal FontStyle style;
		protected internal PD4PdfBase owner;
		private string reference;
		private int objectNumber = -1;

		public PD4FontMeta(string name, FontStyle style, PD4PdfBase owner) : this(name, style, owner, name)
		{
		}

		protected internal PD4FontMeta(string name, FontStyle style, PD4PdfBase owner, string key)
		{
			this.name = name;
			this.style = style;
			this.owner = owner;
			reference = "/F" + (owner.fonts.Count + 1);
			owner.addFont(key + "_" + cool(style), this);
		}

		/// <summary>The style part of the font keys: bold and italic bits.</summary>
		public static int cool(FontStyle style)
		{
			return (int) (style & (FontStyle.Bold | FontStyle.Italic));
		}

		public virtual string getName()
		{
			return name;
		}

		public virtual FontStyle Style
		{
			get
			{
				return style;
			}
		}

		/// <summary>The resource name used by the Tf operator, e.g. "/F1".</summary>
		public virtual string Reference
		{
			get
			{
				return reference;
			}
		}

		public virtual int ObjectNumber
		{
			get
			{
				return objectNumber;
			}
			set
			{
				objectNumber = value;
			}
		}

		/// <summary>Writes the font dictionary object (a Type1 standard font, named <c>baseFont</c>
		/// when given) and returns its object number.</summary>
		public virtual int createFontDescObj(string baseFont)
		{
			string bf = (baseFont ?? name).Replace(" ", "#20");
			PD4PdfBase.PD4ObjectMeta obj = owner.makeNewObject();
			System.Text.StringBuilder sb = PD4IOBase.startObject(obj.objectNumber);
			sb.Append("/Type/Font/Subtype/Type1/BaseFont/").Append(bf);
			if (bf != "Symbol" && bf != "ZapfDingbats")
			{
				sb.Append("/Encoding/WinAnsiEncoding");
			}
			sb.Append(PD4IOBase.endObject());
			owner.WriteLine(sb.ToString());
			return obj.objectNumber;
		}
	}
}
