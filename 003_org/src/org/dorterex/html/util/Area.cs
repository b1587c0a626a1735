namespace org.dorterex.html.util
{
	/// <summary>
	/// A rectangle available to an element for its layout: the origin (relative to the content
	/// box of the parent) and the width and height it may take.
	/// </summary>
	public class Area : System.ICloneable
	{
		private int offsetX;
		private int offsetY;
		private int width;
		private int height;
		
		public Area(int x, int y, int width, int height)
		{
			setArea(x, y, width, height);
		}
		
		public virtual int OffsetX
		{
			get
			{
				return offsetX;
			}
			
			set
			{
				offsetX = value;
			}
			
		}
		public virtual int OffsetY
		{
			get
			{
				return offsetY;
			}
			
			set
			{
				offsetY = value;
			}
			
		}
		public virtual int Width
		{
			get
			{
				return width;
			}
			
			set
			{
				width = value;
			}
			
		}
		public virtual int Height
		{
			get
			{
				return height;
			}
			
			set
			{
				height = value;
			}
			
		}
		
		public virtual void  setArea(int x, int y, int width, int height)
		{
			this.offsetX = x;
			this.offsetY = y;
			this.width = width;
			this.height = height;
		}
		
		public virtual System.Object Clone()
		{
			return new Area(offsetX, offsetY, width, height);
		}
		
		public override System.String ToString()
		{
			return "Area[" + offsetX + "," + offsetY + "," + width + "x" + height + "]";
		}
	}
}
