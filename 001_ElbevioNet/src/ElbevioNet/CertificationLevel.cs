/*
 * Wraps the JVM's nested certification-level enum for .NET. Each static property looks up one
 * constant by name through StaticConstant and converts it with Conv.To, while Values and ValueOf
 * forward to the enum's own static methods.
 */
using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>DocMDP certification levels.</summary>
[JavaClassName("com.elbevio.pdf.sign.SigningOptions$CertificationLevel")]
	public class CertificationLevel : JavaWrapper {
		/// <summary>
		/// The $ marks a nested Java class, and every static lookup in this class passes this name.
		/// </summary>
		internal new const string JavaName = "com.elbevio.pdf.sign.SigningOptions$CertificationLevel";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal CertificationLevel(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Enum constant name (e.g. <c>NOT_CERTIFIED</c>).</summary>
		public new string EnumName => base.EnumName;

/// <summary>
/// Each read repeats the lookup and the conversion.
/// </summary>
public static CertificationLevel NOT_CERTIFIED => Conv.To<CertificationLevel>(StaticConstant(JavaName, "NOT_CERTIFIED"));
public static CertificationLevel NO_CHANGES_ALLOWED => Conv.To<CertificationLevel>(StaticConstant(JavaName, "NO_CHANGES_ALLOWED"));
public static CertificationLevel FORM_FILLING_ALLOWED => Conv.To<CertificationLevel>(StaticConstant(JavaName, "FORM_FILLING_ALLOWED"));
public static CertificationLevel FORM_FILLING_AND_ANNOTATIONS_ALLOWED => Conv.To<CertificationLevel>(StaticConstant(JavaName, "FORM_FILLING_AND_ANNOTATIONS_ALLOWED"));

		/// <summary>All defined constants (Java <c>values()</c>).</summary>
		public static CertificationLevel[] Values() {
// Java's values() takes no arguments, hence the empty array.
var __result = InvokeStatic(JavaName, "values", new object[]{});
return Conv.To<CertificationLevel[]>(__result);
}
		

		/// <summary>
		/// Java <c>valueOf(String)</c>.
		/// </summary>
		public static CertificationLevel ValueOf(String name) {
// Java's enum valueOf matches names exactly, so no_changes_allowed is rejected.
var __result = InvokeStatic(JavaName, "valueOf", new object[]{name});
return Conv.To<CertificationLevel>(__result);
}

	}
}
