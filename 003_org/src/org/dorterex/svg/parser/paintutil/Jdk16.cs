/*
 * Turns a parsed gradient into a GDI+ brush and stores it in the canvas's PaintGR. Linear
 * gradients become a LinearGradientBrush between two points, and radial ones a PathGradientBrush
 * over a circle. Both hand their stops to toBlend, which builds a ColorBlend spanning 0 to 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace org.dorterex.svg.parser.paintutil {
	public class Jdk16 {
		public static void  applyShader(Gradient gr, float xx, float yy, float width, float height, org.dorterex.elbevio.pdf.PD4Device canvas) {
			// With fewer than two stops, PaintGR is left untouched.
			if (gr.colors.Count < 2 || gr.positions.Count < 2)
				return;
			Color[] cls = new Color[gr.colors.Count];
			for (int i = 0; i < cls.Length; i++)
				cls[i] = (Color) gr.colors[i];


			float[] positions = new float[gr.positions.Count];
			for (int i = 0; i < positions.Length; i++) {
				Object pos = gr.positions[i];
				if (pos != null) positions[i] = (float) pos;
			}

			if (gr.isLinear) {
				// A flagged coordinate is a fraction of the box: x1 = 0.5, width 200 and xx 10
				// give 110.
				float x1 = (gr.pX1 ? (float) gr.x1 * width + xx : (float) gr.x1);
				float y1 = (gr.pY1 ? (float) gr.y1 * height + yy : (float) gr.y1);
				float x2 = (gr.pX2 ? (float) gr.x2 * width + xx : (float) gr.x2);
				float y2 = (gr.pY2 ? (float) gr.y2 * height + yy : (float) gr.y2);

				LinearGradientBrush lgb = new LinearGradientBrush(new PointF(x1, y1), new PointF(x2, y2), cls[0], cls[1]);
				lgb.InterpolationColors = toBlend(cls, positions, false);
				if (gr.matrix != null) lgb.Transform = gr.matrix;
				canvas.PaintGR = lgb;
			}
			else {
				// These fractions are scaled but not offset, because xx and yy are added when the
				// ellipse is built. The radius scales by width only.
				float x = (gr.pX ? (float) gr.x * width : (float) gr.x);
				float y = (gr.pY ? (float) gr.y * height : (float) gr.y);
				float fx = (gr.pFX ? (float) gr.fx * width : (float) gr.fx);
				float fy = (gr.pFY ? (float) gr.fy * height : (float) gr.fy);
				float r = (gr.pR ? (float) gr.radius * width : (float) gr.radius);
				if (r <= 0) {
					return ;
				}
				GraphicsPath gp = new GraphicsPath();
				gp.AddEllipse(xx + x - r, yy + y - r, 2 * r, 2 * r);
				if (gr.matrix != null) gp.Transform(gr.matrix);
				PathGradientBrush pgb = new PathGradientBrush(gp);
				pgb.CenterPoint = new PointF(xx + x, yy + y);
				pgb.CenterColor = cls[0];
				if (gr.matrix != null) pgb.Transform = gr.matrix;
				pgb.CenterPoint = new PointF(xx + fx, yy + fy); // the focus: where the first stop colour sits
				pgb.SurroundColors = new Color[]{cls[1]};
				// GDI+ puts path-gradient position 0 at the boundary and 1 at the centre, so the
				// stops are reversed.
				pgb.InterpolationColors = toBlend(cls, positions, true);
				canvas.PaintGR = pgb;

			}
		}

		private static ColorBlend toBlend(Color[] cls, float[] positions, bool reverse) {
			int n = Math.Min(cls.Length, positions.Length);
			List<Color> c = new List<Color>();
			List<float> p = new List<float>();
			for (int i = 0; i < n; i++) {
				int k = reverse ? n - 1 - i : i;
				c.Add(cls[k]);
				p.Add(reverse ? 1f - positions[k] : positions[k]);
			}
			// End colours are repeated to cover 0 to 1: stops 0.2 A and 0.8 B become 0 A, 0.2 A,
			// 0.8 B, 1 B.
			if (p[0] > 0f) { c.Insert(0, c[0]); p.Insert(0, 0f); }
			if (p[p.Count - 1] < 1f) { c.Add(c[c.Count - 1]); p.Add(1f); }
			// ColorBlend positions must start at 0 and end at 1.
			p[0] = 0f;
			p[p.Count - 1] = 1f;
			ColorBlend cb = new ColorBlend(c.Count);
			cb.Colors = c.ToArray();
			cb.Positions = p.ToArray();
			return cb;
		}
	}
}
