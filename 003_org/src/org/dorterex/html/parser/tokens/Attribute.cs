namespace org.dorterex.html.parser.tokens
{
	/// <summary> An attribute of a start tag. The value is kept as written, with its quotes
	/// (FlatDocument.dequote removes them); an attribute written without a value is empty.
	/// </summary>
	public class Attribute
	{
		public System.String name;
		public System.String value_Renamed;
		
		public Attribute(System.String name, System.String value_Renamed)
		{
			this.name = name;
			this.value_Renamed = value_Renamed;
		}
		
		/// <summary> true if the attribute has no value (e.g. &lt;td nowrap&gt;)</summary>
		public virtual bool Empty
		{
			get
			{
				return value_Renamed == null;
			}
		}
	}
}
