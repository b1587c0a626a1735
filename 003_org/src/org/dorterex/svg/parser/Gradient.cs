/*
 * Holds one gradient's geometry, flags, stop lists and transform, and builds child gradients from
 * it. createChild takes its coordinates and flags from another gradient, while the stop lists and
 * base transform come from this one.
 */
namespace org.dorterex.svg.parser {
	using System;
	using System.Collections;
	using System.Drawing.Drawing2D;

    public class Gradient {
        internal System.String id;
        internal System.String xlink;
        public bool isLinear;
        public float x1;
        public float y1;
        public float x2;
        public float y2;
        public float x;
        public float y;
        public float radius;
        public float fx;
        public float fy;
        public bool pX1;
        public bool pX2;
        public bool pY1;
        public bool pY2;
        public bool pX;
        public bool pY;
        public bool pR;
        public bool pFX;
        public bool pFY;
        /// <summary>
        /// Both lists are created empty by the constructor. createChild hands the same list objects
        /// to each child it makes, so the parent and all its children share one set of stops.
        /// </summary>
        public System.Collections.ArrayList positions;
        public System.Collections.ArrayList colors;
        public Matrix matrix = null;

        public Gradient() {
            InitBlock();
        }
        private void InitBlock() {
            positions = new System.Collections.ArrayList();
            colors = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Copies id, kind, coordinates and flags from g, and points xlink at this gradient's id.
        /// It reuses this gradient's positions and colors lists rather than copying them, so a stop
        /// added to one later also shows in the other.
        /// </summary>
        public virtual Gradient createChild(Gradient g) {
            Gradient child = new Gradient();
            child.id = g.id;
            child.xlink = this.id;
            child.isLinear = g.isLinear;
            child.x1 = g.x1;
            child.x2 = g.x2;
            child.y1 = g.y1;
            child.y2 = g.y2;
            child.x = g.x;
            child.y = g.y;
            child.fx = g.fx;
            child.fy = g.fy;
            child.radius = g.radius;
            child.pX1 = g.pX1;
            child.pX2 = g.pX2;
            child.pY1 = g.pY1;
            child.pY2 = g.pY2;
            child.pX = g.pX;
            child.pY = g.pY;
            child.pR = g.pR;
            child.pFX = g.pFX;
            child.pFY = g.pFY;
            child.positions = positions;
            child.colors = colors;
            // When g has no matrix, the child refers to this gradient's Matrix object itself (or
            // gets null), not to a copy.
            child.matrix = matrix;
            if (g.matrix != null) {
                if (matrix == null) {
                    child.matrix = g.matrix;
                } else {
                    // This gradient's matrix is cloned first so that Multiply does not change it.
                    // With Multiply's default prepend order, the result applies g's transform
                    // first and then this one's.
                    Matrix mat = matrix.Clone();
                    mat.Multiply(g.matrix);
                    child.matrix = mat;
                }
            }
            return child;
        }
    }
}
