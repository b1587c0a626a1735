using System;
using System.Collections;
using HtmlAttributeProperties = org.dorterex.html.doc.HtmlAttribute;
namespace org.dorterex.html.doc
{
	/// <summary><p>Base class for all branch elements. A Branch element has a collection of children.</p>
	/// </summary>
	/// <seealso cref="LeafElement">
	/// </seealso>
	/// <seealso cref="AbstractElement">
	/// </seealso>
	/// <seealso cref="Element">
	/// </seealso>
	
	public abstract class BranchElement : AbstractElement
	{
		/*
		* Returns node of the specific index
		*
		* @param index index of the node
		* @return node of <code>index</code> index
		*/
		public override Element getChildAt(int index)
		{
			if (children == null)
				return null;
			// An index at or past Count yields null instead of throwing.
			if (index < children.Count)
				return (Element) children[index];
			return null;
		}
		
		/// <summary>Gets the iterator through the children.
		/// </summary>
		/// <returns>the Element iterator
		/// </returns>
		public virtual System.Collections.IEnumerator ChildIterator
		{
			get
			{
				// The list is created on first read so callers always get an enumerator;
				// afterwards Children is no longer null.
				if (children == null)
					children = new ArrayList(10);
				return children.GetEnumerator();
			}
			
		}
		/// <summary>Returns number of the child elements.
		/// </summary>
		/// <returns>number of the child elements
		/// </returns>
		public override int ChildCount
		{
			get
			{
				if (children == null)
					return 0;
				else
					return children.Count;
			}
			
		}
		/// <summary>Returns collection of the child elements.
		/// </summary>
		/// <returns>the collection of Elements
		/// </returns>
		public virtual System.Collections.ArrayList Children
		{
			get
			{
				// Null until a child is added or ChildIterator is read.
				return children;
			}
			
		}
		/*
		* Adds child node to this element
		*
		* @param child node that want to add
		*/
		public override void  addChild(Element child)
		{
			if (children == null)
				children = new ArrayList(10);
			children.Add(child);
		}
		/// <summary>Returns true if the element is not leaf.
		/// </summary>
		/// <returns>true in this case
		/// </returns>
		public override bool Leaf
		{
			get
			{
				return false;
			}
			
		}
		/// <summary>Returns true if the last child element is branch.<br>
		/// Returns false if the element has no children or if the last child is not branch.
		/// </summary>
		/// <returns>true or false
		/// </returns>
		public virtual bool LastChildIsBranch
		{
			get
			{
				if (children != null && children.Count != 0)
				{
					Element o = (Element) SupportClass.VectorLastElement(children);
					if (o != null && (o is BranchElement))
						return true;
					// A trailing line break also counts as a branch here.
					if (o != null && (o is LineBreakElement))
						return true;
				}
				return false;
			}
			
		}
		/// <summary>Returns true if the last child element is LineBreakElement.<br>
		/// Returns false if the element has no children or if the last child is not a LineBreakElement.
		/// </summary>
		/// <returns>true or false
		/// </returns>
		public virtual bool LastChildIsLinebreak
		{
			get
			{
				if (children != null && children.Count != 0)
				{
					Element o = (Element) SupportClass.VectorLastElement(children);
					if (o != null && (o is LineBreakElement))
						return true;
				}
				return false;
			}
			
		}

		public virtual int BoxY
		{
			get
			{
				// Same value as OffsetY.
				return OffsetY;
			}
			
		}
		
		public virtual bool ExplicitAreaWidth
		{
			get
			{
				// A result of zero or less, such as the -1 passed here, counts as no explicit
				// width.
				int w = getScaledAttributeValue(HtmlAttributeProperties.WIDTH, 100, - 1);
				return w > 0;
			}
			
		}

		/// <summary>bottom offset</summary>
		public override int BottomBorder
		{
			get
			{
				return bottomBorder;
			}
			
			set
			{
				// Borders, margins, paddings and x are stored as short, so values outside
				// -32768..32767 wrap. Example: 40000 becomes -25536.
				this.bottomBorder = (short) value;
			}
			
		}
		/// <summary>left offset</summary>
		public override int LeftBorder
		{
			get
			{
				return leftBorder;
			}
			
			set
			{
				this.leftBorder = (short) value;
			}
			
		}
		/// <summary>right offset</summary>
		public override int RightBorder
		{
			get
			{
				return rightBorder;
			}
			
			set
			{
				this.rightBorder = (short) value;
			}
			
		}
		public override int TopBorder
		{
			get
			{
				return topBorder;
			}
			
			set
			{
				this.topBorder = (short) value;
			}
			
		}
		public override int BottomMargin
		{
			get
			{
				return bottomMargin;
			}
			
			set
			{
				this.bottomMargin = (short) value;
			}
			
		}
		public override int LeftMargin
		{
			get
			{
				return leftMargin;
			}
			
			set
			{
				this.leftMargin = (short) value;
			}
			
		}
		public override int RightMargin
		{
			get
			{
				return rightMargin;
			}
			
			set
			{
				this.rightMargin = (short) value;
			}
			
		}
		public override int TopMargin
		{
			get
			{
				return topMargin;
			}
			
			set
			{
				this.topMargin = (short) value;
			}
			
		}
		public override int BottomPadding
		{
			get
			{
				return bottomPadding;
			}
			
			set
			{
				this.bottomPadding = (short) value;
			}
			
		}
		public override int LeftPadding
		{
			get
			{
				return leftPadding;
			}
			
			set
			{
				this.leftPadding = (short) value;
			}
			
		}
		public override int RightPadding
		{
			get
			{
				return rightPadding;
			}
			
			set
			{
				this.rightPadding = (short) value;
			}
			
		}
		public override int TopPadding
		{
			get
			{
				return topPadding;
			}
			
			set
			{
				this.topPadding = (short) value;
			}
			
		}
		public override int Height
		{
			get
			{
				return height;
			}
			
			set
			{
				this.height = value;
			}
			
		}
		public override int Width
		{
			get
			{
				return width;
			}
			
			set
			{
				this.width = value;
			}
			
		}
		/// <summary>OffsetX: x</summary>
		public override int OffsetX
		{
			get
			{
				return x;
			}
			
			set
			{
				// Unlike y, width and height, x is narrowed to short.
				this.x = (short) value;
			}
			
		}
		/// <summary>OffsetY: y</summary>
		public override int OffsetY
		{
			get
			{
				return y;
			}
			
			set
			{
				this.y = value;
			}
			
		}
		public override bool BordersInit
		{
			get
			{
				return bordersInit;
			}
			
			set
			{
				this.bordersInit = value;
			}
			
		}
		
		protected internal const int PAGE_OVERLAP_TOLERANCE = 2;
		protected internal System.Collections.ArrayList children;
		public bool explicitAreaWidth;
		private System.String cssClass;
		protected internal System.String id;
		private bool bordersInit = false;
		
		private short x = 0;
		private int y = 0;
		
		private int width = 0;
		private int height = 0;
		
		private short leftBorder = 0;
		private short rightBorder = 0;
		private short topBorder = 0;
		private short bottomBorder = 0;
		
		private short leftPadding = 0;
		private short rightPadding = 0;
		private short topPadding = 0;
		private short bottomPadding = 0;
		
		private short leftMargin = 0;
		private short rightMargin = 0;
		private short topMargin = 0;
		private short bottomMargin = 0;
		
		/// <summary>Creates a new instance of BranchElement</summary>
		public BranchElement(Element parent, Hashtable attributes, HtmlTag tag, Document document, Span span):base(parent, attributes, tag, document, span)
		{
		}
		
		public override System.String ToString()
		{
			return "BranchElement(tag=" + Tag + ", attr:" + SupportClass.ToString(attributes) + ")";
		}
		
		/// <summary>Returns x position of the rigth border of the whole branch element.
		/// </summary>
		/// <param name="off">left margin
		/// </param>
		/// <returns>x position
		/// </returns>
		public virtual int getRightEdge(int off)
		{
			// HTML and BODY report the widest branch child instead of their own box. Leaf children
			// are ignored and page headers never widen the result.
			if (this.Tag == HtmlConstants.HTML || this.Tag == HtmlConstants.BODY)
			{
				if (Tag == HtmlConstants.BODY)
				{
					// BODY replaces the caller's offset with its own left margin, border and
					// padding; HTML passes the offset through unchanged.
					off = LeftMargin + LeftBorder + LeftPadding;
				}
				int max = 0;
				if (children == null)
					return max;
				System.Collections.IEnumerator it = children.GetEnumerator();
				while (it.MoveNext())
				{
					Element c = (Element) it.Current;
					if (c is BranchElement)
					{
						if (c is PageHeaderElement)
							continue;
						max = System.Math.Max(max, ((BranchElement) c).getRightEdge(off));
					}
				}
				return max;
			}
			// OffsetX counts from the content edge, so left margin, border and padding are taken
			// back off. Example: OffsetX 30, margin 10, border 2, padding 3 gives x 15; with off 5
			// and outer width 100 the edge is 120.
			int x = OffsetX - LeftMargin - LeftBorder - LeftPadding;
			return off + x + getOuterWidth();
		}
		
		/// <summary>Returns element of the specific id.
		/// </summary>
		/// <param name="id">of the element
		/// </param>
		/// <returns>element of the specific id
		/// </returns>
		public virtual Element getElementByID(System.String id)
		{
			// Depth-first search: this element first, then children in order; the first match
			// wins.
			if (getID() != null && getID().Equals(id))
				return this;
			if (children != null)
			{
				System.Collections.IEnumerator it = children.GetEnumerator();
				while (it.MoveNext())
				{
					Element n = (AbstractElement) it.Current;
					if (n.Leaf && n.getID() != null && n.getID().Equals(id))
						return n;
					// Every non-leaf child is assumed to be a BranchElement; any other non-leaf
					// type throws on the cast.
					if (!n.Leaf)
					{
						BranchElement be = (BranchElement) n;
						Element t = be.getElementByID(id);
						if (t != null)
							return t;
					}
				}
			}
			return null;
		}
		
		/// <summary>Appends New Line feed to the last child.
		/// </summary>
		/// <returns>true if the New Line was appended, false if not (the last child
		/// does not exists or the last child is line-break element)
		/// </returns>
		public virtual bool appendSpaceToLastContent()
		{
			if (children != null && children.Count != 0)
			{
				Element o = (Element) SupportClass.VectorLastElement(children);
				// Only a ContentElement receives the space; any other last child leads to false.
				if (o != null && (o is ContentElement))
				{
					ContentElement nodeContainer = (ContentElement) o;
					nodeContainer.appendSpace();
					return true;
				}
				// A trailing line break counts as success although nothing is appended.
				if (o != null && (o is LineBreakElement))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>Finds the element going up from specific index until something
		/// visible is found.
		/// </summary>
		/// <param name="index">of the first child
		/// </param>
		/// <returns>the previous visible Element before this index or null if the
		/// children contain any visible Element.
		/// </returns>
		public virtual Element getPreviousTagElementFrom(int index)
		{
			// Walks backwards from index. The first child with visible content ends the search
			// with null, and so does an index at or past the end, since getChildAt gives null
			// there rather than the search moving down.
			for (int i = index; i >= 0; i--)
			{
				Element child = getChildAt(i);
				if (child == null)
					return null;
				if ((child is ContentElement))
				{
					ContentElement content = (ContentElement) child;
					if (content.hasVisibleContent())
						return null;
				}
				else
					return child;
			}
			return null;
		}
		
		/// <summary>Shifts the X offset of the element.
		/// </summary>
		/// <param name="x">to be added to the current X offset
		/// </param>
		public virtual void  shiftX(int x)
		{
			// The sum passes through the OffsetX setter, so it is narrowed to short as well.
			OffsetX = x + OffsetX;
		}
		
		public override System.String getCssClass()
		{
			return cssClass;
		}
		
		public override System.String getID()
		{
			return id;
		}
		
		public override void  setCssClass(System.String cssClass)
		{
			this.cssClass = cssClass;
		}
		
		public override void  setID(System.String id)
		{
			this.id = id;
		}
		
		/// <summary>
		/// Only x is narrowed; y, width and height keep the full int range.
		/// </summary>
		public override void  setArea(int x, int y, int w, int h)
		{
			this.x = (short) x;
			this.y = y;
			this.width = w;
			this.height = h;
		}
		
		/// <summary>
		/// Parameters run top, right, bottom, left, but all four are narrowed to short.
		/// </summary>
		public override void  setBorders(int top, int right, int bottom, int left)
		{
			this.topBorder = (short) top;
			this.rightBorder = (short) right;
			this.bottomBorder = (short) bottom;
			this.leftBorder = (short) left;
		}
		
		public override void  setPaddings(int top, int right, int bottom, int left)
		{
			this.topPadding = (short) top;
			this.rightPadding = (short) right;
			this.bottomPadding = (short) bottom;
			this.leftPadding = (short) left;
		}
		
		public override void  setMargins(int top, int right, int bottom, int left)
		{
			this.topMargin = (short) top;
			this.rightMargin = (short) right;
			this.bottomMargin = (short) bottom;
			this.leftMargin = (short) left;
		}
		
		public override void  resetBorders()
		{
			this.topBorder = 0;
			this.rightBorder = 0;
			this.bottomBorder = 0;
			this.leftBorder = 0;
		}
		
		/// <summary>
		/// Zeroes the stored values only; no other field changes.
		/// </summary>
		public override void  resetMargins()
		{
			this.topMargin = 0;
			this.rightMargin = 0;
			this.bottomMargin = 0;
			this.leftMargin = 0;
		}
		public override void  resetPaddings()
		{
			this.topPadding = 0;
			this.rightPadding = 0;
			this.bottomPadding = 0;
			this.leftPadding = 0;
		}

        /// <summary>
        /// Order: [x|y|w|h][margins][borders][paddings], each group as top|right|bottom|left.
        /// Margins come before borders.
        /// </summary>
        public virtual System.String areaToString()
		{
			return "[" + x + "|" + y + "|" + width + "|" + height + "][" + topMargin + "|" + rightMargin + "|" + bottomMargin + "|" + leftMargin + "][" + topBorder + "|" + rightBorder + "|" + bottomBorder + "|" + leftBorder + "][" + topPadding + "|" + rightPadding + "|" + bottomPadding + "|" + leftPadding + "]";
		}
	}
}
