/*
 * Holds the CSS properties attached to a selector list or a single selector, in a Property array
 * whose first cnt slots are used. One constructor starts with ten empty slots. The other sizes the
 * array to another Declaration's count and copies its properties through addProperties, which
 * hands each one to CssUtil.addProperty with a scale factor.
 */
namespace org.dorterex.html.doc.css 
{
	using System;
	
	/// <summary> Each Selector (in Stylesheet) are associated with a Declaration.
	/// </summary>
	public class Declaration : CssConstants
	{
		public class Property
		{
			public System.String name;
			public System.Object value_Renamed;
			public bool important;
			
			public Property(System.String name, System.Object value_Renamed, bool important)
			{
				// Names are stored lower-cased, so isDefined only matches lower-case input, and a
				// null name throws here.
				this.name = name.ToLower();
				this.value_Renamed = value_Renamed;
				this.important = important;
			}
			
			public override System.String ToString()
			{
				System.Text.StringBuilder buf = new System.Text.StringBuilder();
				// For name color, value red and important set, this gives
				// Property[color.red!important].
				buf.Append("Property[").Append(name).Append(".").Append(value_Renamed);
				if (important)
					buf.Append("!important");
				buf.Append("]");
				return buf.ToString();
			}
		}

		public org.w3c.css.sac.SelectorList selectors = null;
		public org.w3c.css.sac.Selector selector = null; //from import of other css
		public Property[] properties = null;
		/// <summary>
		/// Number of leading slots of properties in use; every loop reads only indices below it.
		/// </summary>
		public int cnt = 0;

		public Declaration(org.w3c.css.sac.SelectorList selectors)
		{
			this.selectors = selectors;
			properties = new Property[10];
		}
		
		public Declaration(org.w3c.css.sac.Selector selector, Declaration orig, double scaleFactor)
		{
			this.selector = selector;
			if (orig != null)
			{
				// The array is sized to exactly the original's count, not the default ten.
				properties = new Property[orig.cnt];
				addProperties(orig, scaleFactor);
			}
			else
			{
				properties = new Property[10];
			}
		}
		
		public virtual void  addProperties(Declaration d, double scaleFactor)
		{
			if (d == null)
				return ;
			for (int i = 0; i < d.cnt; i++)
			{
				if (d.properties[i] != null)
				{
					CssUtil.addProperty(d.properties[i], this, scaleFactor);
				}
			}
		}
		
		public virtual bool isDefined(System.String property)
		{
			for (int i = 0; i < cnt; i++)
			{
				if (property.Equals(properties[i].name))
					return true;
			}
			return false;
		}

		public virtual System.Collections.Hashtable getPropertiesMap(System.Collections.Hashtable map)
		{
			for (int i = 0; i < cnt; i++)
			{
				// The caller's map is filled in place and then returned.
				SupportClass.PutElement(map, properties[i].name, properties[i].value_Renamed);
			}
			return map;
		}
		
		public override System.String ToString()
		{
			var buf = new System.Text.StringBuilder();
			buf.Append(selector).Append("{");
			for (int i = 0; i < cnt; i++)
			{
				Property p = properties[i];
				if (p != null)
				{
					buf.Append(p.ToString());
				}
			}
			buf.Append("}");
			return buf.ToString();
		}
	}
}
