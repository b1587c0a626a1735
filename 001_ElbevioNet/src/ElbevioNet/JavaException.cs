/*
 * Defines the exceptions the bridge raises: JavaException rebuilds a Java-side error from a
 * response's error map, BridgeException reports connection and setup failures, and
 * CallbackException wraps an error thrown by a .NET callback. FromResponse fills every missing
 * field with a default, so even a partial error map yields an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbevioNet
{
    /// <summary>A Java exception that came back from the bridge.</summary>
    public class JavaException : Exception
    {
        /// <summary>
        /// The .NET Message reads "class: message", while the raw parts stay available in the
        /// properties below.
        /// </summary>
        public JavaException(string message, string javaClass, IReadOnlyList<string> hierarchy, IReadOnlyList<string> causes, string javaTrace)
            : base(javaClass + ": " + message)
        {
            JavaMessage = message;
            JavaClass = javaClass;
            Hierarchy = hierarchy;
            Causes = causes;
            JavaTrace = javaTrace;
        }

        public string JavaClass { get; }

        /// <summary>The Java class hierarchy of the exception.</summary>
        public IReadOnlyList<string> Hierarchy { get; }

        public string JavaMessage { get; }
        public IReadOnlyList<string> Causes { get; }
        public string JavaTrace { get; }

        /// <summary>True when the exception is (or derives from) javaClass.</summary>
        public bool IsInstanceOf(string javaClass)
        {
            // Matches exact names only, either the thrown class itself or an entry of Hierarchy.
            return JavaClass == javaClass || Hierarchy.Contains(javaClass);
        }

        internal static JavaException FromResponse(IDictionary<string, object> error)
        {
            // Missing values default to an empty message and trace and to java.lang.Throwable as
            // the class; a present null is treated the same way.
            return new JavaException(
                error.TryGetValue("message", out var message) ? message?.ToString() ?? "" : "",
                error.TryGetValue("class", out var javaClass) ? javaClass?.ToString() ?? "java.lang.Throwable" : "java.lang.Throwable",
                AsList(error.TryGetValue("hierarchy", out var hierarchy) ? hierarchy : null),
                AsList(error.TryGetValue("causes", out var causes) ? causes : null),
                error.TryGetValue("trace", out var trace) ? trace?.ToString() ?? "" : "");
        }

        internal static IReadOnlyList<string> AsList(object v)
        {
            // A non-list value, including null, gives an empty list, and null elements become
            // empty strings.
            return v is IEnumerable<object> list ? list.Select(x => x?.ToString() ?? "").ToList() : new List<string>();
        }
    }

    public class BridgeException : Exception
    {
        public BridgeException(string message) : base(message) { }
        public BridgeException(string message, Exception inner) : base(message, inner) { }
    }

    public class CallbackException : Exception
    {
        /// <summary>
        /// Keeps the callback's exception as InnerException and repeats its message.
        /// </summary>
        public CallbackException(Exception inner) : base("a callback failed: " + inner.Message, inner) { }
    }
}
