using System;
using System.Collections.Specialized;
using System.Text;

namespace com.elbevio.util
{
	/// <summary>The client cookies sent along with every request for the document's resources.</summary>
	public class CookieManager
	{
		private readonly OrderedDictionary cookies = new OrderedDictionary();

		/// <summary>Stores a cookie; a cookie of the same name is replaced.</summary>
		public virtual void addCookie(string name, string value)
		{
			lock (cookies)
			{
				cookies[name] = value;
			}
		}

		/// <summary>The value of a Cookie request header ("a=1; b=2"), or null when no cookie is stored.</summary>
		public virtual string getCookieHeader()
		{
			lock (cookies)
			{
				if (cookies.Count == 0)
				{
					return null;
				}
				StringBuilder sb = new StringBuilder();
				foreach (System.Collections.DictionaryEntry e in cookies)
				{
					if (sb.Length > 0)
					{
						sb.Append("; ");
					}
					sb.Append(e.Key).Append('=').Append(e.Value);
				}
				return sb.ToString();
			}
		}
	}
}
