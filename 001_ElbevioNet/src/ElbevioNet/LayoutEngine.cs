using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>Selects the layout engine generation.</summary>
[JavaClassName("com.elbevio.Constants$LayoutEngine")]
	public class LayoutEngine : JavaWrapper {
		/// <summary>
		/// The '$' is the Java binary name of Constants.LayoutEngine.
		/// </summary>
		internal new const string JavaName = "com.elbevio.Constants$LayoutEngine";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal LayoutEngine(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Enum constant name (e.g. <c>v40</c>).</summary>
		public new string EnumName => base.EnumName;

/// <summary>
/// Lowercase 'v' as in Java. ValueOf needs "v40" or "v42" exactly.
/// </summary>
public static LayoutEngine v40 => Conv.To<LayoutEngine>(StaticConstant(JavaName, "v40"));
public static LayoutEngine v42 => Conv.To<LayoutEngine>(StaticConstant(JavaName, "v42"));

		/// <summary>All defined constants (Java <c>values()</c>).</summary>
		public static LayoutEngine[] Values() {
var __result = InvokeStatic(JavaName, "values", new object[]{});
return Conv.To<LayoutEngine[]>(__result);
}
		

		/// <summary>
		/// Java <c>valueOf(String)</c>.
		/// </summary>
		public static LayoutEngine ValueOf(String name) {
// Java rejects unknown names and null.
var __result = InvokeStatic(JavaName, "valueOf", new object[]{name});
return Conv.To<LayoutEngine>(__result);
}

	}
}
