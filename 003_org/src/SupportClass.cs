using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// The Java-conversion helper of the engine: the Java library behaviour (java.lang, java.util, java.awt) that the
/// converted code reaches through <c>SupportClass.X</c>. One class in the global namespace, so that every
/// <c>org.dorterex.*</c> file resolves it.
/// </summary>
public class SupportClass
{
	static SupportClass()
	{
		// windows-125x, Shift_JIS, GB2312 ... as Java knows them
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}

	/*******************************/
	// java.util.Hashtable / Map

	/// <summary>Map.put: stores the value under the key and answers the value it replaces (or null).</summary>
	public static object PutElement(IDictionary collection, object key, object newValue)
	{
		object element = collection[key];
		collection[key] = newValue;
		return element;
	}

	/// <summary>Map.remove: removes the key and answers its value (or null).</summary>
	public static object HashtableRemove(IDictionary hashtable, object key)
	{
		object element = hashtable[key];
		hashtable.Remove(key);
		return element;
	}

	/// <summary>Map.putAll.</summary>
	public static void PutAll(IDictionary target, IDictionary source)
	{
		foreach (DictionaryEntry entry in source)
		{
			target[entry.Key] = entry.Value;
		}
	}

	/// <summary>AbstractMap.toString: "{key=value, key=value}".</summary>
	public static string ToString(IDictionary d)
	{
		if (d == null)
		{
			return "null";
		}
		StringBuilder sb = new StringBuilder("{");
		bool first = true;
		foreach (DictionaryEntry entry in d)
		{
			if (!first)
			{
				sb.Append(", ");
			}
			first = false;
			sb.Append(entry.Key).Append('=').Append(entry.Value);
		}
		return sb.Append('}').ToString();
	}

	/// <summary>Vector.lastElement.</summary>
	public static object VectorLastElement(ArrayList vector)
	{
		if (vector.Count == 0)
		{
			throw new ArgumentOutOfRangeException(nameof(vector), "the vector is empty");
		}
		return vector[vector.Count - 1];
	}

	/// <summary>A java.util.Set: a list that holds each element once, in the order of their addition.</summary>
	public class SetSupport : ArrayList
	{
		public SetSupport()
		{
		}

		public SetSupport(ICollection collection)
		{
			foreach (object o in collection)
			{
				Add(o);
			}
		}

		/// <summary>Set.add: answers -1 when the element is there already.</summary>
		public override int Add(object obj)
		{
			return Contains(obj) ? -1 : base.Add(obj);
		}
	}

	/// <summary>java.util.HashSet.</summary>
	public class HashSetSupport : SetSupport
	{
		public HashSetSupport()
		{
		}
	}

	/// <summary>A java.util.List made from another collection.</summary>
	public class ListCollectionSupport : ArrayList
	{
		public ListCollectionSupport(ICollection collection) : base(collection)
		{
		}

		/// <summary>List.get(index).</summary>
		public object Get(int index)
		{
			return this[index];
		}
	}

	/// <summary>new ArrayList(collection).</summary>
	public static ListCollectionSupport CreateCollection(ICollection collection)
	{
		return new ListCollectionSupport(collection);
	}

	/// <summary>java.util.Collections.</summary>
	public class CollectionsManager
	{
		/// <summary>Collections.sort: a stable sort; a null comparer sorts by the elements' own order.</summary>
		public static void Sort(IList list, IComparer comparer)
		{
			object[] items = new object[list.Count];
			list.CopyTo(items, 0);
			IComparer c = comparer ?? Comparer.Default;
			// merge sort, as Java's: equal elements keep their order
			object[] sorted = MergeSort(items, c);
			for (int i = 0; i < sorted.Length; i++)
			{
				list[i] = sorted[i];
			}
		}

		private static object[] MergeSort(object[] a, IComparer c)
		{
			if (a.Length < 2)
			{
				return a;
			}
			int mid = a.Length / 2;
			object[] left = MergeSort(a[..mid], c);
			object[] right = MergeSort(a[mid..], c);
			object[] result = new object[a.Length];
			int l = 0, r = 0, k = 0;
			while (l < left.Length && r < right.Length)
			{
				result[k++] = c.Compare(right[r], left[l]) < 0 ? right[r++] : left[l++];
			}
			while (l < left.Length)
			{
				result[k++] = left[l++];
			}
			while (r < right.Length)
			{
				result[k++] = right[r++];
			}
			return result;
		}

		/// <summary>Collections.synchronizedSet.</summary>
		public static SetSupport SynchronizedSet(SetSupport set)
		{
			return new SynchronizedSetSupport(set);
		}

		private sealed class SynchronizedSetSupport : SetSupport
		{
			public SynchronizedSetSupport(SetSupport set) : base(set)
			{
			}

			public override int Add(object obj)
			{
				lock (SyncRoot)
				{
					return base.Add(obj);
				}
			}

			public override bool Contains(object obj)
			{
				lock (SyncRoot)
				{
					return base.Contains(obj);
				}
			}
		}
	}

	/// <summary>java.util.Arrays.</summary>
	public class ArraysSupport
	{
		/// <summary>Arrays.fill(array, value).</summary>
		public static void FillArray(Array array, object val)
		{
			FillArray2(array, 0, array.Length, val);
		}

		/// <summary>Arrays.fill(array, from, to, value): from inclusive, to exclusive.</summary>
		public static void FillArray2(Array array, int fromindex, int toindex, object val)
		{
			for (int i = fromindex; i < toindex; i++)
			{
				array.SetValue(val, i);
			}
		}
	}

	/// <summary>java.util.StringTokenizer.</summary>
	public class Tokenizer
	{
		private readonly string source;
		private readonly string delimiters;
		private int position;

		public Tokenizer(string source, string delimiters)
		{
			this.source = source ?? throw new ArgumentNullException(nameof(source));
			this.delimiters = delimiters;
		}

		private bool IsDelimiter(char c)
		{
			return delimiters.IndexOf(c) >= 0;
		}

		private int SkipDelimiters(int from)
		{
			while (from < source.Length && IsDelimiter(source[from]))
			{
				from++;
			}
			return from;
		}

		/// <summary>StringTokenizer.countTokens: the tokens left.</summary>
		public int Count
		{
			get
			{
				int count = 0;
				int p = position;
				while (true)
				{
					p = SkipDelimiters(p);
					if (p >= source.Length)
					{
						return count;
					}
					count++;
					while (p < source.Length && !IsDelimiter(source[p]))
					{
						p++;
					}
				}
			}
		}

		public bool HasMoreTokens()
		{
			return SkipDelimiters(position) < source.Length;
		}

		public string NextToken()
		{
			int start = SkipDelimiters(position);
			if (start >= source.Length)
			{
				throw new InvalidOperationException("no more tokens");
			}
			int end = start;
			while (end < source.Length && !IsDelimiter(source[end]))
			{
				end++;
			}
			position = end;
			return source.Substring(start, end - start);
		}
	}

	/*******************************/
	// java.lang

	/// <summary>A numeric literal as written in the Java source (byte values above 127 included).</summary>
	public static long Identity(long literal)
	{
		return literal;
	}

	/// <summary>Character.isWhitespace: Unicode space separators except the non-breaking ones, and the controls
	/// \t \n \u000B \f \r \u001C-\u001F.</summary>
	public static bool IsWhiteSpace(char c)
	{
		if (c == '\u00A0' || c == '\u2007' || c == '\u202F')
		{
			return false;
		}
		UnicodeCategory cat = char.GetUnicodeCategory(c);
		if (cat == UnicodeCategory.SpaceSeparator || cat == UnicodeCategory.LineSeparator || cat == UnicodeCategory.ParagraphSeparator)
		{
			return true;
		}
		return (c >= '\t' && c <= '\r') || (c >= '\u001C' && c <= '\u001F');
	}

	/// <summary>Float.toString: the shortest decimal that reads back as the value, always with a fraction digit;
	/// computerized scientific notation below 10^-3 and from 10^7 on.</summary>
	public static string ToString(float f)
	{
		if (float.IsNaN(f))
		{
			return "NaN";
		}
		if (float.IsInfinity(f))
		{
			return f > 0 ? "Infinity" : "-Infinity";
		}
		if (f == 0)
		{
			return float.IsNegative(f) ? "-0.0" : "0.0";
		}
		float abs = Math.Abs(f);
		if (abs >= 1e-3f && abs < 1e7f)
		{
			string s = f.ToString("R", CultureInfo.InvariantCulture);
			return s.IndexOf('.') < 0 ? s + ".0" : s;
		}
		return f.ToString("0.0#######E0", CultureInfo.InvariantCulture);
	}

	/// <summary>Throwable.printStackTrace(stream).</summary>
	public static void WriteStackTrace(Exception throwable, TextWriter stream)
	{
		stream.WriteLine(throwable.ToString());
		stream.Flush();
	}

	/*******************************/
	// byte / char conversions (java.lang.String, java.io)

	/// <summary>The charset of a charset name, Java's own names (UTF8, ISO8859_2, Cp1250, MS932, EUC_JP ...) included.</summary>
	public static Encoding getEncoding(string name)
	{
		try
		{
			return Encoding.GetEncoding(name);
		}
		catch (ArgumentException)
		{
			string n = name.Replace('_', '-');
			if (n.StartsWith("8859-"))
			{
				n = "ISO-" + n;
			}
			else if (n.StartsWith("UTF", StringComparison.OrdinalIgnoreCase) && n.Length > 3 && char.IsDigit(n[3]))
			{
				n = "UTF-" + n.Substring(3);
			}
			int prefix = n.StartsWith("Cp", StringComparison.OrdinalIgnoreCase) || n.StartsWith("MS", StringComparison.OrdinalIgnoreCase) ? 2 : 0;
			if (prefix > 0 && int.TryParse(n.Substring(prefix), NumberStyles.None, CultureInfo.InvariantCulture, out int codePage))
			{
				return Encoding.GetEncoding(codePage);
			}
			return Encoding.GetEncoding(n);
		}
	}

	/// <summary>String.getBytes(): the PDF writer's strings go out one byte per char (ISO-8859-1).</summary>
	public static byte[] getBytes(string s)
	{
		return Encoding.Latin1.GetBytes(s);
	}

	/// <summary>String.getBytes(charsetName).</summary>
	public static byte[] getBytes(string s, string encoding)
	{
		return getEncoding(encoding).GetBytes(s);
	}

	/// <summary>new String(bytes, charsetName).</summary>
	public static string newString(byte[] bytes, string encoding)
	{
		return getEncoding(encoding).GetString(bytes);
	}

	/// <summary>The chars of a text resource read as bytes (UTF-8, of which ASCII is a part).</summary>
	public static char[] ToCharArray(byte[] bytes)
	{
		return Encoding.UTF8.GetChars(bytes);
	}

	/// <summary>InputStream.read(buffer, offset, count): the number of bytes read, -1 at the end of the stream.</summary>
	public static int ReadInput(Stream sourceStream, ref byte[] target, int start, int count)
	{
		if (target.Length == 0)
		{
			return 0;
		}
		int bytesRead = sourceStream.Read(target, start, count);
		return bytesRead == 0 ? -1 : bytesRead;
	}

	/*******************************/
	// java.awt

	/// <summary>A graphics context for measuring text when no device is at hand.</summary>
	public static Graphics Context
	{
		get
		{
			lock (contextLock)
			{
				if (context == null)
				{
					context = Graphics.FromImage(new Bitmap(1, 1));
				}
				return context;
			}
		}
	}

	private static Graphics context;
	private static readonly object contextLock = new object();

	/// <summary>new Rectangle(...) used as a Shape.</summary>
	public static GraphicsPath CreateGraphicsPath(Rectangle rect)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rect);
		return path;
	}

	public static GraphicsPath CreateGraphicsPath(RectangleF rect)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rect);
		return path;
	}

	/// <summary>new Polygon(xpoints, ypoints, npoints) used as a Shape.</summary>
	public static GraphicsPath CreateGraphicsPath(int[] xPoints, int[] yPoints, int nPoints)
	{
		Point[] points = new Point[nPoints];
		for (int i = 0; i < nPoints; i++)
		{
			points[i] = new Point(xPoints[i], yPoints[i]);
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		return path;
	}

	/// <summary>The em size of a font in user-space units (a point is a unit, as in Java2D).</summary>
	private static float EmSize(Font font)
	{
		return font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.World ? font.Size : font.SizeInPoints;
	}

	/// <summary>FontMetrics.getAscent.</summary>
	public static int GetAscent(Font font)
	{
		FontFamily family = font.FontFamily;
		float ascent = EmSize(font) * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
		return (int) (ascent + 0.95f);
	}

	/// <summary>FontMetrics.getDescent.</summary>
	public static int GetDescent(Font font)
	{
		FontFamily family = font.FontFamily;
		float descent = EmSize(font) * family.GetCellDescent(font.Style) / family.GetEmHeight(font.Style);
		return (int) (descent + 0.95f);
	}

	/// <summary>Font.deriveFont(size).</summary>
	public static Font deriveFont(Font font, float size)
	{
		return new Font(font.FontFamily, size, font.Style, font.Unit);
	}

	/// <summary>Font.deriveFont(style).</summary>
	public static Font deriveFont(Font font, FontStyle style)
	{
		return new Font(font, style);
	}

	/// <summary>java.awt.Graphics state (colour, font) of a drawing target that has none of its own: kept per target
	/// object (a Graphics, a PD4Device ...) for as long as the target lives.</summary>
	public class GraphicsManager
	{
		public static GraphicsManager manager = new GraphicsManager();

		private sealed class GraphicsProperties
		{
			public Color color = Color.Black;
			public SolidBrush brush = new SolidBrush(Color.Black);
			public Pen pen = new Pen(Color.Black);
			public Font font;
		}

		private readonly ConditionalWeakTable<object, GraphicsProperties> properties = new ConditionalWeakTable<object, GraphicsProperties>();

		private GraphicsProperties Of(object g)
		{
			return properties.GetValue(g, _ => new GraphicsProperties());
		}

		/// <summary>Graphics.setColor.</summary>
		public void SetColor(object g, Color color)
		{
			GraphicsProperties p = Of(g);
			p.color = color;
			p.brush = new SolidBrush(color);
			p.pen = new Pen(color);
		}

		/// <summary>Graphics.setColor with a colour held as an object; what is not a colour leaves the colour as it is.</summary>
		public void SetColor(object g, object color)
		{
			if (color is Color c)
			{
				SetColor(g, c);
			}
		}

		/// <summary>Graphics.getColor.</summary>
		public Color GetColor(object g)
		{
			return Of(g).color;
		}

		/// <summary>The brush that fills in the current colour.</summary>
		public SolidBrush GetBrush(object g)
		{
			return Of(g).brush;
		}

		/// <summary>The pen that draws in the current colour.</summary>
		public Pen GetPen(object g)
		{
			return Of(g).pen;
		}

		/// <summary>Graphics.setFont.</summary>
		public void SetFont(object g, Font font)
		{
			Of(g).font = font;
		}

		/// <summary>Graphics.getFont: the font set last, else Java's default, a 12 point serif.</summary>
		public Font GetFont(object g)
		{
			GraphicsProperties p = Of(g);
			if (p.font == null)
			{
				p.font = new Font("Serif", 12, FontStyle.Regular, GraphicsUnit.Point);
			}
			return p.font;
		}
	}

	/// <summary>java.awt.image.PixelGrabber: the pixels of an image region as ints, 0xAARRGGBB, row by row.</summary>
	public class PixelCapturer
	{
		private readonly Image image;
		private readonly int x;
		private readonly int y;
		private readonly int width;
		private readonly int height;
		private int[] pixels;

		public PixelCapturer(Image image, int x, int y, int width, int height, bool forceRGB)
		{
			this.image = image;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public int Width => width;

		public int Height => height;

		public int[] Pixels => pixels;

		/// <summary>PixelGrabber.grabPixels.</summary>
		public bool CapturePixels()
		{
			pixels = new int[width * height];
			Bitmap bitmap = image as Bitmap ?? new Bitmap(image);
			BitmapData data = bitmap.LockBits(new Rectangle(x, y, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int row = 0; row < height; row++)
				{
					System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * width, width);
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
				if (bitmap != image)
				{
					bitmap.Dispose();
				}
			}
			return true;
		}
	}

	/*******************************/
	// java.util.Calendar

	/// <summary>Calendar.get over a System.Globalization.Calendar: each calendar object stands for the moment it was
	/// first asked about (a new GregorianCalendar is "now").</summary>
	public class CalendarManager
	{
		// the field numbers the converted code passes
		public const int YEAR = 0;
		public const int MONTH = 1;
		public const int MINUTE = 4;
		public const int SECOND = 5;
		public const int DAY_OF_MONTH = 7;
		public const int HOUR_OF_DAY = 9;
		public const int ZONE_OFFSET = 13;

		public static CalendarManager manager = new CalendarManager();

		private sealed class Moment
		{
			public DateTime time = DateTime.Now;
		}

		private readonly ConditionalWeakTable<Calendar, Moment> moments = new ConditionalWeakTable<Calendar, Moment>();

		/// <summary>Calendar.get(field); MONTH counts from 0, ZONE_OFFSET is in hours.</summary>
		public int Get(Calendar calendar, int field)
		{
			DateTime time = moments.GetValue(calendar, _ => new Moment()).time;
			switch (field)
			{
				case YEAR:
					return calendar.GetYear(time);
				case MONTH:
					return calendar.GetMonth(time) - 1;
				case DAY_OF_MONTH:
					return calendar.GetDayOfMonth(time);
				case HOUR_OF_DAY:
					return calendar.GetHour(time);
				case MINUTE:
					return calendar.GetMinute(time);
				case SECOND:
					return calendar.GetSecond(time);
				case ZONE_OFFSET:
					return TimeZoneInfo.Local.GetUtcOffset(time).Hours;
				default:
					throw new ArgumentException("unknown calendar field " + field, nameof(field));
			}
		}
	}
}
