namespace org.dorterex.html.parser.tokens
{
	/// <summary> The attributes of a start tag, in the order they are written.</summary>
	public class Attributes : System.Collections.ArrayList
	{
		public Attributes()
		{
		}
		
		public Attributes(System.Collections.ICollection c) : base(c)
		{
		}
	}
}
