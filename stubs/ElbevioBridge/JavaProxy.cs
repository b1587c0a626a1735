// Stands in for the java.lang.reflect.Proxy objects that the Java bridge makes for the "proxy" op: each method of
// the interface calls back into .NET (ElbevioNet's Bridge.Proxy / Java.Proxy). A method returning void is sent as a
// callback that is not waited for; one returning a value waits for the "reply". The interfaces of the Java runtime
// that a caller can implement this way here: java.lang.Runnable (run) and java.util.concurrent.Callable (call).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ElbevioBridge
{
    internal sealed class JavaProxy
    {
        // interface -> (method, returns a value)
        private static readonly Dictionary<string, (string Method, bool Returns)> Methods = new Dictionary<string, (string, bool)>
        {
            ["java.lang.Runnable"] = ("run", false),
            ["java.util.concurrent.Callable"] = ("call", true),
        };

        internal static IEnumerable<string> Interfaces => Methods.Keys;

        private readonly Session _session;
        private readonly long _callback;

        private JavaProxy(Session session, string javaInterface, long callback)
        {
            _session = session;
            Interface = javaInterface;
            _callback = callback;
        }

        internal static JavaProxy Create(Session session, string javaInterface, long callback)
        {
            if (!Methods.ContainsKey(javaInterface)) throw new JavaThrowable("java.lang.ClassNotFoundException", javaInterface);
            return new JavaProxy(session, javaInterface, callback);
        }

        internal string Interface { get; }

        /// <summary>One proxy class per interface, as the JVM names them.</summary>
        internal string ClassName => "jdk.proxy1.$Proxy" + Methods.Keys.ToList().IndexOf(Interface);

        internal object Invoke(string method, IList<object> args)
        {
            var (name, returns) = Methods[Interface];
            if (method == name && args.Count == 0) return _session.Callback(_callback, args, returns);
            if (method == "toString" && args.Count == 0) return ClassName + "@" + RuntimeHelpers.GetHashCode(this).ToString("x");
            if (method == "hashCode" && args.Count == 0) return RuntimeHelpers.GetHashCode(this);
            if (method == "equals" && args.Count == 1) return ReferenceEquals(this, args[0]);
            throw new JavaThrowable("java.lang.NoSuchMethodException", ClassName + "." + method);
        }
    }
}
