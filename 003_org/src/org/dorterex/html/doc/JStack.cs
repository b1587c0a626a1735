using System;
using System.Collections;

namespace org.dorterex.html.doc
{
	/// <summary>java.util.Stack: a Vector (bottom at index 0) with push, pop and peek at its end.</summary>
	public class JStack : ArrayList
	{
		public virtual object Push(object item)
		{
			Add(item);
			return item;
		}

		public virtual object Pop()
		{
			object item = Peek();
			RemoveAt(Count - 1);
			return item;
		}

		public virtual object Peek()
		{
			if (Count == 0)
			{
				throw new InvalidOperationException("the stack is empty");
			}
			return this[Count - 1];
		}
	}
}
