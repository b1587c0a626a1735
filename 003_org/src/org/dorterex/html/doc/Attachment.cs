/*
 * Represents an HTML block element that carries an attached file. It gets the file's bytes from a
 * src attribute, or from the element's nested text, through the document's resource cache. It then
 * picks an icon and a fixed box size. During PDF generation, paint hands the bytes to the device's
 * embedAttachment call along with a rectangle and a description. Sizing is lazy: getOuterHeight,
 * getOuterWidth or paint call calculateSize, which calls loadImage, so the first layout query also
 * triggers loading. Outside PDF generation, only the icon, or a red outline for Field, is drawn.
 */
using System;
using System.Collections;
using org.dorterex.cache;
using org.dorterex.html;
using org.dorterex.html.doc.view;
using org.dorterex.html.util;
using org.dorterex.elbevio;
using org.dorterex.elbevio.pdf;
namespace org.dorterex.html.doc
{
	public class Attachment : BlockElement
	{
		private bool sizeCalculated = false;
		private byte[] img;
		/// <summary>
		/// Set when there is no source or loading fails, so that loadImage stops retrying.
		/// </summary>
		private bool noAttachmentSection = false;
		private PD4ImageWrapper iconImage;
		/// <summary>
		/// xsize and ysize are only assigned for the Field icon, from the width and height
		/// attributes or else from the current Width and Height.
		/// </summary>
		internal int xsize = -1;
		internal int ysize = -1;
		private System.Uri uri;
		private string description;
		private string icon;
		public Attachment(Element parent, Hashtable a, Document document, Span span):base(parent, a, HtmlConstants.IMG, document, span)
		{
		}
		
		public virtual int Y
		{
			get
			{
				return this.OffsetY;
			}
			
		}
		public virtual string Icon
		{
			get
            {
				return icon;
			}
			
			set
            {
				this.icon = value;
			}
			
		}
		
		private void  loadImage()
		{
			ResourceCache cache = this.Document.DataCache;
			// Loading runs only while no bytes are held and no failure has been recorded.
			if (null == img && !noAttachmentSection)
			{
				description = getAttributeValue("description", null, false);
				icon = getAttributeValue("icon", null, false);
				// extract the only word
				for (int i = 0; null != icon && i < icon.Length; i++)
				{
					char ch = icon[i];
					if (!System.Char.IsLetterOrDigit(ch))
					{
						icon = icon.Substring(0, i);
						break;
					}
				}
				
				if (null == icon || icon.Length == 0)
				{
					icon = "Paperclip";
				}
				String src = getAttributeValue("src", null, false);
				if (null == src)
				{
					// Without src, nested text is used. For a data: value, the text after the
					// first comma is Base64-decoded and src stays null, so no cache lookup
					// follows. Any other text is treated as the src.
					String content = NestedContent;
					if (null != content && content.Length > 0)
					{
						if (content.StartsWith("data:"))
						{
							int pos = content.IndexOf(',');
							if (pos < 0)
							{
								noAttachmentSection = true;
								return ;
							}
							else
							{
								img = System.Convert.FromBase64String(content.Substring(pos + 1));
							}
						}
						else
						{
							src = content;
						}
					}
					else
					{
						noAttachmentSection = true;
						return ;
					}
				}
				
				if (null != src)
				{
					// data: values go to the cache unchanged. Other values are resolved against
					// the document base, and uri is kept so that paint can name the attachment
					// after the file.
					if (src.StartsWith("data:"))
					{
						img = cache.getObject(src);
					}
					else
					{
						System.Uri a0 = this.Document.Base;
						uri = null;
						try
						{
							uri = new System.Uri(a0, src);
						}
						catch (System.UriFormatException e)
						{
							debug("bad url " + src);
							noAttachmentSection = true;
							return ;
						}
						img = cache.getObject(uri.ToString());
					}
					
					if (null == img)
					{
						debug("Attachment cannot be loaded from '" + src + "'");
						noAttachmentSection = true;
						return ;
					}
				}
			}
		}
		
		
		public override System.String ToString()
		{
			return "Attachment{" + Tag + ", attributes: " + SupportClass.ToString(attributes);
		}
		public override int getOuterHeight()
		{
			if (!sizeCalculated)
			{
				calculateSize();
			}
			return Height + TopMargin + BottomMargin + TopBorder + BottomBorder;
		}
		public override int getOuterWidth()
		{
			if (!sizeCalculated)
			{
				calculateSize();
			}
			return Width + LeftMargin + RightMargin + LeftBorder + RightBorder;
		}
		
		private void  calculateSize()
		{
			loadImage();
			LeftMargin = 4;
			RightMargin = 4;
			String displayIcon = null;
			// Icon names compare case-insensitively. Each known name sets a fixed box and a
			// built-in resource. An unrecognised name keeps the existing Width and Height and gets
			// no icon image.
			if (icon.ToUpper().Equals("Graph".ToUpper()))
			{
				Width = 40;
				Height = 40;
				displayIcon = ResourceCache.CM2;
			}
			else if (icon.ToUpper().Equals("Tag".ToUpper()))
			{
				Width = 40;
				Height = 40;
				displayIcon = ResourceCache.CM3;
			}
			else if (icon.ToUpper().Equals("Paperclip".ToUpper()))
			{
				Width = 20;
				Height = 44;
				if (this.Document.PdfGeneration)
				{
					displayIcon = ResourceCache.CM1;
				}
				else
				{
					displayIcon = ResourceCache.CM4;
				}
			}
			else if (icon.ToUpper().Equals("Pushpin".ToUpper()))
			{
				Width = 30;
				Height = 40;
				displayIcon = ResourceCache.CM5;
			}
			else if (icon.ToUpper().Equals("Field".ToUpper()))
			{
				int w = getIntAttributeValue("width", -1, false);
				if (w >= 0)
				{
					xsize = w;
				}
				else
				{
					xsize = Width;
				}
				int h = getIntAttributeValue("height", -1, false);
				if (h >= 0)
				{
					ysize = h;
				}
				else
				{
					ysize = Height;
				}
				// Field collapses to a zero-size box with no margins. Its real area is xsize by
				// ysize, placed ysize minus 4 above y.
				Width = 0;
				Height = 0;
				LeftMargin = 0;
				RightMargin = 0;
			}
			
			if (null == iconImage && null != displayIcon)
			{
				iconImage = this.Document.DataCache.getImage("http://elbevio_inner_resource" + displayIcon);
			}
			sizeCalculated = true;
		}
		
		public override void  paint(int x, int y, System.Drawing.Rectangle clip, PD4Device g)
		{
			if (Invisible)
			{
				return ;
			}
			if (!sizeCalculated)
			{
				calculateSize();
			}
			x += OffsetX;
			y += OffsetY;
			// A data: source leaves uri null, but loadImage then returns at once because img is
			// already set.
			if (uri == null && !noAttachmentSection)
			{
				loadImage();
			}
			fillBackground(x, y, g, Width, null, true);
			if (this.Document.PdfGeneration)
			{
				if (null != img)
				{
					if (null != iconImage && null != iconImage.Img)
					{
						g.DrawImage(iconImage.Img, x + 2, y + 2, InnerWidth, InnerHeight);
					}
					String attachDescription = description;
					if (uri != null)
					{
						String pp = uri.AbsolutePath;
						// Scans back to the last '/', '\' or ':' to get the file name. For
						// example, "/files/report.pdf" yields "report.pdf", which replaces the
						// description as the attachment name.
						int i = pp.Length - 1;
						for (; i >= 0; i--)
						{
							char ch = (char) pp[i];
							if (ch == '/' || ch == '\\' || ch == ':')
							{
								// html path
								// windows path
								// windows drive letter path
								i++;
								break;
							}
						}
						attachDescription = pp.Substring(i).ToString();
					}
					PD4Device x1 = g;
					System.Drawing.Rectangle r;
					if (icon.ToUpper().Equals("Field".ToUpper()))
					{
						// Uses the same raised rectangle that the non-PDF branch outlines.
						r = new System.Drawing.Rectangle(x, y - ysize + 4, xsize, ysize);
					}
					else
					{
						r = new System.Drawing.Rectangle(x, y, InnerWidth, InnerHeight);
					}
					x1.embedAttachment(r, img, attachDescription, description, icon);
				}
			}
			else
			{
				if (icon.ToUpper().Equals("Field".ToUpper()))
				{
					// Saves the current colour and restores it after drawing the red outline, so
					// later painting is unaffected.
					System.Drawing.Color c = SupportClass.GraphicsManager.manager.GetColor(g);
					SupportClass.GraphicsManager.manager.SetColor(g, System.Drawing.Color.Red);
					g.DrawRectangle(SupportClass.GraphicsManager.manager.GetPen(g), x, y - ysize + 4, xsize, ysize);
					SupportClass.GraphicsManager.manager.SetColor(g, c);
				}
				else
				{
					if (null != img && null != iconImage && null != iconImage.Img)
					{
						g.DrawImage(iconImage.Img, x + 2, y + 2, InnerWidth, InnerHeight);
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing here, so placeholder substitution has no effect on attachments.
		/// </summary>
		public override void  substitutePlaceholders(IDictionary data, int generation)
		{
		}
	}
}
