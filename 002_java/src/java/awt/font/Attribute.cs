using System;

namespace java.awt.font
{
	/// <summary>An <code>Attribute</code> is used as the identification object of  an attribute. </summary>
	/// <remarks>
	/// An <code>Attribute</code> is used as the identification object of
	/// an attribute.  It is paired with the attribute value to form an
	/// attribute.  Subclasses define specific groups of attributes and
	/// corresponding values.
	/// </remarks>
	public class Attribute
	{
		/// <summary>
		/// Only the constructor sets this, so each instance keeps one fixed name.
		/// </summary>
		private string name;

		/// <summary>Sets the name for this instance.</summary>
		/// <remarks>
		/// Sets the name for this instance.  Used by subclasses to
		/// specify the name of the attribute.
		/// </remarks>
		/// <param name="name">The name of the attribute.</param>
		protected internal Attribute(string name)
		{
			// There is no null check, so a null name is stored as given and shows as empty text
			// between the parentheses in ToString.
			this.name = name;
		}

        /// <summary>
        /// The input method segment attribute.
        /// </summary>
        public static readonly Attribute INPUT_METHOD_SEGMENT = new Attribute(
		    "input_method_segment");

        /// <summary>
        /// The reading attribute.
        /// </summary>
        public static readonly Attribute READING = new Attribute("reading");

        /// <summary>
        /// The language attribute.
        /// </summary>
        public static readonly Attribute LANGUAGE = new Attribute("language");

        /// <summary>Returns the name of this attribute.</summary>
        /// <remarks>Returns the name of this attribute.</remarks>
        /// <returns>the name of the attribute.</returns>
        protected internal virtual string Name { get { return name; } }

		/// <summary>
		/// Returns the name to help with debugging.
		/// </summary>
		/// <remarks>Returns the name to help with debugging.</remarks>
		/// <returns>
		/// a descriptive <code>String</code> to identify this
		/// <code>Attribute</code>.
		/// </returns>
		public override string ToString()
		{
            // Uses the runtime type, so a subclass instance prints its own full type name; for
            // example, READING prints "java.awt.font.Attribute(reading)".
            return this.GetType().FullName + "(" + name + ")";
		}
	}
}
