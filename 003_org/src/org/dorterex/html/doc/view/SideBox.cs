/*
 * Wraps one floated element, an ImageElement in ie or a BranchElement in be, as a View that Floats
 * can place and paint. Every member asks ie when it is set and be otherwise, so one of the two add
 * overloads must have run before use; ie wins if both did. prev and left, set at construction, let
 * Floats group the box with others that follow the same view and choose its side.
 */
using System;
using System.Drawing;
using org.dorterex.html.util;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc.view
{
    public class SideBox : View
    {
        public bool left;
        public ImageElement ie;
        public BranchElement be;

        public SideBox(View prev, bool left)
        {
            this.prev = prev;
            this.left = left;
        }

        public override int BoxY
        {
            get
            {
                if (ie != null)
                {
                    return ie.Y;
                }

                return be.BoxY;
            }
            
        }

        public override int BoxX
        {
            get
            {
                if (ie != null)
                {
                    return ie.BoxX;
                }

                return be.BoxX;
            }
            
        }

        public override int Height
        {
            get
            {
                if (ie != null)
                {
                    return ie.getOuterHeight();
                }

                return be.getOuterHeight();
            }
            
        }

        public override int Width
        {
            get
            {
                if (ie != null)
                {
                    return ie.getOuterWidth();
                }

                return be.getOuterWidth();
            }
            
        }

        public override int Origin
        {
            get
            {
                // Fixed at -1 for every side box.
                return - 1;
            }
            
        }

        public virtual String Clear
        {
            get
            {
                if (ie != null)
                {
                    // Floats.arrangeFloats compares this value case-insensitively with left, right
                    // and both; null means no clearing.
                    return ie.getAttributeValue("clear", null, false);
                }
                return be.getAttributeValue("clear", null, false);
            }
            
        }

        public virtual void add(ImageElement element)
        {
            ie = element;
        }

        public virtual void add(BranchElement element, Area subArea, int mode)
        {
            be = element;
            // Layout runs as soon as the element is attached, so Width and Height report the
            // laid-out size from then on.
            be.layout(subArea, mode);
        }

        /// <summary>
        /// Called by FloatsRow.add with the row's x position and top.
        /// </summary>
        public virtual void move(int x, int y)
        {
            if (ie != null)
            {
                ie.move(x, y);
            }
            else
            {
                be.move(x, y);
            }
        }

        public override void paint(int x, int y, Rectangle clip, PD4Device g)
        {
            if (ie != null)
            {
                ie.paint(x, y, clip, g);
            }
            else
            {
                be.paint(x, y, clip, g);
            }
        }

        public override int getBottomY(int y)
        {
            if (ie != null)
            {
                // Bottom of the outer box for a row starting at y; for example, y 100, offset 5
                // and height 40 give 145.
                return y + ie.OuterOffsetY + ie.getOuterHeight();
            }

            return y + be.OuterOffsetY + be.getOuterHeight();
        }

        public override int getTopY(int y)
        {
            if (ie != null)
            {
                return y + ie.OuterOffsetY;
            }

            return y + be.OuterOffsetY;
        }
    }
}
