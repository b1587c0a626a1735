using System;

namespace java.lang.refs
{
	/*
	 * A Reference that counts as expired once its referent has not been
	 * retrieved for sixty minutes.
	 */
	public class SoftReference : Reference
	{
		private DateTime timestamp;

		public SoftReference(object referent) : base(referent)
		{
			timestamp = DateTime.Now;
		}

		public override object Get()
		{
			object t = base.Get();
			if (t != null)
			{
				// Only a non-null retrieval restarts the sixty-minute window.
				timestamp = DateTime.Now;
			}
			return t;
		}

		public override bool Expired
		{
			get
			{
				TimeSpan ts = DateTime.Now.Subtract(timestamp);
                // The test is strictly greater, so exactly sixty minutes does not yet count as
                // expired.
                return (ts.TotalMinutes > 60);
			}
		}
	}
}
