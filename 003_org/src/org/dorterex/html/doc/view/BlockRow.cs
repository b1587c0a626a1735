namespace org.dorterex.html.doc.view
{
	using System.Drawing;

	using org.dorterex.html;
	using org.dorterex.elbevio.pdf;
	using org.dorterex.html.doc;
	using org.dorterex.html.util;

	/// <summary>
	/// Row-element placed inside the TableRow.
	/// </summary>
	public class BlockRow : View
	{

		/// <summary>
		/// Every property, paint and shiftX delegates to e, which only the add overloads assign, so
		/// add must run before any of them.
		/// </summary>
		public BranchElement e;

		/// <summary>
		/// View </summary>
		public BlockRow(BlockElement element, View prev) : base()
		{
			this.prev = prev;
		}


		/// <returns> Vertical position related to parent. </returns>
		public override int BoxY
		{
			get
			{
			  return e.BoxY;
			}
		}

		/// <returns> Horizontal position related to parent </returns>
		public override int BoxX
		{
			get
			{
			  return e.BoxX;
			}
		}

		/// <returns> Height of content plus padding, border, margin. </returns>
		public override int Height
		{
			get
			{    
			  return e.getOuterHeight();
			}
		}

		/// <returns> Width of content plus padding, border, margin. </returns>
		public override int Width
		{
			get
			{
				return e.getOuterWidth();
			}
		}

		/// <summary>
		/// Element has assigned style. </summary>
		/// <returns> Element </returns>
		public virtual BranchElement Element
		{
			get
			{
			  return e;
			}
		}

		public override int Origin
		{
			get
			{
			  if (e is org.dorterex.html.doc.BlockElement)
			  {
				return ((BlockElement)e).Origin;
			  }
			  // -1 means e is not a BlockElement and has no origin.
			  return -1;
			}
		}

		public virtual void add(BranchElement e, Area subArea, int mode)
		{
			this.e = e;
			e.layout(subArea, mode);
		}

		public virtual void add(BranchElement e)
		{
			this.e = e;
		}

		public override void paint(int x, int y, Rectangle clip, PD4Device g)
		{
			e.paint(x, y, clip, g);
		}

		public virtual void shiftX(int x)
		{
			e.shiftX(x);
		}

		public override int getBottomY(int y)
		{
			// Example: y 100, OuterOffsetY 5 and outer height 40 give a bottom of 145.
			return y + e.OuterOffsetY + e.getOuterHeight();
		}

		public override int getTopY(int y)
		{
			return y + e.OuterOffsetY;
		}
	}

}
