using System;

namespace ElbevioNet {

    /// <summary>
    /// A proxy for a Java class, usable from dynamic .NET code:
    /// <code>dynamic scheduler = Java.Class("java.util.concurrent.ScheduledThreadPoolExecutor").New(1);</code>
    /// Static methods and fields are exposed as dynamic members, constructors as New.
    /// </summary>
    public sealed class JavaClass : System.Dynamic.DynamicObject {
        private readonly Bridge _bridge;

        internal JavaClass(Bridge bridge, string name) {
            _bridge = bridge;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public JavaObject New(params object[] args) => _bridge.New(Name, args);

        /// <summary>
        /// Real members bind before TryInvokeMember, so a Java static named Call, Get or Set is
        /// reachable only through Call("name").
        /// </summary>
        public object Call(string method, params object[] args) => _bridge.CallStatic(Name, method, args);

        public object Get(string field) => _bridge.GetField(Name, field);

        public void Set(string field, object value) => _bridge.SetField(Name, field, value);

        public override string ToString() => Name;

        public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder,
                object[] args, out object result) {
            // Both spellings construct, so a static Java method named New or new can only be
            // reached through Call.
            result = binder.Name == "New" || binder.Name == "new"
                ? _bridge.New(Name, args ?? Array.Empty<object>())
                : _bridge.CallStatic(Name, binder.Name, args ?? Array.Empty<object>());
            // Always true: every name goes to the bridge, and unknown members fail there rather
            // than in the binder.
            return true;
        }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result) {
            // Any property read is treated as a static field read.
            result = _bridge.GetField(Name, binder.Name);
            return true;
        }

        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value) {
            _bridge.SetField(Name, binder.Name, value);
            return true;
        }
    }

    public static class Java {
        /// <summary>
        /// A dynamic proxy for a Java class on the default bridge.
        /// </summary>
        public static JavaClass Class(string name) => Bridge.Default.Class(name);

        /// <summary>
        /// A Java object implementing an interface, with method calls delivered to the callback.
        /// </summary>
        public static JavaObject Proxy(string javaInterface, Action<System.Collections.Generic.IList<object>> callback) =>
            Bridge.Default.Proxy(javaInterface, callback);

        public static JavaObject Proxy(string javaInterface,
                Func<System.Collections.Generic.IList<object>, object> callback) =>
            Bridge.Default.Proxy(javaInterface, callback);
    }
}
