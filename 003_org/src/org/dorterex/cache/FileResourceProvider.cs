/*
 * Reads resource bytes from data: URIs, from http(s) URLs and from local files, choosing the
 * branch by the lowercased prefix of the name. Downloads go through one shared HttpClient and send
 * the cookie manager's header together with the session id. The charset named in the answer is
 * recorded in encoding. toPath is also used by ClassResourceProvider to locate jar archives.
 */
using System;
using System.IO;
using System.Net.Http;

namespace org.dorterex.cache
{
	/// <summary>Loads resources named by file: and http(s): URLs, data: URIs and plain file paths. For http(s) it
	/// sends the stored cookies (and the session id as JSESSIONID) and takes the charset of the answer as Encoding.</summary>
	public class FileResourceProvider : ResourceProvider
	{
		/// <summary>
		/// The field is static, so every instance and every request shares this one client.
		/// </summary>
		private static readonly HttpClient client = new HttpClient();

		public override byte[] getResourceAsBytes(String resource, bool debug)
		{
			if (debug)
			{
				Console.WriteLine("loading " + resource);
			}
			String lower = resource.ToLower();
			if (lower.StartsWith("data:"))
			{
				return decodeDataUri(resource);
			}
			if (lower.StartsWith("http:") || lower.StartsWith("https:"))
			{
				return download(new Uri(resource));
			}
			return File.ReadAllBytes(toPath(resource));
		}

		public override Uri getResource(String resource)
		{
			String lower = resource.ToLower();
			if (lower.StartsWith("data:") || lower.StartsWith("http:") || lower.StartsWith("https:"))
			{
				return new Uri(resource);
			}
			String path = toPath(resource);
			return File.Exists(path) ? new Uri(Path.GetFullPath(path)) : null;
		}

		/// <summary>The file path of a file: URL (file:///x, or Java's file:/x) or of a plain path.</summary>
		internal static String toPath(String resource)
		{
			if (!resource.ToLower().StartsWith("file:"))
			{
				return resource;
			}
			return resource.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(resource).LocalPath : Uri.UnescapeDataString(resource.Substring(5));
		}

		private byte[] download(Uri url)
		{
			using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
			String cookies = cm != null ? cm.getCookieHeader() : null;
			if (sessionID != null)
			{
				// With cookies "a=1" and session "s1" the header is "a=1; JSESSIONID=s1"; with no
				// cookies it is just "JSESSIONID=s1". When both are absent no Cookie header is
				// sent.
				cookies = (cookies != null ? cookies + "; " : "") + "JSESSIONID=" + sessionID;
			}
			if (cookies != null)
			{
				request.Headers.TryAddWithoutValidation("Cookie", cookies);
			}
			try
			{
				using HttpResponseMessage response = client.Send(request);
				if (!response.IsSuccessStatusCode)
				{
					throw new IOException("HTTP " + (int) response.StatusCode + " for " + url);
				}
				// encoding is set only after a successful status; it is null when the answer names
				// no charset.
				encoding = response.Content.Headers.ContentType?.CharSet;
				using MemoryStream bytes = new MemoryStream();
				response.Content.ReadAsStream().CopyTo(bytes);
				return bytes.ToArray();
			}
			catch (HttpRequestException e)
			{
				// Transport failures are rethrown as IOException, so callers get a single
				// exception type for failed downloads, non-success status included.
				throw new IOException(e.Message + " (" + url + ")", e);
			}
		}

		/// <summary>data:[mediatype][;base64],data</summary>
		private static byte[] decodeDataUri(String uri)
		{
			int comma = uri.IndexOf(',');
			if (comma < 0)
			{
				throw new IOException("malformed data: URI");
			}
			String header = uri.Substring(5, comma - 5);
			String data = uri.Substring(comma + 1);
			// The header is the text between "data:" and the first comma. If it ends in ";base64",
			// the data is unescaped and then Base64-decoded.
			if (header.ToLower().EndsWith(";base64"))
			{
				return Convert.FromBase64String(Uri.UnescapeDataString(data));
			}
			// percent-encoded bytes
			MemoryStream bytes = new MemoryStream();
			for (int i = 0; i < data.Length; i++)
			{
				// "a%20b" yields the bytes 61 20 62. Convert.ToByte throws when the two characters
				// after '%' are not hex digits.
				if (data[i] == '%' && i + 2 < data.Length)
				{
					bytes.WriteByte(Convert.ToByte(data.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					// Every other character is written as its UTF-8 bytes, so "é" gives two bytes.
					byte[] b = System.Text.Encoding.UTF8.GetBytes(data[i].ToString());
					bytes.Write(b, 0, b.Length);
				}
			}
			return bytes.ToArray();
		}
	}
}
