/*
 * Turns SVG markup from strings, streams or readers into SAX-style callbacks on an SVGHandler,
 * with XmlTextReader as the pull parser. The handler's mode decides the outcome. preparse runs it
 * idle with no device, to measure the drawing and store width, height and defs, and the private
 * parse builds an SVG from the measured bounds. render runs it non-idle against a PD4Device,
 * saving and restoring the device's matrix, paint and stroke around the drawing. Every parseImpl
 * overload ends in the XmlReader version.
 */
namespace org.dorterex.svg.parser
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using XmlResolver = System.Xml.XmlResolver;
	using XmlReader = System.Xml.XmlReader;
	using XmlTextReader = System.Xml.XmlTextReader;
	using XmlNodeType = System.Xml.XmlNodeType;
	using WhitespaceHandling = System.Xml.WhitespaceHandling;
	using PD4Device = org.dorterex.elbevio.pdf.PD4Device;
	using XuAttribute = com.adobe.dp.xml.util.XuAttribute;
	using XuAttributes = com.adobe.dp.xml.util.XuAttributes;
	public class SVGParser
	{
		/// <summary>
		/// A reported size under 2 units in either direction falls back to the extent of the
		/// handler's limits, when limits exist. For example, width 0 with limits left 10 and right
		/// 110 gives width 100.
		/// </summary>
		virtual public void  preparse(StreamReader in_Renamed, int baseWidth, int baseHeight)
		{
			SVGHandler h = new SVGHandler(0, 0, baseWidth, baseHeight, null);
			h.IdleMode = true;
			parseImpl(in_Renamed, h);
			defs = h.svgDefs;
			width = h.width;
			if (width < 2 && h.limits != null)
			{
				width = h.limits.right - h.limits.left;
			}
			height = h.height;
			if (height < 2 && h.limits != null)
			{
				height = h.limits.bottom - h.limits.top;
			}
		}
		
		public static SVG parse(Stream svgData, int baseWidth, float scale)
		{
			return parse(svgData, baseWidth, scale, false);
		}
		
		public static SVG parse(System.String svgData, int baseWidth, float scale)
		{
			return parse(new MemoryStream(ToByteArray(svgData)), baseWidth, scale, false);
		}
		
		public static void  render(System.String svgData, int x, int y, int baseWidth, int baseHeight, PD4Device g)
		{
			render(new MemoryStream(ToByteArray(svgData)), x, y, baseWidth, baseHeight, g);
		}
		
		
		public static void  parseImpl(System.String in_Renamed, SVGHandler handler)
		{
			parseImpl(new MemoryStream(ToByteArray(in_Renamed)), handler);
		}
		
		public static void  parseImpl(StreamReader in_Renamed, SVGHandler handler)
		{
			XmlReader reader = new XmlTextReader(in_Renamed);
			parseImpl(reader, handler);
		}
		
		public static void  parseImpl(Stream in_Renamed, SVGHandler handler)
		{
			XmlReader reader = new XmlTextReader(in_Renamed);
			parseImpl(reader, handler);
		}

		/// <summary>
		/// Each element's start event is held back until the next node arrives, so its attributes
		/// can be gathered first. An empty element is then closed at once; any other element has
		/// its local name pushed on a stack to match its end tag.
		/// </summary>
		public static void  parseImpl(XmlReader reader, SVGHandler handler)
		{
			Stack stack = new Stack();
			try
			{
				// With no resolver, external DTDs and entities are not fetched, and Normalization
				// false keeps line breaks and attribute whitespace as written. All whitespace is
				// reported, but plain Whitespace nodes are skipped below, while
				// SignificantWhitespace reaches characters.
				XmlResolver resolver = null;
				handler.startDocument();
				if (reader is XmlTextReader)
				{
					XmlTextReader txtReader = (XmlTextReader) reader;
					txtReader.Normalization = false;
					txtReader.XmlResolver = resolver;
					txtReader.WhitespaceHandling = WhitespaceHandling.All;
				}
				
				bool isStartElement = false;
				bool isEmptyElement = false;
				System.String startUri = "";
				System.String startLocalName = "";
				System.String startQName = "";
				XuAttributes sAttributes = new XuAttributes();
				
				
				while (reader.Read())
				{
					// Attribute nodes reached by Read belong to the pending element and are added
					// to its list.
					if (reader.NodeType == XmlNodeType.Attribute)
					{
						XuAttribute att = new XuAttribute();
						att.LocalName = reader.LocalName;
						att.Name = reader.Name;
						att.NamespaceUri = (reader.NamespaceURI == null)?"":reader.NamespaceURI;
						att.Value = (reader.HasValue)?reader.Value:null;
						sAttributes.Add(att);
						continue;
					}
					
					
					if (isStartElement)
					{
						handler.startElement(startUri, startLocalName, startQName, sAttributes);
						isStartElement = false;
						sAttributes = new XuAttributes();
						if (isEmptyElement)
						{
							handler.endElement(startUri, startLocalName, startQName);
						}
						else
						{
							stack.Push(startLocalName);
						}
					}
					
					if (reader.NodeType == XmlNodeType.Comment || reader.NodeType == XmlNodeType.DocumentFragment || reader.NodeType == XmlNodeType.DocumentType || reader.NodeType == XmlNodeType.Notation || reader.NodeType == XmlNodeType.ProcessingInstruction || reader.NodeType == XmlNodeType.None || reader.NodeType == XmlNodeType.XmlDeclaration || reader.NodeType == XmlNodeType.Document || reader.NodeType == XmlNodeType.Entity || reader.NodeType == XmlNodeType.Whitespace)
					{
						continue;
					}
					
					if (reader.NodeType == XmlNodeType.EntityReference && reader.CanResolveEntity)
						reader.ResolveEntity();
					
					if (reader.NodeType == XmlNodeType.CDATA || reader.NodeType == XmlNodeType.SignificantWhitespace || reader.NodeType == XmlNodeType.Text)
						handler.characters(reader.Value);
					
					if (reader.NodeType == XmlNodeType.Element)
					{
						isStartElement = true;
						isEmptyElement = reader.IsEmptyElement;
						startUri = reader.NamespaceURI;
						startLocalName = reader.LocalName;
						startQName = reader.Name;
						
						// read attributes if any
						if (reader.HasAttributes)
						{
							//iterate attributes
							int cnt = reader.AttributeCount;
							// Attributes are read by index, and MoveToContent then returns the
							// reader from the last attribute to the element node.
							for (int i = 0; i < cnt; i++)
							{
								reader.MoveToAttribute(i);
								if (reader.NodeType == XmlNodeType.Attribute)
								{
									XuAttribute att = new XuAttribute();
									att.LocalName = reader.LocalName;
									att.Name = reader.Name;
									att.NamespaceUri = (reader.NamespaceURI == null)?"":reader.NamespaceURI;
									att.Value = (reader.HasValue)?reader.Value:null;
									sAttributes.Add(att);
								}
							}
						}
						reader.MoveToContent();
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						// Names popped before the matching one are closed with an empty namespace,
						// so the handler sees balanced events. For example, g then an unclosed
						// path then the end of g closes path first, then g. The matching entry is
						// popped, and its closing event uses the reader's own names.
						System.String fullname = reader.LocalName;
						while (stack.Count > 0)
						{
							System.String topName = (System.String) stack.Pop();
							if (topName.Equals(fullname))
								break;
							handler.endElement("", topName, topName);
						}
						handler.endElement(reader.NamespaceURI, reader.LocalName, reader.Name);
					}
				}
			}
			catch (Exception se)
			{
				System.Console.Error.WriteLine(se + "\n" + se.StackTrace);
			}
			
			while (stack.Count > 0)
			{
				System.String topName = (System.String) stack.Pop();
				handler.endElement("", topName, topName);
			}
			
			handler.endDocument();
		}
		
		private static SVG parse(Stream in_Renamed, int baseWidth, float scale, bool idleMode)
		{
			// The limits are copied to the result only when their top is finite.
			SVGHandler h = new SVGHandler(baseWidth, scale);
			h.IdleMode = idleMode;
			parseImpl(in_Renamed, h);
			SVG svg = new SVG(h.bounds);
			if (!float.IsInfinity(h.limits.top))
				svg.Limits = h.limits;
			return svg;
		}
		
		public static void  render(Stream in_Renamed, int x, int y, int baseWidth, int baseHeight, PD4Device g)
		{
			// Uses the same save-and-restore of matrix, paint and stroke as paintSvg, but without
			// special graphics mode.
			System.Drawing.Drawing2D.Matrix transform = g.Matrix;
			org.dorterex.elbevio.pdf.Paint paint = g.Paint;
			org.dorterex.elbevio.pdf.Stroke stroke = g.Stroke;
			SVGHandler h = new SVGHandler(x, y, baseWidth, baseHeight, g);
			h.IdleMode = false;
			parseImpl(in_Renamed, h);
			
			g.Stroke = stroke;
			g.Paint = paint;
			g.Matrix = transform;
		}
		
		public static void  log(System.String tag, System.String msg)
		{
			System.Console.Out.WriteLine(tag + ": " + msg);
		}
		
		public static byte[] ToByteArray(System.String x)
		{
			int _len = System.Text.Encoding.UTF8.GetByteCount(x);
			byte[] _bytes = new byte[_len];
			System.Text.Encoding.UTF8.GetBytes(x, 0, x.Length, _bytes, 0);
			return _bytes;
		}
		
		/// <summary>
		/// Case-insensitive equality in which two nulls are equal and a single null is not. It
		/// compares with ToLower in the current culture, so "Avoid" equals "avoid".
		/// </summary>
		public static bool EqIC(System.String a, System.String b)
		{
			if (a == null && b == null)
				return true;
			if (a == null && b != null)
				return false;
			if (a != null && b == null)
				return false;
			a = a.ToLower();
			b = b.ToLower();
			return a.Equals(b);
		}
		
		/// <summary>
		/// Set by preparse; zero until it has run.
		/// </summary>
		public float width;
		public float height;
		public SVGDefs defs;
	}
}
