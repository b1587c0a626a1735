/*
 * Error type the installer throws when resolving, downloading or verifying a release fails,
 * optionally wrapping the cause.
 */
using System;

namespace ElbevioNet
{
    public class InstallException : Exception
    {
        public InstallException(string message) : base(message) { }
        public InstallException(string message, Exception inner) : base(message, inner) { }
    }
}
