using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace org.dorterex.elbevio.pdf
{
	/// <summary>
	/// PD4IOBase writes the PDF byte stream: lines and bytes with the running offset (for the xref),
	/// object brackets, stream objects (Flate compressed), PDF strings and the RC4 encryption of the
	/// standard security handler (setPassword). It also holds the string helpers the engine shares.
	/// </summary>
	public abstract class PD4IOBase
	{
		protected internal StreamWriter streamOut;
		private Stream raw;
		/// <summary>Number of bytes written so far: the offset of the next object.</summary>
		protected internal int streamPointer;
		protected internal byte[] documentIdString;
		protected internal Encryptor encryptor;
		private bool rtl;

		/// <summary>Image aliases of the radio button and check box appearances (form fields).</summary>
		protected internal string iAliasRaOn;
		protected internal string iAliasRaOff;
		protected internal string iAliasCbOn;
		protected internal string iAliasCbOff;

		public PD4IOBase(StreamWriter os)
		{
			streamOut = os;
			os.Flush();
			raw = os.BaseStream;
			documentIdString = MD5.HashData(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString() + DateTime.Now.Ticks));
		}

		public virtual bool Rtl
		{
			get
			{
				return rtl;
			}
			set
			{
				rtl = value;
			}
		}

		public abstract PD4PdfBase.PD4ObjectMeta makeNewObject();

		public virtual void WriteLine(string s)
		{
			byte[] b = Encoding.Latin1.GetBytes(s + "\n");
			write(b, 0, b.Length);
		}

		public virtual void write(byte[] b, int off, int len)
		{
			raw.Write(b, off, len);
			streamPointer += len;
		}

		/// <summary>Writes bytes as a PDF literal string, in parentheses, escaped (binary safe).</summary>
		public virtual void writeEscaped(byte[] b, int off, int len)
		{
			StringBuilder sb = new StringBuilder("(");
			for (int i = off; i < off + len; i++)
			{
				int c = b[i] & 0xff;
				if (c == '(' || c == ')' || c == '\\')
				{
					sb.Append('\\').Append((char) c);
				}
				else if (c < 32 || c > 126)
				{
					sb.Append('\\').Append(Convert.ToString(c, 8).PadLeft(3, '0'));
				}
				else
				{
					sb.Append((char) c);
				}
			}
			byte[] bytes = Encoding.Latin1.GetBytes(sb.Append(')').ToString());
			write(bytes, 0, bytes.Length);
		}

		public virtual void Flush()
		{
			raw.Flush();
		}

		public virtual void comment(string text)
		{
			WriteLine("%" + text);
		}

		/// <summary>"n 0 obj" and the opening of the object dictionary.</summary>
		public static StringBuilder startObject(int objectNumber)
		{
			return new StringBuilder().Append(objectNumber).Append(" 0 obj\n<<");
		}

		/// <summary>The closing of the object dictionary and "endobj".</summary>
		public static string endObject()
		{
			return ">>\nendobj";
		}

		/// <summary>Writes a Flate compressed stream object (encrypted when a password is set). A negative
		/// object number makes a new object; else "n 0 obj" of that object is already written.</summary>
		/// <returns> the object number</returns>
		public virtual int printPdfStreamObject(byte[] data, int objectNumber)
		{
			if (objectNumber < 0)
			{
				objectNumber = makeNewObject().objectNumber;
				WriteLine(objectNumber + " 0 obj");
			}
			MemoryStream ms = new MemoryStream();
			ComponentAce.Compression.Libs.zlib.ZOutputStream zos = new ComponentAce.Compression.Libs.zlib.ZOutputStream(ms, 9);
			zos.Write(data, 0, data.Length);
			zos.Flush();
			zos.Close();
			byte[] cdata = ms.ToArray();
			if (encryptor != null)
			{
				encryptor.init(objectNumber);
				encryptor.encrypt(cdata, cdata);
			}
			WriteLine("<</Length " + cdata.Length + "/Filter/FlateDecode>>\nstream");
			write(cdata, 0, cdata.Length);
			WriteLine("\nendstream\nendobj");
			return objectNumber;
		}

		public static string byteToString(byte b)
		{
			return (b & 0xff).ToString("x2");
		}

		public static string arrayToHexString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder(bytes.Length * 2);
			for (int i = 0; i < bytes.Length; i++)
			{
				sb.Append(byteToString(bytes[i]));
			}
			return sb.ToString();
		}

		/// <summary>A PDF text string in hex (Latin-1, or UTF-16BE with a byte order mark for other
		/// characters), encrypted for the given object. With <c>opening</c> it starts with "&lt;";
		/// the caller writes the closing "&gt;".</summary>
		public virtual string getEncodedHexString(string text, int objectNumber, bool opening)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			bool latin = true;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] > 255)
				{
					latin = false;
					break;
				}
			}
			byte[] bytes;
			if (latin)
			{
				bytes = Encoding.Latin1.GetBytes(text);
			}
			else
			{
				byte[] utf = Encoding.BigEndianUnicode.GetBytes(text);
				bytes = new byte[utf.Length + 2];
				bytes[0] = 0xfe;
				bytes[1] = 0xff;
				Array.Copy(utf, 0, bytes, 2, utf.Length);
			}
			if (encryptor != null)
			{
				encryptor.init(objectNumber);
				encryptor.encrypt(bytes, bytes);
			}
			return (opening ? "<" : string.Empty) + arrayToHexString(bytes);
		}

		public virtual string escape(string text)
		{
			return escape(text, true);
		}

		/// <summary>Escapes a text for a PDF literal string; with <c>octal</c> the characters above
		/// ASCII are written as octal escapes of their Latin-1 code.</summary>
		public virtual string escape(string text, bool octal)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				switch (c)
				{
					case '(':
					case ')':
					case '\\':
						sb.Append('\\').Append(c);
						break;
					case '\r':
						sb.Append("\\r");
						break;
					case '\n':
						sb.Append("\\n");
						break;
					default:
						if (octal && c > 127)
						{
							sb.Append('\\').Append(Convert.ToString(c > 255 ? '?' : c, 8));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>Replaces every occurrence of <c>what</c> (a null replacement is the empty string).</summary>
		public static string replaceString(string source, string what, string with)
		{
			if (source == null || string.IsNullOrEmpty(what))
			{
				return source;
			}
			return source.Replace(what, with ?? string.Empty);
		}

		/// <summary>The PDF standard font for a font face and style.</summary>
		public static string javaFontToPdf(string name, FontStyle style)
		{
			string n = (name ?? string.Empty).ToLower();
			bool bold = (style & FontStyle.Bold) != 0;
			bool italic = (style & FontStyle.Italic) != 0;
			if (n.IndexOf("symbol") >= 0)
			{
				return "Symbol";
			}
			if (n.IndexOf("zapf") >= 0 || n.IndexOf("dingbat") >= 0)
			{
				return "ZapfDingbats";
			}
			if (n.IndexOf("courier") >= 0 || n.IndexOf("mono") >= 0)
			{
				return "Courier" + (bold ? (italic ? "-BoldOblique" : "-Bold") : (italic ? "-Oblique" : string.Empty));
			}
			if (n.IndexOf("times") >= 0 || n.IndexOf("roman") >= 0 || (n.IndexOf("serif") >= 0 && n.IndexOf("sans") < 0))
			{
				return "Times-" + (bold ? (italic ? "BoldItalic" : "Bold") : (italic ? "Italic" : "Roman"));
			}
			return "Helvetica" + (bold ? (italic ? "-BoldOblique" : "-Bold") : (italic ? "-Oblique" : string.Empty));
		}

		/// <summary>Protects the document: RC4 40 bit (or 128 bit when strong) with the given user
		/// password (null: none) and permissions; no password and no permissions leave it unprotected.</summary>
		public virtual void setPassword(string password, int permissions, bool isStrong)
		{
			if (password == null && permissions == 0)
			{
				encryptor = null;
				return;
			}
			encryptor = new Encryptor(password, permissions, isStrong, documentIdString);
		}

		/// <summary>RC4 encryption of the PDF standard security handler (revision 2, or 3 when strong).</summary>
		public class Encryptor
		{
			private static readonly byte[] PAD = new byte[]{0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A};

			private byte[] key;
			private byte[] objectKey;
			private byte[] ownerKey;
			private byte[] userKey;
			private int permissions;
			private bool strong;

			public Encryptor(string userPassword, int permissions, bool strong, byte[] documentId)
			{
				this.strong = strong;
				this.permissions = (int) ((permissions & 0xF3C) | 0xFFFFF0C0);
				int keyLength = strong ? 16 : 5;
				byte[] user = pad(userPassword);
				byte[] owner = pad(Convert.ToBase64String(RandomNumberGenerator.GetBytes(12)));

				byte[] digest = MD5.HashData(owner);
				if (strong)
				{
					for (int i = 0; i < 50; i++)
					{
						digest = MD5.HashData(digest);
					}
				}
				byte[] ownerRc4 = new byte[keyLength];
				Array.Copy(digest, ownerRc4, keyLength);
				ownerKey = rc4(ownerRc4, user);
				if (strong)
				{
					for (int i = 1; i <= 19; i++)
					{
						ownerKey = rc4(xor(ownerRc4, i), ownerKey);
					}
				}

				MemoryStream ms = new MemoryStream();
				ms.Write(user, 0, 32);
				ms.Write(ownerKey, 0, ownerKey.Length);
				ms.Write(new byte[]{(byte) this.permissions, (byte) (this.permissions >> 8), (byte) (this.permissions >> 16), (byte) (this.permissions >> 24)}, 0, 4);
				ms.Write(documentId, 0, documentId.Length);
				digest = MD5.HashData(ms.ToArray());
				key = new byte[keyLength];
				if (strong)
				{
					for (int i = 0; i < 50; i++)
					{
						Array.Copy(digest, key, keyLength);
						digest = MD5.HashData(key);
					}
				}
				Array.Copy(digest, key, keyLength);

				if (strong)
				{
					byte[] padAndId = new byte[32 + documentId.Length];
					Array.Copy(PAD, padAndId, 32);
					Array.Copy(documentId, 0, padAndId, 32, documentId.Length);
					byte[] u = rc4(key, MD5.HashData(padAndId));
					for (int i = 1; i <= 19; i++)
					{
						u = rc4(xor(key, i), u);
					}
					userKey = new byte[32];
					Array.Copy(u, userKey, 16);
				}
				else
				{
					userKey = rc4(key, PAD);
				}
			}

			/// <summary>The /P value.</summary>
			public virtual int Permissions
			{
				get
				{
					return permissions;
				}
			}

			public virtual bool StrongEncryption
			{
				get
				{
					return strong;
				}
			}

			/// <summary>The /U value.</summary>
			public virtual byte[] UserKey
			{
				get
				{
					return userKey;
				}
			}

			/// <summary>The /O value.</summary>
			public virtual byte[] OwnerKey
			{
				get
				{
					return ownerKey;
				}
			}

			/// <summary>Selects the key of an object (generation 0).</summary>
			public virtual void init(int objectNumber)
			{
				byte[] b = new byte[key.Length + 5];
				Array.Copy(key, b, key.Length);
				b[key.Length] = (byte) objectNumber;
				b[key.Length + 1] = (byte) (objectNumber >> 8);
				b[key.Length + 2] = (byte) (objectNumber >> 16);
				byte[] digest = MD5.HashData(b);
				objectKey = new byte[Math.Min(key.Length + 5, 16)];
				Array.Copy(digest, objectKey, objectKey.Length);
			}

			/// <summary>Encrypts <c>source</c> with the key of the object selected by init into <c>target</c>
			/// (which may be the same array).</summary>
			public virtual void encrypt(byte[] source, byte[] target)
			{
				byte[] r = rc4(objectKey, source);
				Array.Copy(r, target, r.Length);
			}

			private static byte[] pad(string password)
			{
				byte[] p = Encoding.Latin1.GetBytes(password ?? string.Empty);
				byte[] result = new byte[32];
				int n = Math.Min(p.Length, 32);
				Array.Copy(p, result, n);
				Array.Copy(PAD, 0, result, n, 32 - n);
				return result;
			}

			private static byte[] xor(byte[] k, int v)
			{
				byte[] r = new byte[k.Length];
				for (int i = 0; i < k.Length; i++)
				{
					r[i] = (byte) (k[i] ^ v);
				}
				return r;
			}

			private static byte[] rc4(byte[] k, byte[] data)
			{
				byte[] s = new byte[256];
				for (int i = 0; i < 256; i++)
				{
					s[i] = (byte) i;
				}
				for (int i = 0, j = 0; i < 256; i++)
				{
					j = (j + s[i] + k[i % k.Length]) & 0xff;
					byte t = s[i];
					s[i] = s[j];
					s[j] = t;
				}
				byte[] result = new byte[data.Length];
				for (int n = 0, i = 0, j = 0; n < data.Length; n++)
				{
					i = (i + 1) & 0xff;
					j = (j + s[i]) & 0xff;
					byte t = s[i];
					s[i] = s[j];
					s[j] = t;
					result[n] = (byte) (data[n] ^ s[(s[i] + s[j]) & 0xff]);
				}
				return result;
			}
		}
	}
}
