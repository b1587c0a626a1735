/*
 * Turns an SVG transform attribute such as "translate(10,20) scale(2)" into a single
 * System.Drawing matrix. The string is consumed one function at a time: each pass reads the name
 * before the next ')', parses the numbers inside with Numbers.parseNumbers, builds a matrix for
 * that function and folds it into the result. Null or empty input gives the identity matrix, and
 * unrecognised functions are skipped.
 */
using System;
using System.Drawing.Drawing2D;

namespace org.dorterex.svg.parser
{
    public class Transform
    {
        public static System.Drawing.Drawing2D.Matrix parseTransform(System.String s)
        {
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();

            if (s == null) return matrix;
            while (true)
            {
                s = s.Trim();
                int rp = s.IndexOf(')');
                if (rp < 0)
                    return matrix;
                // Each branch takes the text between the opening parenthesis and the first ')' as
                // its argument list.
                if (s.StartsWith("matrix("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("matrix(".Length, (rp) - ("matrix(".Length)));
                    // Only a full six-value list is used, in SVG order a b c d e f, which matches
                    // the Matrix constructor's m11 m12 m21 m22 dx dy; other counts are ignored.
                    if (nums.numbers.Count == 6)
                    {
                        float[] oaMat = new float[] { nums.numberArray[0], 
											nums.numberArray[1], 
											nums.numberArray[2], 
											nums.numberArray[3], 
											nums.numberArray[4], 
											nums.numberArray[5] };
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(oaMat[0], oaMat[1], oaMat[2], oaMat[3], oaMat[4], oaMat[5]);
                        // Multiply prepends by default, so each later function applies to points
                        // before the earlier ones: for "translate(10,20) scale(2)" the point (1,1)
                        // is scaled to (2,2), then moved to (12,22).
                        matrix.Multiply(m);
                    }
                }
                else if (s.StartsWith("translate("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("translate(".Length, (rp) - ("translate(".Length)));
                    if (nums.numbers.Count > 0)
                    {
                        float tx = nums.numberArray[0];
                        // A missing y offset means zero.
                        float ty = 0f;
                        if (nums.numbers.Count > 1)
                        {
                            ty = nums.numberArray[1];
                        }
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        m.Translate(tx, ty);
                        matrix.Multiply(m);
                    }
                }
                else if (s.StartsWith("scale("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("scale(".Length, (rp) - ("scale(".Length)));
                    if (nums.numbers.Count > 0)
                    {
                        float sx, sy;
                        // One value scales both axes evenly.
                        sx = sy = nums.numberArray[0];
                        if (nums.numbers.Count > 1)
                        {
                            sy = nums.numberArray[1];
                        }
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        m.Scale(sx, sy);
                        matrix.Multiply(m);
                    }
                }
                else if (s.StartsWith("skewX("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("skewX(".Length, (rp) - ("skewX(".Length)));
                    if (nums.numbers.Count > 0)
                    {
                        float a = nums.numberArray[0];
                        // Skew angles come in degrees but Tan needs radians: 45 degrees becomes
                        // about 0.785, giving a shear factor of 1.
                        a = (float)(a / 180d * System.Math.PI);
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        m.Shear((float)System.Math.Tan(a), 0);
                        matrix.Multiply(m);
                    }
                }
                else if (s.StartsWith("skewY("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("skewY(".Length, (rp) - ("skewY(".Length)));
                    if (nums.numbers.Count > 0)
                    {
                        float a = nums.numberArray[0];
                        a = (float)(a / 180d * System.Math.PI);
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        m.Shear(0, (float)System.Math.Tan(a));
                        matrix.Multiply(m);
                    }
                }
                else if (s.StartsWith("rotate("))
                {
                    Numbers nums = Numbers.parseNumbers(s.Substring("rotate(".Length, (rp) - ("rotate(".Length)));
                    if (nums.numbers.Count > 0)
                    {
                        // Rotate and RotateAt take degrees, so the angle is used unconverted.
                        float angle = nums.numberArray[0];
                        angle = (float)angle;
                        float cx = 0f;
                        float cy = 0f;
                        // A centre is read only when three values are given; with two, the second
                        // is ignored and rotation is about the origin.
                        if (nums.numbers.Count > 2)
                        {
                            cx = nums.numberArray[1];
                            cy = nums.numberArray[2];
                        }
                        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                        // A centre of (0,0) is the same as a plain rotation.
                        if (cx != 0f || cy != 0f)
                        {
                            m.RotateAt(angle, new System.Drawing.PointF(cx, cy));
                        }
                        else
                        {
                            m.Rotate(angle);
                        }
                        matrix.Multiply(m);
                    }
                }
                // Drops the consumed function and an optional comma separator, then stops when
                // nothing is left or no ')' remains, ignoring trailing text.
                s = s.Substring(rp + 1);
                s = s.Trim();
                if ("".Equals(s))
                    break;
                if (s.StartsWith(","))
                {
                    s = s.Substring(1);
                    s = s.Trim();
                }
                rp = s.IndexOf(')');
                if (rp < 0)
                    break;
            }
            return matrix;
        }
    }
}
