/*
 * Turns a stream of SVG parse events into drawing calls on a PD4Device canvas. For each
 * startElement, the styles from any parsed style sheet and the inline style attribute are cascaded
 * together. The result is wrapped in a Properties object, and the tag decides what happens: a
 * shape is drawn, a Context is pushed, a clip or gradient is recorded, or defs markup is captured.
 * endElement must be called once for every startElement, because the stacks for contexts,
 * transforms, origins and clips are pushed on start and popped on end. Elements with an id are
 * kept as markup text in defx so that a later use element can replay them through
 * SVGParser.parseImpl. In idle mode nothing is drawn, but the drawing limits are still updated.
 */
using System;
using System.Collections;
using Paint = org.dorterex.elbevio.pdf.Paint;
using BasicStroke = org.dorterex.elbevio.pdf.BasicStroke;
using PD4Device = org.dorterex.elbevio.pdf.PD4Device;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using SolidBrush = System.Drawing.SolidBrush;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using DfMatrix = System.Drawing.Drawing2D.Matrix;
using CascadeEngine = com.adobe.dp.css.CascadeEngine;
using CascadeResult = com.adobe.dp.css.CascadeResult;
using CSSParser = com.adobe.dp.css.CSSParser;
using CSSStylesheet = com.adobe.dp.css.CSSStylesheet;
using ElementProperties = com.adobe.dp.css.ElementProperties;
using InlineRule = com.adobe.dp.css.InlineRule;
using XuAttributes = com.adobe.dp.xml.util.XuAttributes;
using SMap = com.adobe.dp.xml.util.SMap;
using SMapAttributesAdapter = com.adobe.dp.xml.util.SMapAttributesAdapter;
using SMapImpl = com.adobe.dp.xml.util.SMapImpl;

namespace org.dorterex.svg.parser
{
	
	public class SVGHandler
	{
		
		/// <summary>
		/// Set only in bounds mode, from a rect inside a g whose id is "bounds", as left, top,
		/// right and bottom corners.
		/// </summary>
		internal Rectangle bounds = null;
        /// <summary>
        /// When true, shape handlers stop after updating limits and before touching the canvas.
        /// Transforms, strokes, gradients and text drawing are skipped, so canvas may stay null.
        /// </summary>
        internal bool idleMode = false;
        public virtual bool IdleMode
        {
            set
            {
                idleMode = value;
            }
            
        }
		/// <summary>
		/// Offset of the drawing on the device g. The embedded svg branch turns a non-zero pair
		/// into an initial translation.
		/// </summary>
		private int left;
		private int top;
		/// <summary>
		/// Default width for a root svg without a width attribute; the embedded branch uses it as
		/// the drawing width.
		/// </summary>
		private int baseWidth;
		private int baseHeight;
		private PD4Device g;
		/// <summary>
		/// Extra output scale for the root svg branch. It is applied only when the root svg gives
		/// an explicit width.
		/// </summary>
		private float scale;
		/// <summary>
		/// Drawing target for every shape. The embedded branch assigns it from g, and endElement
		/// disposes it when the outermost svg closes and g is null.
		/// </summary>
		internal PD4Device canvas;
		
		internal Rectangle rect = new Rectangle();
		
		/// <summary>
		/// Starts inverted, with left and top at positive infinity and right and bottom at negative
		/// infinity. The first point passed to updateLimits therefore sets all four edges.
		/// </summary>
		internal Rectangle limits = new Rectangle(float.PositiveInfinity, float.PositiveInfinity, float.NegativeInfinity, float.NegativeInfinity);
		
		/// <summary>
		/// True between the start and end of a g with id "bounds". Meanwhile only rect elements are
		/// read, to set bounds.
		/// </summary>
		private bool boundsMode = false;
		private bool patternDefinition = false;
		
		private bool metaData = false;
		
		/// <summary>
		/// hiddenLevel counts g elements nested inside the first g hidden by display none or
		/// visibility hidden. hidden clears when that count returns to zero.
		/// </summary>
		private bool hidden = false;
		private int hiddenLevel = 0;
		
		/// <summary>
		/// True inside defs or symbol. Elements met there are only recorded as markup, not drawn.
		/// </summary>
		private bool defs = false;
		
		/// <summary>
		/// While runStyle is set, character data is appended to style; endElement parses the text
		/// as a style sheet when the style element closes.
		/// </summary>
		private bool runStyle = false;
		private string style = "";
		
		internal Gradient gradient = null;
		
		/// <summary>
		/// Canvas matrices saved by pushTransform, restored in reverse order by popTransform.
		/// </summary>
		private System.Collections.Stack savedTx = new System.Collections.Stack();
		
		/// <summary>
		/// Sum of the integer-truncated translations of enclosing transforms, added to every point
		/// in updateLimits so that limits are in outer coordinates.
		/// </summary>
		private int movedOriginX = 0;
		private int movedOriginY = 0;
		
		/// <summary>
		/// ctxs holds the inherited Context of each open svg, g and use. gpushed holds one bool per
		/// element that called pushTransform, telling whether popTransform must follow.
		/// </summary>
		private System.Collections.Stack ctxs = new System.Collections.Stack();
		private System.Collections.Stack gpushed = new System.Collections.Stack();
		
		private Text currentText;
		
		public SVGDefs svgDefs = new SVGDefs();
		
		private System.Collections.ArrayList stylesheets = new System.Collections.ArrayList();
		private CascadeEngine cascadeEngine = new CascadeEngine();
		
		private CSSParser cssParser = new CSSParser();

        /// <summary>
        /// Namespace under which every element is pushed into the cascade engine, so selectors
        /// match SVG elements.
        /// </summary>
        private static string Namespace
        {
            get
            {
                return "http://www.w3.org/2000/svg";
            }
        }
		
		/// <summary>
		/// Depth of open svg elements. Only the outermost one sets size and scale, and only its
		/// close disposes the canvas.
		/// </summary>
		internal int svgNesting = 0;
		
		public float width;
		public float height;
		
		/// <summary>
		/// Width and height from the viewBox of the latest svg, or -1 when it has none. rect uses
		/// them as default width and height.
		/// </summary>
		private float ww;
		private float hh;
		
		/// <summary>
		/// Root-document constructor: no device and no offset, with an output scale of 1.
		/// </summary>
		internal SVGHandler(int baseWidth)
		{
			this.baseWidth = baseWidth;
			scale = 1;
		}
		
		internal SVGHandler(int baseWidth, float scale)
		{
			this.baseWidth = baseWidth;
			this.scale = scale;
		}
		
		/// <summary>
		/// Embedded constructor: the drawing is placed at x, y on g and sized to baseWidth by
		/// baseHeight.
		/// </summary>
		public SVGHandler(int x, int y, int baseWidth, int baseHeight, PD4Device g)
		{
			left = x;
			top = y;
			this.baseWidth = baseWidth;
			this.baseHeight = baseHeight;
			this.g = g;
			scale = 1;
		}
		
		public virtual void  startDocument()
		{
		}
		
		public virtual void  endDocument()
		{
		}
		
		private bool specialGraphicsMode = false;

        public virtual bool SpecialGraphicsMode
        {
            get
            {
                return specialGraphicsMode;
            }
            set
            {
                specialGraphicsMode = value;
            }
        }
		
		/// <summary>
		/// Prepares the canvas colour or gradient for filling and returns whether the caller should
		/// fill at all. The box xx, yy, width, height is passed to the gradient shader. A url
		/// reference to an unknown id returns false, and an element with neither fill nor stroke
		/// falls back to black.
		/// </summary>
		private bool setFill(Properties atts, Context c, Hashtable gradients, float xx, float yy, float width, float height)
		{
			if (Eq("none", atts.getString("display")))
			{
				return false;
			}
			
			// Idle mode answers true so callers reach their own idle return after the limits are
			// updated.
			if (idleMode)
			{
				return true;
			}

			string fill = atts.getString("fill");
			if (fill != null && fill.StartsWith("url(#"))
			{
				// have gradient reference here
				
				string id = fill.Substring("url(#".Length, (fill.Length - 1) - "url(#".Length);
				
				Gradient gpaint = (Gradient) gradients[id];
				if (gpaint != null)
				{
					try
					{
						paintutil.Jdk16.applyShader(gpaint, xx, yy, width, height, canvas);
					}
					catch (System.Exception e)
					{
						// A failing shader is only logged; true is still returned, so the shape is
						// filled with whatever the canvas holds.
						Console.Error.WriteLine(e + "\n" + e.StackTrace);
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			
			// Clears any earlier gradient paint so the solid colour below takes effect.
			canvas.Paint = (null);

            // Colours are resolved against the enclosing context, so inherited values are
            // available to getColor.
            object o = atts.getColor("fill", parentContext());
			if (o != null)
			{
                Color c1 = (Color)o;
                canvas.FgColor = (Color)o;
                canvas.BgColor = (Color)o;

                SupportClass.GraphicsManager.manager.SetColor(canvas, o);
				return true;
			}
			
			// Neither fill nor stroke given means a default black fill. An explicit fill that
			// resolves to no colour, such as one given only a stroke, returns false and the shape
			// stays unfilled.
			if (atts.getString("fill") == null && atts.getString("stroke") == null)
			{
                canvas.FgColor = (System.Drawing.Color.Black);
                canvas.BgColor = (System.Drawing.Color.Black);
                SupportClass.GraphicsManager.manager.SetColor(canvas, System.Drawing.Color.Black);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Builds the Context that a container passes down to its children. Each stroke, font,
		/// opacity and dash value is taken from the attributes when present, otherwise copied from
		/// the parent c. The returned object is pushed on ctxs by the caller.
		/// </summary>
		private Context getContext(Properties atts, Context c, Hashtable gradients)
		{
			object strokeObj = atts.getColor("stroke", c);
			if (strokeObj == null && c != null)
			{
				strokeObj = c.strokeColor;
			}
			
			object strokeWidthObj = atts.getFloat("stroke-width");
			if (strokeWidthObj == null && c != null)
			{
				strokeWidthObj = c.strokeWidth;
			}

            float strokeWidth = 0;
			
			int _cap = 0;
			int _linejoin = 0;
			
			// A positive stroke width with no stroke colour gives black, so a width alone still
			// strokes.
			if (strokeObj == null && strokeWidthObj != null && (float) strokeWidthObj > 0)
			{
				strokeObj = Color.Black;
			}
			
			if (strokeWidthObj != null)
			{
				strokeWidth = (float) strokeWidthObj;
			}
			else
			{
				// catch the 2 diffeent defaults
				// and allow for overides
				if (strokeObj != null)
				{
					strokeWidth = (float) 2.0;
				}
			}
			
			
			
			string cap = atts.getString("stroke-linecap");
			
			// Line caps are coded 0 butt, 1 round, 2 square. An unknown value with no parent, or
			// an explicit unknown value, leaves 0.
			if (cap == null && c != null)
			{
				_cap = ((int) (c.strokeCapStyle));
			}
			else if (Eq("round", cap))
			{
				_cap = 1;
			}
			else if (Eq("square", cap))
			{
				_cap = 2;
			}
			else if (Eq("butt", cap))
			{
				_cap = 0;
			}
			
			// Line joins are coded 0 miter, 1 round, 2 bevel, falling back the same way as caps.
			string lj = atts.getString("stroke-linejoin");
			if (lj == null && c != null)
			{
				_linejoin = ((int) (c.strokeJoinStyle));
			}
			else if (Eq("miter", lj))
			{
				_linejoin = 0;
			}
			else if (Eq("round", lj))
			{
				_linejoin = 1;
			}
			else if (Eq("bevel", lj))
			{
				_linejoin = 2;
			}
			
			Context ctx = new Context();
			
			ctx.fontName = atts.getString("font-family");
			if (ctx.fontName == null && c != null)
			{
				ctx.fontName = c.fontName;
			}
			
			ctx.fontSize = atts.getFloat("font-size", null);
			if (ctx.fontSize == null && c != null)
			{
				ctx.fontSize = c.fontSize;
			}
			
			ctx.fontWeight = atts.getString("font-weight");
			if (ctx.fontWeight == null && c != null)
			{
				ctx.fontWeight = c.fontWeight;
			}
			
			ctx.fontStyle = atts.getString("font-style");
			if (ctx.fontStyle == null && c != null)
			{
				ctx.fontStyle = c.fontStyle;
			}
			
			ctx.textAnchor = atts.getString("text-anchor");
			if (ctx.textAnchor == null && c != null)
			{
				ctx.textAnchor = c.textAnchor;
			}
			
			// strokeWidth is only stored when a width was found or derived; otherwise ctx keeps
			// its own default.
			if (strokeWidthObj != null || strokeWidth > 0)
			{
				ctx.strokeWidth = strokeWidth;
			}

            ctx.strokeCapStyle = _cap;
            ctx.strokeJoinStyle = _linejoin;
			
			ctx.strokeColor = strokeObj;
			
			string fill = atts.getString("fill");
			// A gradient reference is stored as ctx.gr instead of a colour, looked up by id in the
			// map passed by the caller.
			if (fill != null && fill.StartsWith("url(#"))
			{
				string id = fill.Substring("url(#".Length, (fill.Length - 1) - "url(#".Length);
				ctx.gr = (Gradient) gradients[id];
			}
			else
			{
				ctx.fillColor = atts.getColor("fill", parentContext());
			}
			
			// Fill and stroke opacity each fall back first to the parent, then to this element's
			// general opacity.
			object opacObj = atts.getFloat("opacity");
			
			ctx.fillOpacity = atts.getFloat("fill-opacity");
			if (ctx.fillOpacity == null && c != null)
			{
				ctx.fillOpacity = c.fillOpacity;
			}
			if (ctx.fillOpacity == null)
			{
				ctx.fillOpacity = opacObj;
			}
			
			ctx.strokeOpacity = atts.getFloat("stroke-opacity");
			if (ctx.strokeOpacity == null && c != null)
			{
				ctx.strokeOpacity = c.strokeOpacity;
			}
			if (ctx.strokeOpacity == null)
			{
				ctx.strokeOpacity = opacObj;
			}
			
			// An empty or missing dash list inherits the parent's list.
			Numbers number = atts.getNumberParseAttr("stroke-dasharray");
			if (number != null && number.numbers.Count > 0)
			{
				ctx.dasharray = number;
			}
			else if (c != null)
			{
				ctx.dasharray = c.dasharray;
			}
			
			return ctx;
		}
		
		/// <summary>
		/// Returns half the effective stroke width, used by rect to inset its fill so the stroke
		/// does not cover it. For example stroke-width 4 gives 2. It returns 0 in idle mode, for
		/// display none, when no width is found, or when no stroke-opacity, inherited stroke
		/// opacity or opacity is set.
		/// </summary>
		private float getStrokeWidthCorrection(Properties atts, Context c)
		{
			if (idleMode)
			{
				return 0.0F;
			}
			if (Eq("none", atts.getString("display")))
			{
				return 0.0F;
			}
			
			object opacObj = atts.getFloat("stroke-opacity");
			if (opacObj == null)
			{
				if (c == null || c.strokeOpacity == null)
				{
					opacObj = atts.getFloat("opacity");
				}
				else
				{
					opacObj = c.strokeOpacity;
				}
			}
			
			if (opacObj == null)
			{
				return 0.0F;
			}
			
			object strokeObj = atts.getColor("stroke", parentContext());
			if (strokeObj == null && c != null)
			{
				strokeObj = c.strokeColor;
			}
			
			object strokeWidthObj = atts.getFloat("stroke-width");
			if (strokeWidthObj == null && c != null)
			{
				strokeWidthObj = c.strokeWidth;
			}
			
			if (strokeWidthObj == null)
			{
				return 0.0F;
			}
			else
			{
				return (float) strokeWidthObj / 2;
			}
		}
		
		/// <summary>
		/// Installs a BasicStroke and the stroke colour on the canvas and returns it, or null when
		/// nothing should be stroked. Width, cap, join and dash array follow the same inheritance
		/// and defaults as getContext.
		/// </summary>
		private BasicStroke setStroke(Properties atts, Context c)
		{
			if (idleMode)
			{
				return null;
			}
			if (Eq("none", atts.getString("display")))
			{
				return null;
			}
			
			object strokeObj = atts.getColor("stroke", parentContext());
			if (strokeObj == null && c != null)
			{
				strokeObj = c.strokeColor;
			}
			
			object strokeWidthObj = atts.getFloat("stroke-width");
			if (strokeWidthObj == null && c != null)
			{
				strokeWidthObj = c.strokeWidth;
			}
			
			
			
			
			float strokeWidth = 0.0F;
			
			int _cap = 0;
			int _linejoin = 0;
			
			if (strokeObj == null && strokeWidthObj != null && (float) strokeWidthObj > 0)
			{
				strokeObj = Color.Black;
			}
			
			if (strokeWidthObj != null)
			{
				strokeWidth = (float) strokeWidthObj;
			}
			else
			{
				// catch the 2 diffeent defaults
				// and allow for overides
				if (strokeObj != null)
				{
					strokeWidth = (float) 2.0;
				}
			}
			
			
			// A stroke is made when either a colour or a positive width exists; a missing colour
			// then becomes black.
			if (strokeObj != null || strokeWidth > 0)
			{
				
				if (strokeObj == null)
				{
					strokeObj = Color.Black;
				}
				
				
				
				string cap = atts.getString("stroke-linecap");
				
				if (cap == null && c != null)
				{
					_cap = ((int) (c.strokeCapStyle));
				}
				else if (Eq("round", cap))
				{
					_cap = 1;
				}
				else if (Eq("square", cap))
				{
					_cap = 2;
				}
				else if (Eq("butt", cap))
				{
					_cap = 0;
				}
				

				string lj = atts.getString("stroke-linejoin");
				if (lj == null && c != null)
				{
					_linejoin = ((int) (c.strokeJoinStyle));
				}
				else if (Eq("miter", lj))
				{
					_linejoin = 0;
				}
				else if (Eq("round", lj))
				{
					_linejoin = 1;
				}
				else if (Eq("bevel", lj))
				{
					_linejoin = 2;
				}
				
				Numbers number = atts.getNumberParseAttr("stroke-dasharray");
				if (number == null || number.numbers.Count == 0)
				{
					// An explicit stroke-dasharray of none stops inheritance of the parent's
					// dashes; any other empty result takes them.
					if (c != null && !EqIC("none", atts.getString("stroke-dasharray")))
					{
						number = c.dasharray;
					}
				}

                BasicStroke stroke = null;
				if (number == null || number.numbers.Count == 0)
				{
                    stroke = new org.dorterex.elbevio.pdf.BasicStroke(strokeWidth, _cap, _linejoin);
				}
				else
				{
					int n = number.numbers.Count;
					
					float[] dasharray = new float[n];
					
					bool hasAny = false;
					for (int i = 0; i < n; i++)
					{
						dasharray[i] = (float) number.getNumber(i);
						if (dasharray[i] > 0)
						{
							hasAny = true;
						}
					}
					
					// A dash list of only zeros, such as "0 0", gives a solid stroke.
					if (hasAny)
					{
						stroke = new org.dorterex.elbevio.pdf.BasicStroke(strokeWidth, _cap, _linejoin, 1, dasharray, 0);
					}
					else
					{
                        stroke = new org.dorterex.elbevio.pdf.BasicStroke(strokeWidth, _cap, _linejoin);
					}
				}
				
				// The stroke colour is written to both foreground and background, which makePen
				// then reads back.
				if (strokeObj != null)
				{
                    canvas.FgColor = (Color)strokeObj;
                    canvas.BgColor = (Color)strokeObj;
					SupportClass.GraphicsManager.manager.SetColor(canvas, strokeObj);
				}
				
				canvas.Stroke = stroke;
                

				return stroke;
			}

            return null;
		}
		
		/// <summary>
		/// Creates a Gradient from a linearGradient or radialGradient element. Its colour stops are
		/// added later by stop elements and it is registered when the element ends. Idle mode
		/// returns null.
		/// </summary>
		private Gradient registerGradient(bool isLinear, Properties pp)
		{
			if (idleMode)
			{
				return null;
			}
			
			Gradient gpaint = new Gradient();
			
			gpaint.id = pp.getStringAttr("id");
			gpaint.isLinear = isLinear;
			
			if (isLinear)
			{
				gpaint.x1 = (float) pp.getFloatAttr("x1", (float) 0);
				gpaint.x2 = (float) pp.getFloatAttr("x2", (float) 0);
				gpaint.y1 = (float) pp.getFloatAttr("y1", (float) 0);
				gpaint.y2 = (float) pp.getFloatAttr("y2", (float) 0);
				
				// Records which coordinates were given as percentages. A missing attribute counts
				// as not a percentage.
				gpaint.pX1 = (pp.getStringAttr("x1") ?? "").EndsWith("%");
				gpaint.pX2 = (pp.getStringAttr("x2") ?? "").EndsWith("%");
				gpaint.pY1 = (pp.getStringAttr("y1") ?? "").EndsWith("%");
				gpaint.pY2 = (pp.getStringAttr("y2") ?? "").EndsWith("%");
			}
			else
			{
				gpaint.x = (float) pp.getFloatAttr("cx", (float) 0);
				gpaint.y = (float) pp.getFloatAttr("cy", (float) 0);
				// An absent focal point defaults to 0.5 and is flagged as a percentage through the
				// "50%" default.
				gpaint.fx = (float) pp.getFloatAttr("fx", (float) 0.5);
				gpaint.fy = (float) pp.getFloatAttr("fy", (float) 0.5);
				gpaint.radius = (float) pp.getFloatAttr("r", (float) 0);
				
				gpaint.pX = (pp.getStringAttr("cx") ?? "").EndsWith("%");
				gpaint.pY = (pp.getStringAttr("cy") ?? "").EndsWith("%");
                gpaint.pFX = (pp.getStringAttr("fx", "50%") ?? "").EndsWith("%");
				gpaint.pFY = (pp.getStringAttr("fy", "50%") ?? "").EndsWith("%");
				gpaint.pR = (pp.getStringAttr("r") ?? "").EndsWith("%");
			}
			
			string trans = pp.getStringAttr("gradientTransform");
			if (trans != null)
			{
				gpaint.matrix = Transform.parseTransform(trans);
			}
			
			// href may name a template gradient. A leading # is removed so it matches a registered
			// id.
			string href = pp.getStringAttr("href");
			if (href != null)
			{
				if (href.StartsWith("#"))
				{
					href = href.Substring(1);
				}
				gpaint.xlink = href;
			}
			
			return gpaint;
		}
		
		private System.Collections.Stack clippings = new System.Collections.Stack();
		private System.Collections.Stack clipDepths = new System.Collections.Stack();
		private System.Collections.Stack savedOrigins = new System.Collections.Stack();
		private int elementDepth = 0;
		
		/// <summary>
		/// Widens limits to include the point after shifting it by the accumulated origin. For
		/// example, x 5 under movedOriginX 10 can move limits.left down to 15.
		/// </summary>
		private void  updateLimits(float x, float y)
		{
			if (x + movedOriginX < limits.left)
			{
				limits.left = x + movedOriginX;
			}
			if (x + movedOriginX > limits.right)
			{
				limits.right = x + movedOriginX;
			}
			if (y + movedOriginY < limits.top)
			{
				limits.top = y + movedOriginY;
			}
			if (y + movedOriginY > limits.bottom)
			{
				limits.bottom = y + movedOriginY;
			}
		}
		
		/// <summary>
		/// Stores the rectangle's corners in rect and widens the limits by its top-left and
		/// bottom-right corners.
		/// </summary>
		private void  updateLimits(System.Drawing.RectangleF r2)
		{
			rect.left = (float) r2.X;
			rect.right = (float) (r2.X + r2.Width);
			rect.top = (float) r2.Y;
			rect.bottom = (float) (r2.Y + r2.Height);
			
			updateLimits(rect.left, rect.top);
			updateLimits(rect.right, rect.bottom);
		}
		
		/// <summary>
		/// Applies an element's transform attribute and returns whether popTransform must be called
		/// later. The origin record is pushed before the idle check, so endElement restores the
		/// origin at this depth even in idle mode.
		/// </summary>
		private bool pushTransform(Properties pp)
		{
			
			string transformations = pp.getStringAttr("transform");
			
			if (transformations == null)
			{
				return false;
			}
			
			DfMatrix t = Transform.parseTransform(transformations);
			
			savedOrigins.Push(new int[] { elementDepth, movedOriginX, movedOriginY });
			// Only the translation part is kept, cut to whole numbers: a matrix whose Elements[4]
			// is 10.7 adds 10 to movedOriginX.
			if (t.Elements[4] != 0)
				movedOriginX += ((int) t.Elements[4]);
			if (t.Elements[5] != 0)
				movedOriginY += ((int) t.Elements[5]);
			
			if (idleMode)
			{
				return false;
			}
			
			// The old matrix is saved before composing, so popTransform can restore it exactly.
			savedTx.Push(canvas.Matrix);

            
			canvas.transform(t);

			
			return true;
		}
		
		/// <summary>
		/// Undoes the latest pushTransform. In special graphics mode the device receives null
		/// instead of the saved matrix, but the saved entry is still popped to keep savedTx
		/// balanced.
		/// </summary>
		private void  popTransform()
		{
			if (idleMode)
			{
				return ;
			}
			
			DfMatrix m = (DfMatrix) savedTx.Pop();
			if (specialGraphicsMode)
			{
				canvas.transform(null);
			}
			else
			{
				canvas.Matrix = m;
			}
		}
		
		private ClipPathElement currentClipPathDef;
		private ClipPathElement currentClipPath;
		
		/// <summary>
		/// Geometry of one clipPath child, kept until an element referencing the clip applies it.
		/// The tag name decides which group of fields applyClipPath reads.
		/// </summary>
		public class ClipPathElement
		{
			public string tagName;
			
			// clip geometry:
			
			// polygon
			public GraphicsPath p;
			
			// rect
			public float x = 0;
			public float y = 0;
			public float rWidth = 0;
			public float rHeight = 0;
			public float rx = 0;
			public float ry = 0;
			
			// circle
			public float centerX = 0;
			public float centerY = 0;
			public float radius = 0;
			
			// ellipse
			public float radiusX = 0;
			public float radiusY = 0;
			
			
			
			public ClipPathElement()
			{
			}
			
			public string toString()
			{
				return "clipped " + tagName;
			}
			
			
			/// <summary>
			/// Fills the fields for the given tag. rect only overwrites fields whose attributes are
			/// present. circle and ellipse cast attribute values directly, and other tags leave p
			/// unchanged.
			/// </summary>
			public void  setClipPath(string tagName, Properties pp)
			{
				this.tagName = tagName;
				if (Eq(tagName, "rect"))
				{
					object temp;
					
					temp = pp.getFloatAttr("x");
					if (temp != null)
					{
						x = ((float) temp);
					}
					
					temp = pp.getFloatAttr("y");
					if (temp != null)
					{
						y = ((float) temp);
					}
					
					temp = pp.getFloatAttr("width");
					if (temp != null)
					{
						rWidth = ((float) temp);
					}
					
					temp = pp.getFloatAttr("height");
					if (temp != null)
					{
						rHeight = ((float) temp);
					}
					
					temp = pp.getFloatAttr("rx");
					if (temp != null)
					{
						rx = (float) temp;
					}
					
					temp = pp.getFloatAttr("ry");
					if (temp != null)
					{
						ry = (float) temp;
					}
				}
				else if (Eq(tagName, "circle"))
				{
					centerX = (float) pp.getFloatAttr("cx");
					centerY = (float) pp.getFloatAttr("cy");
					radius = (float) pp.getFloatAttr("r");
				}
				else if (Eq(tagName, "ellipse"))
				{
					centerX = (float) pp.getFloatAttr("cx");
					centerY = (float) pp.getFloatAttr("cy");
					
					radiusX = (float) pp.getFloatAttr("rx");
					radiusY = (float) pp.getFloatAttr("ry");
				}
				else if (Eq(tagName, "polygon"))
				{
					Numbers points = pp.getNumberParseAttr("points");
					if (points != null)
					{
						float[] pts = points.numberArray;
						if (pts.Length > 1)
						{
							
							string fill = pp.getString("clip-rule");
							
							p = new GraphicsPath(EqIC("evenodd", fill) ? System.Drawing.Drawing2D.FillMode.Alternate : System.Drawing.Drawing2D.FillMode.Winding);
							float lastX = pts[0];
							float lastY = pts[1];
							// Points are read in pairs, for example 0,0 10,0 10,10 adds two lines
							// before all figures are closed. The path's fill mode follows
							// clip-rule.
							for (int i = 2; i < pts.Length; i += 2)
							{
								float x = pts[i];
								float y = pts[i + 1];
								
								p.AddLine(lastX, lastY, x, y);
								lastX = x;
								lastY = y;
							}
							p.CloseAllFigures();
						}
					}
				}
				else if (Eq(tagName, "path"))
				{
					p = Path.parsePath(pp.getStringAttr("d"));
				}
			}
			
			/// <summary>
			/// Local name of the element that applied this clip, compared in endElement to find
			/// where the clip ends.
			/// </summary>
			private string caller;
			
			public void  setCaller(string localName)
			{
				caller = localName;
			}
			
			public string getCaller()
			{
				return caller;
			}
		}
		
		/// <summary>
		/// Turns a ClipPathElement into a GraphicsPath and sets it as the canvas clip. Without a
		/// canvas it does nothing, and an unknown tag name leaves the clip unchanged.
		/// </summary>
		private void  applyClipPath(ClipPathElement cp)
		{
			if (canvas == null)
			{
				return ;
			}
			
			string clipType = cp.tagName;
			
		    if (Eq(clipType, "rect"))
		    {
		        float x = cp.x;
		        float y = cp.y;
		        float width = cp.rWidth;
		        float height = cp.rHeight;

		        float radiusH = cp.rx;
		        float radiusV = cp.ry;


		        GraphicsPath p = new GraphicsPath();
		        if (cp.rx > 0 || cp.ry > 0)
		        {
		            // The radii are doubled because AddRoundRect halves them again.
		            AddRoundRect(p, cp.x, cp.y, cp.rWidth, cp.rHeight, cp.rx*2, cp.ry*2);
		        }
		        else
		        {
		            p.AddRectangle(new System.Drawing.RectangleF(cp.x, cp.y, cp.rWidth, cp.rHeight));
		        }
		        canvas.Clip = p;

		    }
		    else if (Eq(clipType, "circle"))
		    {
		        float centerX = cp.centerX;
		        float centerY = cp.centerY;
		        float radius = cp.radius;

		        GraphicsPath p = new GraphicsPath();
		        p.AddEllipse(cp.centerX - cp.radius, cp.centerY - cp.radius, cp.radius*2, cp.radius*2);
		        canvas.Clip = p;
		    }
		    else if (Eq(clipType, "ellipse"))
		    {
		        float cx = cp.centerX;
		        float cy = cp.centerY;
		        float rx = cp.radiusX;
		        float ry = cp.radiusY;


		        System.Drawing.RectangleF r = new System.Drawing.RectangleF(cp.centerX - cp.radiusX, cp.centerY - cp.radiusY, cp.radiusX * 2, cp.radiusY * 2);

		        GraphicsPath p = new GraphicsPath();
		        p.AddEllipse(r);
                canvas.Clip = p;
		    }
		    else if (Eq(clipType, "polygon") || Eq(clipType, "path"))
			{
				canvas.Clip = cp.p;
			}
		}
		
		/// <summary>
		/// Handles the opening of one element. It first records the element in the cascade and the
		/// defs markup, then dispatches on the tag. The first matching branch wins, so bounds mode
		/// and an open clipPath capture every element before any other case is tried.
		/// </summary>
		public virtual void  startElement(System.String namespaceURI, System.String localName, System.String qName, XuAttributes atts)
		{
			
			if (localName == null || localName.Length == 0)
			{
				localName = qName;
			}
			
			// elementDepth is the depth of this element, and endElement reads the same value
			// before decrementing; origins and clips are matched by it.
			elementDepth++;
			SMap att = null;
			if (atts == null)
			{
				att = new SMapImpl();
			}
			else
			{
				att = new SMapAttributesAdapter(atts);
			}
			
			// Every push here is matched by popElement in endElement, which keeps the cascade's
			// element stack aligned with the document.
			cascadeEngine.pushElement(Namespace, localName, att);
			
			string styleString = atts.getValue("style");
			if (styleString != null)
			{
				InlineRule inl = cssParser.readInlineStyle(styleString);
				cascadeEngine.applyInlineRule(inl);
			}
						
			CascadeResult cr = cascadeEngine.CascadeResult;
						
			ElementProperties ep = cr.Properties;
			InlineRule pp = ep.PropertySet;
			
			// Drawing is suppressed inside hidden groups, patterns, metadata and defs; containers
			// such as g and use are still handled.
			bool skip = hidden | patternDefinition | metaData | defs;
			
			string id = atts.getValue("id");
			// Elements with an id are stored as markup in defx for later use references. Inside a
			// use replay, recursion is set and nothing is recorded.
			if (id != null && !recursion)
			{
				if (Eq(localName, "g"))
				{
					if (defs)
					{
						// A g with an id inside defs starts a fresh buffer that collects the group
						// and all its children.
						sbx = new System.Text.StringBuilder();
						defx[id] = (object) sbx;
					}
				}
				else if (Eq(localName, "symbol"))
				{
					// A symbol is recorded as a g so that replaying it draws like a group; the
					// open tag is added by hand here and the close tag in endElement.
					sbx = new System.Text.StringBuilder();
					defx[id] = (object) sbx;
					sbx.Append("<g>\n");
				}
				else
				{
					// Any other element with an id is stored as an empty open and close tag pair
					// built from its own attributes, without children.
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					dumpTag(sb, true, localName, atts);
					dumpTag(sb, false, localName, null);
					defx[id] = sb;
				}
			}
			
			// check for defs on element
			if (!recursion && defs)
			{
				// Inside defs every opening tag is also appended to the current buffer sbx,
				// building the group's markup.
				dumpTag(sbx, true, localName, atts);
			}
			
			Properties a = new Properties(atts, pp);
			
			// In bounds mode only a rect is read, with missing x and y taken as 0; no other branch
			// runs.
			if (boundsMode)
			{
				if (Eq(localName, "rect"))
				{
					object xtemp = a.getFloatAttr("x");
					if (xtemp == null)
						xtemp = (float) 0;

					float x = (float) xtemp;

					object ytemp = a.getFloatAttr("y");
					if (ytemp == null)
						ytemp = (float) 0;

					float y = (float) ytemp;

					object width = a.getFloatAttr("width", (float) 0);
					object height = a.getFloatAttr("height", (float) 0);

					bounds = new Rectangle(x, y, x + (float) width, y + (float) height);
				}
			}
			
			
			else if (currentClipPathDef != null)
			{
				currentClipPathDef.setClipPath(localName, a);
			}


            else if (Eq(localName, "svg"))
			{
				// A context is pushed for every svg, even nested ones, because endElement pops one
				// for each.
				svgNesting++;

                Context ctx = getContext(a, parentContext(), svgDefs.gradientMap);
				ctxs.Push(ctx);
				
				if (svgNesting > 1)
				{
					return ;
				}
				
				// With no device, this is the root document: size comes from width, height and
				// viewBox, and a white background is painted.
				if (g == null)
				{
					// toplevel svg root
					bool atBaseScale = true;
					
					string w = a.getStringAttr("width");
					string h = a.getStringAttr("height");
					ww = -1;
					hh = -1;
					float aspect = 0;
					
					// use the full svg scale as the basis
					// then we can scale down to a fit
					Numbers viewBox = a.getNumberParseAttr("viewBox");
					
					// fill this from the viewBox
					if (viewBox != null)
					{
						try
						{
							// The viewBox third and fourth numbers give the user-space size; a
							// shorter list throws and resets both to -1.
							ww = viewBox.numberArray[2];
							hh = viewBox.numberArray[3];
							
							if (hh > 0)
							{
								aspect = ww / hh;
							}
						}
						catch (System.Exception e)
						{
							ww = -1;
							hh = -1;
						}
					}

                    width = 0;
                    height = 0;
					if (w != null)
					{
						// An explicit width marks the drawing as at base scale, so the extra scale
						// applies later.
						width = (float) a.getScalledFloatAttr("width", (float) baseWidth);
					}
					else
					{
						width = (float) baseWidth;
						atBaseScale = false;
					}
					
					if (h != null)
					{
						object hTemp = a.getScalledFloatAttr("height", (float) 0);
						
						// A height that reads as 0 is derived from the viewBox aspect, for example
						// baseWidth 400 and aspect 2 give 200, or else copies the width.
						if ((float) hTemp == 0)
						{
							if (aspect > 0)
							{
								height = (float) a.getScalledFloatAttr("height", (float) (baseWidth / aspect));
							}
							else
							{
								height = width;
							}
						}
						else
						{
							height = (float) hTemp;
						}
					}
					else
					{
                        
                        // Without a height, for example width 300 and viewBox 150 by 100 (aspect
                        // 1.5), the height becomes 200.
                        if (aspect > 0)
                        {
						    height = (float) (width / aspect);
                        }
                        else
                        {
                            height = width;
                        }
						atBaseScale = false;
					}
					
					DfMatrix appliedScale = null;
					
					// reset the level to the bas scale image
					if (width > 0 && ww > 0)
					{
						// With width 200 and a viewBox width of 100, fscale is 2; an explicit
						// width with scale 1.5 gives 3.
						float fscale = (float) (width / ww) * (atBaseScale?scale:1);
						appliedScale = new DfMatrix();
						appliedScale.Scale(fscale, fscale);
					}
					
					// inital scale is free to do what it wants
					// no matter what, thus it controls the entire 
					// output drawing scale
					if (atBaseScale && scale != 1)
					{
						// Only an explicit width lets scale enlarge the output size as well.
						height *= scale;
						width *= scale;
					}
					
					
					
					// A zero size is raised to 1 so the background rectangle has an extent.
					if (width == 0)
					{
						width = 1;
					}
					if (height == 0)
					{
						height = 1;
					}
					
					if (!idleMode)
					{
						// create white background
                        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), 0, 0, (int)width, (int)height);
						
						
						// set a default font
                        canvas.setFont(new System.Drawing.Font("Times New Roman", (float)16, System.Drawing.FontStyle.Regular));
						
						if (appliedScale != null)
						{
							canvas.Matrix = appliedScale;
						}
					}
					
				}
				else
				{
					// Embedded drawing: the size is fixed to baseWidth by baseHeight and the
					// viewBox is fitted into that width.
					ww = -1;
					hh = -1;
					float aspect = 0;
					
					// use the full svg scale as the basis
					// then we can scale down to a fit
					Numbers viewBox = a.getNumberParseAttr("viewBox");
					
					// fill this from the viewBox

                    if (viewBox != null)
                    {
                        try
                        {
                            ww = viewBox.numberArray[2];
                            hh = viewBox.numberArray[3];

                            if (hh > 0)
                            {
                                aspect = ww / hh;
                            }
                        }
                        catch (System.Exception e)
                        {
                            ww = -1;
                            hh = -1;
                        }
                    }
                    
                    width = 0;
                    height = 0;
					
					width = baseWidth;
					height = baseHeight;
					
					
					DfMatrix appliedScale = null;
					
					// The translation is built first and the scale combined after it. For example
					// left 50, width 300 and viewBox width 150 give translate(50,0) and scale 2.
					if (left != 0 || top != 0)
					{
						appliedScale = new DfMatrix();
						appliedScale.Translate((float) (left), (float) (top));
					}
					
					// reset the level to the bas scale image
					if (width > 0 && ww > 0)
					{
						DfMatrix trans = new DfMatrix();
						
						float fscale = ((float) width) / ww;
						
						trans = new DfMatrix();
						trans.Scale(fscale, fscale);
						
						if (appliedScale != null)
						{
							// Matrix.Multiply prepends by default, so points are scaled first and
							// then moved by the offset.
							appliedScale.Multiply(trans);
						}
						else
						{
							appliedScale = trans;
						}
					}
					
					if (width == 0)
					{
						width = 1;
					}
					if (height == 0)
					{
						height = 1;
					}
					
					if (!idleMode)
					{
						// canvas becomes the supplied device here, so every later draw call goes
						// to it.
						canvas = g;
						
						// set a default font
						setFont(canvas, "Times New Roman", (int) 16, null, null, "", idleMode);
						
						if (appliedScale == null)
						{
							appliedScale = new DfMatrix();
						}
						
						canvas.Matrix = appliedScale;
					}
				}
			}
			
			else if (!skip && (Eq(localName, "tspan")))
			{
				// A tspan outside a text element is ignored.
				if (currentText != null)
				{
					currentText.addSpan(new TextProperties(a, parentContext(), currentText.props));
				}
			}
			
			else if (!skip && Eq(localName, "text"))
			{

                // text pushes its transform and clip now; the spans are drawn and the transform
                // popped when the text element ends.
                gpushed.Push(pushTransform(a));
				setClipPath(localName, skip, a);

				currentText = new Text(new TextProperties(a, parentContext(), (TextProperties)null));
			}
			
            else if (Eq(localName, "use"))
			{
				// xlink:href is tried first, then href; a reference not starting with # is
				// ignored.
				string xlink = atts.getValue("xlink:href") ?? atts.getValue("href") ?? "";
                xlink = xlink.Trim();
				
				
				if (xlink.StartsWith("#"))
				{
					if (!recursion && !defs && !idleMode)
					{
						// recursion stops nested use elements inside the replayed markup and stops
						// that markup from being recorded again.
						recursion = true;
						
						System.Text.StringBuilder sb = (System.Text.StringBuilder) defx[xlink.Substring(1)];
						if (sb != null)
						{
							gpushed.Push(pushTransform(a));
							setClipPath(localName, skip, a);

                            Context ctx = getContext(a, parentContext(), svgDefs.gradientMap);
							ctxs.Push(ctx);

							object xtemp = a.getFloatAttr("x");
							if (xtemp == null)
								xtemp = (float) 0;

							float x = (float) xtemp;

							object ytemp = a.getFloatAttr("y");
							if (ytemp == null)
								ytemp = (float) 0;

							float y = (float) ytemp;


							// The use element's x and y shift the replayed content, and the shift
							// is undone after the replay.
							canvas.Translate(x, y);
							
							try
							{
								// The stored markup is parsed again through this same handler, so
								// its elements go through startElement and endElement with the use
								// context on top of ctxs.
								SVGParser.parseImpl(sb.ToString(), this);
							}
							catch (System.Exception e)
							{
								Console.Error.WriteLine(e + "\n" + e.StackTrace);
							}
							
							canvas.Translate(-x, -y);
							
							ctxs.Pop();
							
							object _p = gpushed.Pop();
							if (_p != null && (bool) _p)
							{
								popTransform();
							}
						}
						
						recursion = false;
					}
				}
				
			}
			else if (Eq(localName, "symbol"))
			{
                // A symbol is treated like defs, so its content is recorded and not drawn.
                defs = true;
            }
			else if (Eq(localName, "clipPath"))
			{
				// A clipPath without an id is stored under "undefined".
				string refId = a.getString("id");
				if (refId == null)
				{
					refId = "undefined";
				}
				currentClipPathDef = new ClipPathElement();
				
				svgDefs.clipPathMap[refId] = currentClipPathDef;
			}
			else if (Eq(localName, "defs"))
			{
				defs = true;
			}
			//        Gradients
			else if (Eq(localName, "linearGradient"))
			{
				// The new gradient becomes current so the following stop elements add to it.
				gradient = registerGradient(true, a);
			}
			else if (Eq(localName, "radialGradient"))
			{
				gradient = registerGradient(false, a);
			}
			else if (Eq(localName, "stop"))
			{
				// A stop without an offset adds only its colour, so positions can end up shorter
				// than colors. A missing stop colour becomes black.
				if (gradient != null && a != null)
				{
					object offsetObj = a.getFloat("offset");
					object stopObj = a.getColor("stop-color", parentContext());
					if (stopObj == null)
					{
						stopObj = Color.Black;
					}
					
					if (offsetObj != null)
					{
						gradient.positions.Add(offsetObj);
					}
					gradient.colors.Add(stopObj);
				}
				
			}
			
			// competing grouping behaviors
			else if (Eq(localName, "g"))
			{
                // A g with id "bounds", in any letter case, switches on bounds mode until the next
                // g closes.
                if (EqIC("bounds", id))
				{
					boundsMode = true;
				}
				
				// Inside a hidden group every nested g raises the level, so the matching closes
				// bring it back to zero.
				if (hidden)
				{
					hiddenLevel++;
				}
				
				if (Eq("none", a.getString("display")) || Eq("hidden", a.getString("visibility")))
				{
					if (!hidden)
					{
						hidden = true;
						hiddenLevel = 1;
					}
				}
				
				// Every g pushes a transform flag and a context, both popped in endElement.
				gpushed.Push(pushTransform(a));
				setClipPath(localName, skip, a);

                Context ctx = getContext(a, parentContext(), svgDefs.gradientMap);
				ctxs.Push(ctx);

			}
			
			//        primitives
			else if (!skip && (Eq(localName, "rect")))
			{
				
				object xtemp = a.getFloatAttr("x");
				if (xtemp == null)
					xtemp = (float) 0;

				float x = (float) xtemp;

				object ytemp = a.getFloatAttr("y");
				if (ytemp == null)
					ytemp = (float) 0;

				float y = (float) ytemp;


				// A missing width or height falls back to the viewBox size, or to -1 when there is
				// none.
				object width = a.getScalledFloatAttr("width", (float) ww);
				object height = a.getScalledFloatAttr("height", (float) hh);


                object radiusH = a.getFloatAttr("rx");
                object radiusV = a.getFloatAttr("ry");

				// the push order shouldnt matter
				// but need to pop out on all elements that can push - but not each pusher
				// so all the code polutions between the gaps
				gpushed.Push(pushTransform(a));
				setClipPath(localName, skip, a);
				
				// adjust the stroke to accomadate adjecent element
				float strokeAdjustment = getStrokeWidthCorrection(a, parentContext());
				
				
				// update shape for different stroke sizes
                GraphicsPath p = new GraphicsPath();
                // The fill outline is inset by the stroke correction. With stroke-width 4, the
                // adjustment is 2, so x moves by 2 and the width shrinks by 3.6.
                if (radiusH != null && radiusV != null && ((float)radiusH > 0 || (float)radiusV > 0))
                {
                    AddRoundRect(p, (float)x + strokeAdjustment, (float)y + strokeAdjustment, (float)width - strokeAdjustment * 1.8f, (float)height - strokeAdjustment * 1.8f, (float)radiusH * 2 - strokeAdjustment * 1.8f, ((float)radiusV * 2 - strokeAdjustment * 1.8f));
                }
                else
                {
                    p.AddRectangle(new System.Drawing.RectangleF((float)x + strokeAdjustment, (float)y + strokeAdjustment, (float)width - strokeAdjustment * 1.8f, (float)height - strokeAdjustment * 1.8f));
                }


                // Limits use the inset fill outline, not the stroked outline.
                updateLimits(p.GetBounds());

				
				if (width != null && height != null && setFill(a, parentContext(), svgDefs.gradientMap, x, y, (float)width, (float)height))
				{
					
					// In idle mode the method returns here or just below, after the limits have
					// been updated.
					if (idleMode)
					{
						return ;
					}

                    canvas.FillPath(makeBrush(this.canvas), p);
				}
				
				if (idleMode)
				{
					return ;
				}
				
				
				// replace rectangle to fill the whole area
				p.Reset();
                if (radiusH != null && radiusV != null)
                {
                    AddRoundRect(p, (float)x, (float)y, (float)width, (float)height, (float)radiusH * 2, (float)radiusV * 2);
                }
                else
                {
                    p.AddRectangle(new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height));
                }
				
				// The paint is saved around setStroke and restored afterwards so later fills see
				// the previous paint.
				Paint origStroke = canvas.Paint;
				
				if (setStroke(a, parentContext()) != null)
				{
                    canvas.DrawPath(makePen(this.canvas), p);
				}
				
				canvas.Paint = origStroke;
				
				object _p = gpushed.Pop();
				if (_p != null && (bool) _p)
				{
					popTransform();
				}
            }
			else if (!skip && Eq(localName, "line"))
			{
				
				// A line is only stroked and never filled, and its transform and clip are pushed
				// only around the stroke.
				object x1 = a.getFloatAttr("x1");
                object x2 = a.getFloatAttr("x2");
                object y1 = a.getFloatAttr("y1");
                object y2 = a.getFloatAttr("y2");

				Paint origStroke = canvas == null ? null : canvas.Paint;
				
				
				// create shape
                GraphicsPath p = new GraphicsPath();
				
				// Any missing coordinate skips the line entirely, including the limits update.
				if (x1 != null && x2 != null && y1 != null && y2 != null)
				{
					
					p.AddLine((float) x1, (float)y1, (float)x2, (float)y2);
					
					updateLimits(p.GetBounds());
					
					if (idleMode)
					{
						return ;
					}
					
					if (setStroke(a, parentContext()) != null)
					{
						gpushed.Push(pushTransform(a));
						setClipPath(localName, skip, a);
                        
                        canvas.DrawPath(makePen(this.canvas), p);
						object _p = gpushed.Pop();
						if (_p != null && (bool) _p)
						{
							popTransform();
						}
					}
				}
				
				if (idleMode)
				{
					return ;
				}
				
				
				canvas.Paint = origStroke;

			}
			else if (!skip && Eq(localName, "circle"))
			{
				
				object cx = a.getFloatAttr("cx");
                object cy = a.getFloatAttr("cy");
                object r = a.getFloatAttr("r");
				
				// A circle missing cx, cy or r is skipped without pushing any transform.
				if (cx != null && cy != null && r != null)
				{
					
					// the push order shouldnt matter
					// but need to pop out on all elements that can push - but not each pusher
					// so all the code polutions between the gaps
					gpushed.Push(pushTransform(a));
					setClipPath(localName, skip, a);

                    GraphicsPath p = new GraphicsPath();
					// The circle's bounding box is also passed to setFill as the gradient box.
					p.AddEllipse((float)cx - (float) r, (float) cy - (float) r, (float) r * 2, (float) r * 2);
					
					updateLimits(p.GetBounds());

					if (setFill(a, parentContext(), svgDefs.gradientMap, (float) cx - (float) r, (float) cy - (float) r, (float) r * 2, (float) r * 2))
					{
						if (idleMode)
						{
							return ;
						}
                        canvas.FillPath(makeBrush(this.canvas), p);
					}
					
					if (idleMode)
					{
						return ;
					}
					
					Paint origStroke = canvas.Paint;
					
					if (setStroke(a, parentContext()) != null)
					{
						canvas.DrawPath(makePen(this.canvas), p);
					}
					
					canvas.Paint = origStroke;
					
					object _p = gpushed.Pop();
					if (_p != null && (bool) _p)
					{
						popTransform();
					}
				}
            }
			else if (!skip && Eq(localName, "ellipse"))
			{
				
				object cx = a.getFloatAttr("cx");
                object cy = a.getFloatAttr("cy");
                object rx = a.getFloatAttr("rx");
                object ry = a.getFloatAttr("ry");
				
				// Each of cx, cy, rx and ry must be present; otherwise nothing is pushed or drawn.
				if (cx != null && cy != null && rx != null && ry != null)
				{
					
					// the push order shouldnt matter
					// but need to pop out on all elements that can push - but not each pusher
					// so all the code polutions between the gaps
					gpushed.Push(pushTransform(a));
					setClipPath(localName, skip, a);

                    GraphicsPath p = new GraphicsPath();
					p.AddEllipse((float) cx - (float) rx, (float) cy - (float) ry, (float) rx * 2, (float) ry * 2);

					
					updateLimits(p.GetBounds());

					if (setFill(a, parentContext(), svgDefs.gradientMap, (float) cx - (float) rx, (float) cy - (float) ry, (float) rx * 2, (float) ry * 2))
					{
						if (idleMode)
						{
							return ;
						}
                        canvas.FillPath(makeBrush(this.canvas), p);
					}
					
					if (idleMode)
					{
						return ;
					}
					
					Paint origStroke = canvas.Paint;
					
					if (setStroke(a, parentContext()) != null)
					{
                        canvas.DrawPath(makePen(this.canvas), p);
					}
					
					canvas.Paint = origStroke;
					
					object _p = gpushed.Pop();
					if (_p != null && (bool) _p)
					{
						popTransform();
					}
				}
            }
			else if (!skip && (Eq(localName, "polygon") || Eq(localName, "polyline")))
			{
				
				Numbers points = a.getNumberParseAttr("points");
				if (points != null)
				{
					float[] pts = points.numberArray;
					// A list of a single number draws nothing; an odd trailing number is read as
					// the next x with the element after it.
					if (pts.Length > 1)
					{
						
						string fill = a.getString("fill-rule");
                        System.Drawing.Drawing2D.FillMode f = System.Drawing.Drawing2D.FillMode.Winding;
                        if (EqIC("evenodd", fill))
                        {
                            f = System.Drawing.Drawing2D.FillMode.Alternate;
                        }
						
						GraphicsPath p = new GraphicsPath();
						p.FillMode =(f);
					
						gpushed.Push(pushTransform(a));
						setClipPath(localName, skip, a);

						// Each pair is joined to the previous one, for example points 0,0 5,5 10,0
						// give two lines; polygon then closes the figure and polyline leaves it
						// open.
						for (int i = 2; i < pts.Length; i += 2)
						{
							float lastX = (float) pts[i - 2];
							float lastY = (float) pts[i - 1];
							float x = (float) pts[i];
							float y = (float) pts[i + 1];
							
							p.AddLine(lastX, lastY, (float) x, (float) y);
						}
						
						if (Eq(localName, "polygon"))
						{
							p.CloseFigure();
						}
						
                        System.Drawing.RectangleF r = p.GetBounds();
                        
						updateLimits(r);
						
						// The path's bounds serve both for the limits and as the gradient box.
						if (setFill(a, parentContext(), svgDefs.gradientMap, r.X, r.Y, r.Width, r.Height))
						{
							if (idleMode)
							{
								return ;
							}
                            this.canvas.FillPath(makeBrush(this.canvas), p);
						}
						
						if (idleMode)
						{
							return ;
						}
						
						Paint origStroke = canvas.Paint;
						
						if (setStroke(a, parentContext()) != null)
						{
                            canvas.DrawPath(makePen(this.canvas), p);
						}
						
						canvas.Paint = origStroke;
						
						object _p = gpushed.Pop();
						if (_p != null && (bool) _p)
						{
							popTransform();
						}
					}
				}
            }
			else if (!skip && Eq(localName, "path"))
			{
				
				long time = CurrentMillis.Millis;

				// Path data is parsed into a GraphicsPath before the transform is pushed, so the
				// limits are in the element's own coordinates plus the moved origin.
				GraphicsPath p = Path.parsePath(a.getStringAttr("d"));
                System.Drawing.RectangleF r = p.GetBounds();

                updateLimits(r);

				gpushed.Push(pushTransform(a));
				setClipPath(localName, skip, a);

                if (setFill(a, parentContext(), svgDefs.gradientMap, r.X, r.Y, r.Width, r.Height))
				{
					if (idleMode)
					{
						return ;
					}
                    canvas.FillPath(makeBrush(this.canvas), p);
				}
				
				if (idleMode)
				{
					return ;
				}
				// must not use fitted Stroke - it loose the miter limit
				// force the simple BasicStroke to be rendered here
				// but keep the check for no stroke and no stroke width
				Paint origStroke = canvas.Paint;
				
				if (setStroke(a, parentContext()) != null)
				{
                    canvas.DrawPath(makePen(this.canvas), p);
				}
				
				canvas.Paint = origStroke;
				
				object _p = gpushed.Pop();
				if (_p != null && (bool) _p)
				{
					popTransform();
				}
			}
			
			
			else if (Eq(localName, "title") || Eq(localName, "desc") || Eq(localName, "metadata"))
			{
				
				// Text inside title, desc and metadata is treated as non-drawing until the element
				// closes.
				metaData = true;
			}
			else if (Eq(localName, "style"))
			{
				runStyle = true;
			}
			
			
			else if (!skip && Eq(localName, "pattern"))
			{
				
				// Pattern content is not drawn; the flag stays set until the pattern closes.
				patternDefinition = true;
			}
		}
		
        /// <summary>
        /// Resolves a clip-path url reference, applies that clip to the canvas and remembers which
        /// element and depth set it. endElement resets the graphics state when that element closes.
        /// Skipped and idle elements do nothing.
        /// </summary>
        private void setClipPath(string localName, bool skip, Properties pp)
		{
			
			if (!skip)
			{
				if (!idleMode)
				{
					string clipVal = pp.getString("clip-path");
					if (clipVal != null && clipVal.StartsWith("url(#"))
					{
						string refName = "url(#";
						int rStart = refName.Length;
						
						// The id lies between url(# and the last character, as in setFill.
						string r = clipVal.Substring(rStart, (clipVal.Length - 1) - rStart);
						
						currentClipPath = (ClipPathElement) svgDefs.clipPathMap[r];
						
						if (currentClipPath != null)
						{
							currentClipPath.setCaller(localName);
							
							applyClipPath(currentClipPath);

                            clippings.Push(currentClipPath);
                            clipDepths.Push(elementDepth);
						}
					}
				}
			}
		}
		
		
		internal bool recursion = false;
		
		/// <summary>
		/// Maps each id to the markup recorded for it, which use elements replay.
		/// </summary>
		internal System.Collections.Hashtable defx = new System.Collections.Hashtable();
		
		/// <summary>
		/// Buffer receiving the markup of the defs group or symbol being recorded; it is replaced
		/// when defs or symbol closes.
		/// </summary>
		internal System.Text.StringBuilder sbx = new System.Text.StringBuilder();
		
		/// <summary>
		/// Top of ctxs, or null at the document root, where every inherited lookup falls back to
		/// defaults.
		/// </summary>
		private Context parentContext()
		{
			return (ctxs.Count > 0)?(Context) ctxs.Peek():null;
		}
		
		/// <summary>
		/// Receives character data. It may feed three things at once: the defs buffer, the current
		/// text, and the style text.
		/// </summary>
		public virtual void  characters(string str)
		{
			if (idleMode)
			{
				return ;
			}
			
			if (defs && !recursion)
			{
				// Text is escaped before being stored so the replayed markup still parses.
				sbx.Append(System.Security.SecurityElement.Escape(str));
			}
			
			if (currentText != null)
			{
				// Each call overwrites the text with the latest chunk rather than appending.
				currentText.TheText = str;
			}
			
			if (runStyle)
			{
				style += str;
			}
		}
		
		/// <summary>
		/// Handles the closing of one element, undoing what startElement pushed for it. Order
		/// matters: the cascade is popped first, the origin is restored at the element's depth, the
		/// defs markup is closed, the per-tag work runs, and finally any clip set by this element
		/// is released.
		/// </summary>
		public virtual void  endElement(System.String namespaceURI, System.String localName, System.String qName)
		{
			
			if (localName == null || localName.Length == 0)
			{
				localName = qName;
			}
			
			cascadeEngine.popElement();
			
			bool skip = hidden | patternDefinition | metaData | defs;
			
			// depth keeps the value before the decrement, which equals elementDepth as it was in
			// this element's startElement.
			int depth = elementDepth--;
			// The origin is restored only if this element is the one that pushed it, matched by
			// depth.
			if (savedOrigins.Count > 0 && ((int[]) savedOrigins.Peek())[0] == depth)
			{
				int[] o = (int[]) savedOrigins.Pop();
				movedOriginX = o[1];
				movedOriginY = o[2];
			}
			
			if (!recursion)
			{
				if (Eq(localName, "symbol"))
				{
					// A symbol closes the g that startElement opened for it.
					sbx.Append("</g>");
				}
				else
				{
					// Inside defs each closing tag is also written, except for defs itself, which
					// was never opened in the buffer.
					if (defs && !Eq(localName, "defs"))
					{
						dumpTag(sbx, false, localName, null);
					}
				}
			}
			
			
			if (Eq(localName, "svg"))
			{
				
				svgNesting--;

                ctxs.Pop();
				
				
				if (!idleMode && svgNesting == 0)
				{
					if (g == null)
					{
						// Only the root document owns its canvas; a canvas taken from g is left to
						// its owner.
						canvas.MyDispose();
					}
				}
			}

            else if (Eq(localName, "defs") || Eq(localName, "symbol"))
			{
				if (!recursion)
				{
					// Leaving defs or a symbol ends recording and starts a new buffer. Inside a
					// replay the flags are left alone.
					defs = false;

                    sbx = new System.Text.StringBuilder();
				}
			}
			else if (!skip && (Eq(localName, "tspan")))
			{
				if (currentText != null)
				{
					currentText.endSpan();
				}
			}
			else if (Eq(localName, "clipPath"))
			{
				currentClipPathDef = null;
			}
            else if (!skip && Eq(localName, "text"))
			{
				
				if (currentText != null)
				{
					
					// Text closing at the root uses an empty Context for its fallbacks.
					Context ctx = (ctxs.Count > 0)?(Context) ctxs.Peek():new Context();
					
					float left = 0;
					float top = 0;
					
					
					// Spans are drawn left to right; each advances left by its width unless it
					// gives its own x.
					for (IEnumerator it = currentText.spans.GetEnumerator(); it.MoveNext(); )
					{
						TextSpan span = (TextSpan) it.Current;
						
						if (!idleMode)
						{
							
							// Each property comes from the span first, then the text element, then
							// the enclosing context. A colour found nowhere becomes black.
							object color = (span.props.fillColor == null)?(currentText.props.fillColor == null)?ctx.fillColor:currentText.props.fillColor:span.props.fillColor;
							if (color != null)
							{
                                object obj1 = color;
                                canvas.FgColor = (Color)obj1;
                                canvas.BgColor = (Color)obj1;

                                SupportClass.GraphicsManager.manager.SetColor(canvas, obj1);

							}
							else
							{
								object obj1 = Color.Black;
								canvas.FgColor = (Color) obj1;
						    	canvas.BgColor = (Color) obj1;

                                SupportClass.GraphicsManager.manager.SetColor(canvas, obj1);
							}
						}

                        if (span.props.x != null)
                        {
                            left = (float)span.props.x;
                        }
                        if (span.props.y != null)
                        {
                            top = (float)span.props.y;
                        }

						
						string textAnchor = (span.props.textAnchor == null)?(currentText.props.textAnchor == null)? ctx.textAnchor:currentText.props.textAnchor:span.props.textAnchor;
						// text-anchor=start|middle|end
						
						
						string fontStyle = (span.props.fontStyle == null)?(currentText.props.fontStyle == null)? ctx.fontStyle:currentText.props.fontStyle:span.props.fontStyle;
						string fontWeight = (span.props.fontWeight == null)?(currentText.props.fontWeight == null)? ctx.fontWeight:currentText.props.fontWeight:span.props.fontWeight;
						//normal|italic|oblique normal|bold|bolder|light|100|200| ... |900
						
						string fontName = (span.props.fontName == null)?(currentText.props.fontName == null)? ctx.fontName:currentText.props.fontName:span.props.fontName;
						object fontSize = (span.props.fontSize == null)?(currentText.props.fontSize == null)? ctx.fontSize:currentText.props.fontSize:span.props.fontSize;
						
						// In idle mode no font is set and each character counts as 10 units wide.
						// For example, "abc" widens the limits by 30 and advances left by 30.
						if (idleMode)
						{
							int textWidth = ((span.text == null)?0:span.text.Length);
							updateLimits(new System.Drawing.RectangleF((float)left, (float)top, (float)textWidth * 10, 0));
							left += textWidth * 10;
							continue;
						}
						
						
						// setFont also returns the metrics object used below to measure the span.
						object font = setFont(canvas, fontName, fontSize, fontStyle, fontWeight, span.text, idleMode);
						
						
						
						if (span.text == null)
						{
							continue ;
						}
						
						// need the width to modify left to set the actual starting point in quadrant 1
						int width = stringWidth(font, span.text);
						
						float dx = (span.props.dx == null)?0:(float) span.props.dx;
						
						int anchor = 0;
						
						// For a span 80 wide, middle moves x back by 40 and halves dx, while end
						// moves it back by 80 and drops dx.
						if (EqIC("middle", textAnchor))
						{
							anchor = (int) (width / 2);
							dx /= 2;
						}
						else if (EqIC("end", textAnchor))
						{
							anchor = width;
							dx = 0;
						}
						
						float x = left + dx - anchor; 
						
						float y = top + ((span.props.dy == null)?0:(float) span.props.dy);
						
						// the current Brush is now the DrawString brush

                        System.Drawing.Brush s = makeBrush(this.canvas);
                        // The brush is taken from the current foreground colour, set just above
                        // from the span's fill.
                        canvas.DrawString(span.text, (Font)this.canvas.Font, s, x, y, true);

						left += width;
					}
					
					// Pops the flag text pushed in startElement, so the transform is undone only
					// after every span is drawn.
					object _p = gpushed.Pop();
					if (_p != null && (bool) _p)
					{
						popTransform();
					}
				}

            }

            //        Gradients
            else if (Eq(localName, "linearGradient"))
			{
                if (idleMode)
                {
                    return;
                }
				
				// Gradients without an id are never registered and so cannot be referenced by
				// fill.
				if (gradient.id != null)
				{
					if (gradient.xlink != null)
					{
						// go and get the template gradient
						// give this gradient partial referencable fields
						
						Gradient template = (Gradient) svgDefs.gradientRefMap[gradient.xlink];
						if (template != null)
						{
							// With a registered template, the merged child built by createChild
							// replaces this gradient before registration; an unknown template
							// leaves it as it is.
							gradient = template.createChild(gradient);
						}
					}
					
					// The gradient goes into both maps: gradientMap serves fill lookups and
					// gradientRefMap serves later href lookups.
					svgDefs.gradientMap[gradient.id] = gradient;
					svgDefs.gradientRefMap[gradient.id] = gradient;
				}
			}
			else if (Eq(localName, "radialGradient"))
			{
                if (idleMode)
                {
                    return;
                }
				
				if (gradient.id != null)
				{
					if (gradient.xlink != null)
					{
						// go and get the template gradient
						// give this gradient partial referencable fields
						
						Gradient template = (Gradient) svgDefs.gradientRefMap[gradient.xlink];
						if (template != null)
						{
							gradient = template.createChild(gradient);
						}
					}
					
					svgDefs.gradientMap[gradient.id] = gradient;
					svgDefs.gradientRefMap[gradient.id] = gradient;
				}
			}
			
			
			else if (Eq(localName, "title") || Eq(localName, "desc") || Eq(localName, "metadata"))
			{
				metaData = false;
			}
			else if (Eq(localName, "style"))
			{
				runStyle = false;
				
				try
				{
					// The collected text is encoded to bytes and read back as UTF-8; parse errors
					// are only logged.
					CSSStylesheet ss = cssParser.readStylesheet(new System.IO.StreamReader(new System.IO.MemoryStream(SVGParser.ToByteArray(style)), System.Text.Encoding.UTF8));
					if (ss != null)
					{
						stylesheets.Add(ss);
					}
					// Rules added to the cascade engine affect only elements started after this
					// point.
					cascadeEngine.add(ss, null);

                }
				catch (System.Exception e)
				{
					Console.Error.WriteLine(e + "\n" + e.StackTrace);
				}
			}
			
			
			else if (Eq(localName, "pattern"))
			{
				
				patternDefinition = false;
			}
			
			else if (Eq(localName, "g"))
			{
				
				if (boundsMode)
				{
					boundsMode = false;
				}
				
				// The level drops on every g close while hidden, so hidden clears when the g that
				// hid it closes.
				if (hidden)
				{
					hiddenLevel--;
					
					if (hiddenLevel == 0)
					{
						hidden = false;
					}
				}
				
				// Pops the context and transform flag pushed by this g in startElement.
				ctxs.Pop();
				
				object _p = gpushed.Pop();
				if (_p != null && (bool) _p)
				{
					popTransform();
				}
			}

            
			if (!idleMode)
			{
				if (canvas != null)

                    if (clippings.Count > 0)
                    {
                        ClipPathElement e = (ClipPathElement)clippings.Peek();
                        if (e != null)
                        {
                            // A clip is released only when both the tag name and the depth match
                            // the element that applied it; the graphics state reset drops the
                            // clip.
                            if (Eq(localName, e.getCaller()) && (int)clipDepths.Peek() == depth)
                            {
                                // hit the end of the element that put it on the stack
                                canvas.resetGState();
                                clippings.Pop();
                                clipDepths.Pop();
                            }
                        }
                        currentClipPath = e;
                    }
			}
		}
		
		/// <summary>
		/// Writes one open or close tag. For example, open with id="a" gives &lt;rect id="a"&gt;,
		/// and close gives &lt;/rect&gt;, each followed by a line break.
		/// </summary>
		private void  dumpTag(System.Text.StringBuilder sb, bool open, string localName, XuAttributes atts)
		{
			
			sb.Append("<");
			sb.Append(open?"":"/").Append(localName);
			if (atts != null)
			{
				for (int i = 0; i < atts.Count; i++)
				{
					sb.Append(" ").Append(atts[i].LocalName).Append("=\"").Append(System.Security.SecurityElement.Escape(atts[i].Value)).Append("\"");
				}
			}
			sb.Append(">\n");
		}
		
		/// <summary>
		/// Cascades styles for a one-off element without leaving it on the engine's stack; the push
		/// and the pop stay paired.
		/// </summary>
		public virtual CascadeResult getStyles(string name, InlineRule inlineStyle, SMap attrs)
		{
			
			cascadeEngine.pushElement(Namespace, name, attrs);
			cascadeEngine.applyInlineRule(inlineStyle);

			CascadeResult cr = cascadeEngine.CascadeResult;

			cascadeEngine.popElement();
			
			return cr;
		}
		
		/// <summary>
		/// Equality that is true when both are null and false when only one is.
		/// </summary>
		private static bool Eq(string a, string b)
		{
			if (a == b)
				return true;
			if (a == null && b != null)
				return false;
			if (a != null && b == null)
				return false;
			
			return a.Equals(b);
		}
		
		/// <summary>
		/// Case-insensitive form of Eq, with the same handling of null.
		/// </summary>
		private static bool EqIC(string a, string b)
		{
			if (a == b)
				return true;
			if (a == null && b != null)
				return false;
			if (a != null && b == null)
				return false;
			
			return a.ToLower().Equals(b.ToLower());
		}

        /// <summary>
        /// Selects a font on the device and returns its metrics. The size defaults to 12, and the
        /// style bits are 1 for bold and 2 for italic, matching FontStyle. A comma-separated family
        /// becomes a list of faces. DevType 0 asks the device's DataCache directly; other devices
        /// go through setFontForNonPDF.
        /// </summary>
        public virtual org.dorterex.font.PD4FontMetrics setFont(org.dorterex.elbevio.pdf.PD4Device device, System.String fontName, System.Object fontSize, System.String fontStyle, System.String fontWeight, System.String text, bool idleMode)
        {
            int size = 12;
            int style = 0;

            if (fontSize != null)
            {
                try
                {
                    // A boxed float cannot be unboxed as int, so that cast throws and the catch
                    // converts through float: 14.5 becomes 14.
                    size = (int)fontSize;
                }
                catch (System.Exception e)
                {
                    size = (int)(float)fontSize; // get out from class cast problem
                }
            }


            if (fontWeight != null && (fontWeight.Equals("bold") || fontWeight.Equals("bolder")))
            {
                style |= 1;
            }

            if (fontStyle != null && fontStyle.Equals("italic"))
            {
                style |= 2;
            }

            if (fontName == null || fontName.Length == 0)
            {
                fontName = "Arial"; // to prevent default other inherited font
            }


            System.String[] faces = new System.String[1];
            // "Arial, 'Times New Roman'" gives the faces Arial and Times New Roman. A name
            // starting with a comma has idx 0 and is kept as a single face.
            int idx = fontName.IndexOf(',');
            if (idx > 0)
            {
                System.String[] strs = fontName.Split(",".ToCharArray());
                faces = new System.String[strs.Length];
                for (int i = 0; i < strs.Length; i++)
                {
                    System.String str = strs[i].Trim();
                    str = dequote(str);
                    faces[i] = str;
                }
            }
            else
            {
                fontName = dequote(fontName);
                faces[0] = fontName;
            }


            if (0 == device.DevType)
            {
                org.dorterex.elbevio.pdf.PD4Device nanoPDF = (org.dorterex.elbevio.pdf.PD4Device)device;
                org.dorterex.font.PD4FontMetrics pFnt = nanoPDF.DataCache.getFontMetrics(faces, (System.Drawing.FontStyle)style, (int)size, true, text);
                nanoPDF.setFont(pFnt);
                return pFnt;
            }
            else
            {
                return setFontForNonPDF(device, faces, fontSize, fontStyle, fontWeight, text, idleMode);
            }
        }

        /// <summary>
        /// Removes one matching pair of single or double quotes and trims, for example "'Arial'"
        /// gives "Arial"; unquoted input is returned as passed in; null gives the empty string.
        /// </summary>
        public static System.String dequote(System.String token)
        {
            if (token == null)
            {
                return "";
            }
            System.String tx = token.Trim();
            if (tx.StartsWith("\"") && tx.EndsWith("\"")
                || tx.StartsWith("'") && tx.EndsWith("'"))
            {
                return tx.Substring(1, (tx.Length - 1) - (1)).Trim();
            }
            return token;
        }

        /// <summary>
        /// Builds a System.Drawing font to decide style and size, then asks the device's DataCache
        /// for metrics with those values. When neither weight nor style is given, the device's
        /// current style is kept.
        /// </summary>
        protected virtual org.dorterex.font.PD4FontMetrics setFontForNonPDF(org.dorterex.elbevio.pdf.PD4Device device, System.String[] faces, System.Object fontSize, System.String fontStyle, System.String fontWeight, System.String text, bool idleMode)
        {
            if (idleMode)
            {
                return null;
            }
            int style = 0;

            bool useNewFont = false;
            if (fontWeight != null || fontStyle != null)
            {
                useNewFont = true;
                if (EqIC("italic", fontStyle))
                {
                    style += 2;
                }

                if (EqIC("bold", fontWeight))
                {
                    style++;
                }

                try
                {
                    // A numeric weight above 400 adds bold, for example "700" gives style 1. A
                    // non-numeric weight is ignored by the catch blocks.
                    int fw = int.Parse(fontWeight);
                    if (fw > 400)
                    {
                        style++;
                    }
                }
                catch (System.FormatException e)
                {
                }
                catch (System.ArgumentNullException)
                {
                }
            }

            System.Drawing.Font f;
            // Size comes from fontSize when given, otherwise from the device's current font.
            if (fontSize != null && useNewFont)
            {
				f = new System.Drawing.Font(faces[0], (float)fontSize, (System.Drawing.FontStyle)style);
            }
            else if (useNewFont)
            {
                f = new System.Drawing.Font(faces[0], device.Font.Size, (System.Drawing.FontStyle)style);
            }
            else
            {
                if (fontSize != null)
                {
                    f = new System.Drawing.Font(faces[0], (float)fontSize, device.Font.Style);
                }
                else
                {
                    f = new System.Drawing.Font(faces[0], device.Font.Size, device.Font.Style);
                }
            }

            // The metrics are looked up with the size in points cut to an int.
            org.dorterex.font.PD4FontMetrics g = device.DataCache.getFontMetrics(faces, f.Style, (int)f.SizeInPoints, false, text);
            device.setFont(g);
            return g;

        }


        /// <summary>
        /// Width of text in the given metrics, or 0 when the object is not a PD4FontMetrics,
        /// including null.
        /// </summary>
        public int stringWidth(System.Object oo, System.String text)
        {
            if (!(oo is org.dorterex.font.PD4FontMetrics))
                return 0;
            org.dorterex.font.PD4FontMetrics fnt = (org.dorterex.font.PD4FontMetrics)oo;
            return fnt.stringWidth(text);
        }

        /// <summary>
        /// Adds a rounded rectangle clockwise from the top edge. radiusH and radiusV arrive as
        /// corner diameters and are halved first. For example, width 100 and radiusH 20 give a
        /// straight top edge of 80 between two 10-unit corners. Each corner is a Bezier curve whose
        /// control points lie KAPPA times the radius from the curve's ends.
        /// </summary>
        public void AddRoundRect(System.Drawing.Drawing2D.GraphicsPath g, float x, float y, float width, float height, float radiusH, float radiusV)
        {
            const float KAPPA = 0.5522422f;

            radiusH /= 2.0f;
            radiusV /= 2.0f;
            x += radiusH;
            y += radiusV;
            float kappa_h = KAPPA * radiusH;
            float kappa_v = KAPPA * radiusV;

            g.AddLine(x, (y - radiusV), (x + width - radiusH * 2), (y - radiusV));
            x = x + width - radiusH * 2;
            g.AddBezier(x, (y - radiusV), (x + kappa_h), (y - radiusV), (x + radiusH), (y - kappa_v), (x + radiusH), y);
            g.AddLine(x + radiusH, y, x + radiusH, y + height - radiusV * 2);
            y = y + height - radiusV * 2;
            g.AddBezier(x + radiusH, y, x + radiusH, y + kappa_v, x + kappa_h, y + radiusV, x, (y + radiusV));
            g.AddLine(x, y + radiusV, x - (width - radiusH * 2), y + radiusV);
            x = x - (width - radiusH * 2);
            g.AddBezier(x, (y + radiusV), (x - kappa_h), (y + radiusV), (x - radiusH), (y + kappa_v), (x - radiusH), y);
            g.AddLine(x - radiusH, y, x - radiusH, y - (height - radiusV * 2));
            y = y - (height - radiusV * 2);
            g.AddBezier(x - radiusH, y, x - radiusH, y - kappa_v, x - kappa_h, (y - radiusV), x, (y - radiusV));
        }

        /// <summary>
        /// Converts the join codes 0 miter, 1 round, 2 bevel; any other value gives round.
        /// </summary>
        private System.Drawing.Drawing2D.LineJoin makeLineJoin(int x)
        {
            switch (x)
            {
                case 2: return System.Drawing.Drawing2D.LineJoin.Bevel;
                case 0: return System.Drawing.Drawing2D.LineJoin.Miter;
                case 1: return System.Drawing.Drawing2D.LineJoin.Round;
                default: return System.Drawing.Drawing2D.LineJoin.Round;
            }
        }

        /// <summary>
        /// Converts the cap codes 0 butt, 1 round, 2 square; any other value gives flat.
        /// </summary>
        private System.Drawing.Drawing2D.LineCap makeLineCap(int x)
        {
            switch (x)
            {
                case 0: return System.Drawing.Drawing2D.LineCap.Flat;
                case 1: return System.Drawing.Drawing2D.LineCap.Round;
                case 2: return System.Drawing.Drawing2D.LineCap.Square;
                default: return System.Drawing.Drawing2D.LineCap.Flat;
            }
        }

        /// <summary>
        /// Builds a pen from the device's foreground colour and, when the stroke is a BasicStroke,
        /// from its width, dashes, caps, join and miter limit; otherwise it returns a default-width
        /// pen.
        /// </summary>
        private System.Drawing.Pen makePen(org.dorterex.elbevio.pdf.PD4Device g)
        {
            System.Drawing.Pen aPen = new System.Drawing.Pen((Color)g.FgColor);
            if (g.Stroke != null)
            {
                if (g.Stroke is BasicStroke)
                {
                    org.dorterex.elbevio.pdf.BasicStroke aStk = (org.dorterex.elbevio.pdf.BasicStroke)g.Stroke;

                    aPen.Width = aStk.LineWidth;

                    if (aStk.DashArray != null)
                    {
                        aPen.DashPattern = aStk.DashArray;
                        aPen.DashOffset = aStk.DashPhase;
                    }

                    // Both line ends use EndCap; dashes get round caps only when the join code is
                    // round.
                    aPen.SetLineCap(makeLineCap(aStk.EndCap), makeLineCap(aStk.EndCap), (aStk.LineJoin == 1 ? System.Drawing.Drawing2D.DashCap.Round : System.Drawing.Drawing2D.DashCap.Flat));

                    aPen.MiterLimit = aStk.MiterLimit;               
                    aPen.LineJoin = makeLineJoin(aStk.LineJoin);
                    
                }
            }
            return aPen;
        }

        /// <summary>
        /// DevType 0 and 1 always get a solid brush in the foreground colour. Other devices use
        /// PaintGR when set, else the same solid brush.
        /// </summary>
        private System.Drawing.Brush makeBrush(org.dorterex.elbevio.pdf.PD4Device g)
        {
            if (g.DevType == 0)
                return new System.Drawing.SolidBrush((Color)g.FgColor);

            if (g.DevType == 1)
                return new System.Drawing.SolidBrush((Color)g.FgColor);

            System.Drawing.Brush aBrush = new System.Drawing.SolidBrush((Color)g.FgColor);
            if (g.PaintGR != null)
                aBrush = g.PaintGR;

            return aBrush;
        }
	}
}
