namespace org.dorterex.html.parser.tokens
{
	/// <summary> The flat list of HtmlElements of a document. A cleared element leaves a null
	/// in its place, so that the indexes of the others stay as they are.
	/// </summary>
	public class Elements : System.Collections.ArrayList
	{
		public virtual void  clear(int index)
		{
			this[index] = null;
		}
		
		public virtual void  insert(int index, HtmlElement el)
		{
			Insert(index, el);
		}
	}
}
