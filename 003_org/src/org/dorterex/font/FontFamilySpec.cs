using System;

namespace org.dorterex.font
{
	
	/// <summary> saved copy of the attributes for a given Font implementation, with relation
	/// to the physical ttf file to be re-loaded during first-time rendering.
	/// 
	/// </summary>
	public class FontFamilySpec
	{
		private System.String family;
		private System.Collections.ArrayList files;
		private int index;
		
		public FontFamilySpec(System.String s)
		{
			family = s;
			files = new System.Collections.ArrayList();
			index = - 1;
		}
		
		public FontFamilySpec(System.String s, int i)
		{
			family = s;
			files = new System.Collections.ArrayList();
			index = i;
		}
		
		public System.String Family
		{
			get
			{
				return family;
			}
			
		}
		public System.Collections.ArrayList Files
		{
			get
			{
				return files;
			}
			
		}
		public int Index
		{
			get
			{
				return index;
			}
			
		}
		
		/// <summary>  Looks for the right file based on the name of the first file
		/// and the variant, independent of the order in which the files are listed.
		/// 
		/// </summary>
		private System.String byVariant(System.String variant)
		{
			// Builds a name by inserting the variant before the first '.' of Files[0], e.g.
			// "arial.ttf" with "-b" gives "arial-b.ttf". The match is case-insensitive and skips
			// Files[0]. Files[0] must contain a '.', or Substring throws.
			if (files.Count < 1)
				return null;
			System.String firstFile = (System.String) files[0];
			firstFile = firstFile.Substring(0, (firstFile.IndexOf('.')) - (0)) + variant + firstFile.Substring(firstFile.IndexOf('.'));
			firstFile = firstFile.ToLower();
			for (int i = 1; i < files.Count; i++)
			{
				if (((System.String) files[i]).ToLower().Equals(firstFile))
				{
					return (System.String) files[i];
				}
			}
			return null;
		}
		
		public System.String Bold
		{
			get
			{
				// Candidates are tried in order, and the first existing file wins.
				System.String attrib = byVariant("-b");
				attrib = attrib != null?attrib:byVariant(" Bold");
				return attrib != null?attrib:byVariant("-Bold");
			}
			
		}
		public System.String Italic
		{
			get
			{
				System.String attrib = byVariant("-i");
				attrib = attrib != null?attrib:byVariant("-Italic");
				return attrib != null?attrib:byVariant("-Oblique");
			}
			
		}
		public System.String BoldItalic
		{
			get
			{
				System.String attrib = byVariant("-bi");
				attrib = attrib != null?attrib:byVariant(" Bold Italic");
				attrib = attrib != null?attrib:byVariant("-BoldItalic");
				return attrib != null?attrib:byVariant("-BoldOblique");
			}
			
		}
	}
}
