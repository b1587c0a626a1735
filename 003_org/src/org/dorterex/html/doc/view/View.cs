using System.Drawing;
using org.dorterex.elbevio.pdf;

namespace org.dorterex.html.doc.view
{
    /// <summary>
    /// The view is the kind of atom which the layout is build of.
    /// This interface is used to layout DataItems in a Row.
    /// Sample-implementations could be characters or images.
    /// </summary>
    public abstract class View
    {
        public abstract int BoxY { get; }
        public abstract int BoxX { get; }
        public abstract int Height { get; }
        public abstract int Width { get; }
        public abstract int Origin { get; }
        public abstract void paint(int x, int y, Rectangle clip, PD4Device g);
        /// <summary>
        /// Both edge methods take the view's y and return a coordinate in that same space, so
        /// results from different views can be compared directly.
        /// </summary>
        public abstract int getBottomY(int y);
        public abstract int getTopY(int y);
        public View prev;
    }
}
