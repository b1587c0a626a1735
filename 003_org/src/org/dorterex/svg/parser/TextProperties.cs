/*
 * Resolves the position, offset, paint and font style of an SVG text run from its attributes,
 * falling back to a parent run's style. Style fields stay null when unset so the fallback can tell
 * them apart; dx and dy default to zero.
 */
using System;
using System.Drawing;

namespace org.dorterex.svg.parser
{
    public class TextProperties
    {
        public object x;
        public object y;
		public object dx;
		public object dy;
		public object fillColor;
		public object strokeColor;
		public object strokeWidth;
		internal System.String fontName;
		internal object fontSize;
		internal System.String fontWeight;
		internal System.String fontStyle;
		internal System.String textAnchor;
		
		
		private void  InitBlock()
		{
			dx = 0.0F;
			dy = 0.0F;
		}
		
		public TextProperties()
		{
			InitBlock();
		}
		
		public TextProperties(Properties props, Context ctx, TextProperties t)
		{
			InitBlock();
			
			x = props.getFloat("x");
			y = props.getFloat("y");
			
			dx = props.getFloat("dx", 0.0f);
			dy = props.getFloat("dy", 0.0f);
			
			fillColor = props.getColor("fill", ctx);
			strokeColor = props.getColor("stroke", ctx);
			strokeWidth = props.getFloat("stroke-width");

			// Stroke rules: a stroke colour with no width gets width 1; a positive width with no
			// colour takes the fill colour, or black without fill. With fill red and stroke-width
			// 2, the stroke is red and 2 wide.
			if (strokeWidth == null && strokeColor != null) 
			{
				strokeWidth = 1.0F;
			}
			if (strokeColor == null && strokeWidth != null && (float) strokeWidth > 0.0f) 
			{
				if (fillColor != null) 
				{
					strokeColor = fillColor;
				}
				else 
				{
					strokeColor = Color.Black;
				}
			}
			
			fontName = props.getString("font-family");
            fontSize = props.getFloat("font-size", (ctx != null) ? ctx.fontSize : null);
            
			fontWeight = props.getString("font-weight");
			fontStyle = props.getString("font-style");
			textAnchor = props.getString("text-anchor");
			
			// Inheritance runs after the stroke rules, so only attributes still null take the
			// parent's value; position and offsets are never inherited.
			if (t != null)
			{
				if (this.fillColor == null) this.fillColor = t.fillColor;
				if (this.strokeColor == null) strokeColor = t.strokeColor;
				if (this.strokeWidth == null) strokeWidth = t.strokeWidth;
				if (this.fontName == null) fontName = t.fontName;
				if (this.fontSize == null) fontSize = t.fontSize;
				if (this.fontWeight == null) fontWeight = t.fontWeight;
				if (this.fontStyle == null) fontStyle = t.fontStyle;
				if (this.textAnchor == null) textAnchor = t.textAnchor;
			}
		}
		
		/// <summary>
		/// Copies only the style fields; x and y stay null and dx, dy zero, for a new span that
		/// carries no position of its own.
		/// </summary>
		virtual public TextProperties cloneStyle()
		{
			TextProperties cp = new TextProperties();
			cp.fillColor = fillColor;
			cp.strokeColor = strokeColor;
			cp.strokeWidth = strokeWidth;
			cp.fontName = fontName;
			cp.fontSize = fontSize;
			cp.fontWeight = fontWeight;
			cp.fontStyle = fontStyle;
			cp.textAnchor = textAnchor;
			return cp;
		}
	}
}
