using System;
using System.Collections;
using org.dorterex.html.doc.css;

namespace org.dorterex.cache
{
	public partial class ResourceCache
	{
		private readonly Hashtable sizeConverters = Hashtable.Synchronized(new Hashtable());

		/// <summary>The converter of a plain number (a factor of the font size), one per value.</summary>
		public virtual CssRuntime.SizeConverter getSizeConverter(double factor)
		{
			CssRuntime.SizeConverter sc = (CssRuntime.SizeConverter) sizeConverters[factor];
			if (sc == null)
			{
				sc = new CssRuntime.SizeConverter(factor, true);
				sizeConverters[factor] = sc;
			}
			return sc;
		}
	}
}
