/*
 * Turns SVG path data into a GDI+ GraphicsPath with winding fill. parsePath reads one command at a
 * time through ParserHelper. It keeps the current point, the subpath start, the last cubic and
 * quadratic control points for the smooth S and T forms, and the previous command for implicit
 * repeats. Quadratics are added as cubics through AddQuad. Elliptical arcs go through arcTo, which
 * turns SVG's endpoint parameters into a center, start angle and extent for AddArc.
 */
namespace org.dorterex.svg.parser {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary> Parses a SVG path into a GraphicsPath.
	/// </summary>
    public class Path {
        public const int C0_MASK = 0;
        public const int C1_MASK = 1;
        public const int C2_MASK = 2;
        public static readonly int C1C2_MASK = 3;
		
        /// <summary> Parses SVG path data into a GraphicsPath.
        /// 
        /// </summary>
        /// <param name="path">the path data
        /// 
        /// </param>
        /// <returns> the resulting path
        /// 
        /// </returns>
        public static GraphicsPath parsePath(System.String path) {
            GraphicsPath p = new GraphicsPath();
            p.FillMode = FillMode.Winding; //default rule for SVG

            // A null string gives an empty path; an empty string would throw in the ParserHelper
            // constructor.
            if (path == null)
                return p;

            int len = path.Length;
            ParserHelper pp = new ParserHelper(path, 0);
            pp.skipWhitespace();

            // This is the current point
            float cpx = 0.0f;
            float cpy = 0.0f;

            // This is the current sub-path start point
            float subix = 0.0f;
            float subiy = 0.0f;

            // pos records where the previous iteration began. Each iteration that begins at that
            // same index, including the first one when data starts at index 0, uses up count. The
            // loop ends once count goes negative, so a character that no command consumes cannot
            // loop forever.
            int count = 2;
            int pos = 0;
            // prevqx/prevqy hold the reflected quadratic control point that a following T uses,
            // valid while prevq is set. prevx/prevy hold the cubic control point that S mirrors.
            bool prevq = false;
            float prevqx = 0.0f, prevqy = 0.0f;
            float prevx = 0.0f, prevy = 0.0f;
            char prevCommand = '\0';
            while (pp.pos < len) {
                if (pos == pp.pos) {
                    count--;
                    if (count < 0)
                        break;
                } else {
                    pos = pp.pos;
                }
                char command = path[pp.pos];

                // A number where a command letter is expected reuses the previous command, and
                // numbers following a move become line-tos. The character is not advanced past, so
                // the number is read as the first argument. Data starting with a number has no
                // previous command, so nothing is read and the stall guard ends the loop.
                if (command == '+' || command == '-' || command == '.' || command >= '0' && command <= '9') {
                    // The command is omitted, use the previous one
                    if (prevCommand == 'm')
                        command = 'l';
                    else if (prevCommand == 'M')
                        command = 'L';
                    else if (prevCommand != 'z' || prevCommand != 'Z') {
                        command = prevCommand;
                    }
                } else {
                    // Consumes the command letter so that nextFloat starts at its first argument.
                    pp.advance();
                }
                prevCommand = command;

                // move marks commands that set prevx/prevy themselves. After every other command
                // they are reset to the current point, so an S that follows a line uses the
                // current point as its first control point.
                bool move = false;
                switch (command) {
                    case 'M':
                    case 'm':
                        prevq = false;
                        float x = pp.nextFloat();
                        float y = pp.nextFloat();
                        // Starts a new figure so this subpath is not joined to the previous one.
                        p.StartFigure();
                        // A relative move is measured from the current point, which is (0,0) at
                        // the start, so a leading 'm' acts like 'M'.
                        if (command == 'm') {
                            subix = cpx + x;
                            subiy = cpy + y;
                            cpx += x;
                            cpy += y;
                        } else {
                            subix = x;
                            subiy = y;
                            cpx = x;
                            cpy = y;
                        }

                        break;

                    case 'Z':
                    case 'z':
                        prevq = false;
                        // CloseFigure joins the figure back to its start. The current point
                        // returns to the subpath start so that later relative commands are
                        // measured from there.
                        p.CloseFigure();

                        cpx = subix;
                        cpy = subiy;
                        prevx = subix;
                        prevy = subiy;
                        move = true;
                        break;

                    case 'L':
                    case 'l':
                        // lineTo
                        prevq = false;
                        x = pp.nextFloat();
                        y = pp.nextFloat();
                        if (command == 'l') {
                            // With the current point at (10,5), "l 3 4" adds a line to (13,9) and
                            // moves the current point there.
                            p.AddLine(cpx, cpy, cpx + x, cpy + y);

                            cpx += x;
                            cpy += y;
                        } else {
                            p.AddLine(cpx, cpy, x, y);
                            cpx = x;
                            cpy = y;
                        }

                        break;

                    case 'H':
                    case 'h':
                        // horizontal lineTo
                        prevq = false;
                        x = pp.nextFloat();
                        if (command == 'h') {
                            p.AddLine(cpx, cpy, cpx + x, cpy);

                            cpx += x;
                        } else {
                            p.AddLine(cpx, cpy, x, cpy);
                            cpx = x;
                        }

                        break;

                    case 'V':
                    case 'v':
                        // vertical lineTo
                        prevq = false;
                        y = pp.nextFloat();
                        if (command == 'v') {
                            p.AddLine(cpx, cpy, cpx, cpy + y);

                            cpy += y;
                        } else {
                            p.AddLine(cpx, cpy, cpx, y);
                            cpy = y;
                        }

                        break;

                    case 'C':
                    case 'c':
                        // bezier curveTo
                        prevq = false;

                        move = true;
                        float x1 = pp.nextFloat();
                        float y1 = pp.nextFloat();
                        float x2 = pp.nextFloat();
                        float y2 = pp.nextFloat();
                        x = pp.nextFloat();
                        y = pp.nextFloat();
                        // In the lowercase form, both control points and the end point are offsets
                        // from the point where the curve starts.
                        if (command == 'c') {
                            x1 += cpx;
                            x2 += cpx;
                            x += cpx;
                            y1 += cpy;
                            y2 += cpy;
                            y += cpy;
                        }

                        p.AddBezier(cpx, cpy, x1, y1, x2, y2, x, y);

                        // The second control point is kept so that a following S can mirror it.
                        prevx = x2;
                        prevy = y2;
                        cpx = x;
                        cpy = y;
                        break;

                    case 'Q':
                    case 'q':
                        // quadradic curveTo
                        move = true;

                        x1 = pp.nextFloat();
                        y1 = pp.nextFloat();
                        x = pp.nextFloat();
                        y = pp.nextFloat();

                        if (command == 'q') {
                            x1 += cpx;
                            x += cpx;
                            y1 += cpy;
                            y += cpy;
                        }
                        AddQuad(p, cpx, cpy, x1, y1, x, y);

                        // The control point is reflected through the end point for a following T.
                        // For example, control (2,0) and end (4,4) give (6,8).
                        prevqx = x + (x - x1);
                        prevqy = y + (y - y1);
                        prevq = true;
                        prevx = x;
                        prevy = y;
                        cpx = x;
                        cpy = y;
                        break;

                    case 'T':
                    case 't':
                        // draws a quadradic Bezier curve from the current point to (x,y) with a control point at (x1,y1) 
                        // that is the mirror of the previous command relatively to the current point. 
                        // In case the previous command wasn't a quadradic Bezier curveTo, the control point is coincident 
                        // with the current point.
                        move = true;

                        x = pp.nextFloat();
                        y = pp.nextFloat();

                        if (command == 't') {
                            x += cpx;
                            y += cpy;
                        }

                        // Chained T curves reflect the already reflected point again. A T that
                        // follows a non-quadratic command uses the current point as its control,
                        // which draws a straight segment.
                        if (prevq) {
                            AddQuad(p, cpx, cpy, prevqx, prevqy, x, y);
                            prevqx = x + (x - prevqx);
                            prevqy = y + (y - prevqy);
                        } else {
                            AddQuad(p, cpx, cpy, cpx, cpy, x, y);
                            prevqx = x + (x - cpx);
                            prevqy = y + (y - cpy);
                            prevq = true;
                        }

                        prevx = x;
                        prevy = y;
                        cpx = x;
                        cpy = y;
                        break;

                    case 'S':
                    case 's':
                        prevq = false;
                        move = true;

                        float x3 = pp.nextFloat();
                        float y3 = pp.nextFloat();
                        x = pp.nextFloat();
                        y = pp.nextFloat();
                        if (command == 's') {
                            x3 += cpx;
                            x += cpx;
                            y3 += cpy;
                            y += cpy;
                        }

                        // The first control point mirrors prevx/prevy through the current point.
                        // For example, a previous control at (8,2) with the current point at
                        // (10,5) gives (12,8).
                        x1 = 2.0f * cpx - prevx;
                        y1 = 2.0f * cpy - prevy;

                        p.AddBezier(cpx, cpy, x1, y1, x3, y3, x, y);

                        prevx = x3;
                        prevy = y3;
                        cpx = x;
                        cpy = y;
                        break;

                    case 'A':
                    case 'a':
                        prevq = false;

                        float rx = pp.nextFloat();
                        float ry = pp.nextFloat();
                        float angle = pp.nextFloat();
                        // Any nonzero value counts as set for the large-arc and sweep flags.
                        bool largeArc = pp.nextFloat() != 0;
                        bool sweep = pp.nextFloat() != 0;
                        x = pp.nextFloat();
                        y = pp.nextFloat();
                        if (command == 'a') {
                            x += cpx;
                            y += cpy;
                        }

                        // Arcs do not set move, so prevx/prevy fall back to the arc's end point.
                        arcTo(p, cpx, cpy, rx, ry, angle, largeArc, sweep, x, y);

                        cpx = x;
                        cpy = y;
                        break;
                }

                if (!move) {
                    prevx = cpx;
                    prevy = cpy;
                }

                // Only whitespace is skipped here; nextFloat has already consumed the separators
                // after each number.
                pp.skipWhitespace();
            }

            return p;
        }

        /// <summary> Appends an elliptical arc with the given parameters to the path.
        /// </summary>
        public static void arcTo(GraphicsPath path, double x0, double y0, double rx, double ry, double xAxisRotation, bool largeArcFlag, bool sweepFlag, double x, double y) {
            // A zero radius turns the arc into a straight line to the end point.
            if (rx == 0 || ry == 0) {
                path.AddLine((float)x0, (float)y0, (float)x, (float)y);
                return;
            }

            if (x0 == x && y0 == y)
                // If the endpoints (x, y) and (x0, y0) are identical, then this
                // is equivalent to omitting the elliptical arc segment entirely.
                // (behaviour specified by the spec)
                return;

            // Compute the half distance between the current and the final point
            double dx2 = (x0 - x) / 2.0;
            double dy2 = (y0 - y) / 2.0;
            // Convert from degrees to radians
            double theta = xAxisRotation / 180.0 * System.Math.PI;
            //
            // Compute (x1, y1)
            //
            double x1 = System.Math.Cos(theta) * dx2 + System.Math.Sin(theta) * dy2;
            double y1 = - System.Math.Sin(theta) * dx2 + System.Math.Cos(theta) * dy2;
            // Ensure radii are large enough
            rx = System.Math.Abs(rx);
            ry = System.Math.Abs(ry);
            double Prx = rx * rx;
            double Pry = ry * ry;
            double Px1 = x1 * x1;
            double Py1 = y1 * y1;
            // check that radii are large enough
            double radiiCheck = Px1 / Prx + Py1 / Pry;
            if (radiiCheck > 1) {
                rx = System.Math.Sqrt(radiiCheck) * rx;
                ry = System.Math.Sqrt(radiiCheck) * ry;
                Prx = rx * rx;
                Pry = ry * ry;
            }
			
            //
            // Compute (cx1, cy1)
            //
            double _sign = (largeArcFlag == sweepFlag) ? - 1 : 1;
            double sq = (Prx * Pry - Prx * Py1 - Pry * Px1) / (Prx * Py1 + Pry * Px1);
            sq = (sq < 0) ? 0 : sq;
            double coef = _sign * System.Math.Sqrt(sq);
            double cx1 = coef * ((rx * y1) / ry);
            double cy1 = coef * - ((ry * x1) / rx);
            //
            // Compute (cx, cy) from (cx1, cy1)
            //
            double sx2 = (x0 + x) / 2.0;
            double sy2 = (y0 + y) / 2.0;
            // The center is rotated back by theta and shifted to the midpoint of the chord.
            double cx = sx2 + (System.Math.Cos(theta) * cx1 - System.Math.Sin(theta) * cy1);
            double cy = sy2 + (System.Math.Sin(theta) * cx1 + System.Math.Cos(theta) * cy1);
            // Compute the angleStart (angle1) and the angleExtent (dangle)
            double ux = (x1 - cx1) / rx;
            double uy = (y1 - cy1) / ry;
            double vx = (- x1 - cx1) / rx;
            double vy = (- y1 - cy1) / ry;
            double tb;
            double dot;
            // Compute the angle start
            dot = ux;
            tb = System.Math.Sqrt(ux * ux + uy * uy);
            _sign = (uy < 0) ? - 1d : 1d;
            double angleStart = (_sign * System.Math.Acos(dot / tb)) / System.Math.PI * 180;
			
            // Compute the angle extent
            tb = System.Math.Sqrt((ux * ux + uy * uy) * (vx * vx + vy * vy));
            dot = ux * vx + uy * vy;
            // The sign of the cross product gives the direction of the extent. The flags then
            // force the extent positive when sweep is set and negative otherwise, so an extent of
            // 90 with sweep off becomes -270.
            _sign = (ux * vy - uy * vx < 0) ? - 1d : 1d;
            double angleExtent = (_sign * System.Math.Acos(dot / tb)) / System.Math.PI * 180;

            if (!sweepFlag && angleExtent > 0) {
                angleExtent -= 360;
            } else {
                if (sweepFlag && angleExtent < 0)
                    angleExtent += 360;
            }
            angleExtent %= 360;
            angleStart %= 360;
            // bounds
            RectangleF r = new RectangleF((float) (cx - rx), (float) (cy - ry), (float) (rx * 2.0), (float) (ry * 2.0));
            // bounds, start, angleExtent
            using (GraphicsPath arc = new GraphicsPath())
            using (Matrix m = new Matrix()) {
                // The arc is drawn on an axis-aligned ellipse around the center and then rotated
                // about the center by the x-axis rotation. AddPath with connect set to true joins
                // it to the current figure.
                arc.AddArc(r, (float) angleStart, (float) angleExtent);
                m.RotateAt((float) xAxisRotation, new PointF((float) cx, (float) cy));
                arc.Transform(m);
                path.AddPath(arc, true);
            }
        }

        /// <summary> Appends a quadratic Bezier curve, converted to a cubic one,
        /// to the path.
        /// 
        /// </summary>
        public static void AddQuad(GraphicsPath p, float sx, float sy, float x1, float y1, float x2, float y2) {
            // Converts the quadratic to a cubic: each cubic control lies two thirds of the way
            // from an endpoint toward the quadratic control. For example, start (0,0), control
            // (3,3) and end (6,0) give controls (2,2) and (4,2).
            p.AddBezier(
                    sx, sy,
                    x1 * 2.0f / 3.0f + sx * 1.0f / 3.0f, y1 * 2.0f / 3.0f + sy * 1.0f / 3.0f,
                    x1 * 2.0f / 3.0f + x2 * 1.0f / 3.0f, y1 * 2.0f / 3.0f + y2 * 1.0f / 3.0f,
                    x2, y2);
        }
    }
}
