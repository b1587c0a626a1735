/*
 * Holds an SVG text element as a list of spans, with itself as the first span when built from
 * properties. addSpan opens a child span that joins the list and becomes current on a stack, and
 * endSpan closes it; text set here goes to the open span still lacking text.
 */
using System;
using System.Collections;

namespace org.dorterex.svg.parser
{
    public class Text : TextSpan
	{
		public System.Collections.ArrayList spans;
		private System.Collections.Stack currentSpans;
		
		private void  InitBlock()
		{
			spans = new System.Collections.ArrayList();
			currentSpans = new System.Collections.Stack();
		}

		override public System.String TheText {
			get {
				return base.TheText;
			}
			set {
				// Whitespace-only content is dropped, so formatting between tags adds no span.
				if (value.Trim().Length == 0) 
				{
					return ;
				}
				
				if (currentSpans.Count > 0 && ((TextSpan) currentSpans.Peek()).text == null)
				{
        		((TextSpan) currentSpans.Peek()).TheText = value;
				}
				else
				{
					// Once the list holds more than one span, later text gets a new span with this
					// element's style and no position; the recursive call then fills it through
					// the stack branch.
					if (spans.Count > 1)
					{
						addSpan(props.cloneStyle());
						TheText = value;
					}
					else
					{
						base.TheText = value;
					}
				}
			}
		}

		public Text():base() {
			InitBlock();
		}
		
		public Text(TextProperties pp):base(pp) {
			InitBlock();
			spans.Add(this);
		}

        virtual public void addSpan(TextProperties pp)
        {
            TextSpan s = new TextSpan(pp);
            spans.Add(s);
            currentSpans.Push(s);
            s.parent = this;
        }

        virtual public void endSpan()
        {
            currentSpans.Pop();
        }

		override public System.String ToString()
		{
			System.String t = "";
			System.Collections.IEnumerator it = spans.GetEnumerator();
			while (it.MoveNext())
			{
				TextSpan span = (TextSpan) it.Current;
				t = t + span.asString() + "\n";
			}
			// Substring drops the trailing newline after the last span.
			return "[" + t.Substring(0, (t.Length - 1) - (0)) + "]";
		}
	}
}
