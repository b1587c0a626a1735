using System;

namespace java.lang.refs
{
	/// <summary>
	/// Behaves the same as SoftReference.
	/// </summary>
    public class WeakReference : SoftReference
    {
        /// <summary>
        /// Creates a new weak reference that refers to the given object.
        /// </summary>
        /// <param name="referent">
        /// The associated object.
        /// </param>
        public WeakReference(object referent) : base(referent) { }
    }
}
