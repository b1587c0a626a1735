/*
 * Writes a document as PDF object syntax onto the output stream inherited from PD4IOBase.
 * PD4PdfBase holds the document-wide registries (objects, pages, fonts, images, outlines,
 * destinations, links, annotations, form fields) and the running object and page counters. The
 * nested meta classes receive it as their enclosing instance, and most of them draw an object
 * number from makeNewObject when constructed. They later write themselves through the shared
 * WriteLine, write and Flush calls. When an encryptor is set, each string and stream is encrypted
 * after encryptor.init receives the number of the object that owns it. References between objects
 * are written as object numbers, so a referenced object such as a destination, mask or appearance
 * stream must be numbered before the object pointing at it is printed.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.IO;
using Console = System.Console;
using ThreadInterruptedException = System.Threading.ThreadInterruptedException;
using Thread = System.Threading.Thread;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Uri = System.Uri;
using TimeSpan = System.TimeSpan;
using Hashtable = System.Collections.Hashtable;

namespace org.dorterex.elbevio.pdf
{
	/// <summary>
	/// PD4PdfBase provides basic PDF functions
	/// </summary>
	public abstract class PD4PdfBase:PD4IOBase
	{
		/// <summary>
		/// Field type codes passed to PD4FormElement; printObject chooses the dictionary it writes
		/// by comparing against them, and no code uses the value 11.
		/// </summary>
		public const int TEXT_TYPE			= 0;
		public const int BUTTON_TYPE		= 1;
		public const int HIDDEN_TYPE		= 2;
		public const int RADIO_TYPE			= 3;
		public const int CHECKBOX_TYPE		= 4;
		public const int PASSWORD_TYPE		= 5;
		public const int SPACER_TYPE		= 6;
		public const int TEXTAREA_TYPE		= 7;
		public const int SELECT_TYPE		= 8;
		public const int LISTBOX_TYPE		= 9;
		public const int RADIO_OPTION_TYPE	= 10;
		public const int RESET_TYPE			= 12;

		/// <summary>
		/// Numbers a new object by building a PD4ObjectMeta, which pre-increments objectCounter and
		/// records the current stream position, then keeps it in objects so every numbered object
		/// stays reachable from the document.
		/// </summary>
		public override PD4ObjectMeta makeNewObject()
		{
			PD4ObjectMeta obj = new PD4ObjectMeta(this);
			objects.Add(obj);
			return obj;
		}

		/// <summary>
		/// Every PD4ObjectMeta created through makeNewObject, in numbering order.
		/// </summary>
		protected internal ArrayList objects;
		protected internal ArrayList pages;
		/// <summary>
		/// Fonts keyed by the id given to addFont; a later call with the same id replaces the
		/// earlier entry.
		/// </summary>
		protected internal Hashtable fonts;
		/// <summary>
		/// Image metas keyed by content hash, which lookupImage searches first by key and then by
		/// path.
		/// </summary>
		protected internal Hashtable docImages;

		/// <summary>
		/// Unlike the lists the constructor creates, these four stay null until assigned elsewhere,
		/// so readers such as getObjectIdForDestinationName and PD4Hyperlink.printItself check
		/// destinations for null first.
		/// </summary>
		protected internal ArrayList outlines;
		protected internal ArrayList hyperlinks;
		protected internal ArrayList destinations;
		protected internal ArrayList annotations;
		protected internal ArrayList formElements;

		/// <summary>
		/// Starts at 1 and is pre-incremented for each new object, so the first number handed out
		/// is 2; printApObject's default resources refer to object 1 as font F1.
		/// </summary>
		protected internal int objectCounter = 1;
		/// <summary>
		/// Next zero-based page number; a non-dummy PD4PageMeta takes it and increments it, so
		/// after layout it equals the page count used for the total-pages placeholder.
		/// </summary>
		protected internal int pageCounter;
		protected internal int imageCounter;
		protected internal float scale = 1.0f;

		/// <summary>
		/// Page that generateHeaderAndFooter points at the registered meta of the page it is
		/// drawing, before it calls the abstract font, colour and text methods.
		/// </summary>
		protected internal PD4PageMeta currentPage;

		/// <summary>
		/// Source of font metrics for header and footer text; generateHeaderAndFooter dereferences
		/// it, so it must be set before headers or footers are generated.
		/// </summary>
		public virtual org.dorterex.cache.ResourceCache DataCache
		{
			set
			{
				dataCache = value;
			}

			get
			{
				return dataCache;
			}			
		}

		/// <summary>
		/// True only while generateHeaderAndFooter is drawing header and footer text, and false
		/// again once the wrapping graphics state is closed.
		/// </summary>
		protected internal bool streamInitialized;
		
		/// <summary>
		/// Creates only the object, page, font, image and link registries; the other lists remain
		/// null.
		/// </summary>
		public PD4PdfBase(StreamWriter os):base(os)
		{
			objects = new ArrayList();
			pages = new ArrayList();
			fonts = new Hashtable();
			docImages = new Hashtable();
			hyperlinks = new ArrayList();
		}

		protected internal org.dorterex.cache.ResourceCache dataCache;

		/// <summary>
		/// Finds an already registered image: an exact hash match in docImages wins, and otherwise
		/// the first entry whose path equals the given path is returned; null means the image is
		/// not registered yet.
		/// </summary>
		public PD4ImageMeta lookupImage(string hash, string path, Image img)
		{
			if (hash != null)
			{
				PD4ImageMeta old = (PD4ImageMeta) docImages[hash];
				if (old != null)
				{
					return old;
				}
			}

			// Linear scan of every registered image, so a lookup by path costs one comparison per
			// image in the document.
			if (path != null)
			{
				IEnumerator it = new SupportClass.SetSupport(docImages.Keys).GetEnumerator();
				while (it.MoveNext())
				{
					PD4ImageMeta meta = (PD4ImageMeta) docImages[it.Current];
					
					if (meta.path != null && meta.path.Equals(path))
					{
						return meta;
					}
				}
			}
			return null;
		}


		public virtual void addFont(string id, PD4FontMeta fm)
		{
			fonts[id] = fm;
		}
		
		
		/// <summary>
		/// Translates a one-based page number into that page's PDF object number, since
		/// PD4PageMeta.pageNumber is zero based: getPageObject(3) matches the meta whose pageNumber
		/// is 2, and -1 is returned when no page matches.
		/// </summary>
		private int getPageObject(int pageNumber)
		{
			IEnumerator it = pages.GetEnumerator();
			while (it.MoveNext())
			{
				PD4PageMeta meta = (PD4PageMeta) it.Current;
				if (meta.pageNumber == pageNumber - 1)
				{
					return meta.pageObjectNumber;
				}
			}
			return - 1;
		}


		/// <summary>
		/// Resolves a destination name to the object number of its PD4Destination, or -1 when the
		/// name is null, no destinations exist or nothing matches.
		/// </summary>
		protected internal virtual int getObjectIdForDestinationName(string name)
		{
			if (destinations == null || name == null)
			{
				return - 1;
			}
			IEnumerator it = destinations.GetEnumerator();
			while (it.MoveNext())
			{
				PD4Destination dest = (PD4Destination) it.Current;
				if (name.Equals(dest.id))
				{
					return dest.obj.objectNumber;
				}
				// Ids stored with a leading '#' also match the bare name, so a destination with id
				// "#top" is found by the name "top".
				if (dest.id.StartsWith("#") && name.Equals(dest.id.Substring(1)))
				{
					return dest.obj.objectNumber;
				}
			}
			return - 1;
		}


		/// <summary>
		/// Makes a PDF string for an object: an escaped literal in parentheses, or, when
		/// encrypting, the text's bytes encrypted under that object's number and written as a hex
		/// string. Concatenating with "" turns a null text into the empty string, so a null value
		/// yields "()" rather than an exception.
		/// </summary>
		private string toPdfString(string text, int objectNumber)
		{
			string result = "(" + escape("" + text) + ")";
			if (encryptor != null)
			{
				byte[] bytes = SupportClass.getBytes("" + text);
				encryptor.init(objectNumber);
				encryptor.encrypt(bytes, bytes);
				string hex = PD4IOBase.arrayToHexString(bytes);
				result = "<" + hex + ">";
			}
			return result;
		}


		/// <summary>
		/// Builds the trailer /ID entry by writing each character of documentIdString as two hex
		/// digits, masking each to its low byte and padding a single digit with a leading zero (a
		/// character 0x0A becomes "0a"). The same string is used for both array elements.
		/// </summary>
		protected internal virtual string dumpDocumentIdString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < documentIdString.Length; i++)
			{
				String s = Convert.ToString(0xff & documentIdString[i], 16);
				if (s.Length == 1)
					s = "0" + s;
				sb.Append(s);
			}
			return "/ID [<" + sb.ToString() + "> <" + sb.ToString() + ">]\n";
		}

		
		/// <summary>
		/// Captures every pixel of the image into a PixelCapturer; an interrupt during capture is
		/// turned into an IOException, which writeStream catches and answers with a placeholder
		/// image.
		/// </summary>
		public static SupportClass.PixelCapturer grabPixels(Image image)
		{
			SupportClass.PixelCapturer pg = new SupportClass.PixelCapturer(image, 0, 0, image.Width, image.Height, true);
			try
			{
				pg.CapturePixels();
			}
			catch (ThreadInterruptedException)
			{
				throw new System.IO.IOException("Interrupted waiting for pixels!");
			}
			return pg;
		}


		/// <summary>
		/// Drawing primitives implemented by subclasses; generateHeaderAndFooter calls them with
		/// headerMode true to emit header and footer text.
		/// </summary>
		public abstract void  setFont(org.dorterex.font.PD4FontMetrics fm);
		public abstract void  setLineColor(Color color, bool headerMode);
		public abstract void  drawText(int x, int absY, System.String text, bool headerMode);

		/// <summary>
		/// Produces the image's RGB samples as text through byteToString, dropping the alpha
		/// channel, and ends it with '&gt;', the end-of-data marker of the ASCIIHexDecode filter
		/// that writeStream pairs with this output.
		/// </summary>
		public static StringBuilder extractImagePixels(SupportClass.PixelCapturer pg)
		{
			StringBuilder img = new StringBuilder();
			int size = pg.Height * pg.Width;
			int[] pixels = pg.Pixels;
			for (int a = 0; a < size; a++)
			{
				img.Append(byteToString((byte) ((pixels[a] >> 16) & 0xFF)));
				img.Append(byteToString((byte) ((pixels[a] >> 8) & 0xFF)));
				img.Append(byteToString((byte) ((pixels[a]) & 0xFF)));

				// Inserts a line break after every 17 pixels to keep the text stream's lines
				// short; the break does not affect the decoded data.
				if ((a % 17) == 16)
				{
					img.Append("\n");
				}
			}
			img.Append(">");
			return img;
		}


		/// <summary>
		/// Packs each pixel as three bytes R, G, B and discards alpha, so a pixel 0xFF336699
		/// becomes 0x33, 0x66, 0x99 and the array is width * height * 3 long.
		/// </summary>
		public static byte[] extractImageBytes(SupportClass.PixelCapturer pg)
		{
			int size = pg.Height * pg.Width;
			byte[] img = new byte[size * 3];
			int[] pixels = pg.Pixels;
			for (int a = 0; a < size; a++)
			{
				img[a * 3] = (byte) ((pixels[a] >> 16) & 0xFF);
				img[a * 3 + 1] = (byte) ((pixels[a] >> 8) & 0xFF);
				img[a * 3 + 2] = (byte) ((pixels[a]) & 0xFF);
			}
			return img;
		}

		
		/// <summary>
		/// Builds a 1-bit mask from the alpha channel: a pixel with alpha 0 gives bit 0, any other
		/// alpha gives bit 1. Bits are packed most significant first, and each row is padded to a
		/// whole byte. Returns null when no pixel is fully transparent, meaning no mask is needed.
		/// </summary>
		public static StringBuilder extractMask(SupportClass.PixelCapturer pg)
		{
			StringBuilder img = new StringBuilder();
			int size = pg.Height * pg.Width;
			int[] pixels = pg.Pixels;
			bool isOpaque = true;
			byte currentByte = 0;
			int w = pg.Width;
			int i = 0;
			int xpos = 0;
			int shift = 0;
			while (i < size)
			{
				// xpos is the column within the current row, reset to 0 at each row start so that
				// bit packing restarts on a byte boundary.
				if (xpos % w == 0)
				{
					xpos = 0;
				}
				// Casting to uint before shifting keeps the sign bit from spreading, so the value
				// compared is the plain alpha byte.
				bool isTransparent = ((int) ((uint) pixels[i] >> 24) == 0x00);
				byte b = 1;
				if (isTransparent)
				{
					isOpaque = false;
					b = 0;
				}
				// Column 0 lands in bit 7 and column 7 in bit 0.
				shift = 7 - xpos % 8;
				currentByte = (byte) (currentByte | ((b << shift) & 0xff));
				
				// A byte is emitted after eight pixels or at the row's last column. With width 10,
				// columns 0 to 7 fill the first byte, columns 8 and 9 set bits 7 and 6 of a second
				// byte that is emitted at column 9, so each row takes two bytes.
				if (shift == 0 || xpos % w == w - 1)
				{
					img.Append(byteToString( currentByte ));
					currentByte = 0;
				}
				// Line break every 256 pixels only keeps the text lines short.
				if (i % 256 == 255)
				{
					img.Append("\n");
				}
				i++;
				xpos++;
			}
			
			// A fully opaque image returns null even though the mask text was built, and
			// writeMaskStream then writes a null object and clears the mask reference.
			if (isOpaque)
			{
				return null;
			}
			img.Append(">");
			return img;
		}


		/// <summary>
		/// Builds an 8-bit soft mask that scales each pixel's alpha by opacity percent; a negative
		/// opacity falls back to the 1-bit mask above, which can return null.
		/// </summary>
		public static StringBuilder extractMask(SupportClass.PixelCapturer pg, int opacity)
		{

			if (opacity < 0)
				return extractMask(pg);

			StringBuilder img = new StringBuilder();
			int size = pg.Height * pg.Width;
			int[] pixels = pg.Pixels;
			byte b = 0;
			int w = pg.Width;
			for (int a = 0; a < size; a++)
			{
				byte alpha = (byte) ((pixels[a] >> 24) & 0xFF);
				int a1 = (int) (0xff & alpha);
				// Integer scaling, for example alpha 200 at opacity 50 gives 200 * 50 / 100 = 100;
				// an opacity above 100 can exceed 255 and is cut to its low byte by the mask.
				b = (byte) (0xff & ((a1 * (int)opacity)/100));
				img.Append(byteToString(b));
		
				// One line of output per image row.
				if (a % w == w - 1)
				{
					img.Append("\n");
				}
			}
			img.Append(">");
			return img;
		}

		
		/// <summary>
		/// Per-image state for the writer: either a decoded Image that writeStream and
		/// writeMaskStream rasterize, or ready encoded bytes that copyJPEGStream and
		/// copyPreparedStream copy into the file.
		/// </summary>
		public class PD4ImageMeta
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			protected internal string id;
			/// <summary>
			/// Both stay -1 until numbered; writeStream emits a mask reference only when
			/// maskObjectNumber is positive, and writeMaskStream resets it to -1 when no mask is
			/// written.
			/// </summary>
			protected internal int objectNumber = - 1;
			protected internal int maskObjectNumber = - 1;
			private Image image;
			/// <summary>
			/// -1 selects the 1-bit /Mask path; a value of 0 or more is a percentage and selects
			/// the 8-bit /SMask path.
			/// </summary>
			private int mOpacity = -1;
			public string path;
			public bool grayscale;
			private int width;
			private int height;
			/// <summary>
			/// For prepared images: idata is the encoded stream body and ihead the dictionary body
			/// written by copyPreparedStream.
			/// </summary>
			public byte[] idata;
			public byte[] ihead;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}

			/// <summary>
			/// Constructor for a decoded image to rasterize; only path, id, image and opacity are
			/// kept.
			/// </summary>
			public PD4ImageMeta(PD4PdfBase enclosingInstance, string id, Image img, string uri, string path, Object bgcolor, int opacity)
			{
				InitBlock(enclosingInstance);
				this.path = path;
				this.id = id;
				this.image = img;
				
				this.mOpacity = opacity;
			}
			
			/// <summary>
			/// Constructor for already encoded data with known dimensions; gs picks the DeviceGray
			/// colour space in copyJPEGStream.
			/// </summary>
			public PD4ImageMeta(PD4PdfBase enclosingInstance, string id, byte[] data, byte[] head, string hash, string path, int width, int height, bool gs)
			{
				InitBlock(enclosingInstance);
				this.id = id;
				this.width = width;
				this.height = height;
				this.idata = data;
				this.ihead = head;
				
				
				this.path = path;
				grayscale = gs;
			}

			/// <summary>
			/// Writes the image XObject for an object already opened by the caller: the dictionary
			/// head, then the pixel data either deflated or as hex text, then endstream. pg may be
			/// the capture returned by writeMaskStream, otherwise the image is captured here.
			/// maskObjectNumber must already hold its final value because the mask reference goes
			/// into the header.
			/// </summary>
			public void  writeStream(int objNum, SupportClass.PixelCapturer pg, bool interpolateImages)
			{
				int hh = image.Height;
				int ww = image.Width;
				// Polls every 10 ms (100000 ticks of 100 ns) while the image reports a negative
				// height and keeps waiting until it reports a real size.
				while (hh < 0)
				{
					hh = image.Height;
					ww = image.Width;
					TimeSpan t;
					try
					{
						t = new TimeSpan(100000);
						Thread.Sleep(t);
					}
					catch (ThreadInterruptedException)
					{
					}
				}

				StringBuilder content = new StringBuilder();
				content.Append("<<\n").Append("/Width ").Append(ww).Append("\n").Append("/Height ").Append(hh).Append("\n");
				// Opacity mode refers to the 8-bit mask as /SMask, the binary mask is referenced
				// as /Mask.
				if (maskObjectNumber > 0)
				{
					if (mOpacity >= 0)
						content.Append("/SMask ").Append(maskObjectNumber).Append(" 0 R\n");
					else
						content.Append("/Mask ").Append(maskObjectNumber).Append(" 0 R\n");
				}
				content.Append("/ColorSpace /DeviceRGB\n").Append("/BitsPerComponent 8\n").Append("/Type /XObject\n").Append("/Subtype /Image\n");
				if (interpolateImages)
				{
					content.Append("/Interpolate true\n");
				}
				
				try
				{
					byte[] ibytes = null;
					if (pg == null)
					{
						try
						{
							pg = PD4PdfBase.grabPixels(image);
							ibytes = PD4PdfBase.extractImageBytes(pg);
						}
						catch (System.IO.IOException)
						{
							// When capture fails the image is replaced by a 5x5 placeholder, so 75
							// bytes (5 * 5 pixels * 3 channels) each set to one fixed value, with
							// a fresh header without mask or interpolation.
							content = new StringBuilder();
							content.Append("<<\n").Append("/Width 5\n").Append("/Height 5\n").Append("/ColorSpace /DeviceRGB\n").Append("/BitsPerComponent 8\n").Append("/Type /XObject\n").Append("/Subtype /Image\n");
							ibytes = new byte[75];
							for (int xx = 0; xx < 75; xx++)
							{
								ibytes[xx] = (byte) SupportClass.Identity(249L);
							}
						}
					}
					else
					{
						ibytes = PD4PdfBase.extractImageBytes(pg);
					}
					// The dictionary is left open here; the filter, length and closing >> are
					// written by the branch below.
					Enclosing_Instance.WriteLine(content.ToString());
					Enclosing_Instance.Flush();

					content = new StringBuilder();
					// More than 20 bytes, that is 7 pixels or more, are deflated; smaller images
					// (up to 6 pixels, 18 bytes) take the hex text path.
					if (ibytes.Length > 20)
					{
						System.IO.MemoryStream os = new System.IO.MemoryStream();
						// zlib stream at compression level 8; closing it before ToArray flushes
						// the final deflate block into the memory stream.
						ComponentAce.Compression.Libs.zlib.ZOutputStream ozos = new ComponentAce.Compression.Libs.zlib.ZOutputStream(os, 8);
						ozos.Write(ibytes, 0, ibytes.Length);
						ozos.Flush();
						ozos.Close();
						
						byte[] cibytes = os.ToArray();
						os.Close();
						
						StringBuilder headcontent = new StringBuilder();
						headcontent.Append("/Filter /FlateDecode\n").Append("/Length ").Append(cibytes.Length).Append("\n").Append(">>").Append("\nstream");
						
						Enclosing_Instance.WriteLine(headcontent.ToString());
						Enclosing_Instance.Flush();
						// /Length was already written from the unencrypted size, so encryption
						// works in place on the same array without changing its length.
						if (Enclosing_Instance.encryptor != null)
						{
							Enclosing_Instance.encryptor.init(objNum);
							Enclosing_Instance.encryptor.encrypt(cibytes, cibytes);
						}
						Enclosing_Instance.write(cibytes, 0, cibytes.Length);
						Enclosing_Instance.WriteLine("\nendstream");
					}
					else
					{
						// The hex text path reads pixels from pg, which is always set here because
						// the placeholder path yields more than 20 bytes.
						StringBuilder img = extractImagePixels(pg);
						// Short hex text is padded up to 17 characters with a fixed filler string
						// taken by length from its start.
						if (img.Length < 17)
						{
							img.Append("\u0045\u0041\u0038\u0041\u0038\u0045\u0041\u0038\u0041\u0038\u0041\u0038\u0041>".Substring(0, (17) - (img.Length)));
						}
						
						
						content.Append("/Filter /ASCIIHexDecode\n")
								.Append("/Length ").Append(img.Length).Append("\n").Append(">>").Append("\nstream");
						Enclosing_Instance.WriteLine(content.ToString());
						Enclosing_Instance.Flush();
						ibytes = SupportClass.getBytes(img.ToString(), "ASCII");
						if (Enclosing_Instance.encryptor != null)
						{
							Enclosing_Instance.encryptor.init(objNum);
							Enclosing_Instance.encryptor.encrypt(ibytes, ibytes);
						}
						Enclosing_Instance.write(ibytes, 0, ibytes.Length);
						Enclosing_Instance.WriteLine("\nendstream");
					}
					
				}
				catch (System.IO.IOException e)
				{
					// On an I/O failure whatever header text is still buffered is written out and
					// the stack trace goes to standard error; the stream may be left unterminated.
					Enclosing_Instance.WriteLine(content.ToString());
					Enclosing_Instance.Flush();
					content = new StringBuilder();
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
			
			/// <summary>
			/// Writes the mask object for the image into an object the caller has opened, choosing
			/// an 8-bit gray soft mask when mOpacity is 0 or more and a 1-bit image mask otherwise.
			/// It returns the pixel capture so writeStream can reuse it instead of grabbing again.
			/// </summary>
			public SupportClass.PixelCapturer writeMaskStream(int objNum)
			{
				int hh = image.Height;
				int ww = image.Width;
				while (hh < 0)
				{
					hh = image.Height;
					ww = image.Width;
					try
					{
						System.TimeSpan t = new TimeSpan(100000);
						Thread.Sleep(t);
					}
					catch (ThreadInterruptedException)
					{
					}
				}
				
				SupportClass.PixelCapturer pg = null;
				StringBuilder content = new StringBuilder();
				// The soft mask header carries its own colour space and 8 bits; the 1-bit form is
				// an /ImageMask with inverted /Decode.
				if (mOpacity >= 0)
				{
					content.Append("<<\n").Append("/BitsPerComponent 8\n").Append("/Decode [0 1]\n").Append("/ColorSpace /DeviceGray\n").Append("/Interpolate false\n").Append("/Type /XObject\n").Append("/Subtype /Image\n");
				}
				else
				{
					content.Append("<<\n").Append("/ImageMask true\n").Append("/BitsPerComponent 1\n").Append("/Decode [1 0]\n").Append("/Type /XObject\n").Append("/Subtype /Image\n");
				}
				
				bool hasAlpha = true;
				StringBuilder alpha = null;
				try
				{
					pg = PD4PdfBase.grabPixels(image);
					alpha = extractMask(pg, mOpacity);
					// No transparent pixel: the object body becomes null and is closed here, and
					// maskObjectNumber goes to -1 so writeStream then omits the mask reference.
					if (alpha == null)
					{
						Enclosing_Instance.WriteLine("null\nendobj");
						Enclosing_Instance.Flush();
						maskObjectNumber = - 1;
						return pg;
					}
					content.Append("/Width ").Append(ww).Append("\n").Append("/Height ").Append(hh).Append("\n");
					// Short hex text is padded to 17 characters with the same filler string
					// writeStream uses.
					if (alpha.Length < 17)
					{
						alpha.Append("\u0045\u0041\u0038\u0041\u0038\u0045\u0041\u0038\u0041\u0038\u0041\u0038\u0041>".Substring(0, (17) - (alpha.Length)));
					}
					// Mask text longer than 56 characters is deflated while still hex encoded,
					// hence the two filters: readers inflate first, then decode the hex.
					if ((alpha.Length > 56 && hasAlpha) != false)
					{
						content.Append("/Filter [/FlateDecode/ASCIIHexDecode]");
						byte[] bytes = SupportClass.getBytes(alpha.ToString());
						System.IO.MemoryStream os = new System.IO.MemoryStream();
						ComponentAce.Compression.Libs.zlib.ZOutputStream ozos = new ComponentAce.Compression.Libs.zlib.ZOutputStream(os, 8);
						ozos.Write(bytes, 0, bytes.Length);
						ozos.Flush();
						ozos.Close();
						
						byte[] cbytes = os.ToArray();
						os.Close();
						
						content.Append("/Length ").Append(cbytes.Length).Append("\n").Append(">>").Append("\nstream");
						Enclosing_Instance.WriteLine(content.ToString());
						Enclosing_Instance.Flush();
						if (Enclosing_Instance.encryptor != null)
						{
							Enclosing_Instance.encryptor.init(objNum);
							Enclosing_Instance.encryptor.encrypt(cbytes, cbytes);
						}
						Enclosing_Instance.write(cbytes, 0, cbytes.Length);
						Enclosing_Instance.WriteLine("\nendstream");
					}
					else
					{
						content.Append("/Filter /ASCIIHexDecode\n").Append("/Length ").Append(alpha.Length).Append("\n").Append(">>").Append("\nstream");
						Enclosing_Instance.WriteLine(content.ToString());
						Enclosing_Instance.Flush();
						byte[] cbytes = SupportClass.getBytes(alpha.ToString(), "ASCII");
						if (Enclosing_Instance.encryptor != null)
						{
							Enclosing_Instance.encryptor.init(objNum);
							Enclosing_Instance.encryptor.encrypt(cbytes, cbytes);
						}
						Enclosing_Instance.write(cbytes, 0, cbytes.Length);
						Enclosing_Instance.WriteLine("\nendstream");
					}
				}
				catch (System.IO.IOException e)
				{
					// On an I/O failure the stream and the object are closed here and the mask
					// reference is dropped.
					Enclosing_Instance.WriteLine("\nendstream\nendobj");
					Enclosing_Instance.Flush();
					maskObjectNumber = - 1;
					SupportClass.WriteStackTrace(e, Console.Error);
				}
				return pg;
			}

			/// <summary>
			/// Copies JPEG bytes unchanged as a DCTDecode image, taking size and colour space from
			/// the constructor values rather than from the data.
			/// </summary>
			public void  copyJPEGStream(int objNum, bool interpolateImages)
			{
				StringBuilder content = new StringBuilder();
				content.Append("<<\n").Append("/Width ").Append(width).Append("\n")
						.Append("/Height ").Append(height).Append("\n")
						.Append("/BitsPerComponent 8\n")
						.Append("/Type /XObject\n").Append("/Filter /DCTDecode\n").Append("/Subtype /Image\n");

				if (grayscale)
				{
					content.Append("/ColorSpace /DeviceGray\n");
				}
				else
				{
					content.Append("/ColorSpace /DeviceRGB\n");
				}
				if (interpolateImages)
				{
					content.Append("/Interpolate true\n");
				}
				content.Append("/Length ").Append(idata.Length).Append("\n")
						.Append(">>").Append("\nstream");

				Enclosing_Instance.WriteLine(content.ToString());
				Enclosing_Instance.Flush();
				// Encryption writes into a separate buffer of equal length, so the copy written is
				// encrypted while the data passed to the call is left as the source.
				if (Enclosing_Instance.encryptor != null)
				{
					byte[] lidata = new byte[idata.Length];
					Enclosing_Instance.encryptor.init(objNum);
					Enclosing_Instance.encryptor.encrypt(idata, lidata);
					Enclosing_Instance.write(lidata, 0, idata.Length);
				}
				else
				{
					Enclosing_Instance.write(idata, 0, idata.Length);
				}
				Enclosing_Instance.WriteLine("\nendstream");
			}
			/// <summary>
			/// Writes a prepared image whose dictionary body ihead and stream idata were produced
			/// elsewhere, wrapping them in &lt;&lt; &gt;&gt; and stream markers.
			/// </summary>
			public void copyPreparedStream(int objNum)
			{
				Enclosing_Instance.WriteLine("<<\n");
				Enclosing_Instance.Flush();
				if (Enclosing_Instance.encryptor != null)
				{
					String hd = SupportClass.newString(ihead, "ASCII");
					// An /Indexed colour space carries its palette as a hex string inside ihead,
					// and that string must be encrypted like other strings in the object.
					int pos = hd.IndexOf("/Indexed");
					int posLengthEnd = -1;
					if (pos >= 0)
					{
						// pos becomes the first hex digit after the '<' that follows /Indexed and
						// posLengthEnd the closing '>', so len counts hex digits and the palette
						// has len / 2 bytes.
						pos = hd.IndexOf("<", pos) + 1;
						posLengthEnd = hd.IndexOf(">", pos);
						int len = posLengthEnd - pos;
						byte[] bb = new byte[len];
						int i;
						for (i = 0; i < len; i++)
						{
							bb[i] = ihead[pos + i];
						}
						
						byte[] bb1 = new byte[len];
						// Decodes each pair of hex digits into one byte; "ff00" gives the bytes
						// 0xff and 0x00.
						for (int j = 0; j < (int) (len / 2); j++)
						{
							String sr = SupportClass.newString(new byte[]{bb[j * 2], bb[j * 2 + 1]}, "ASCII");
							int g = Convert.ToInt32(sr, 16);
							bb1[j] = (byte) g;
						}
						
						Enclosing_Instance.encryptor.init(objNum);
						Enclosing_Instance.encryptor.encrypt(bb1, bb1);
						
						// Writes the encrypted bytes back as two lowercase hex digits each,
						// padding single digits with '0', so the palette keeps its length and its
						// position inside ihead. ihead itself is changed in place.
						for (int j = 0; j < (int) (len / 2); j++)
						{
							String ssr = Convert.ToString((int) (0xff & bb1[j]), 16);
							if (ssr.Length == 1)
							{
								ihead[pos + j * 2 + 0] = (byte) ('0');
								ihead[pos + j * 2 + 1] = (byte) (ssr[0]);
							}
							else
							{
								ihead[pos + j * 2 + 0] = (byte) (ssr[0]);
								ihead[pos + j * 2 + 1] = (byte) (ssr[1]);
							}
						}
					}
				}
				Enclosing_Instance.write(ihead, 0, ihead.Length);
				Enclosing_Instance.WriteLine(">>\nstream");
				Enclosing_Instance.Flush();
				if (Enclosing_Instance.encryptor != null)
				{
					byte[] lidata = new byte[idata.Length];
					Enclosing_Instance.encryptor.init(objNum);
					Enclosing_Instance.encryptor.encrypt(idata, lidata);
					Enclosing_Instance.write(lidata, 0, idata.Length);
				}
				else
				{
					Enclosing_Instance.write(idata, 0, idata.Length);
				}
				Enclosing_Instance.WriteLine("\nendstream");
			}
		}

		/// <summary>
		/// Number and file position of one PDF object; the position is taken from the enclosing
		/// writer's streamPointer.
		/// </summary>
		public class PD4ObjectMeta
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public int objectNumber;
			/// <summary>
			/// Stream position recorded at construction and refreshed by updateOffset right before
			/// the object's text is written.
			/// </summary>
			protected internal int ptr;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}

			public PD4ObjectMeta(PD4PdfBase enclosingInstance)
			{
				InitBlock(enclosingInstance);
				ptr = Enclosing_Instance.streamPointer;
				// Pre-increment, so numbers grow by one per created object starting from 2.
				objectNumber = ++Enclosing_Instance.objectCounter;
			}
			
			/// <summary>
			/// Takes a caller-chosen number without touching objectCounter, so choosing a number
			/// that is already used is left to the caller.
			/// </summary>
			public PD4ObjectMeta(PD4PdfBase enclosingInstance, int objNr)
			{
				InitBlock(enclosingInstance);
				ptr = Enclosing_Instance.streamPointer;
				objectNumber = objNr;
			}
			
			/// <summary>
			/// Called after the object's opening text is built but before it is written, so ptr
			/// points at where that text begins.
			/// </summary>
			public void  updateOffset()
			{
				ptr = Enclosing_Instance.streamPointer;
			}
		}

		/// <summary>
		/// One bookmark in the outline tree; dummy entries stand in for skipped levels so every
		/// entry of level n has a parent of level n - 1.
		/// </summary>
		protected internal class PD4Outline
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			protected internal string label;
			protected internal int id = - 1;
			protected internal string destination;
			protected internal int page = - 1;
			protected internal int position = - 1;
			protected internal int prev = - 1;
			protected internal int next = - 1;
			protected internal int level = - 1;
			
			/// <summary>
			/// Set only by the placeholder constructor, which gives an empty label and no
			/// destination name.
			/// </summary>
			protected internal bool dummy;
			
			protected internal PD4ObjectMeta obj;
			protected internal PD4Outline parent;
			protected internal ArrayList children;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			public PD4Outline(PD4PdfBase enclosingInstance, string destination, string label, int id, int page, int position, int level)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.label = label;
				this.id = id;
				this.page = page;
				this.position = position;
				this.level = level;
				this.destination = destination;
			}
			
			public PD4Outline(PD4PdfBase enclosingInstance, int page, int position, int level)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.page = page;
				this.position = position;
				this.level = level;
				label = String.Empty;				
				dummy = true;
			}
			
			/// <summary>
			/// Finds or creates the chain of ancestors for an entry of the given level, walking
			/// levels 1 to level - 1. At each level it takes the last entry of that level among the
			/// top-level outlines list (for level 1) or the current parent's children, and creates
			/// a dummy at this entry's page and position when none exists. Example: adding a
			/// level-3 entry when the last level-1 node has no level-2 child creates a dummy
			/// level-2 child.
			/// </summary>
			public virtual PD4Outline getParentNodeForLevel(int level)
			{
				PD4Outline parent = null;
				for (int i = 1; i < level; i++)
				{
					PD4Outline found = null;
					
					IEnumerator it = null;
					if (parent == null)
					{
						it = Enclosing_Instance.outlines.GetEnumerator();
					}
					else if (parent.children != null)
					{
						it = parent.children.GetEnumerator();
					}
					
					// A parent without children leaves it null, so the loop is skipped and a dummy
					// is created for this level.
					while (it != null && it.MoveNext())
					{
						PD4Outline next = (PD4Outline) it.Current;
						if (next.level == i)
						{
							found = next;
						}
					}
					// Dummies are added to the document-wide outlines list as well as to their
					// parent, so a later search at level 1 can find them.
					if (found == null)
					{
						found = new PD4Outline(enclosingInstance, this.page, this.position, i);
						Enclosing_Instance.outlines.Add(found);
						if (parent != null)
						{
							parent.addChild(found);
						}
					}
					parent = found;
				}
				return parent;
			}
			
			/// <summary>
			/// Appends a child and links it to the previous last child through prev and next object
			/// numbers, which printItself writes as /Prev and /Next; the first child gets no prev.
			/// </summary>
			public virtual void  addChild(PD4Outline child)
			{
				if (children == null)
				{
					children = new ArrayList();
				}
				else
				{
					PD4Outline last = (PD4Outline) children[children.Count - 1];
					last.next = child.obj.objectNumber;
					child.prev = last.obj.objectNumber;
				}
				child.parent = this;
				children.Add(child);
			}
			
			/// <summary>
			/// Writes this entry and, recursively first, its children. lvs holds one flag per level
			/// and is indexed up to 5. The children's objects reach the stream before this entry's
			/// text, which is why the offset is taken only after they are printed.
			/// </summary>
			public virtual void printItself(int parentObject, bool[] lvs)
			{
				StringBuilder content = new StringBuilder();
				content.Append(startObject(obj.objectNumber).ToString());
				PD4Outline c = this;
				// Follows first-child links downward while the flag of the next level is false, so
				// levels whose flag is false are collapsed: their first node's children are
				// adopted here.
				for (int lv = level + 1; lv < 6; lv++)
				{
					if (lvs[lv])
						break;
					if (c.children == null)
						break;
					c = (PD4Outline) c.children[0];
				}
				// Adopting re-parents each adopted entry so their /Parent points at this object.
				if (c != this)
				{
					children = c.children;
					if (children != null)
					{
						IEnumerator it = children.GetEnumerator();
						while (it.MoveNext())
						{
							PD4Outline ol = (PD4Outline) it.Current;
							ol.parent = this;
						}
					}
				}
				
				if (children != null)
				{
					int first = - 1, last = - 1;
					IEnumerator it = children.GetEnumerator();
					while (it.MoveNext())
					{
						PD4Outline item = (PD4Outline) it.Current;
						item.printItself(obj.objectNumber, lvs);
						if (first < 0)
							first = item.obj.objectNumber;
						last = item.obj.objectNumber;
					}
					
					// A negative /Count marks the entry as closed in viewers, with the magnitude
					// giving the number of direct children.
					content.Append("/Count ").Append(- children.Count).Append("\n");
					content.Append("/First ").Append(first).Append(" 0 R").Append("\n");
					content.Append("/Last ").Append(last).Append(" 0 R").Append("\n");
				}
				
				// Refreshed here because the recursive child printing moved the stream position.
				obj.updateOffset();
				if (prev > 0)
				{
					content.Append("/Prev ").Append(prev).Append(" 0 R").Append("\n");
				}
				// A named destination resolves to the destination object's number (possibly -1 if
				// unresolved); otherwise an explicit XYZ target on the one-based page and vertical
				// position is written.
				if (destination != null)
				{
					int destId = Enclosing_Instance.getObjectIdForDestinationName(destination);
					content.Append("/Dest ").Append(string.Concat("", destId)).Append(" 0 R\n");
				}
				else
				{
					content.Append("/Dest [").Append(Enclosing_Instance.getPageObject(page)).Append(" 0 R /XYZ 0 ");
					content.Append(position).Append("]");
				}
				content.Append("/Parent ").Append(parentObject).Append(" 0 R").Append("\n");
				content.Append("/Title ");
				
				Enclosing_Instance.WriteLine(content.ToString());
				Enclosing_Instance.WriteLine(Enclosing_Instance.getEncodedHexString(label, obj.objectNumber, true));
				Enclosing_Instance.WriteLine(">");
				
				content = new StringBuilder();
				if (next > 0)
				{
					content.Append("/Next ").Append(next).Append(" 0 R").Append("\n");
				}
				content.Append(endObject());
				
				Enclosing_Instance.WriteLine(content.ToString());
			}
		}

		/// <summary>
		/// File attachment annotation printed as a group of objects: the annotation, its file
		/// specification, the embedded file stream, its params object and an appearance form; the
		/// caller numbers the extra objects and passes them in.
		/// </summary>
		protected internal class PD4Annotation
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public PD4Annotation(PD4PdfBase enclosingInstance, string id, int page, Rectangle position, string fileName, string description, byte[] content, string icon)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.id = id;
				this.page = page;
				this.position = position;
				this.fileName = fileName;
				this.content = content;
				this.icon = icon;
				// Only the text before the first newline is kept, so "Report\nsecond line" becomes
				// "Report".
				if (description != null && description.Length != 0)
				{
					int i = 0;
					for (; i < description.Length; i++)
					{
						if (description[i] == '\n')
							break;
					}
					this.description = description.Substring(0, (i) - (0));
				}
				else
				{
					description = string.Empty;
				}
			}

			protected internal string id;
			protected internal int page = - 1;
			protected internal Rectangle position;
			protected internal string fileName;
			protected internal string description;
			protected internal string icon;
			
			protected internal byte[] content;
			
			protected internal PD4ObjectMeta obj;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			/// <summary>
			/// Writes the annotation dictionary, pointing at the file specification and at the
			/// appearance objects given as dObj for /N and nObj for /R; an empty description adds
			/// no /Contents.
			/// </summary>
			public virtual void printObject(int fsObjectNr, int dObj, int nObj)
			{
				string a = String.Empty;
				a += startObject(obj.objectNumber).ToString();
				obj.updateOffset();
				if (description != null && description.Length != 0)
				{
					if (Enclosing_Instance.encryptor != null)
					{
						byte[] linfos = SupportClass.getBytes(description);
						Enclosing_Instance.encryptor.init(obj.objectNumber);
						Enclosing_Instance.encryptor.encrypt(linfos, linfos);
						string ained = PD4PdfBase.arrayToHexString(linfos);
						a += "/Contents<" + ained + ">";
					}
					else
						a += "/Contents(" + description + ")";
				}
				a += "/Type/Annot/Subtype/FileAttachment/FS " + fsObjectNr + " 0 R";
				// The rectangle lists the right x, bottom y, left x and top y, with Y taken as the
				// top edge, so the box hangs down from position.Y by its height.
				a += "/Rect[" + (position.X + position.Width) + " " + (position.Y - position.Height) + " " + (position.X) + " " + (position.Y) + "]";
				a += "/AP <</N " + dObj + " 0 R/R " + nObj + " 0 R>> ";
				a += endObject();
				Enclosing_Instance.WriteLine(a);
			}
			
			/// <summary>
			/// Writes the /Filespec object: the file name encrypted with the filespec's own object
			/// number or as a literal string, and /EF pointing at the embedded content object.
			/// </summary>
			public virtual void printFsObject(PD4ObjectMeta fsObject, int contentObjectNr)
			{
				string a = String.Empty;
				a += startObject(fsObject.objectNumber).ToString();
				fsObject.updateOffset();
				a += "/Type/Filespec/F";
				Enclosing_Instance.WriteLine(a);
				if (Enclosing_Instance.encryptor != null)
				{
					byte[] linfos = SupportClass.getBytes(fileName);
					Enclosing_Instance.encryptor.init(fsObject.objectNumber);
					Enclosing_Instance.encryptor.encrypt(linfos, linfos);
					string ained = PD4PdfBase.arrayToHexString(linfos);
					Enclosing_Instance.WriteLine("<" + ained + ">");
				}
				else
					Enclosing_Instance.WriteLine("(" + fileName + ")");
				a = "/EF<</F " + contentObjectNr + " 0 R>>";
				a += endObject();
				Enclosing_Instance.WriteLine(a);
			}
			
			/// <summary>
			/// Writes the attached bytes as an /EmbeddedFile stream whose /Length is the
			/// unencrypted byte count, which encryption into an equal-sized buffer preserves.
			/// </summary>
			public virtual void printContentObject(PD4ObjectMeta contentObject, int paramsObjectNr)
			{
				string a = String.Empty;
				a += startObject(contentObject.objectNumber).ToString();
				contentObject.updateOffset();
				a += "/Type/EmbeddedFile/Length " + content.Length + "/Params " + paramsObjectNr + " 0 R>>\nstream";
				
				Enclosing_Instance.WriteLine(a);
				
				Enclosing_Instance.Flush();
				if (Enclosing_Instance.encryptor != null)
				{
					byte[] ibytes = new byte[content.Length];
					Enclosing_Instance.encryptor.init(contentObject.objectNumber);
					Enclosing_Instance.encryptor.encrypt(content, ibytes);
					Enclosing_Instance.write(ibytes, 0, content.Length);
				}
				else
				{
					Enclosing_Instance.write(content, 0, content.Length);
				}
				a = "\nendstream\nendobj";
				Enclosing_Instance.WriteLine(a);
			}
			
			/// <summary>
			/// Writes a form XObject sized width x height whose content string is empty, so its
			/// /Length is 0 and the appearance draws nothing.
			/// </summary>
			public virtual void printApObject(PD4ObjectMeta apObject, int width, int height)
			{
				string a = String.Empty;
				
				string t = startObject(apObject.objectNumber).ToString();
				apObject.updateOffset();
				t = t + "/Type/XObject/Subtype/Form/BBox[0 0 " + width + " " + height + "]/Length " + a.Length + ">>\nstream";
				
				Enclosing_Instance.WriteLine(t);
				Enclosing_Instance.Flush();
				if (Enclosing_Instance.encryptor != null)
				{
					byte[] linfos = SupportClass.getBytes(a);
					Enclosing_Instance.encryptor.init(apObject.objectNumber);
					Enclosing_Instance.encryptor.encrypt(linfos, linfos);
					Enclosing_Instance.write(linfos, 0, linfos.Length);
				}
				else
					Enclosing_Instance.WriteLine(a);
				
				t = "\nendstream\nendobj";
				Enclosing_Instance.WriteLine(t);
			}
			
			/// <summary>
			/// Writes the params object holding only the file size in bytes.
			/// </summary>
			public virtual void printParamsObject(PD4ObjectMeta paramsObject)
			{
				string a = String.Empty;
				a += startObject(paramsObject.objectNumber).ToString();
				paramsObject.updateOffset();
				a += "/Size " + content.Length + "\n";
				
				a += endObject();
				Enclosing_Instance.WriteLine(a);
			}
		}

		/// <summary>
		/// Named jump target: its object is an explicit destination array, and printName emits the
		/// name and reference pair for a name tree.
		/// </summary>
		protected internal class PD4Destination
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public PD4Destination(PD4PdfBase enclosingInstance, string id, int page, int ypos)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.id = id;
				this.page = page;
				this.pos = ypos;
			}
			protected internal string id;
			protected internal int page = - 1;
			protected internal int pos = - 1;
			protected internal PD4ObjectMeta obj;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			/// <summary>
			/// Writes the object as [pageObject 0 R /XYZ 0 pos]; page is one based, as
			/// getPageObject expects.
			/// </summary>
			public virtual void printObject()
			{
				obj.updateOffset();
				Enclosing_Instance.WriteLine(string.Concat("", obj.objectNumber) + " 0 obj");
				StringBuilder result = new StringBuilder();
				result.Append("[").Append(Enclosing_Instance.getPageObject(page)).Append(" 0 R /XYZ 0 ");
				result.Append(pos).Append("]");
				result.Append("endobj");
				Enclosing_Instance.WriteLine(result.ToString());
			}
			
			/// <summary>
			/// The name is encoded under the containing object's number objNumber, not under this
			/// destination's own number.
			/// </summary>
			public virtual void printName(int objNumber)
			{
				Enclosing_Instance.WriteLine(Enclosing_Instance.getEncodedHexString(id, objNumber, true) + ">");
				Enclosing_Instance.WriteLine(string.Concat("", obj.objectNumber) + " 0 R");
			}
		}


		/// <summary>
		/// Link annotation for one clickable rectangle: a GoTo to a named destination when one
		/// resolves, otherwise a URI action.
		/// </summary>
		protected internal class PD4Hyperlink
		{
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public virtual void  printItself()
			{
				StringBuilder result = new System.Text.StringBuilder();
				result.Append(startObject(obj.objectNumber).ToString());
				obj.updateOffset();
				result.Append("/Type/Annot/Subtype/Link");
				result.Append("/Border[0 0 0]");
				result.Append("/A<<");
				bool internal_ink = false;
				// Only "#name" links with at least one registered destination are tried
				// internally; when the name resolves to no destination the link falls through to a
				// URI action with the raw href.
				if (href.StartsWith("#") && href.Length > 1 && Enclosing_Instance.destinations != null)
				{
					System.String name = href.Substring(1);
					int destinationId = Enclosing_Instance.getObjectIdForDestinationName(name);
					if (destinationId > 0)
					{
						result.Append("/S/GoTo");
						result.Append("/D ");
						result.Append(string.Concat("", destinationId));
						result.Append(" 0 R>>");
						internal_ink = true;
					}
				}
				
				if (internal_ink == false)
				{
					byte[] uribytes = null;			
                    string uri = null;
					try
					{
						// A relative href is resolved against base_Renamed; any exception from Uri
						// parsing falls back to the href text as given.
						if (base_Renamed != null)
						{
							System.Uri u = new Uri(base_Renamed, href);
							uri = u.ToString();
						}
						else
						{
							System.Uri u = new Uri(href);
							uri = u.ToString();
						}
					}
					catch (System.Exception)
					{					
						uri = href;
					}
					
					// The URI is encrypted with the link's object number as US-ASCII bytes before
					// the header is written, then the bytes are written through writeEscaped.
					if (Enclosing_Instance.encryptor != null)
					{
						uribytes = SupportClass.getBytes(uri, "US-ASCII");
						
						Enclosing_Instance.encryptor.init(obj.objectNumber);
						Enclosing_Instance.encryptor.encrypt(uribytes, uribytes);
					}
					
					result.Append("/S/URI/URI");
					Enclosing_Instance.WriteLine(result.ToString());
					Enclosing_Instance.Flush();
					
					if (Enclosing_Instance.encryptor != null)
					{
						
						Enclosing_Instance.writeEscaped(uribytes, 0, uribytes.Length);
					}
					else
					{
						Enclosing_Instance.WriteLine("(" + Enclosing_Instance.escape(uri) + ")");
					}
					
					// The header text was already written, so the builder restarts with the >>
					// that closes the action dictionary.
					result = new StringBuilder();
					result.Append(">>");
				}
				
				// Unlike annotations and widgets, the link rectangle is written left, top, right,
				// bottom with the bottom at Y - Height.
				result.Append("/Rect[").Append(pos.X).Append(" ").Append(pos.Y).Append(" ").Append(pos.X + pos.Width).Append(" ").Append(pos.Y - pos.Height).Append("]");
				result.Append(endObject());
				
				Enclosing_Instance.WriteLine(result.ToString());
			}


			protected internal string label;
			protected internal string href;
			protected internal System.Uri base_Renamed;
			protected internal Rectangle pos;
			protected internal PD4ObjectMeta obj;
			protected internal int page = - 1;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			public PD4Hyperlink(PD4PdfBase enclosingInstance, string label, string href, System.Uri base_Renamed, int page, Rectangle position)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.label = label;
				this.page = page;
				this.pos = position;
				this.href = href;
				this.base_Renamed = base_Renamed;
			}
		}

		/// <summary>
		/// One form field or widget. A RADIO_TYPE element is a parent field whose options are
		/// RADIO_OPTION_TYPE children; other types print as a single widget annotation.
		/// </summary>
		protected internal class PD4FormElement
		{

			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			
			public PD4FormElement(PD4PdfBase enclosingInstance, string id, int page, int type, string value_Renamed, Rectangle position, bool checked_Renamed, ArrayList options, bool multiselect, bool readOnly, int size)
			{
				InitBlock(enclosingInstance);
				obj = Enclosing_Instance.makeNewObject();
				this.id = id;
				this.page = page;
				this.position = position;
				this.type = type;
				this.options = options;
				this.multiselect = multiselect;
				this.size = size;
				this.checked_Renamed = checked_Renamed;
				this.readOnly = readOnly;
				// Radio groups ignore the passed value; their value comes from the first checked
				// option added through addRadioOption.
				if (type != RADIO_TYPE)
				{
					this.value_Renamed = value_Renamed;
				}
				// A field without id is named after its object number, for example "17".
				if (this.id == null)
				{
					this.id = string.Concat("", obj.objectNumber);
				}
			}
			protected internal string id;
			protected internal int type;
			protected internal int page = - 1;
			protected internal Rectangle position;
			protected internal string value_Renamed;
			protected internal PD4ObjectMeta obj;
			
			protected internal System.Collections.ArrayList options;
			protected internal bool multiselect;
			protected internal int size;
			protected internal bool checked_Renamed;
			protected internal bool readOnly;
			
			protected internal ArrayList children;
			protected internal PD4FormElement parent;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			/// <summary>
			/// Adds one radio button to this group, sharing the group's page, options and flags.
			/// </summary>
			public virtual PD4FormElement addRadioOption(string id, string value_Renamed, Rectangle position, bool checked_Renamed)
			{
				if (children == null)
					children = new ArrayList();
				// The value becomes a PDF name in /V and /AS, so spaces and slashes are replaced:
				// "Yes/No maybe" becomes "Yes_No_maybe".
				value_Renamed = value_Renamed.Replace(' ', '_');
				value_Renamed = value_Renamed.Replace('/', '_');
				
				// Only the first checked option sets the group's value; later checked options keep
				// their own checked state but do not change /V.
				if (checked_Renamed && this.value_Renamed == null && value_Renamed != null)
				{
					this.value_Renamed = value_Renamed;
				}
				PD4FormElement child = new PD4FormElement(enclosingInstance, id, page, RADIO_OPTION_TYPE, value_Renamed, position, checked_Renamed, this.options, multiselect, readOnly, size);
				children.Add(child);
				child.parent = this;
				return child;
			}
			
			/// <summary>
			/// Writes the field dictionary. dObj, rObj and nObj are appearance objects from
			/// printApObject, and their roles depend on the type: for checkboxes dObj is the on
			/// state and rObj the off state. Radio options require both dObj and rObj to be set.
			/// </summary>
			public virtual void printObject(PD4ObjectMeta dObj, PD4ObjectMeta rObj, PD4ObjectMeta nObj)
			{
				// writeFlags collects PDF field flags; 1 is read-only.
				int writeFlags = 0;
				if (readOnly)
				{
					writeFlags += 1;
				}

				// The field name is encoded once, under this object's number, and used for /T.
				string ed = Enclosing_Instance.toPdfString(id, obj.objectNumber);

				if (type == RADIO_TYPE)
				{
					// 49152 is 16384 + 32768, the no-toggle-to-off and radio bits; the group
					// object has no rectangle and lists its option widgets as /Kids, which are
					// printed separately.
					writeFlags += 49152;
					string r = String.Empty;
					r += startObject(obj.objectNumber).ToString();
					obj.updateOffset();
					r += "/FT/Btn";
					r += "/Ff " + writeFlags + "\n";
					r += "/T" + ed + "\n";
					if (value_Renamed != null)
					{
						r += "/V/" + value_Renamed + "\n";
						r += "/DV/" + value_Renamed + "\n";
					}
					r += "/Kids[";
					IEnumerator kids = children.GetEnumerator();
					while (kids.MoveNext())
					{
						PD4FormElement kid = (PD4FormElement) kids.Current;
						r += kid.obj.objectNumber + " 0 R ";
					}
					r += "]";
					r += endObject();
					Enclosing_Instance.WriteLine(r);
					return;
				}
				
				string a = String.Empty;
				a += startObject(obj.objectNumber).ToString();
				obj.updateOffset();
				a += "/Type/Annot";
				a += "/Subtype/Widget";
				
				a += "/Rect[" + (position.X + position.Width) + " " + (position.Y - position.Height) + " " + (position.X) + " " + (position.Y) + "]";
				
				// Radio options carry no name of their own; they inherit it through /Parent.
				if (type != RADIO_OPTION_TYPE)
				{
					a += "/T" + ed + "\n";
					if (type != CHECKBOX_TYPE)
					{
						a += "/AP<<" +
							((dObj == null) ? "" : "/D " + dObj.objectNumber + " 0 R") +
							((rObj == null) ? "" : "/R " + rObj.objectNumber + " 0 R") +
							((nObj == null) ? "" : "/N " + nObj.objectNumber + " 0 R") + ">>";
					}
				}
				else
				{
					a += "/Parent " + parent.obj.objectNumber + " 0 R\n";
					// The on appearance is registered under the option's value, so /AS switches
					// between that value and Off.
					a += "/AP<</D " + dObj.objectNumber + " 0 R/N<</" + value_Renamed + " " + rObj.objectNumber + " 0 R>>>>";
					if (checked_Renamed)
					{
						a += "/AS/" + value_Renamed + "\n";
					}
					else
					{
						a += "/AS/Off";
					}
					
				}
				if (type == CHECKBOX_TYPE)
				{
					// A checkbox without value uses "Off" as its on-state name as well, so checked
					// and unchecked share the same name.
					string u;
					if (value_Renamed != null)
					{
						u = value_Renamed.Replace(' ', '_');
						u = u.Replace('/', '_');
					}
					else
					{
						u = "Off";
					}
					
					a += "/FT/Btn/MK<</BC[0 0 0 ]/BG[0.75 0.75 0.75 ]>>";
					a += "/AP<</N<<" +
						((dObj == null) ? "" : "/" + u + " " + dObj.objectNumber + " 0 R") +
						((rObj == null) ? "" : "/Off " + rObj.objectNumber + " 0 R") + ">>>>";
					
					if (checked_Renamed)
					{
						a += "/AS/" + u + "\n";
						a += "/V/" + u + "\n";
						a += "/DV/" + u + "\n";
					}
					else
					{
						a += "/AS/Off";
						a += "/V/Off";
						a += "/DV/Off";
					}
					a += "/Ff " + writeFlags + "\n";
				}
				else if (type == BUTTON_TYPE)
				{
					// 65536 is the pushbutton bit.
					writeFlags += 65536;
					// Without options the button is a reset button captioned "Reset"; otherwise
					// options[0] is the caption and options[1] names the routine.
					string buttonCaption = "Reset";
					string jsRoutine = "reset";
					if (options != null && options.Count > 0) // InputElement passes an empty list when the form has no action
					{
						buttonCaption = (string) options[0];
						if (buttonCaption == null)
							buttonCaption = String.Empty;
						jsRoutine = (string) options[1];
						
					}
					
					// Routine names are compared case-insensitively, so "SUBMIT" also matches.
					// Submit and reset use flag value 4, print uses 32 and selects a named Print
					// action, and an unknown name stays at 0 and gets no action.
					int kind = 0;
					if ("submit".ToUpper().Equals(jsRoutine.ToUpper())) // Submit form
					{
						kind = 4;
					}
					else if ("reset".ToUpper().Equals(jsRoutine.ToUpper())) // Reset form
					{
						kind = 4;
					}
					else if ("none".ToUpper().Equals(jsRoutine.ToUpper())) // no actions
					{
						kind = 0;
					}
					else if ("print".ToUpper().Equals(jsRoutine.ToUpper())) // Print form.
					{
						kind = 32;
					}
					
					string b = Enclosing_Instance.toPdfString(buttonCaption, obj.objectNumber);
					// the action the routine names: submit sends the form to options[0] (InputElement hands the form's action there), kind 0 has none
					string action = kind == 0 ? String.Empty : kind == 32 ? "/A<</S/Named/N/Print>>" : "submit".ToUpper().Equals(jsRoutine.ToUpper()) ? "/A<</S/SubmitForm/F" + b + "/Flags " + kind + ">>" : "/A<</S/ResetForm/Flags " + kind + ">>";
					a += "/FT/Btn/H/P/MK<</BC[0 0 0 ]/BG[0.75 0.75 0.75 ]/CA" + b + ">>/DA" + Enclosing_Instance.toPdfString("/Helv 0 Tf 0 0 1 rg", obj.objectNumber) + action + "/Ff " + writeFlags + "\n";
				}
				else if (type == RESET_TYPE)
				{
					// Always a reset button with a fixed caption.
					writeFlags += 65536;
					a += "/FT/Btn/H/P/MK<</BC[0 0 0 ]/BG[0.75 0.75 0.75 ]/CA" + Enclosing_Instance.toPdfString("Reset", obj.objectNumber) + ">>/DA" + Enclosing_Instance.toPdfString("/Helv 0 Tf 0 0 1 rg", obj.objectNumber) + "/A<</S/ResetForm>>" + "/Ff " + writeFlags + "\n";
				}
				else if (type == TEXTAREA_TYPE || type == PASSWORD_TYPE || type == TEXT_TYPE)
				{
					// Text fields add no flag, text areas add the multiline bit 4096 and password
					// fields the password bit 8192.
					if (type == TEXT_TYPE)
						writeFlags = writeFlags | 0;
					else if (type == TEXTAREA_TYPE)
						writeFlags += 4096;
					else
						writeFlags += 8192;
					
					// Font size 0 in the default appearance lets the viewer size the text to fit
					// the field.
					a += "/FT/Tx/DA" + Enclosing_Instance.toPdfString("/Helv 0 Tf 0 0 1 rg", obj.objectNumber) + "/Ff " + writeFlags + "\n";
					if (value_Renamed != null)
					{
						string v = Enclosing_Instance.toPdfString(value_Renamed, obj.objectNumber);
						a += "/V " + v + "/DV " + v + "\n";
					}
				}
				else if (type == SELECT_TYPE)
				{
					// Builds /Opt as [export display] pairs, falling back to the display string
					// when an option has no value, and collects the indexes of selected options
					// for /I.
					System.String ou = System.String.Empty;
					System.String su = System.String.Empty;
					System.String selectedValue = null;
					int selected = 0;
					int i = 0;
					IEnumerator toptions = options.GetEnumerator();
					while (toptions.MoveNext())
					{
						org.dorterex.html.doc.TextAreaElement.Option option = (org.dorterex.html.doc.TextAreaElement.Option) toptions.Current;
						string text = org.dorterex.html.doc.ContentElement.supressWhitespaces(option.Text, false);
						string t = Enclosing_Instance.toPdfString(text, obj.objectNumber);
						string val = option.Value;
						string v;
						if (val == null)
						{
							v = t;
						}
						else
						{
							v = Enclosing_Instance.toPdfString(val, obj.objectNumber);
						}
						ou += "[" + v + " " + t + "]";
						// The first selected option supplies /V, and its index is remembered for
						// /TI.
						if (option.Selected)
						{
							if (selectedValue == null)
							{
								selectedValue = option.Value;
								selected = i;
							}
							su += " " + i;
						}
						i++;
					}
					// 0x200000 is the multi-select bit, added only when multiselect is set.
					writeFlags += !multiselect ? 0 : 0x200000;
					string vs = Enclosing_Instance.toPdfString(selectedValue, obj.objectNumber);
					// /TI is written only when the first selected index is positive and not below
					// size: with size 4, index 5 writes "/TI 5" while index 2 writes none. With
					// nothing selected, or a selected option without value, /V and /DV are the
					// string of null, which toPdfString writes as an empty string.
					a += "/FT/Ch/Ff " + writeFlags + "\n" + ((selected <= 0 || selected < size) ? "" : ("/TI " + selected + "\n")) + "/Opt[ " + ou + "]/V " + vs + "/DV " + vs + "\n" + (!multiselect ? "" : ("/I [" + su + "]")) + "";
					
				}
				
				else if (type == LISTBOX_TYPE)
				{
					// Same options and value as the select case, without /TI and /I.
					System.String ou = System.String.Empty;
					System.String selectedValue = null;
					int i = 0;
					IEnumerator toptions = options.GetEnumerator();
					while (toptions.MoveNext())
					{
						org.dorterex.html.doc.TextAreaElement.Option option = (org.dorterex.html.doc.TextAreaElement.Option) toptions.Current;
						string text = org.dorterex.html.doc.ContentElement.supressWhitespaces(option.Text, false);
						string t = Enclosing_Instance.toPdfString(text, obj.objectNumber);
						string val = option.Value;
						string v;
						if (val == null)
						{
							v = t;
						}
						else
						{
							v = Enclosing_Instance.toPdfString(val, obj.objectNumber);
						}
						ou += "[" + v + " " + t + "]";
						
						if (option.Selected && selectedValue == null)
						{
							selectedValue = option.Value;
						}
						i++;
					}
					// 0x20000 is the choice-field combo bit.
					writeFlags |= 0x20000;
					string vs = Enclosing_Instance.toPdfString(selectedValue, obj.objectNumber);
					a += "/FT/Ch/Ff " + writeFlags + "/Opt[ " + ou + "]/V " + vs + "/DV " + vs + "\n";
				}
				
				a += endObject();
				Enclosing_Instance.WriteLine(a);
			}
			
			/// <summary>
			/// Writes one appearance stream for this field and returns its object, or null when the
			/// type and apType have no appearance. Radio and checkbox types draw a registered image
			/// scaled to width x height; buttons draw a shaded box.
			/// </summary>
			public virtual PD4ObjectMeta printApObject(int width, int height, int apType)
			{
				
				string str = "/Type/XObject/Subtype/Form/BBox[0 0 0 0]/Resources<</Font<</F1 1 0 R>>>>>>";
				
				if (type == RADIO_TYPE || type == CHECKBOX_TYPE)
				{
					// apType 3 never gets an appearance for radios or checkboxes.
					if (apType == 3)
					{
						return null;
					}
					
					PD4ObjectMeta apo = Enclosing_Instance.makeNewObject();
					string apath = "enabled";
					PD4ImageMeta im = null;
					// apType 1 draws the radio's off image but the checkbox's on image, and any
					// other apType the opposite, so the callers pass matching objects for each
					// state. The image paths must already be registered in docImages, because a
					// failed lookup returns null and im.id is then read.
					if (type == RADIO_TYPE)
					{
						if (apType == 1)
						{
							im = Enclosing_Instance.lookupImage(null, Enclosing_Instance.iAliasRaOff, null);
							apath = im.id;
						}
						else
						{
							im = Enclosing_Instance.lookupImage(null, Enclosing_Instance.iAliasRaOn, null);
							apath = im.id;
						}
					}
					else
					{
						if (apType == 1)
						{
							im = Enclosing_Instance.lookupImage(null, Enclosing_Instance.iAliasCbOn, null);
							apath = im.id;
						}
						else
						{
							im = Enclosing_Instance.lookupImage(null, Enclosing_Instance.iAliasCbOff, null);
							apath = im.id;
						}
					}
					// The placeholder dictionary set above is replaced here.
					str = "/Type/XObject/Subtype/Form/Matrix[" + width + " 0 0 " + height + " 0 0]";
					String content = String.Empty;
					// The content maps the unit square to width x height and paints the image
					// XObject by its id.
					content = content + "q " + width + " 0 0 " + height + " 0 0 cm\n/" + apath + " Do\nQ";
					String maskCode = String.Empty;
					// A mask is listed under the name id plus "-mask" only when the image kept a
					// mask object.
					if (im.maskObjectNumber > 0)
					{
						maskCode = "/" + im.id + "-mask " + im.maskObjectNumber + " 0 R ";
					}
					string a = startObject(apo.objectNumber).ToString();
					apo.updateOffset();
					str = a + str + "/BBox[0 0 " + width + " " + height + "]/Resources<</ProcSet[ /PDF /ImageB /ImageC /ImageI ]/XObject<</"
						+ im.id + " " + im.objectNumber + " 0 R " + maskCode + ">>>>/Length " + content.Length + ">>\nstream";
					
					Enclosing_Instance.WriteLine(str);
					Enclosing_Instance.Flush();
					
					if (Enclosing_Instance.encryptor != null)
					{
						byte[] strbytes = SupportClass.getBytes(content);
						Enclosing_Instance.encryptor.init(apo.objectNumber);
						Enclosing_Instance.encryptor.encrypt(strbytes, strbytes);
						Enclosing_Instance.write(strbytes, 0, strbytes.Length);
					}
					else
						Enclosing_Instance.WriteLine(content);
					
					str = "\nendstream\nendobj";
					Enclosing_Instance.WriteLine(str);
					
					return apo;
				}
				else if (type == BUTTON_TYPE || type == RESET_TYPE)
				{
					// Only apType 1 gets a box for buttons, a dark-filled, lighter-stroked
					// rectangle; other apTypes return null.
					if (apType == 1)
					{
						PD4ObjectMeta apo = Enclosing_Instance.makeNewObject();
						string content = "0.11 g 0 0 " + width + " " + height + " re 0.25 g B";
						string a = startObject(apo.objectNumber).ToString();
						apo.updateOffset();
						str = a + "/Type/XObject/Subtype/Form/BBox[0 0 " + width + " " + height + "]/Length " + content.Length + ">>\nstream";
						
						Enclosing_Instance.WriteLine(str);
						Enclosing_Instance.Flush();
						if (Enclosing_Instance.encryptor != null)
						{
							byte[] strbytes = SupportClass.getBytes(content);
							Enclosing_Instance.encryptor.init(apo.objectNumber);
							Enclosing_Instance.encryptor.encrypt(strbytes, strbytes);
							Enclosing_Instance.write(strbytes, 0, strbytes.Length);
						}
						else
							Enclosing_Instance.WriteLine(content);
						
						str = "\nendstream\nendobj";
						Enclosing_Instance.WriteLine(str);

						return apo;
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Layout and resource record for one page. Real pages are numbered and listed in pages; a
		/// second constructor builds a helper record for a header or footer object that shares a
		/// real page's fonts and images.
		/// </summary>
		protected internal class PD4PageMeta
		{
			/// <summary>
			/// formElements is not created here; addFormElements creates it on first use.
			/// </summary>
			private void  InitBlock(PD4PdfBase enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
				pageFonts = new Hashtable();
				headerFooterStream = new StringBuilder();
				images = new SupportClass.HashSetSupport();
				annotations = new SupportClass.HashSetSupport();
			}
			protected internal int pageNumber;
			protected internal int pageObjectNumber = - 1;
			/// <summary>
			/// -1 until createHeaderFooterObject writes a non-empty header or footer stream.
			/// </summary>
			protected internal int headerFooterId = - 1;
			protected internal PD4ObjectMeta obj;
			protected internal System.Collections.ArrayList headerFooterHtmlIds;			
			protected internal Hashtable pageFonts;
			protected internal PD4FontMeta currentPageFont;
			

			protected internal int inlineHeaderHeight;
			protected internal int inlineFooterHeight;
			protected internal int pageWidth;
			protected internal int pageHeight;
			/// <summary>
			/// Usable page height divided by scale, so it is measured in layout units rather than
			/// page units.
			/// </summary>
			protected internal int extendedUserSpaceHeight;
			protected internal int userSpaceWidth;

			protected internal float scale;
			
			protected internal PD4PageMark header;
			protected internal PD4PageMark footer;

			protected internal PD4PageMeta parent;

			protected internal bool watermarked;
			
			protected internal StringBuilder headerFooterStream;

			protected internal SupportClass.HashSetSupport images;
			
			protected internal SupportClass.HashSetSupport annotations;
			
			protected internal SupportClass.HashSetSupport formElements;
			private PD4PdfBase enclosingInstance;
			public PD4PdfBase Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			public virtual int HeaderFooterId
			{
				get
				{
					return headerFooterId;
				}
				
			}
			public virtual System.Collections.ArrayList HeaderFooterHtmlIds
			{
				get
				{
					return headerFooterHtmlIds;
				}
				
			}

			/// <summary>
			/// Insets arrive in a Rectangle used as X top, Y left, Width right and Height bottom.
			/// </summary>
			public PD4PageMeta(PD4PdfBase enclosingInstance, int width, int height, int initialPageHeight, Rectangle originalPageInsets, int usWidth, float currentScale, bool dummy)
			{
				InitBlock(enclosingInstance);
				pageWidth = width;
				pageHeight = height;
				userSpaceWidth = usWidth;
				scale = currentScale;

				// Usable height is kept at least 1: height 842 with insets 20 and 30 gives 792,
				// and at scale 0.5 the extended height is 1584.
				int py = System.Math.Max(1, pageHeight - originalPageInsets.X - originalPageInsets.Height);
				extendedUserSpaceHeight = (int) (py/scale);
				// Dummy pages get no number and are not added to pages, and their
				// headerFooterHtmlIds stays null.
				if (!dummy)
				{
					headerFooterHtmlIds = new System.Collections.ArrayList();					
					this.pageNumber = Enclosing_Instance.pageCounter++;	
					Enclosing_Instance.pages.Add(this);
				}
			}

			/// <summary>
			/// Attaches to the real page with the given zero-based number: records objNumber in
			/// that page's header and footer ids and shares its font table and image set by
			/// reference, so resources used here are registered on the real page. Without a
			/// matching page these fields stay at their defaults and parent stays null.
			/// </summary>
			public PD4PageMeta(PD4PdfBase enclosingInstance, int pageNumber, int objNumber)
			{
				InitBlock(enclosingInstance);
				IEnumerator pi = Enclosing_Instance.pages.GetEnumerator();
				while (pi.MoveNext())
				{
					PD4PageMeta pm = (PD4PageMeta) pi.Current;
					// The null check skips dummy pages, which never got an id list.
					if (pm.pageNumber == pageNumber && pm.HeaderFooterHtmlIds != null)
					{
						pm.addHeaderFooterHtmlId(objNumber);
						pageFonts = pm.pageFonts;
						images = pm.images;
						pageWidth = pm.pageWidth;
						pageHeight = pm.pageHeight;
						extendedUserSpaceHeight = pm.extendedUserSpaceHeight;
						parent = pm;
						break;
					}
				}
			}

			/// <summary>
			/// Draws the text header and footer for this page and writes them as a stream object;
			/// an empty result writes nothing and leaves headerFooterId at -1.
			/// </summary>
			public virtual void  createHeaderFooterObject(int pageWidth, int pageHeight, Rectangle pageInsets, string documentTitle)
			{
				StringBuilder headerFooterStreamBuilder = generateHeaderAndFooter(header, footer, pageWidth, pageHeight, pageInsets, documentTitle);
				
				if (headerFooterStreamBuilder.Length == 0)
					return;
				
				byte[] streambytes = SupportClass.getBytes(headerFooterStreamBuilder.ToString());
				headerFooterId = Enclosing_Instance.printPdfStreamObject(streambytes, - 1);
			}
			
			/// <summary>
			/// Builds the content stream for text headers and footers. Drawing happens only when at
			/// least one of them has no HTML template for this page and this page is not among its
			/// skipped pages. Templates are looked up with the one-based page number.
			/// </summary>
			public StringBuilder generateHeaderAndFooter(PD4PageMark header, PD4PageMark footer, int pageWidth, int pageHeight, Rectangle pageInsets, String documentTitle)
			{
				headerFooterStream = new StringBuilder();
				if ((header != null && header.getHtmlTemplate(pageNumber) == null && header.PagesToSkip <= pageNumber) || (footer != null && footer.getHtmlTemplate(pageNumber) == null && footer.PagesToSkip <= pageNumber))
				{
					// Points currentPage at the registered meta of this page number before
					// anything is drawn.
					IEnumerator pageIt = Enclosing_Instance.pages.GetEnumerator();
					while (pageIt.MoveNext())
					{
						PD4PageMeta meta = (PD4PageMeta) pageIt.Current;
						if (meta.pageNumber == pageNumber)
						{
							Enclosing_Instance.currentPage = meta;
							break;
						}
					}
					
					int headerHeight = 0;
					// A header or footer takes up its area height only when it has a title or page
					// number template for this page.
					if (header != null)
					{
						if (header.getTitleTemplate(pageNumber + 1) != null || header.getPageNumberTemplate(pageNumber + 1) != null)
							headerHeight = header.AreaHeight;
					}
					int footerHeight = 0;
					if (footer != null)
					{
						if (footer.getTitleTemplate(pageNumber + 1) != null || footer.getPageNumberTemplate(pageNumber + 1) != null)
							footerHeight = footer.AreaHeight;
					}
					
					// Clip height is the content area plus both header and footer areas.
					int hth = pageHeight - pageInsets.X - pageInsets.Height + headerHeight + footerHeight;
					
					StringBuilder content = new StringBuilder();
					// Clips to a box starting at the left inset and the bottom inset minus the
					// footer height, so drawing outside the header, body and footer areas is cut
					// off.
					content.Append("q ").Append(pageInsets.Y).Append(" ").Append(pageInsets.Height - footerHeight).Append(" ").Append(pageWidth - pageInsets.Y - pageInsets.Width).Append(" ").Append(hth).Append(" re W n\n");
					// Flips the y axis with origin at the top inset plus the header height, so
					// drawText coordinates grow downward from there: height 842, top inset 20 and
					// header 15 put the origin at y 837.
					content.Append(1).Append(" 0 0 ").Append(-1).Append(" ").Append(pageInsets.Y).Append(" ").Append(pageHeight - pageInsets.X + headerHeight).Append(" cm\n");
					
					headerFooterStream.Append(content.ToString());
					Enclosing_Instance.streamInitialized = true;
					
					// Usable width between the left and right insets, against which the texts are
					// aligned.
					int textWidth = pageWidth - pageInsets.Width - pageInsets.Y;
					
					// Headers are drawn here once the page is past PagesToSkip, even when only the
					// footer passed the check above.
					if (header != null && header.PagesToSkip <= pageNumber)
					{
						Font f = header.getFont(pageNumber + 1);
						string theText = header.getPageNumberTemplate(pageNumber + 1) + header.getTitleTemplate(pageNumber + 1) + documentTitle;
						
						// Metrics are requested for the page number, title and document title
						// texts together, for the header's font, style and size.
						org.dorterex.font.PD4FontMetrics fm = Enclosing_Instance.dataCache.getFontMetrics(new System.String[]{f.Name}, f.Style, (int) f.Size, true, theText);
						Enclosing_Instance.setFont(fm);
						Enclosing_Instance.setLineColor(header.Color, true);
						// Header text baseline sits just inside the top of the header area.
						int pageNumberVerPosition = (int) f.Size - 2;
						
						int fromLeft = 0;
						System.String template = header.getPageNumberTemplate(pageNumber + 1);
						if (template != null)
						{
							int fromRight = 1;
							// Total pages is pageCounter + InitialPageNumber - 1, and the current
							// page is pageNumber + InitialPageNumber: 10 pages starting at 1 give
							// total 10 and show 1 on the first page. Both the comment form and the
							// bare placeholder are replaced.
							template = PD4IOBase.replaceString(template, "<!-- $totalpages -->", "" + (Enclosing_Instance.pageCounter + header.InitialPageNumber - 1));
							template = PD4IOBase.replaceString(template, "<!-- $currentpage -->", "" + (pageNumber + header.InitialPageNumber));
							template = PD4IOBase.replaceString(template, "$totalpages", "" + (Enclosing_Instance.pageCounter + header.InitialPageNumber - 1));
							template = PD4IOBase.replaceString(template, "$currentpage", "" + (pageNumber + header.InitialPageNumber));
							
							// The widest line of the page number text sets fromLeft, which later
							// narrows the room left for the title.
							System.String longestString = getLongestString(template);
							fromLeft = fm.stringWidth(longestString);
							// Centered puts the text at half the width minus half the text, left
							// at 1 and right at width minus text minus 2: with width 500 and text
							// 60, centered gives 220 and right gives 438.
							switch (header.PageNumberAlignment)
							{
								
								case PD4PageMark.ALIGNMENT_CENTERED: 
									fromRight = (textWidth / 2) - (fromLeft / 2); 
									break;
								
								case PD4PageMark.ALIGNMENT_LEFT: 
									fromRight = 1; 
									break;
								
								case PD4PageMark.ALIGNMENT_RIGHT: 
									fromRight = textWidth - fromLeft - 2; 
									break;
								
							}
							

							// Reorders the text for display using the writer's right-to-left
							// setting before drawing.
							if(template != null && template.Length > 0)
							{
							org.dorterex.html.doc.bidi.BidiText bidiText = new org.dorterex.html.doc.bidi.BidiText(template, Enclosing_Instance.Rtl);
							template = bidiText.Text;
							}
							
							Enclosing_Instance.drawText(fromRight, pageNumberVerPosition, template, true);
						}
						
						System.String titleTemplate = header.getTitleTemplate(pageNumber + 1);
						if (titleTemplate != null)
						{
							int fromRight = 1;
							
							Enclosing_Instance.setLineColor(header.Color, true);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $totalpages -->", "" + (Enclosing_Instance.pageCounter + header.InitialPageNumber - 1));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $title -->", documentTitle);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $currentpage -->", "" + (pageNumber + header.InitialPageNumber));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$totalpages", "" + (Enclosing_Instance.pageCounter + header.InitialPageNumber - 1));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$title", documentTitle);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$currentpage", "" + (pageNumber + header.InitialPageNumber));
							
							int titleWidthVal = fm.stringWidth(titleTemplate);
							// Only single-line titles are shortened: each pass cuts four
							// characters and appends "...", one character shorter overall, until
							// the title fits the width minus twice the page number width, so
							// "Annual Report" becomes "Annual Re...". Titles under four characters
							// are left as they are.
							if (titleTemplate.IndexOf('\n') < 0)
							{
								while (titleWidthVal > textWidth - fromLeft * 2)
								{
									if (titleTemplate.Length < 4)
										break;
									titleTemplate = titleTemplate.Substring(0, (titleTemplate.Length - 4) - (0)) + "...";
									titleWidthVal = fm.stringWidth(titleTemplate);
								}
							}
							
							switch (header.TitleAlignment)
							{
								
								case PD4PageMark.ALIGNMENT_CENTERED: 
									fromRight = (textWidth / 2) - (titleWidthVal / 2); 
									break;
								
								case PD4PageMark.ALIGNMENT_LEFT: 
									fromRight = 1; 
									break;
								
								case PD4PageMark.ALIGNMENT_RIGHT: 
									fromRight = textWidth - titleWidthVal - 2; 
									break;
								}

							if(titleTemplate != null && titleTemplate.Length > 0)
							{
								org.dorterex.html.doc.bidi.BidiText bidiText = new org.dorterex.html.doc.bidi.BidiText(titleTemplate, Enclosing_Instance.Rtl);
								titleTemplate = bidiText.Text;
							}
							Enclosing_Instance.drawText(fromRight, pageNumberVerPosition, titleTemplate, true);
						}
					}
					
					// The footer uses the same steps as the header, with its own font, colour and
					// templates.
					if (footer != null && footer.PagesToSkip <= pageNumber)
					{
						Font f = footer.getFont(pageNumber + 1);
						string theText = footer.getPageNumberTemplate(pageNumber + 1) + footer.getTitleTemplate(pageNumber + 1) + documentTitle;
						
						org.dorterex.font.PD4FontMetrics fm = Enclosing_Instance.dataCache.getFontMetrics(new System.String[]{f.Name}, f.Style, (int) f.Size, true, theText);
						Enclosing_Instance.setFont(fm);
						Enclosing_Instance.setLineColor(footer.Color, true);
						
						// The footer baseline lies below the body and header areas, one font size
						// past their end.
						int pageNumberVerPosition = pageHeight - pageInsets.X - pageInsets.Height + headerHeight + (int) f.Size;
						
						int fromLeft = 0;
						System.String template = footer.getPageNumberTemplate(pageNumber + 1);
						if (template != null)
						{
							int fromRight = 1;
							template = PD4IOBase.replaceString(template, "<!-- $totalpages -->", "" + (Enclosing_Instance.pageCounter + footer.InitialPageNumber - 1));
							template = PD4IOBase.replaceString(template, "<!-- $currentpage -->", "" + (pageNumber + footer.InitialPageNumber));
							template = PD4IOBase.replaceString(template, "$totalpages", "" + (Enclosing_Instance.pageCounter + footer.InitialPageNumber - 1));
							template = PD4IOBase.replaceString(template, "$currentpage", "" + (pageNumber + footer.InitialPageNumber));
							System.String longestString = getLongestString(template);
							fromLeft = fm.stringWidth(longestString);
							switch (footer.PageNumberAlignment)
							{
								
								case PD4PageMark.ALIGNMENT_CENTERED: 
									fromRight = (textWidth / 2) - (fromLeft / 2); 
									break;
								
								case PD4PageMark.ALIGNMENT_LEFT: 
									fromRight = 1; 
									break;
								
								case PD4PageMark.ALIGNMENT_RIGHT: 
									fromRight = textWidth - fromLeft - 2; 
									break;
								}

							if(template != null && template.Length > 0)
							{
								org.dorterex.html.doc.bidi.BidiText bidiText = new org.dorterex.html.doc.bidi.BidiText(template, Enclosing_Instance.Rtl);
								template = bidiText.Text;
							}
							
							Enclosing_Instance.drawText(fromRight, pageNumberVerPosition, template, true);
						}
						
						System.String titleTemplate = footer.getTitleTemplate(pageNumber + 1);
						if (titleTemplate != null)
						{
							int fromRight = 1;
							Enclosing_Instance.setLineColor(footer.Color, true);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $totalpages -->", "" + (Enclosing_Instance.pageCounter + footer.InitialPageNumber - 1));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $title -->", documentTitle);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "<!-- $currentpage -->", "" + (pageNumber + footer.InitialPageNumber));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$totalpages", "" + (Enclosing_Instance.pageCounter + footer.InitialPageNumber - 1));
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$title", documentTitle);
							titleTemplate = PD4IOBase.replaceString(titleTemplate, "$currentpage", "" + (pageNumber + footer.InitialPageNumber));
							// The footer measures its title by the longest line, while the header
							// measures the whole title string.
							System.String longestString = getLongestString(titleTemplate);
							int titleWidthVal = fm.stringWidth(longestString);
							if (titleTemplate.IndexOf('\n') < 0)
							{
								while (titleWidthVal > textWidth - fromLeft * 2)
								{
									if (titleTemplate.Length < 4)
										break;
									titleTemplate = titleTemplate.Substring(0, (titleTemplate.Length - 4) - (0)) + "...";
									titleWidthVal = fm.stringWidth(titleTemplate);
								}
							}
							
							switch (footer.TitleAlignment)
							{
								
								case PD4PageMark.ALIGNMENT_CENTERED: 
									fromRight = (textWidth / 2) - (titleWidthVal / 2); 
									break;
								
								case PD4PageMark.ALIGNMENT_LEFT: 
									fromRight = 1; 
									break;
								
								case PD4PageMark.ALIGNMENT_RIGHT: 
									fromRight = textWidth - titleWidthVal - 2; 
									break;
								}

							if(titleTemplate != null && titleTemplate.Length > 0)
							{
								org.dorterex.html.doc.bidi.BidiText bidiText = new org.dorterex.html.doc.bidi.BidiText(titleTemplate, Enclosing_Instance.Rtl);
								titleTemplate = bidiText.Text;
							}
							
							Enclosing_Instance.drawText(fromRight, pageNumberVerPosition, titleTemplate, true);
						}
					}
					// Closes the graphics state opened at the start of the stream and clears the
					// drawing flag.
					headerFooterStream.Append("Q\n");
					Enclosing_Instance.streamInitialized = false;
				}
				return headerFooterStream;
			}

			/// <summary>
			/// Returns the longest newline-separated line, keeping the first on ties, and an empty
			/// string when there are no lines.
			/// </summary>
			private string getLongestString(string text)
			{
				StringBuilder longestString = new StringBuilder(0);
				SupportClass.Tokenizer tokenizer = new SupportClass.Tokenizer(text, "\n");
				while (tokenizer.HasMoreTokens())
				{
					string v = tokenizer.NextToken();
					if (v.Length > longestString.Length)
						longestString = new StringBuilder(v);
				}

				return longestString.ToString();
			}	


			public void assignObject(PD4ObjectMeta obj)
			{
				this.obj = obj;
			}

			/// <summary>
			/// Registers the font under key for this page's resources and makes it the current one.
			/// </summary>
			protected internal void  setCurrentFont(string key, PD4FontMeta font)
			{
				pageFonts[key] = font;
				currentPageFont = font;
			}
			
			
			public virtual int PageObjectNumber
			{
				set
				{
					pageObjectNumber = value;
				}
				
			}

			public void  addImage(PD4ImageMeta img)
			{
				images.Add(img);
			}
			
			
			/// <summary>
			/// The set is created on first use, so a page without fields keeps it null.
			/// </summary>
			public void  addFormElements(PD4FormElement formElement)
			{
				if (formElements == null)
				{
					formElements = new SupportClass.HashSetSupport();
				}
				formElements.Add(formElement);
			}
			
			public void  addAnnotation(PD4Annotation anno)
			{
				annotations.Add(anno);
			}

			/// <summary>
			/// Ids are stored as strings, for example "42".
			/// </summary>
			private void addHeaderFooterHtmlId(int objNumber)
			{
				headerFooterHtmlIds.Add(string.Concat("", objNumber));
			}
		}
	}
}
