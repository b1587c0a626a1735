/*
 * Holds one object and can drop it once it expires. Calling enqueue adds the instance to a shared
 * static list and, on the first call, starts a single background thread. Every second, that thread
 * takes the shared lock, removes each listed reference whose Expired is true, and clears its
 * referent. Expired is false by default, so only subclasses that override it are ever cleared, and
 * only after being enqueued.
 */
using System;
using System.Collections;
using System.Threading;

namespace java.lang.refs
{
	public abstract class Reference
	{
        /// The thing being referenced.
		private object referent;

        /// <summary>
        /// References registered for expiry checking by the background
        /// checker thread.
        /// </summary>
        private static ArrayList refsToCheck;

		internal Reference(object o)
		{
			referent = o;
		}

        //        Locker + refsToCheck are synchronised

        private static readonly string locker = "Locker";

		public virtual object Get()
		{
			return referent;
		}

		public virtual void clear()
		{
			referent = null;
		}

        /// <summary>
        /// Checks registered references and clears the expired ones.
        /// </summary>
        private class QueueMgr
        {
            public void Run()
            {
                do
                {
                    try
                    {
                        lock (locker)
                        {
                            for (int i = 0; i < refsToCheck.Count; i++)
                            {
                                Reference reference = (Reference)refsToCheck[i];
                                if (reference.Expired)
                                {
                                    refsToCheck.RemoveAt(i);
                                    // Steps back after RemoveAt so the element that shifted into
                                    // slot i is not skipped; e.g. removing index 2 of 5 moves the
                                    // old index 3 into index 2, which is checked next.
                                    i--;
                                    reference.finalize();
                                }
                            }
                        }
                        Thread.Sleep(1000);
                    }
                    catch (Exception)
                    {
                        // Any exception, such as an interrupted Sleep, ends the loop and the
                        // checking thread for good.
                        break;
                    }
                }
                while (true);
            }
        }

		/// <summary>
		/// Overridden by subclasses that can expire.
		/// </summary>
		public virtual bool Expired
		{
			get
			{
				return false;
			}
		}

        internal void enqueue()
        {
            lock (locker)
            {
                // The list is created and the thread started together, once, inside the lock, so
                // Run never sees a null list.
                if (refsToCheck == null)
                {
                    refsToCheck = new ArrayList();
                    QueueMgr mgr = new QueueMgr();
                    Thread t = new Thread(new ThreadStart(mgr.Run));
                    t.IsBackground = true;
                    t.Start();
                }
                refsToCheck.Add(this);
            }
        }

        internal void finalize()
        {
            clear();
        }
	} // end of class Reference
}
