// Stands in for the JVM's class loading and reflection as the Java bridge uses them (Class.forName, constructors,
// methods, fields, instanceof): Java class names map to the small C# classes marked [Java("name")] in this project,
// Java member names to their C# members (readHTML -> ReadHTML, width -> Width, hashCode -> GetHashCode).
// A class that is not here answers java.lang.ClassNotFoundException, a method java.lang.NoSuchMethodException,
// a field java.lang.NoSuchFieldException - as a 3.2.4 runtime answers for what it does not have.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ElbevioBridge
{
    /// <summary>The Java class a C# class stands in for, and that class's supertypes (for instanceof).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum)]
    internal sealed class JavaAttribute : Attribute
    {
        public JavaAttribute(string name, params string[] supertypes)
        {
            Name = name;
            Supertypes = supertypes;
        }

        public string Name { get; }
        public string[] Supertypes { get; }
    }

    internal static class JavaClasses
    {
        private static readonly Dictionary<string, Type> Types = typeof(JavaClasses).Assembly.GetTypes()
            .Where(t => t.GetCustomAttribute<JavaAttribute>() != null)
            .ToDictionary(t => t.GetCustomAttribute<JavaAttribute>().Name);

        private static readonly HashSet<string> Supertypes = new HashSet<string>(
            Types.Values.SelectMany(t => t.GetCustomAttribute<JavaAttribute>().Supertypes).Concat(JavaProxy.Interfaces));

        private static Type Find(string name)
        {
            return Types.TryGetValue(name, out var type) ? type : throw new JavaThrowable("java.lang.ClassNotFoundException", name);
        }

        internal static string NameOf(object value)
        {
            return value is JavaProxy proxy ? proxy.ClassName : value.GetType().GetCustomAttribute<JavaAttribute>()?.Name ?? "java.lang.Object";
        }

        internal static object Construct(string className, IList<object> args)
        {
            var type = Find(className);
            var (constructor, converted) = Pick(type.GetConstructors(), args, className + ".<init>");
            return ((ConstructorInfo)constructor).Invoke(BindingFlags.DoNotWrapExceptions, null, converted, null);
        }

        internal static object InvokeStatic(string className, string method, IList<object> args)
        {
            return Call(Find(className), null, method, args);
        }

        internal static object Invoke(object target, string method, IList<object> args)
        {
            // When the target's class does not override ToString, the toString answer below uses
            // the runtime identity hash even if GetHashCode is overridden, whereas Java's
            // Object.toString uses hashCode().
            if (target is JavaProxy proxy) return proxy.Invoke(method, args);
            // Object.toString: the class name and the identity hash
            if (method == "toString" && args.Count == 0 && target.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object))
                return NameOf(target) + "@" + RuntimeHelpers.GetHashCode(target).ToString("x");
            return Call(target.GetType(), target, method, args);
        }

        private static object Call(Type type, object target, string method, IList<object> args)
        {
            var name = CSharpName(method);
            // Only public methods the type declares itself are candidates, apart from ToString,
            // Equals and GetHashCode, whereas Java reflection also finds the public methods a
            // class inherits.
            var candidates = type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
                .Where(m => m.Name == name && !m.IsSpecialName
                    && (m.DeclaringType == type || name == "ToString" || name == "Equals" || name == "GetHashCode"));
            var (chosen, converted) = Pick(candidates, args, NameOf(type) + "." + method);
            return chosen.Invoke(target, BindingFlags.DoNotWrapExceptions, null, converted, null);
        }

        internal static object GetStatic(string className, string field)
        {
            var type = Find(className);
            if (type.IsEnum && Enum.GetNames(type).Contains(field)) return Enum.Parse(type, field);
            return Field(type, field, true).GetValue(null);
        }

        internal static object GetField(object target, string field)
        {
            return Field(target.GetType(), field, false).GetValue(target);
        }

        internal static void SetStatic(string className, string field, object value)
        {
            Assign(Field(Find(className), field, true), null, value);
        }

        internal static void SetField(object target, string field, object value)
        {
            Assign(Field(target.GetType(), field, false), target, value);
        }

        internal static bool IsInstance(object target, string className)
        {
            var names = target is JavaProxy proxy
                ? new[] { proxy.ClassName, proxy.Interface, "java.lang.reflect.Proxy", "java.lang.Object" }
                : new[] { NameOf(target) }.Concat(target.GetType().GetCustomAttribute<JavaAttribute>()?.Supertypes ?? Array.Empty<string>());
            // Only the supertypes listed on the class's own Java attribute count, not those of the
            // supertypes in turn, whereas Java's instanceof holds for every ancestor.
            if (names.Contains(className)) return true;
            if (!Types.ContainsKey(className) && !Supertypes.Contains(className)) throw new JavaThrowable("java.lang.ClassNotFoundException", className);
            return false;
        }

        // ---------------------------------------------------------------- reflection

        private static string NameOf(Type type) => type.GetCustomAttribute<JavaAttribute>()?.Name ?? type.Name;

        private static string CSharpName(string javaName)
        {
            if (javaName == "hashCode") return "GetHashCode";
            return javaName.Length == 0 ? javaName : char.ToUpperInvariant(javaName[0]) + javaName.Substring(1);
        }

        private static MemberInfo Field(Type type, string field, bool isStatic)
        {
            // DeclaredOnly leaves out inherited members, so a public field of a superclass answers
            // NoSuchFieldException here, where Java's Class.getField finds inherited public
            // fields; a property is tried before a field of the same name.
            var flags = BindingFlags.Public | BindingFlags.DeclaredOnly | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var name = CSharpName(field);
            return (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags)
                ?? throw new JavaThrowable("java.lang.NoSuchFieldException", field);
        }

        private static object GetValue(this MemberInfo member, object target)
        {
            return member is PropertyInfo property ? property.GetValue(target) : ((FieldInfo)member).GetValue(target);
        }

        private static void Assign(MemberInfo member, object target, object value)
        {
            var type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
            var writable = member is PropertyInfo property ? property.SetMethod?.IsPublic == true : !((FieldInfo)member).IsInitOnly && !((FieldInfo)member).IsLiteral;
            if (!writable) throw new JavaThrowable("java.lang.IllegalAccessException", "Can not set final field " + member.Name);
            if (!TryConvert(value, type, out var converted, out _))
                throw new JavaThrowable("java.lang.IllegalArgumentException", "Can not set " + member.Name + " to " + JavaType(value));
            if (member is PropertyInfo setter) setter.SetValue(target, converted);
            else ((FieldInfo)member).SetValue(target, converted);
        }

        /// <summary>The overload whose parameters take the arguments with the fewest widenings.</summary>
        private static (MethodBase, object[]) Pick(IEnumerable<MethodBase> candidates, IList<object> args, string description)
        {
            MethodBase best = null;
            object[] bestArgs = null;
            var bestCost = int.MaxValue;
            foreach (var candidate in candidates)
            {
                var parameters = candidate.GetParameters();
                if (parameters.Length != args.Count) continue;
                var converted = new object[args.Count];
                var cost = 0;
                var fits = true;
                for (var i = 0; i < args.Count && fits; i++)
                {
                    fits = TryConvert(args[i], parameters[i].ParameterType, out converted[i], out var c);
                    cost += c;
                }
                if (fits && cost < bestCost) { best = candidate; bestArgs = converted; bestCost = cost; }
            }
            if (best == null)
                throw new JavaThrowable("java.lang.NoSuchMethodException", description + "(" + string.Join(", ", args.Select(JavaType)) + ")");
            return (best, bestArgs);
        }

        /// <summary>Java's argument conversions: JSON numbers narrow to the parameter's type, objects must be instances.</summary>
        private static bool TryConvert(object value, Type type, out object result, out int cost)
        {
            result = value;
            cost = 0;
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value))
            {
                cost = type == typeof(object) ? 2 : 0;
                return true;
            }
            cost = 1;
            switch (value)
            {
                case long l when type == typeof(int) && l >= int.MinValue && l <= int.MaxValue: result = (int)l; return true;
                case long l when type == typeof(short) && l >= short.MinValue && l <= short.MaxValue: result = (short)l; return true;
                case long l when type == typeof(float): result = (float)l; cost = 2; return true;
                case long l when type == typeof(double): result = (double)l; cost = 2; return true;
                case double d when type == typeof(float): result = (float)d; return true;
                default: return false;
            }
        }

        private static string JavaType(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string _: return "java.lang.String";
                case long _: return "java.lang.Long";
                case double _: return "java.lang.Double";
                case bool _: return "java.lang.Boolean";
                case byte[] _: return "[B";
                case Stream _: return "java.io.OutputStream";
                default: return NameOf(value);
            }
        }
    }
}
