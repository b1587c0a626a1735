/*
 * Describes one element type by a name and six boolean flags that are fixed at construction and
 * read through the properties and isBlock(). getTagForName returns the shared instance from
 * HtmlConstants.tags, creating and storing one the first time it meets an unknown name.
 */
using System;
namespace org.dorterex.html.doc
{
	
	public class HtmlTag
	{
		public virtual bool Empty
		{
			get
			{
				return empty;
			}
			
		}
		public virtual bool StyleChanger
		{
			get
			{
				return styleChanger;
			}
			
		}
		public virtual bool HeadElement
		{
			get
			{
				return headElement;
			}
			
		}
		public virtual bool ParagraphElement
		{
			get
			{
				return paragraphElement;
			}
			
		}
		public virtual bool TextContainer
		{
			get
			{
				return textContainer;
			}
			
		}
		private System.String name;
		private bool empty;
		private bool styleChanger;
		private bool block;
		private bool headElement;
		private bool paragraphElement;
		private bool textContainer;
		
		/// <summary>
		/// Only an argument of exactly 1 sets a flag; 0, 2 or -1 all give false.
		/// </summary>
		public HtmlTag(System.String name, int isBlock, int isStyle, int isEmpty, int isHead, int isParagraph, int isTextContainer)
		{
			this.name = name;
			block = (isBlock == 1);
			styleChanger = (isStyle == 1);
			empty = (isEmpty == 1);
			headElement = (isHead == 1);
			paragraphElement = (isParagraph == 1);
			textContainer = (isTextContainer == 1);
		}
		
		/// <summary>
		/// An unknown name such as "FOO" gets an empty, non-block tag, which later lookups of "FOO"
		/// return. The match is case-sensitive.
		/// </summary>
		public static HtmlTag getTagForName(System.String name)
		{
			HtmlTag tag = (HtmlTag) HtmlConstants.tags[name];
			if (tag == null)
			{
				tag = new HtmlTag(name, 0, 0, 1, 0, 0, 0);
				SupportClass.PutElement(HtmlConstants.tags, name, tag);
			}
			return tag;
		}
		
		override public System.String ToString()
		{
			return name;
		}
		
		virtual public bool isBlock()
		{
			return block;
		}
	}
}
