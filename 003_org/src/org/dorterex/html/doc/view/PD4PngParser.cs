/*
 * Turns PNG bytes into the pieces needed for a PDF image: the dimensions, the concatenated IDAT
 * data as the stream body, and a dictionary header. Parsing is lazy: the first read of ImageBody,
 * Height, Width or a colorspace property walks the chunks once. Because imageBody is then set,
 * later reads reuse the results. Header builds and caches the dictionary text, appends the indexed
 * colour space built from the PLTE chunk, and shifts the colorspace offset to match.
 * unsupportedType marks files this output cannot represent, and callers check it after reading the
 * size.
 */
using System;
using System.Text;
using System.IO;

namespace org.dorterex.html.doc.view
{
	public class PD4PngParser
	{
		
		/// <summary>The PNG signature value</summary>
		public static byte[] SIGNATURE = new byte[]{(byte) (SupportClass.Identity(137)), (byte) (80), (byte) (78), (byte) (71), (byte) (13), (byte) (10), (byte) (26), (byte) (10)};
		/// <summary>
		/// PNG bytes being parsed; the reference is dropped once parsing ends.
		/// </summary>
		private byte[] data;
		private int dataLength = - 1;
		/// <summary>
		/// Read cursor advanced by nextByte, and so by nextInt and readId.
		/// </summary>
		private int dataIndex;
		/// <summary>The width and height of the image</summary>
		public int width;
		public int height;
        /// <summary>
        /// Offset where the hex palette text starts. It is first relative to additionalHeader and,
        /// after Header runs, relative to pdfHeader; ColorspaceLocation returns it.
        /// </summary>
        internal int bpp = -1;
        /// <summary>
        /// Length of that hex text, at two characters per palette byte.
        /// </summary>
        private int colorspaceLength = -1;
		internal int bitDepth;
		internal int colorType;
        public bool unsupportedType = false;
		/// <summary>
		/// Indexed colour-space text built from PLTE, appended after the dictionary in Header.
		/// </summary>
		private byte[] additionalHeader;
		private byte[] pdfHeader;
		private byte[] imageBody;
		private bool debug;
		private String colorComponentsFile;
        
        public PD4PngParser(byte[] is_Renamed, String fileName, bool debug)
        {
            this.data = is_Renamed;
            this.colorComponentsFile = fileName;
            this.debug = debug;
        }

	    /// <summary>
		/// Opens a PNG and parses the signature and chunk data.
		/// Each chunk has a signature which we ignore and
		/// must be followed by a crc checksum which we also ignore.
		/// </summary>
        public virtual byte[] ImageBody
        {
            get
            {
                if (imageBody == null)
                {
                    parseImage();
                }

                return imageBody;
            }

        }

        public virtual int Height
        {
            get
            {
                if (imageBody == null)
                {
                    parseImage();
                }

                return height;
            }

        }

        public virtual int Width
        {
            get
            {
                if (imageBody == null)
                {
                    parseImage();
                }

                return width;
            }

        }

        /// <summary>
        /// Read before Header, this offset is relative to the palette text alone.
        /// </summary>
        public virtual int ColorspaceLocation
        {
            get
            {
                if (imageBody == null)
                {
                    parseImage();
                }
                return bpp;
            }

        }

        public virtual int ColorspaceLength
        {
            get
            {
                if (imageBody == null)
                {
                    parseImage();
                }
                return colorspaceLength;
            }

        }

        public virtual byte[] Header
		{
			get
			{
				// The cache also keeps the offset shift below from being applied more than once.
				if (pdfHeader != null)
				{
					return pdfHeader;
				}
				if (imageBody == null)
				{
					parseImage();
				}
				
				int imageBodyLength = imageBody.Length;
				
				System.Text.StringBuilder a = new System.Text.StringBuilder();
				a.Append("\n/Type /XObject");
				a.Append("\n/Subtype /Image");
				a.Append("\n/BitsPerComponent ").Append(bitDepth).Append(" \n");
				a.Append("\n/Length ").Append(imageBodyLength).Append(" \n");
				a.Append("\n/Height ").Append(height).Append(" \n");
				a.Append("\n/Width ").Append(width).Append(" \n");
				// Flate with a PNG predictor lets the zlib-compressed IDAT bytes serve as the
				// stream body unchanged.
				a.Append("\n/Filter /FlateDecode");
				a.Append("\n/DecodeParms <<");
				a.Append("\n/BitsPerComponent ").Append(bitDepth).Append(" \n");
				a.Append("\n/Columns ").Append(width).Append(" \n");
				// getPredictor gives the colour count per pixel: 3 for RGB and 1 for gray or
				// indexed; any other colour type throws.
				a.Append("\n/Colors ").Append(getPredictor()).Append(" /Predictor 15 >>\n");

				byte[] b = SupportClass.getBytes(a.ToString());
				
				// Requires additionalHeader, which only a PLTE chunk in an indexed image provides.
				pdfHeader = new byte[b.Length + additionalHeader.Length];
				for (int k = 0; k < b.Length; k++)
				{
					pdfHeader[k] = b[k];
				}
				
				// Moves the palette offset past the dictionary text so it indexes pdfHeader. For
				// example, a 200-byte dictionary and a palette start of 30 give 230.
				bpp += b.Length;
	        
				for (int k = 0; k < additionalHeader.Length; k++)
				{
					pdfHeader[b.Length + k] = additionalHeader[k];
				}
	        
				return pdfHeader;
			}
			
		}

        /// <summary>
        /// Base space for the indexed colour space; colour type 3 maps to RGB.
        /// </summary>
        private String getColorType()
        {
            switch (colorType)
            {
                case 0:
                    return "/DeviceGray";

                case 2:
                case 3: // indexed color uses rgb space
                    return "/DeviceRGB";

                case 1: // reserved
                default:
                    throw (new System.Exception("Unknown color type"));
            }
        }
        
        private int getPredictor()
        {
            switch (colorType)
            {
                case 2: // plain RGB
                    return 3;

                case 0: // grayscale colors have a different PDF tag
                case 3: // indexed color paletted images also have a different PDF tag
                    return 1;

                default: // can't predict
                    throw (new System.Exception("Unknown color type"));
            }
        }

		/// <summary>
		/// Parse the image parts as defined in
		/// http://www.w3.org/TR/PNG-Rationale.html#R.PNG-file-signature
		/// 
		/// There is also a very complete PNG spec at:
		/// http://www.w3.org/TR/2003/REC-PNG-20031110/
		/// </summary>
        private void parseImage()
        {
            // dataIndex starts at 0, so the eight signature bytes are checked from the start of
            // data.
            for (int i = 0; i < SIGNATURE.Length; i++)
            {
                if (SIGNATURE[i] != nextByte())
                {
                    throw new System.Exception("Invalid PNG signature");
                }
            }
            MemoryStream baos = new MemoryStream();
            dataIndex = 8; // skip past header

            bool done = false;
            while (!done)
            {
                // for each chunk
                int chunklength = nextInt();
                String chunkType = readId();

                // Rejects a negative length, or one longer than what remains, so chunk bodies stay
                // inside data.
                if (chunklength < 0 || chunklength > data.Length - dataIndex)
                {
                    throw (new System.Exception("Invalid chunkdata length"));
                }
                if ("IHDR".Equals(chunkType))
                {
                    // The 13 IHDR bytes are consumed field by field here, so no skip follows.
                    width = nextInt();
                    height = nextInt();
                    bitDepth = nextByte();
                    colorType = nextByte();

                    // Compression methods, filter methods, interlace methods.
                    nextByte();
                    nextByte();
                    int interlace = nextByte();
                    if (bitDepth > 8)
                    {
                        if (debug)
							System.Console.Error.WriteLine("The PNG file \"" + colorComponentsFile + "\" is not supported because of its bit depth.  Only images with a bit depth of 8 are supported.");
                        unsupportedType = true;
                    }
                    if (colorType > 3)
                    {
                        if (debug)
							System.Console.Error.WriteLine("The PNG file \"" + colorComponentsFile + "\" is not supported because of its color type.  Only images with an indexed (type 3) or an RGB (type 2) color format are supported.");
                        unsupportedType = true;
                    }

                    if (interlace > 0)
                    {
                        if (debug)
							System.Console.Error.WriteLine("The PNG file \"" + colorComponentsFile + "\" is not supported because it uses interlacing which is not supported.");
                        unsupportedType = true;
                    }

                }
                else if ("IDAT".Equals(chunkType))
                {
                    // IDAT chunk bodies are concatenated in order to form the compressed body.
                    baos.Write(data, dataIndex, chunklength);
                    dataIndex += chunklength;
                }
                else if ("PLTE".Equals(chunkType))
                {
                    if (colorType == 3)
                    { // skip if not indexed color image
                        StringBuilder plteHeader = new StringBuilder();
                        // The number after the base space is the highest palette index, so a
                        // 768-byte palette of 256 entries gives 255.
                        plteHeader.Append("\n/ColorSpace [/Indexed ").Append(getColorType()).Append(" ").Append((chunklength / 3 - 1)).Append(" <");
                        byte[] headerString = SupportClass.getBytes(plteHeader.ToString());
                        // Room for the header text, two hex digits per palette byte, and the three
                        // closing characters.
                        additionalHeader = new byte[headerString.Length + chunklength * 2 + 3];
                        for (int i = 0; i < headerString.Length; i++)
                        {
                            additionalHeader[i] = headerString[i];
                        }
                        // Marks where the hex digits begin inside additionalHeader.
                        bpp = headerString.Length;
                        colorspaceLength = chunklength * 2;
                        for (int i = 0; i < chunklength; i++)
                        {
                            byte b = data[dataIndex + i];
                            // Each byte becomes two lowercase hex digits, with a single digit
                            // getting a leading zero, so 10 becomes 0a.
                            String a = System.Convert.ToString((255 & b), 16);
                            if (a.Length == 1)
                            {
                                additionalHeader[headerString.Length + i * 2] = (byte)('0');
                                additionalHeader[headerString.Length + i * 2 + 1] = (byte)a[0];
                            }
                            else
                            {
                                additionalHeader[headerString.Length + i * 2] = (byte)a[0];
                                additionalHeader[headerString.Length + i * 2 + 1] = (byte)a[1];
                            }
                        }
                        additionalHeader[headerString.Length + chunklength * 2] = (byte)('>');
                        additionalHeader[headerString.Length + chunklength * 2 + 1] = (byte)(']');
                        additionalHeader[headerString.Length + chunklength * 2 + 2] = (byte)('\n');
                        dataIndex += chunklength;
                    }
                    else
                    {
                        dataIndex += chunklength;
                    }

                }
                else if ("tRNS".Equals(chunkType))
                {
                    if (debug)
						System.Console.Error.WriteLine("The PNG file \"" + colorComponentsFile + "\" is not supported because it uses transparency which is not supported.");
                    // dataIndex is not advanced here, because the unsupported flag ends the loop
                    // just below.
                    unsupportedType = true;
                }
                else if ("IEND".Equals(chunkType))
                {
                    done = true;
                }
                else
                {
                    if (debug)
						System.Console.Error.WriteLine("PNG info chunk ignored " + chunkType);
                    dataIndex += chunklength;
                }
                if (unsupportedType)
                {
                    break; // stop parsing for unsupported colors
                }
                dataIndex += 4; // skip crc data
            }

            // additionalHeader is set only by a PLTE chunk in a colour-type-3 image, so any other
            // image that got this far is flagged here.
            if (!unsupportedType && additionalHeader == null)
            {
                if (debug)
					System.Console.Error.WriteLine("The PNG file \"" + colorComponentsFile + "\" is not supported because it has no recognizeable color space.");
                unsupportedType = true;
            }

            // imageBody is set even after an early stop, so the lazy getters do not parse again,
            // and data is released.
            imageBody = baos.ToArray();
            baos = null;
            data = null;
        }

        /// <summary>
		/// Helper method.  Returns the next 4-bytes as a 32-bit number
		/// </summary>
        private int nextInt()
        {
            // Big-endian: bytes 00 00 01 2C give 300.
            int result = 0;
            result += (255 & nextByte()) << 24;
            result += (255 & nextByte()) << 16;
            result += (255 & nextByte()) << 8;
            result += 255 & nextByte();
            return result;
        }

        /// <summary>
        /// Gets the next byte in the data array
        /// </summary>
        private byte nextByte()
        {
            return data[dataIndex++];
        }

        /// <summary>
        /// Checks that the next 4-bytes represent a valid chunk id, all can be between a and z or A to Z
        /// </summary>
        private String readId()
        {
            char[] temp = new char[4];
            temp[0] = (char)nextByte();
            temp[1] = (char)nextByte();
            temp[2] = (char)nextByte();
            temp[3] = (char)nextByte();

            for (int i = 0; i < 4; i++)
            {
                // Any byte outside the ASCII letters throws, which also ends parsing when a length
                // sends the cursor off a chunk boundary.
                if ((temp[i] < 'a' || temp[i] > 'z') && (temp[i] < 'A' || temp[i] > 'Z'))
                {
                    throw (new System.Exception("Invalid chunk id"));
                }
            }
            return new String(temp);
        }

        
	}
}
