using System;

namespace org.dorterex.svg.parser
{
	/// <summary> An unchecked exception that is thrown when the SVG is considered invalid.</summary>
	public class SVGParseException : System.SystemException
	{
		/// <summary>Creates a new SVGParseException. </summary>
		/// <param name="s">The detail of the exception.
		/// </param>
		public SVGParseException(System.String s):base(s)
		{
		}
		
		/// <summary>Creates a new SVGParseException. </summary>
		/// <param name="s">The detail of the exception.
		/// </param>
		/// <param name="throwable"> The Throwable that's the cause of this exception.
		/// </param>
		public SVGParseException(System.String s, System.Exception throwable):base(s, throwable)
		{
		}
		
		/// <summary>Creates a new SVGParseException. </summary>
		/// <param name="throwable"> The Throwable that's the cause of this exception.
		/// </param>
		public SVGParseException(System.Exception throwable):base("", throwable)
		{
		}

	}
}
