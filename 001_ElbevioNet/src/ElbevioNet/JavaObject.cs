using System;

namespace ElbevioNet {

    /// <summary>
    /// A live object on the JVM side of a <see cref="Bridge"/>. The object is released when the
    /// .NET reference is finalized.
    /// </summary>
    public sealed class JavaObject : System.Dynamic.DynamicObject {
        private readonly Bridge _bridge;

        internal JavaObject(Bridge bridge, int handle, string javaClassName, string enumName) {
            _bridge = bridge;
            Handle = handle;
            JavaClassName = javaClassName;
            EnumName = enumName;
        }

        /// <summary>
        /// This runs on the finalizer thread at a time the GC chooses. Wrappers hold this object,
        /// so the handle lives as long as any wrapper does.
        /// </summary>
        ~JavaObject() { _bridge.Release(Handle); }

        internal int Handle { get; }

        /// <summary>
        /// The actual Java class of the object, which may be a subclass of the declared return
        /// type.
        /// </summary>
        public string JavaClassName { get; }

        /// <summary>
        /// For an enum constant, its name; otherwise null.
        /// </summary>
        public string EnumName { get; }

        public Bridge Bridge => _bridge;

        /// <summary>
        /// Invokes a method and returns the result as it comes off the bridge.
        /// </summary>
        public object Call(string method, params object[] args) => _bridge.Call(this, method, args);

        /// <summary>
        /// Invokes a method and converts the result to the exact .NET type.
        /// </summary>
        public T Call<T>(string method, params object[] args) => Conv.To<T>(_bridge.Call(this, method, args));

        public object Get(string field) => _bridge.GetField(this, field);

        public void Set(string field, object value) => _bridge.SetField(this, field, value);

        public bool IsInstanceOf(string javaClass) => _bridge.IsInstanceOf(this, javaClass);

        /// <summary>
        /// This object wrapped in the .NET wrapper class T.
        /// </summary>
        public T As<T>() where T : JavaWrapper => Conv.To<T>(this);

        /// <summary>
        /// A null or non-string result gives an empty string.
        /// </summary>
        public override string ToString() => _bridge.Call(this, "toString") as string ?? "";

        /// <summary>
        /// Java equals.
        /// </summary>
        public override bool Equals(object obj) =>
            ReferenceEquals(this, obj) || obj != null && Equals(_bridge.Call(this, "equals", obj), true);

        /// <summary>
        /// This matches Java equals, so these work as dictionary keys, at the cost of a bridge call
        /// per hash. A null result throws.
        /// </summary>
        public override int GetHashCode() => Convert.ToInt32(_bridge.Call(this, "hashCode"));

        public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder,
                object[] args, out object result) {
            // Every dynamic call goes to the bridge, and argument conversion happens there.
            result = _bridge.Call(this, binder.Name, args ?? Array.Empty<object>());
            return true;
        }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result) {
            result = _bridge.GetField(this, binder.Name);
            return true;
        }

        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value) {
            _bridge.SetField(this, binder.Name, value);
            return true;
        }

        public override bool TryConvert(System.Dynamic.ConvertBinder binder, out object result) {
            // A cast to string uses Java toString.
            if (binder.Type == typeof(string)) { result = ToString(); return true; }
            if (typeof(JavaWrapper).IsAssignableFrom(binder.Type)) {
                result = Conv.To(binder.Type, this);
                return true;
            }
            // Other target types fall back to the base class, which refuses, so the runtime raises
            // a binder error.
            return base.TryConvert(binder, out result);
        }
    }
}
