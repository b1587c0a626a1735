/*
 * Holds a page header or footer that is laid out inside the normal flow but takes no space there:
 * layout records the resulting box in headerArea, zeroes the element's own size and restores the
 * parent area. On its first layout it registers with the Document as header or footer according to
 * its tag. In-flow paint acts only in PDF header-printing mode, or draws a blue marker at Position
 * in bitmap mode. paintHeader paints the content without those conditions.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using org.dorterex.html;
using org.dorterex.html.util;
using org.dorterex.elbevio.pdf;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc
{

	/// <summary>
	/// A DOM node for a page header or footer.
	/// </summary>
	public class PageHeaderElement:BlockElement
	{
		virtual public int Position
		{
			get
			{
				// headerPointer stays -1 until a layout in a mode other than 3, so until then
				// Position is the stored area's top. incrementPosition advances it one step at a
				// time.
				if (headerPointer < 0)
				{
					return headerArea.OffsetY;
				}
				return headerPointer;
			}
			
		}
		/// <summary>
		/// The getter adds 2 to the stored height and the setter subtracts it, so setting 50 stores
		/// 48 and reads back 50.
		/// </summary>
		virtual public int AreaHeight
		{
			get
			{
				return headerArea.Height + 2;
			}
			
			set
			{
				headerArea.Height = value - 2;
			}
			
		}
		override public int InnerHeight
		{
			get
			{
				return 0;
			}
			
		}
		override public int InnerWidth
		{
			get
			{
				return 0;
			}
			
		}
		virtual public org.dorterex.html.util.Area HeaderArea
		{
			get
			{
				return headerArea;
			}
			
			set
			{
				this.headerArea = value;
			}
			
		}
		virtual public int HeaderPeakWidth
		{
			get
			{
				return headerPeakWidth;
			}
			
			set
			{
				this.headerPeakWidth = value;
			}
			
		}
		virtual public bool HeaderPrintingMode
		{
			get
			{
				return headerPrintingMode;
			}
			
			set
			{
				this.headerPrintingMode = value;
			}
			
		}
		virtual public int InitialPageNumber
		{
			get
			{
				return initialPageNumber;
			}
			
			set
			{
				this.initialPageNumber = value;
			}
			
		}
		virtual public bool Registered
		{
			get
			{
				return registered;
			}
			
			set
			{
				this.registered = value;
			}
			
		}
		private org.dorterex.html.util.Area headerArea;
		private int headerPeakWidth;
		private bool registered;
		private bool headerPrintingMode = false;
		private int headerPointer = - 1;
		public int initialPageNumber = 1;
		public PageHeaderElement(Element parent, System.Collections.Hashtable a, HtmlTag tag, Document document):base(parent, a, tag, document, null)
		{
			initHeaderArea();
			resetMargins();
			resetBorders();
			resetPaddings();
		}
		
		private void  initHeaderArea()
		{
			headerArea = new org.dorterex.html.util.Area(0, 0, 0, 0);
		}
		
		public virtual void  incrementPosition()
		{
			headerPointer++;
		}
		
		public  override void  paint(int x, int y, Rectangle clip, PD4Device g)
		{
			// The clip is narrowed to the passed rectangle and the content is painted 1 px lower.
			// Save and Restore undo the clip and any state the children change.
			if (this.Document.PdfGeneration && headerPrintingMode)
			{
				g.Save();
				g.Clip = SupportClass.CreateGraphicsPath(clip);
				base.paint(x, y + 1, clip, g);
				g.Restore();
			}
			else if (!this.Document.PdfGeneration)
			{
				SupportClass.GraphicsManager.manager.SetColor(g, Color.Blue);
				g.DrawLine(SupportClass.GraphicsManager.manager.GetPen(g), 0, Position, 10, Position);
				// debug - margin
			}
		}


		/// <summary>
		/// Needs to calulate the header area during the regular layout.
		/// </summary>
		public  override void  layout(org.dorterex.html.util.Area parent, int mode)
		{
			// The header is laid out at its previous area with its saved peak width. Mode 3 is
			// passed down as 0 and does not move headerPointer.
			peakWidth = headerPeakWidth;
			org.dorterex.html.util.Area old = (org.dorterex.html.util.Area) parent.Clone();
			setArea(headerArea.OffsetX, headerArea.OffsetY, headerArea.Width, headerArea.Height);
			base.layout(parent, (mode != 3)?mode:0);
			headerArea = new org.dorterex.html.util.Area(OffsetX, OffsetY, Width, Height);
			if (mode != 3)
			{
				headerPointer = headerArea.OffsetY;
			}
			if (!registered)
			{
				if ((System.Object) Tag == (System.Object) HtmlConstants.PAGE_HEADER)
				{
					this.Document.addHeader(this);
				}
				else
				{
					this.Document.addFooter(this);
				}
				registered = true;
			}
			// Zeroing the size and peak width, and restoring the parent's offsets and size from
			// the clone, leaves the surrounding flow as if the header were absent.
			Height = 0;
			Width = 0;
			headerPeakWidth = peakWidth;
			peakWidth = 0;
			parent.Height = old.Height;
			parent.Width = old.Width;
			parent.OffsetY = old.OffsetY;
			parent.OffsetX = old.OffsetX;
		}
		
		public virtual void  paintHeader(int x, int y, Rectangle clip, PD4Device g)
		{
			base.paint(x, y, clip, g);
		}
		
		public override int getContentHeight()
		{
			return 0;
		}
		
		public override int getOuterHeight()
		{
			return 0;
		}
		
		public override int getOuterWidth()
		{
			return 0;
		}
		
		public override int getRightEdge(int off)
		{
			return 0;
		}
		
		public  override System.String ToString()
		{
			return z.gb(507450076) + Tag + z.gb(507508616) + headerPointer + z.gb(507478452) + SupportClass.ToString(attributes);
		}
	}
}
