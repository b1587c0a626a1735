/*
 * Stores one run of SVG text with its properties and parent, normalising whitespace as text is
 * set; also offers milliseconds since the Unix epoch in UTC.
 */
using System;

namespace org.dorterex.svg.parser
{
    internal static class CurrentMillis
    {
        private static readonly DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long Millis
        {
            get { return (long)((DateTime.UtcNow - Jan1St1970).TotalMilliseconds); }
        }
    }

    public class TextSpan
    {
		public TextSpan parent;
        public System.String text;
		public TextProperties props;

        virtual public System.String TheText {
			get {
				return text;
			}
			set {
				// Tabs and line breaks become spaces, runs of spaces shrink to one, and ends are
				// trimmed: "a\n\tb " gives "a b".
				value = value.Replace("\n", " ");
				value = value.Replace("\r", " ");
				value = value.Replace("\t", " ");
				// remove double spaces
				while (value.IndexOf("  ") >= 0)
				value = value.Replace("  ", " ");
				text = value.Trim();
			}
		}

		public TextSpan() {
			
		}

		public TextSpan(TextProperties pp) {
			props = pp;
		}

		public virtual string asString() {
			return props.x + ", " + props.y + " " + 
				props.fillColor + ": " + text;
		}
    }
}
