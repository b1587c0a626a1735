using System;

namespace org.dorterex.elbevio
{
	/// <summary>Common Java-runtime answers of the engine.</summary>
	public class JCommon
	{
		/// <summary>Places of the running process.</summary>
		public class Pow
		{
			/// <summary>The working directory as a file: URI (ending in a slash, so relative references resolve inside it).</summary>
			public static object CurrentDirURI
			{
				get
				{
					string dir = System.IO.Directory.GetCurrentDirectory();
					return new Uri(dir.EndsWith(System.IO.Path.DirectorySeparatorChar) ? dir : dir + System.IO.Path.DirectorySeparatorChar);
				}
			}
		}
	}
}
