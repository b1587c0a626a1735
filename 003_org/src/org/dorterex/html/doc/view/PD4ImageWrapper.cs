/*
 * Reads the size and format of an image from its bytes. parseImage checks the first two bytes,
 * runs the matching GIF, PNG or JPEG header parser, and then decodes the bytes with System.Drawing
 * for Img. The private stream field is a read cursor shared by nextByte, readFrom and skipIS, so
 * the format parsers continue from where the two-byte check stopped. PNG parsing is handed to a
 * PD4PngParser, whose header and compressed body are exposed through PdfImageHeader and ImageData.
 */
using System;
using System.IO;
using System.Drawing;

namespace org.dorterex.html.doc.view
{
	using org.dorterex.html.doc;
	using org.dorterex.elbevio;
	
	public class PD4ImageWrapper
	{
		
		public static int UNKNOWN_TYPE = - 1;
		public static int GIF_TYPE = 1;
		public static int JPEG_TYPE = 2;
		public static int PNG_TYPE = 3;
		/// <summary>
		/// The PNG file uses an unsupported color format.
		/// </summary>
		public static int UNSUPPORTED_PNG_TYPE = 4;
		
		/// <summary>
		/// Both are set to -1 by parseImage until a format parser reads them.
		/// </summary>
		public int width;
		public int height;
		private int type = - 1;
		private System.Drawing.Image img;
	    private string path;
	    private byte[] data;
		/// <summary>
		/// Offset of the next unread byte in the array being parsed.
		/// </summary>
		private int stream;
		public PD4PngParser pngParser;
		/// <summary>
		/// Product of two bytes of the JPEG frame header; Grayscale tests it against 8.
		/// </summary>
		public int jpegBpp;

	    public virtual bool Embeddable
		{
			get
			{
				return type == JPEG_TYPE || type == PNG_TYPE;
			}	
		}

	    public virtual bool Grayscale
		{
			get
			{
				return this.jpegBpp == 8;
			}
			
		}

		public virtual byte[] PdfImageHeader
	    {
	        get
	        {
	            byte[] r;
	            // Null when no PNG was parsed, or when building the parser's header throws.
	            if (pngParser != null)
	            {
	                try
	                {
	                    r = pngParser.Header;
	                }
	                catch (Exception)
	                {
	                    r = null;
	                }
	            }
	            else
	            {
	                return null;
	            }
	            return r;
	        }
	    }

	    public virtual byte[] ImageData
		{
			get
			{
				return data;
			}
			
		}

	    public virtual Image Img
		{
			get
			{
				return img;
			}
			
		}

	    public virtual String Path
		{
			get
			{
				return path;
			}
			
		}

	    public virtual int Type
		{
			get
			{
				return type;
			}
			
		}

	    public PD4ImageWrapper()
		{
		}
		
		public virtual int parseImage(byte[] idata, String fileName, bool debug)
		{
			width = - 1;
			height = - 1;
			this.data = idata;
			this.path = fileName;
			if (debug)
			{
				Console.WriteLine("imageData.Length: " + idata.Length);
			}
			try
			{
				// Reading these two bytes leaves stream at 2, where parseJpg begins reading
				// markers.
				int c1 = (int) (nextByte(idata) & 0xff);
				int c2 = (int) (nextByte(idata) & 0xff);
				if (c1 == 0x47 && c2 == 0x49)
				{
					if (parseGif(idata))
					{
						type = GIF_TYPE;
					}
				}
				else if (c1 == 0x89 && c2 == 0x50)
				{
					type = parsePng(idata, fileName, debug);
				}
				else if (c1 == 0xff && c2 == 0xd8 && parseJpg(idata))
				{
					type = JPEG_TYPE;
				}
			}
			catch (System.IO.IOException)
			{
			}
			catch (IndexOutOfRangeException)
			{
			}
			
			// Running past the array end inside a parser is caught above and ends detection
			// without setting a type. A recognised type, including an unsupported PNG, is still
			// dropped if System.Drawing cannot decode the bytes.
			if (type != UNKNOWN_TYPE)
			{
				try
				{
				   img = System.Drawing.Image.FromStream(new MemoryStream(idata));
				}
				catch (Exception)
				{
					// the image could be mallformed
					type = UNKNOWN_TYPE;
				}
			}
			
			return type;
		}
		
		private bool parseGif(byte[] b)
		{
			byte[] gif89 = new byte[]{(byte) (0x47), (byte) (0x49), (byte) (0x46), (byte) (0x38), (byte) (0x39), (byte) (0x61)};
			byte[] gif87 = new byte[]{(byte) (0x47), (byte) (0x49), (byte) (0x46), (byte) (0x38), (byte) (0x37), (byte) (0x61)};
			
			// Bytes 2 to 5 are compared against either tag; the first two already matched in
			// parseImage.
			if (match(b, 2, gif89, 2, 4) || match(b, 2, gif87, 2, 4))
			{
				// Width and height are stored low byte first at offsets 6 and 8.
				width = interpretWord(b, 6);
				height = interpretWord(b, 8);
				return true;
			}
			return false;
		}
		
		private bool parseJpg(byte[] b)
		{
			byte[] header = new byte[12];
			while (true)
			{
				// Each segment starts with a two-byte marker and a two-byte length, both high byte
				// first.
				int c = readFrom(b, header, 0, 4);
				if (c != 4)
				{
					return false;
				}

				int marker = interpretWordBigEndian(header, 0);
				int fieldLength = interpretWordBigEndian(header, 2);
				if ((marker & 0xff00) != 0xff00)
				{
					return false;
				}
				// markers at FFC0 to FFCF, except FFC4 and FFC8, define properties of image
				if (marker >= 0xffc0 && marker <= 0xffcf && marker != 0xffc4 && marker != 0xffc8)
				{
					c = readFrom(b, header, 0, 6);
					if (c != 6)
					{
						return false;
					}
					// Example: bytes 8 and 3 give 24, while 8 and 1 give 8, which Grayscale
					// reports as true.
					jpegBpp = (int) ((header[0] & 0xff) * (header[5] & 0xff));

					width = interpretWordBigEndian(header, 3);
					height = interpretWordBigEndian(header, 1);
					return true;
				}
				// The length counts its own two bytes, which were already read, so only the rest
				// is skipped.
				skipIS(fieldLength - 2);
			}
		}
		
		private int parsePng(byte[] b, String fileName, bool debug)
		{
			// Reading Height makes the parser walk the whole file; any exception there yields
			// UNKNOWN_TYPE.
			pngParser = new PD4PngParser(b, fileName, debug);
			try
			{
				height = pngParser.Height;
				width = pngParser.Width;
			}
			catch (Exception)
			{
				return UNKNOWN_TYPE;
			}

			if (pngParser.unsupportedType)
			{
				return UNSUPPORTED_PNG_TYPE;
			}
			
			try
			{
				// From here on, ImageData returns the concatenated IDAT bytes rather than the file
				// bytes passed in.
				data = pngParser.ImageBody;
			}
			catch (Exception e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
			}

			return PNG_TYPE;
		}
		
	    /// <summary>
	    /// Copies the whole stream into memory in 2048-byte blocks until a read returns nothing,
	    /// then closes the given stream. If an IOException occurs, it prints the trace and returns
	    /// null.
	    /// </summary>
	    public static byte[] readImageData(System.IO.Stream is_Renamed)
		{
			MemoryStream result = new MemoryStream();
			BufferedStream bis = null;
			byte[] tmpBuffer = new byte[2048];
			
			try
			{
				bis = new System.IO.BufferedStream(is_Renamed, tmpBuffer.Length);
				int r = - 1;

				while (true)
				{
					r = SupportClass.ReadInput(is_Renamed, ref tmpBuffer, 0, tmpBuffer.Length);
					if (r > 0)
					{
						result.Write(tmpBuffer, 0, r);
					}
					if (r <= 0)
					{
						break;
					}
				}
				
				result.Close();
				bis.Close();
				is_Renamed.Close();
				
				return result.ToArray();
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
			}
			return null;
		}
		
		/// <summary>
		/// Reads data from the stream. Use 'count' in InputStream.read(byte[], int, int)
		/// </summary>
		private int readFrom(byte[] d, byte[] b, int off, int count)
		{
			// Returns -1 without moving stream when stream + count reaches d.Length.
			if (stream + count >= d.Length)
			{
				return - 1;
			}

			for (int i = 0; i < count; i++)
			{
				b[off + i] = d[stream + i];
			}
			
			stream += count;
			return count;
		}
		
		private byte nextByte(byte[] b)
		{
			return b[stream++];
		}
		
		private static bool match(byte[] bsa, int sa, byte[] bsb, int sb, int count)
		{
			while (count-- > 0)
			{
				if (bsa[sa++] != bsb[sb++])
				{
					return false;
				}
			}
			return true;
		}
		
        private static int getShort(byte[] b, int off)
        {
            // High byte first: 0x01, 0x2C gives 300.
            return ((b[off] & 0xff) << 8) | (b[off + 1] & 0xff);
        }

	    private static int interpretWordBigEndian(byte[] x, int off)
		{
		    return getShort(x, off);
		}

        private static int interpretWord(byte[] x, int off)
        {
            // Low byte first: 0x2C, 0x01 gives 300.
            return (x[off + 1] & 0xff) << 8 | (x[off] & 0xff);
        }
		
		private void skipIS(int count)
		{
			stream += count;
		}
	}
}
