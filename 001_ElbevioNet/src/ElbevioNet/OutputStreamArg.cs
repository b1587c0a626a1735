using System.IO;

namespace ElbevioNet {

    /// <summary>
    /// Wraps a .NET stream passed as an OutputStream argument: its index in the call's
    /// stream list is sent to the callee as an Output placeholder, and the bytes written
    /// to that placeholder stream come back with the method's result and are written to
    /// this stream per call.
    /// </summary>
    public sealed class OutputStreamArg {
        /// <summary>
        /// The constructor is internal, so the implicit conversion is the only public way to make
        /// one.
        /// </summary>
        internal OutputStreamArg(Stream stream) {
            Stream = stream;
        }

        internal Stream Stream { get; }

        /// <summary>
        /// This applies only where the parameter is typed OutputStreamArg. A Stream passed as plain
        /// object stays a Stream.
        /// </summary>
        public static implicit operator OutputStreamArg(Stream stream) => new OutputStreamArg(stream);
    }
}
