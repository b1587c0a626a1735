// Stands in for java.lang.Throwable as the Java bridge reports it ({"class","message","hierarchy","causes","trace"},
// read by ElbevioNet's JavaException.FromResponse): a Java exception class with its superclasses. The .NET exceptions
// of the engine and of this stand-in become the Java exception that the JVM would have thrown in their place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ElbevioBridge
{
    /// <summary>
    /// Attaches a Java class name to a .NET exception and turns any exception into the error map
    /// that a response carries. Describe passes the exception and each inner exception through
    /// Translate. Translate checks derived .NET types such as FileNotFoundException before their
    /// bases. Describe then follows Superclass upward from the class, stopping at the first name
    /// the table lacks. The trace is the class and message, followed by the "at " frames of the
    /// .NET stack trace.
    /// </summary>
    internal sealed class JavaThrowable : Exception
    {
        public JavaThrowable(string javaClass, string message, Exception cause = null) : base(message, cause)
        {
            JavaClass = javaClass;
        }

        public string JavaClass { get; }

        private static readonly Dictionary<string, string> Superclass = new Dictionary<string, string>
        {
            ["java.lang.Exception"] = "java.lang.Throwable",
            ["java.lang.RuntimeException"] = "java.lang.Exception",
            ["java.lang.ReflectiveOperationException"] = "java.lang.Exception",
            ["java.lang.ClassNotFoundException"] = "java.lang.ReflectiveOperationException",
            ["java.lang.NoSuchMethodException"] = "java.lang.ReflectiveOperationException",
            ["java.lang.NoSuchFieldException"] = "java.lang.ReflectiveOperationException",
            ["java.lang.IllegalAccessException"] = "java.lang.ReflectiveOperationException",
            ["java.lang.IllegalArgumentException"] = "java.lang.RuntimeException",
            ["java.lang.IllegalStateException"] = "java.lang.RuntimeException",
            ["java.lang.NullPointerException"] = "java.lang.RuntimeException",
            ["java.lang.UnsupportedOperationException"] = "java.lang.RuntimeException",
            ["java.lang.ClassCastException"] = "java.lang.RuntimeException",
            ["java.lang.ArithmeticException"] = "java.lang.RuntimeException",
            ["java.lang.IndexOutOfBoundsException"] = "java.lang.RuntimeException",
            ["java.lang.ArrayIndexOutOfBoundsException"] = "java.lang.IndexOutOfBoundsException",
            ["java.io.IOException"] = "java.lang.Exception",
            ["java.io.FileNotFoundException"] = "java.io.IOException",
            ["java.net.MalformedURLException"] = "java.io.IOException",
        };

        /// <summary>The error object of a response.</summary>
        internal static Dictionary<string, object> Describe(Exception e)
        {
            var (javaClass, message) = Translate(e);
            var hierarchy = new List<object>();
            for (var c = javaClass; Superclass.TryGetValue(c, out var super); c = super) hierarchy.Add(super);
            var causes = new List<object>();
            for (var cause = e.InnerException; cause != null; cause = cause.InnerException)
            {
                var (causeClass, causeMessage) = Translate(cause);
                causes.Add(causeMessage == null ? causeClass : causeClass + ": " + causeMessage);
            }
            var trace = new StringBuilder(message == null ? javaClass : javaClass + ": " + message);
            foreach (var frame in (e.StackTrace ?? "").Split('\n').Select(f => f.Trim()).Where(f => f.StartsWith("at ")))
                trace.Append("\n\t").Append(frame);
            return new Dictionary<string, object>
            {
                ["class"] = javaClass,
                ["message"] = message,
                ["hierarchy"] = hierarchy,
                ["causes"] = causes,
                ["trace"] = trace.ToString()
            };
        }

        private static (string, string) Translate(Exception e)
        {
            switch (e)
            {
                case JavaThrowable java: return (java.JavaClass, java.Message);
                case FileNotFoundException _: case DirectoryNotFoundException _: return ("java.io.FileNotFoundException", e.Message);
                case UriFormatException _: return ("java.net.MalformedURLException", e.Message);
                case IOException _: return ("java.io.IOException", e.Message);
                case ArgumentNullException _: case NullReferenceException _: return ("java.lang.NullPointerException", e.Message);
                case ArgumentException _: return ("java.lang.IllegalArgumentException", e.Message);
                case IndexOutOfRangeException _: return ("java.lang.ArrayIndexOutOfBoundsException", e.Message);
                case InvalidCastException _: return ("java.lang.ClassCastException", e.Message);
                case NotSupportedException _: case NotImplementedException _: return ("java.lang.UnsupportedOperationException", e.Message);
                case InvalidOperationException _: return ("java.lang.IllegalStateException", e.Message);
                case ArithmeticException _: return ("java.lang.ArithmeticException", e.Message);
                default: return ("java.lang.RuntimeException", e.GetType().FullName + ": " + e.Message);
            }
        }
    }
}
