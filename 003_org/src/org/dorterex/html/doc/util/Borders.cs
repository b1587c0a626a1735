namespace org.dorterex.html.doc.util
{
	/// <summary>
	/// The four border widths of a box; TableElement uses it to work out the collapsed borders of a cell.
	/// </summary>
	public class Borders
	{
		private int top;
		private int right;
		private int bottom;
		private int left;
		
		public Borders(int top, int right, int bottom, int left)
		{
			this.top = top;
			this.right = right;
			this.bottom = bottom;
			this.left = left;
		}
		
		public virtual int Top
		{
			get
			{
				return top;
			}
			
			set
			{
				top = value;
			}
			
		}
		public virtual int Right
		{
			get
			{
				return right;
			}
			
			set
			{
				right = value;
			}
			
		}
		public virtual int Bottom
		{
			get
			{
				return bottom;
			}
			
			set
			{
				bottom = value;
			}
			
		}
		public virtual int Left
		{
			get
			{
				return left;
			}
			
			set
			{
				left = value;
			}
			
		}
	}
}
