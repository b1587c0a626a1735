/*
 * Base for providers that return a named resource as bytes or as a Uri. Callers hand in cookie,
 * session and servlet-context state through write-only properties, and subclasses read that state
 * from the protected fields.
 */
using System;
using com.elbevio.util;

namespace org.dorterex.cache
{
	public abstract class ResourceProvider
	{
		protected internal CookieManager cm;
		protected internal String sessionID;
		protected internal Object servletContext;
		protected internal String encoding;

		public abstract byte[] getResourceAsBytes(String resource, bool debug);

        public abstract Uri getResource(String resource);
	    
		public virtual CookieManager Cookies
		{
            set
            {
			
			    this.cm = value;
            }
		}
		

		public virtual String SessionID
		{
            set
            {
			    this.sessionID = value;
            }
		}
		

		public virtual System.Object ServletContext
		{
            set
            {
			    this.servletContext = value;
            }
		}
		

		public virtual String Encoding
		{
			
			// Returns the field as it stands; nothing in this class assigns it, so it stays null
			// unless a subclass sets it.
			get
			{
				return encoding;
			}
			
		}
	}
}
