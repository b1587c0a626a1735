/*
 * Returns a resource's bytes from one of two places: an entry inside a zip archive named by a
 * "jar:" URL, or a resource embedded in the engine's assembly and matched by its path.
 * getResourceAsBytes and getResource branch the same way on the "jar:" prefix, and both find
 * embedded resources through embeddedName.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace org.dorterex.cache
{
	/// <summary>Loads class-path resources: entries of an archive named by a jar:file:...!/entry URL, and resources
	/// embedded in the engine's assembly, named by their path ("/org/x/y.png", "font\FONTS.properties").</summary>
	public class ClassResourceProvider : ResourceProvider
	{
		public override byte[] getResourceAsBytes(String resource, bool debug)
		{
			if (debug)
			{
				Console.WriteLine("loading class resource " + resource);
			}
			if (resource.ToLower().StartsWith("jar:"))
			{
				int sep = resource.IndexOf("!/");
				if (sep < 0)
				{
					throw new IOException("no entry in " + resource);
				}
				// The text between "jar:" and "!/" names the archive, and
				// FileResourceProvider.toPath turns it into a local path; e.g.
				// "jar:file:/a/b.jar!/x/y.png" gives archive "/a/b.jar" and entry "x/y.png".
				String archive = FileResourceProvider.toPath(resource.Substring(4, sep - 4));
				String entryName = Uri.UnescapeDataString(resource.Substring(sep + 2));
				using ZipArchive zip = ZipFile.OpenRead(archive);
				ZipArchiveEntry entry = zip.GetEntry(entryName) ?? throw new FileNotFoundException(entryName + " is not in " + archive);
				using Stream s = entry.Open();
				MemoryStream bytes = new MemoryStream();
				s.CopyTo(bytes);
				return bytes.ToArray();
			}
			Assembly assembly = typeof(ClassResourceProvider).Assembly;
			String name = embeddedName(assembly, resource) ?? throw new FileNotFoundException("no class resource " + resource);
			using (Stream s = assembly.GetManifestResourceStream(name))
			{
				MemoryStream bytes = new MemoryStream();
				s.CopyTo(bytes);
				return bytes.ToArray();
			}
		}

		public override Uri getResource(String resource)
		{
			if (resource.ToLower().StartsWith("jar:"))
			{
				return new Uri(resource);
			}
			// For an embedded resource the URL sits under the inner-resource host, with
			// backslashes turned into slashes and leading slashes dropped; when nothing embedded
			// matches, the answer is null.
			return embeddedName(typeof(ClassResourceProvider).Assembly, resource) != null
				? new Uri("http://elbevio_inner_resource/" + resource.Replace('\\', '/').TrimStart('/')) : null;
		}

		/// <summary>The manifest name of a resource path: an embedded resource is named with dots for slashes.</summary>
		private static String embeddedName(Assembly assembly, String resource)
		{
			// "/org/x/y.png" becomes ".org.x.y.png". Putting a dot before both sides makes a match
			// end on a whole name segment, so "ay.png" is not taken for "y.png".
			String dotted = "." + resource.Replace('\\', '/').TrimStart('/').Replace('/', '.');
			foreach (String name in assembly.GetManifestResourceNames())
			{
				// Case is ignored, and the first matching name in the assembly's listing wins.
				if (("." + name).EndsWith(dotted, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			return null;
		}
	}
}
