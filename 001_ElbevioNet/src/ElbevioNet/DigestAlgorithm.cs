using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>Signature hash functions supported by the PAdES signer.</summary>
[JavaClassName("com.elbevio.pdf.sign.SigningOptions$DigestAlgorithm")]
	public class DigestAlgorithm : JavaWrapper {
		/// <summary>
		/// The '$' marks the nested Java class SigningOptions.DigestAlgorithm.
		/// </summary>
		internal new const string JavaName = "com.elbevio.pdf.sign.SigningOptions$DigestAlgorithm";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal DigestAlgorithm(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Enum constant name (e.g. <c>SHA256</c>).</summary>
		public new string EnumName => base.EnumName;

/// <summary>
/// Only these three constants are wrapped. Values() returns whatever the JVM enum defines.
/// </summary>
public static DigestAlgorithm SHA256 => Conv.To<DigestAlgorithm>(StaticConstant(JavaName, "SHA256"));
public static DigestAlgorithm SHA384 => Conv.To<DigestAlgorithm>(StaticConstant(JavaName, "SHA384"));
public static DigestAlgorithm SHA512 => Conv.To<DigestAlgorithm>(StaticConstant(JavaName, "SHA512"));

		/// <summary>All defined constants (Java <c>values()</c>).</summary>
		public static DigestAlgorithm[] Values() {
var __result = InvokeStatic(JavaName, "values", new object[]{});
return Conv.To<DigestAlgorithm[]>(__result);
}
		

		/// <summary>
		/// Java <c>valueOf(String)</c>.
		/// </summary>
		public static DigestAlgorithm ValueOf(String name) {
// Java matching is exact and case-sensitive, e.g. "SHA384"; null or unknown names are rejected.
var __result = InvokeStatic(JavaName, "valueOf", new object[]{name});
return Conv.To<DigestAlgorithm>(__result);
}

	}
}
