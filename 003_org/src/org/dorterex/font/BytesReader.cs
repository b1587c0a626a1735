/*
 * Reads big-endian numbers, characters and one-byte-per-character strings from an in-memory array
 * through one shared cursor. Each read that consumes bytes starts at the cursor and moves it past
 * them, so calls must follow the data's layout in order. seek and skipBytes move the cursor
 * directly, and close puts it back to zero.
 */
using System;
using System.IO;
using System.Text;
using bcg = System.Collections.Generic;

namespace org.dorterex.font
{
	
	
	/// <summary>  Reads bytes and converts them to strings and numbers.
	/// 
	/// </summary>
	/// <seealso cref="BytesReader">
	/// </seealso>
	public class BytesReader
	{
		private byte[] inBytes;
		private int pointer = 0;
		
		/// <summary>Reads bytes from the given array. </summary>
		public BytesReader(byte[] data)
		{
			inBytes = data;
		}
		
		public virtual int Pointer
		{
			get
			{
				return pointer;
			}
			
		}
		
		public virtual System.String readString(int n)
		{
			// A non-positive count returns null and leaves the cursor where it was.
			if (n <= 0)
			{
				return null;
			}
			byte[] chars = new byte[n];
			for (int c = 0; c < n; c++)
			{
                chars[c] = inBytes[c + pointer];
				
			}
			pointer += n;
			
			try
			{

				char[] convertedChars = new char[n];
				for (int i = 0; i < convertedChars.Length; i++)
				{
					// Each byte becomes the char with the same value, so 0xE9 gives 'é'; no
					// encoding is applied.
					convertedChars[i] = (char) chars[i];
				}
				
				return new String(convertedChars);
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
				return null;
			}
		}
		
		protected internal virtual System.String readUnicodeString(int length)
		{
			System.Text.StringBuilder b2 = new System.Text.StringBuilder();
			// Two bytes make one character, so an odd length leaves its last byte unread.
			length = length / 2;
			for (int i = 0; i < length; i++)
			{

				b2.Append(readChar());
			}
			return b2.ToString();
		}
		
		public virtual char readChar()
		{
            int ch1 = 0xFF & inBytes[this.pointer++];
			int ch2 = 0xFF & inBytes[this.pointer++];
			if ((ch1 | ch2) < 0)
				throw new System.IO.IOException();
			// The first byte is the high half: 0x00 0x41 gives 'A'.
			return (char) ((ch1 << 8) + (ch2));
		}
		
		public virtual int readInt()
		{
            int ch1 = 0xFF & inBytes[this.pointer++];
			int ch2 = 0xFF & inBytes[this.pointer++];
			int ch3 = 0xFF & inBytes[this.pointer++];
			int ch4 = 0xFF & inBytes[this.pointer++];
			if ((ch1 | ch2 | ch3 | ch4) < 0)
				throw new System.IO.IOException();
			return ((ch1 << 24) + (ch2 << 16) + (ch3 << 8) + (ch4 << 0));
		}
		
		public virtual int readUnsignedShort()
		{
            int ch1 = 0xFF & inBytes[this.pointer++];
			int ch2 = 0xFF & inBytes[this.pointer++];
			if ((ch1 | ch2) < 0)
				throw new System.IO.IOException();
			return ((ch1 << 8) + (ch2 << 0));
		}
		
		public virtual short readShort()
		{
            int ch1 = 0xFF & inBytes[this.pointer++];
			int ch2 = 0xFF & inBytes[this.pointer++];
			if ((ch1 | ch2) < 0)
				throw new System.IO.IOException();
			// The cast keeps the sign: 0xFF 0xFE makes 65534, which becomes -2, whereas
			// readUnsignedShort returns 65534.
			return (short) ((ch1 << 8) + (ch2 << 0));
		}
		
		public virtual int readUnsignedByte()
		{
            int ch = 0xFF & inBytes[this.pointer++];
			if (ch < 0)
				throw new System.IO.IOException();
			return ch;
		}
		
		public virtual void readFully(byte[] b)
		{
			int n = b.Length;
			for (int i = 0; i < n; i++)
			{
				b[i] = inBytes[pointer + i];
			}
			pointer += n;
		}
		public virtual void readFully(byte[] b, int off, int len)
		{
			int n = len;
			for (int i = 0; i < n; i++)
			{
				// If either array runs out, the indexing throws before the cursor is advanced.
				b[off + i] = inBytes[pointer + i];
			}
			pointer += n;
		}
		
		
		public virtual void skipBytes(int n)
		{
			// Zero or negative counts are ignored, so this never moves the cursor backwards.
			if (n > 0)
				pointer += n;
		}
		
		public virtual void seek(int n)
		{
			if (n >= 0)
				pointer = n;
		}
		
		public virtual void close()
		{
			// Only rewinds the cursor; the array is kept, so reading can start again from the
			// first byte.
			pointer = 0;
		}
	}
}
