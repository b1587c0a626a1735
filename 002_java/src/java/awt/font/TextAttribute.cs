using System;

namespace java.awt.font
{
	/// <summary>java.awt.font.TextAttribute: the keys (and key values) of a font's attribute map.</summary>
	public sealed class TextAttribute : Attribute
	{
		/// <summary>
		/// Private, so the static fields below are the only instances, and keys can be compared by
		/// reference.
		/// </summary>
		private TextAttribute(string name) : base(name)
		{
		}

		/// <summary>The font family name (a String).</summary>
		public static readonly TextAttribute FAMILY = new TextAttribute("family");

		/// <summary>The weight (a Float).</summary>
		public static readonly TextAttribute WEIGHT = new TextAttribute("weight");

		/// <summary>The posture (a Float).</summary>
		public static readonly TextAttribute POSTURE = new TextAttribute("posture");

		/// <summary>The size in points (a number).</summary>
		public static readonly TextAttribute SIZE = new TextAttribute("size");

		/// <summary>The standard bold weight.</summary>
		public static readonly float WEIGHT_BOLD = 2.0f;

		/// <summary>The standard italic posture.</summary>
		public static readonly float POSTURE_OBLIQUE = 0.20f;
	}
}
