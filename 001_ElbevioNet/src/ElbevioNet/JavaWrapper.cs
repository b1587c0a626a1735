using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace ElbevioNet {

    /// <summary>
    /// Base class of the .NET wrappers over ELBEVIO's Java classes. Every instance holds the
    /// <see cref="JavaObject"/> it was built from.
    /// </summary>
    public abstract class JavaWrapper {

        /// <summary>
        /// A marker passed to wrapper constructors by <see cref="Conv"/> when it wraps an
        /// existing object.
        /// </summary>
        protected internal sealed class Wrap {
            /// <summary>
            /// A private constructor and a single internal instance mean only this assembly can
            /// supply a non-null Wrap.
            /// </summary>
            private Wrap() { }

            internal static readonly Wrap Instance = new Wrap();
        }

        /// <summary>
        /// Keyed weakly by bridge, so cached constants never cross bridges and go away with their
        /// bridge.
        /// </summary>
        private static readonly ConditionalWeakTable<Bridge, ConcurrentDictionary<string, object>> Constants =
            new ConditionalWeakTable<Bridge, ConcurrentDictionary<string, object>>();

        protected JavaWrapper(JavaObject java) {
            Java = java ?? throw new ArgumentNullException(nameof(java));
        }

        /// <summary>
        /// The object this wrapper was built from.
        /// </summary>
        public JavaObject Java { get; }

        /// <summary>
        /// The name of an enum constant this wrapper was built from, else null.
        /// </summary>
        public string EnumName => Java.EnumName;

        /// <summary>
        /// Every helper here uses the default bridge, whichever bridge Java came from.
        /// </summary>
        protected static Bridge B => Bridge.Default;

        protected static JavaObject NewObject(string javaClass, params object[] args) =>
            B.New(javaClass, args);

        protected object Invoke(string method, params object[] args) => B.Call(Java, method, args);

        protected static object InvokeStatic(string javaClass, string method, params object[] args) =>
            B.CallStatic(javaClass, method, args);

        /// <summary>
        /// Invokes a method with stream arguments (<see cref="OutputStreamArg"/>): the stream
        /// argument goes over the wire as a placeholder and the bytes the callee writes to
        /// it are shipped back and written here.
        /// </summary>
        protected object InvokeWithStreams(string method, params object[] args) {
            List<Stream> streams = Prepare(args, out object[] converted);
            object result = B.Call(Java, method, converted, out IList<byte[]> outputs);
            // Bytes are written only after the call returns. If the call throws, no stream
            // receives anything.
            Deliver(streams, outputs);
            return result;
        }

        protected static object InvokeStaticWithStreams(string javaClass, string method, params object[] args) {
            List<Stream> streams = Prepare(args, out object[] converted);
            object result = B.CallStatic(javaClass, method, converted, out IList<byte[]> outputs);
            Deliver(streams, outputs);
            return result;
        }

        private static List<Stream> Prepare(object[] args, out object[] converted) {
            List<Stream> streams = new List<Stream>();
            // The clone keeps the caller's array unchanged.
            converted = (object[]) args.Clone();
            for (int i = 0; i < converted.Length; i++)
                if (converted[i] is OutputStreamArg stream) {
                    // The placeholder carries the position among the stream arguments, e.g. (s1,
                    // 5, s2) becomes (Output(0), 5, Output(1)).
                    converted[i] = new Output(streams.Count);
                    streams.Add(stream.Stream);
                }
            return streams;
        }

        private static void Deliver(List<Stream> targets, IList<byte[]> outputs) {
            for (int i = 0; i < targets.Count; i++) {
                // Outputs match streams by index, and a missing or null entry writes nothing.
                byte[] bytes = i < outputs.Count ? outputs[i] : null;
                if (bytes != null) targets[i].Write(bytes, 0, bytes.Length);
            }
        }

        protected static object StaticConstant(string javaClass, string field) =>
            Constants.GetOrCreateValue(B).GetOrAdd(javaClass + "#" + field, _ => B.GetField(javaClass, field));

        protected static object GetStatic(string javaClass, string field) => B.GetField(javaClass, field);

        protected static void SetStatic(string javaClass, string field, object value) =>
            B.SetField(javaClass, field, value);

        protected object GetField(string field) => B.GetField(Java, field);

        protected void SetField(string field, object value) => B.SetField(Java, field, value);

        public override string ToString() => Java.ToString();

        public override bool Equals(object obj) => obj is JavaWrapper other
            ? Java.Equals(other.Java)
            : obj is JavaObject o && Java.Equals(o);

        public override int GetHashCode() => Java.GetHashCode();
    }
}
