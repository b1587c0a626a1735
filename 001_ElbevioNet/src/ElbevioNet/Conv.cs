using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ElbevioNet {

    /// <summary>
    /// Conversions between dynamically typed values as they come off the bridge and the
    /// exact static .NET types the wrappers expose.
    /// </summary>
    public static class Conv {
        /// <summary>
        /// The unboxing cast needs the boxed value to be exactly T, which the primitive branch
        /// below provides through ChangeType.
        /// </summary>
        public static T To<T>(object value) => (T) To(typeof(T), value);

        public static object To(Type type, object value) {
            // A null becomes the type's default: 0 for int, false for bool, and null for a
            // reference or nullable type.
            if (value is null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(object)) {
                // a handle whose Java class has a wrapper comes back in that wrapper
                if (value is JavaObject handle && WrapperTypes.TryGetValue(handle.JavaClassName, out Type handleType))
                    return Wrap(handleType, handle);
                // a non-empty list whose elements are all handles of one wrapped Java class
                // comes back as an array of that wrapper
                if (value is System.Collections.IList jlist && jlist.Count > 0 &&
                    jlist.Cast<object>().All(x => x is JavaObject jo && WrapperTypes.ContainsKey(jo.JavaClassName))) {
                    // Handles of several different wrapped classes give no array, and the list
                    // falls through unchanged.
                    List<string> names = jlist.Cast<JavaObject>().Select(j => j.JavaClassName).Distinct().ToList();
                    if (names.Count == 1 && WrapperTypes.TryGetValue(names[0], out Type elemType)) {
                        Array array = Array.CreateInstance(elemType, jlist.Count);
                        for (int i = 0; i < jlist.Count; i++)
                            array.SetValue(Wrap(elemType, (JavaObject) jlist[i]), i);
                        return array;
                    }
                }
                return value;
            }
            // A value that already fits is returned as is, so asking for JavaObject never wraps
            // it.
            if (type.IsInstanceOfType(value)) return value;
            if (typeof(JavaWrapper).IsAssignableFrom(type) && value is JavaObject om) {
                // the wrapper for the object's own class is used when it fits the declared
                // type, else the declared type
                if (WrapperTypes.TryGetValue(om.JavaClassName, out Type actual) && type.IsAssignableFrom(actual))
                    return Wrap(actual, om);
                return Wrap(type, om);
            }
            // Elements convert recursively, so nested lists become jagged arrays and handles
            // become wrappers.
            if (type.IsArray && value is System.Collections.IList list) {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, list.Count);
                for (int i = 0; i < list.Count; i++) array.SetValue(To(element, list[i]), i);
                return array;
            }
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            // Unwrapping Nullable lets int? convert exactly like int.
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsPrimitive || underlying == typeof(decimal))
                return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            // Anything else passes through, and the cast in To<T> then throws if it does not fit.
            return value;
        }

        // wrapper types keyed by the Java class name they declare
        private static readonly Dictionary<string, Type> WrapperTypes = typeof(JavaWrapper).Assembly.GetTypes()
            .Where(t => typeof(JavaWrapper).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => new { Type = t, Attribute = t.GetCustomAttribute<JavaClassNameAttribute>() })
            .Where(x => x.Attribute != null)
            .ToDictionary(x => x.Attribute.Name, x => x.Type);

        public static IReadOnlyList<T> ToList<T>(object value) {
            if (value is null) return Array.Empty<T>();
            // A Java collection is turned into an array on the JVM side first, so the array branch
            // can convert it.
            if (value is JavaObject collection) value = collection.Call("toArray");
            return To<T[]>(value);
        }

        public static IReadOnlyDictionary<string, string> ToDictionary(object value) {
            var result = new Dictionary<string, string>();
            if (value is JavaObject map) {
                IReadOnlyList<string> keys = ToList<string>(map.Call("keySet"));
                IReadOnlyList<string> values = ToList<string>(map.Call("values"));
                // Keys and values pair by position, which is only correct when both iterate the
                // map in the same order. Surplus entries on the longer side are dropped.
                for (int i = 0; i < keys.Count && i < values.Count; i++) result[keys[i]] = values[i];
            } else if (value is IDictionary<string, object> dictionary) {
                foreach (KeyValuePair<string, object> pair in dictionary) result[pair.Key] = To<string>(pair.Value);
            }
            return result;
        }

        private static object Wrap(Type type, JavaObject java) {
            // This fails with a message naming both classes when the declared type is abstract and
            // no wrapper of the object's own class fits it.
            if (type.IsAbstract) throw new InvalidCastException(
                "cannot wrap " + java.JavaClassName + " as abstract " + type.Name);
            // NonPublic lets wrappers keep their (JavaObject, Wrap) constructor hidden, and the
            // Wrap marker selects that constructor.
            return Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
                null, new object[] { java, JavaWrapper.Wrap.Instance }, null);
        }
    }

    /// <summary>
    /// Names the Java class a wrapper type mirrors, used by the Java-to-.NET conversion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassNameAttribute : Attribute {
        public JavaClassNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
