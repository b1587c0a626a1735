/*
 * Holds the current fill, gradient, stroke, dash and font settings as plain public fields with no
 * logic. A new instance leaves them null or zero.
 */
using System;

namespace org.dorterex.svg.parser {
	
	public class Context {
		public object fillColor;
		public object fillOpacity;
		public Gradient gr;
		public object strokeColor;
		public int strokeCapStyle;
		public int strokeJoinStyle;
		public object strokeWidth;
		public object strokeOpacity;
		public Numbers dasharray;
		
		public String fontName;
		public object fontSize;
		public String fontWeight;
		public String fontStyle;
		public String textAnchor;
		
		
		public Context() {
		}
	}
}
