/*
 * Reads four unit-conversion floats from the JVM Dimensions class. Each property looks up its
 * field by name through StaticConstant and converts it with Conv.To<float>, repeating the lookup
 * on every read.
 */
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>Unit conversion constants.</summary>
[JavaClassName("com.elbevio.Dimensions")]
	public class Dimensions : JavaWrapper {
		internal new const string JavaName = "com.elbevio.Dimensions";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal Dimensions(JavaObject java, Wrap wrap) : base(java) { }

/// <summary>
/// The values are float, so conversions built from them carry float precision.
/// </summary>
public static float MM_PER_INCH => Conv.To<float>(StaticConstant(JavaName, "MM_PER_INCH"));
public static float POINTS_PER_MM => Conv.To<float>(StaticConstant(JavaName, "POINTS_PER_MM"));
public static float POINTS_PER_INCH => Conv.To<float>(StaticConstant(JavaName, "POINTS_PER_INCH"));
public static float PIXELS_PER_POINT => Conv.To<float>(StaticConstant(JavaName, "PIXELS_PER_POINT"));
}
}
