using System;
using System.Collections;
using System.Drawing;
using org.dorterex.font;

namespace org.dorterex.cache
{
	public partial class ResourceCache
	{
		private readonly Hashtable fontMetrics = Hashtable.Synchronized(new Hashtable());

		/// <summary>The metrics of the first of the faces that can be had (generic families stand for the default
		/// faces), from the TrueType directory when there is one, else from the standard and the system fonts.</summary>
		public virtual PD4FontMetrics getFontMetrics(String[] faces, FontStyle style, int size, bool pdfGeneration, String text)
		{
			String[] names = faces == null ? null : (String[]) faces.Clone();
			for (int i = 0; names != null && i < names.Length; i++)
			{
				String generic = names[i] == null ? null : names[i].Trim().ToLower();
				String face = generic == "serif" ? defaultSerif
					: generic == "sans-serif" || generic == "sansserif" ? defaultSansSerif
					: generic == "monospace" || generic == "monospaced" ? defaultMonospace : null;
				if (face != null)
				{
					names[i] = face;
				}
			}
			String key = (names == null ? "" : String.Join(",", names)) + "|" + style + "|" + size + "|" + pdfGeneration;
			PD4FontMetrics fm = (PD4FontMetrics) fontMetrics[key];
			if (fm == null)
			{
				if (ttfDir != null)
				{
					try
					{
						fm = new PD4FontMetrics(names, style, size, ttfDir, pdfGeneration, SupportClass.Context);
					}
					catch (System.IO.FileNotFoundException e)
					{
						if (debug)
						{
							Console.Error.WriteLine(e.Message);
						}
					}
				}
				if (fm == null)
				{
					fm = new PD4FontMetrics(names, style, size, pdfGeneration, SupportClass.Context);
				}
				fontMetrics[key] = fm;
			}
			return fm;
		}
	}
}
