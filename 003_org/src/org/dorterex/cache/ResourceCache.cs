using System;
using System.Collections;
using com.elbevio.util;
using org.dorterex.html.doc.view;

namespace org.dorterex.cache
{
	/// <summary>
	/// The resources of a rendering - style sheets, images, fonts, included documents - loaded once each and kept by
	/// name. Names are file paths, file:, http(s):, data: and jar: URLs, and class resources (embedded in the engine)
	/// named by their path or by an http://elbevio_inner_resource/... URL. Font metrics and size converters are in
	/// ResourceCache.FontMetrics.cs and ResourceCache.SizeConverter.cs.
	/// </summary>
	public partial class ResourceCache
	{
		/// <summary>The URL prefix of the engine's own (class) resources.</summary>
		public const String INNER_RESOURCE = "http://elbevio_inner_resource";

		/// <summary>Attachment icons (class resources): paperclip in a PDF, graph, tag, paperclip in an image, pushpin.</summary>
		public const String CM1 = "/org/dorterex/cache/paperclip.png";
		public const String CM2 = "/org/dorterex/cache/graph.png";
		public const String CM3 = "/org/dorterex/cache/tag.png";
		public const String CM4 = "/org/dorterex/cache/paperclip_image.png";
		public const String CM5 = "/org/dorterex/cache/pushpin.png";

		private readonly ResourceProvider fileProvider;
		private readonly ResourceProvider classProvider;
		private readonly String ttfDir;
		private readonly String defaultSerif;
		private readonly String defaultSansSerif;
		private readonly String defaultMonospace;
		private readonly Uri documentBase;
		private readonly bool reload;
		private readonly bool debug;

		private readonly Hashtable objects = Hashtable.Synchronized(new Hashtable());
		private readonly Hashtable images = Hashtable.Synchronized(new Hashtable());

		/// <param name="fileProvider">loads URLs and files; null: a FileResourceProvider</param>
		/// <param name="classProvider">loads class resources; null: a ClassResourceProvider</param>
		/// <param name="sessionID">sent as the JSESSIONID cookie with http requests</param>
		/// <param name="servletContext">external context handed to the providers</param>
		/// <param name="cm">cookies sent with http requests</param>
		/// <param name="ttfDir">directory of the TrueType fonts (null: the standard and the system fonts only)</param>
		/// <param name="defaultSerif">font face that stands for "serif"</param>
		/// <param name="defaultSansSerif">font face that stands for "sans-serif"</param>
		/// <param name="defaultMonospace">font face that stands for "monospace"</param>
		/// <param name="documentBase">base that relative resource names resolve against (null: as given)</param>
		/// <param name="reload">true: every request loads the resource afresh</param>
		/// <param name="debug">log what is loaded and what fails</param>
		public ResourceCache(ResourceProvider fileProvider, ResourceProvider classProvider, String sessionID, Object servletContext, CookieManager cm, String ttfDir, String defaultSerif, String defaultSansSerif, String defaultMonospace, Uri documentBase, bool reload, bool debug)
		{
			this.fileProvider = fileProvider ?? new FileResourceProvider();
			this.classProvider = classProvider ?? new ClassResourceProvider();
			foreach (ResourceProvider p in new ResourceProvider[] { this.fileProvider, this.classProvider })
			{
				p.Cookies = cm;
				p.SessionID = sessionID;
				p.ServletContext = servletContext;
			}
			this.ttfDir = ttfDir;
			this.defaultSerif = defaultSerif;
			this.defaultSansSerif = defaultSansSerif;
			this.defaultMonospace = defaultMonospace;
			this.documentBase = documentBase;
			this.reload = reload;
			this.debug = debug;
		}

		/// <summary>The bytes of a resource, or null when it cannot be had.</summary>
		public virtual byte[] getObject(String path)
		{
			if (path == null)
			{
				return null;
			}
			byte[] data = reload ? null : (byte[]) objects[path];
			if (data != null)
			{
				return data;
			}
			data = load(path);
			if (data != null)
			{
				objects[path] = data;
			}
			return data;
		}

		private byte[] load(String path)
		{
			String lower = path.ToLower();
			try
			{
				if (lower.StartsWith(INNER_RESOURCE))
				{
					return classProvider.getResourceAsBytes(path.Substring(INNER_RESOURCE.Length), debug);
				}
				if (lower.StartsWith("jar:"))
				{
					return classProvider.getResourceAsBytes(path, debug);
				}
				String name = path;
				if (documentBase != null && !isAbsolute(path))
				{
					name = new Uri(documentBase, path).ToString();
				}
				try
				{
					return fileProvider.getResourceAsBytes(name, debug);
				}
				catch (System.IO.IOException)
				{
					if (isAbsolute(path))
					{
						throw;
					}
					// a relative name that is no file: a class resource
					return classProvider.getResourceAsBytes(path, debug);
				}
			}
			catch (Exception e)
			{
				if (debug)
				{
					Console.Error.WriteLine("resource " + path + " cannot be loaded: " + e.Message);
				}
				return null;
			}
		}

		/// <summary>A rooted path or a URL (a scheme of two letters or more: "c:" is a drive).</summary>
		private static bool isAbsolute(String path)
		{
			if (System.IO.Path.IsPathRooted(path))
			{
				return true;
			}
			int colon = path.IndexOf(':');
			for (int i = 0; i < colon; i++)
			{
				if (!char.IsLetterOrDigit(path[i]) && path[i] != '+' && path[i] != '-' && path[i] != '.')
				{
					return false;
				}
			}
			return colon > 1 && char.IsLetter(path[0]);
		}

		/// <summary>The image of a resource (see PD4ImageWrapper.Type), or null when the resource cannot be had.</summary>
		public virtual PD4ImageWrapper getImage(String path)
		{
			if (path == null)
			{
				return null;
			}
			PD4ImageWrapper image = reload ? null : (PD4ImageWrapper) images[path];
			if (image != null)
			{
				return image;
			}
			byte[] data = getObject(path);
			if (data == null)
			{
				return null;
			}
			image = new PD4ImageWrapper();
			image.parseImage(data, path, debug);
			images[path] = image;
			return image;
		}
	}
}
