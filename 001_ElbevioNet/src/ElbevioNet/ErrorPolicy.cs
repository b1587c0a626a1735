using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>How ELBEVIO reacts to parsing errors.</summary>
[JavaClassName("com.elbevio.Constants$ErrorPolicy")]
	public class ErrorPolicy : JavaWrapper {
		/// <summary>
		/// The '$' is the Java binary name of Constants.ErrorPolicy.
		/// </summary>
		internal new const string JavaName = "com.elbevio.Constants$ErrorPolicy";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal ErrorPolicy(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Enum constant name (e.g. <c>PEDANTIC</c>).</summary>
		public new string EnumName => base.EnumName;

/// <summary>
/// Values() returns the constants in Java declaration order. Use the wrapped constants rather than
/// comparing names.
/// </summary>
public static ErrorPolicy NONE => Conv.To<ErrorPolicy>(StaticConstant(JavaName, "NONE"));
public static ErrorPolicy RELAXED => Conv.To<ErrorPolicy>(StaticConstant(JavaName, "RELAXED"));
public static ErrorPolicy NORMAL => Conv.To<ErrorPolicy>(StaticConstant(JavaName, "NORMAL"));
public static ErrorPolicy PEDANTIC => Conv.To<ErrorPolicy>(StaticConstant(JavaName, "PEDANTIC"));
public static ErrorPolicy STRICT => Conv.To<ErrorPolicy>(StaticConstant(JavaName, "STRICT"));

		/// <summary>All defined constants (Java <c>values()</c>).</summary>
		public static ErrorPolicy[] Values() {
var __result = InvokeStatic(JavaName, "values", new object[]{});
return Conv.To<ErrorPolicy[]>(__result);
}
		

		/// <summary>
		/// Java <c>valueOf(String)</c>.
		/// </summary>
		public static ErrorPolicy ValueOf(String name) {
// The name must match exactly, e.g. "PEDANTIC"; unknown names and null are rejected.
var __result = InvokeStatic(JavaName, "valueOf", new object[]{name});
return Conv.To<ErrorPolicy>(__result);
}

	}
}
