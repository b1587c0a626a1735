using System;
using ElbevioNet;
using SD = System.Drawing;

namespace ElbevioNet {
	/// <summary>Custom HTML tag defined via the <c>&lt;customtag&gt;</c> element.</summary>
[JavaClassName("com.elbevio.CustomTag")]
	public class CustomTag : JavaWrapper {
		internal new const string JavaName = "com.elbevio.CustomTag";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal CustomTag(JavaObject java, Wrap wrap) : base(java) { }

		/// <summary>Creates the wrapper; instantiates the JVM custom tag.</summary>
		public CustomTag() : base(NewObject("com.elbevio.CustomTag")) { }
		/// <summary>
		/// Java constructor <c>CustomTag(String, FontCache, CustomTag)</c>.
		/// </summary>
		public CustomTag(String code, JavaObject fontCache, CustomTag prime) : base(NewObject("com.elbevio.CustomTag", code, fontCache, prime)) { }

		/// <summary>
		/// Java <c>getInstance(String, FontCache)</c>.
		/// </summary>
		public CustomTag GetInstance(String code, JavaObject fontCache) {
// Despite its name this is an instance call, so it needs an existing wrapper. The result is a new
// wrapper.
var __result = Invoke("getInstance", new object[]{code, fontCache});
return Conv.To<CustomTag>(__result);
}
		

		/// <summary>
		/// Java <c>setElement(Element)</c>.
		/// </summary>
		public void SetElement(JavaObject element) {
Invoke("setElement", new object[]{element});
}
		

		/// <summary>
		/// Java <c>getInnerCode()</c>.
		/// </summary>
		public String GetInnerCode() {
var __result = Invoke("getInnerCode", new object[]{});
return Conv.To<String>(__result);
}
		

		/// <summary>
		/// Java <c>setInnerCode(String)</c>.
		/// </summary>
		public void SetInnerCode(String code) {
Invoke("setInnerCode", new object[]{code});
}
		

		/// <summary>
		/// Java <c>getWidth(int)</c>.
		/// </summary>
		public int GetWidth(int @base) {
// @base is used because base is a C# keyword. It is passed as a Java int.
var __result = Invoke("getWidth", new object[]{@base});
return Conv.To<int>(__result);
}
		

		/// <summary>
		/// Java <c>getHeight(int)</c>.
		/// </summary>
		public int GetHeight(int @base) {
var __result = Invoke("getHeight", new object[]{@base});
return Conv.To<int>(__result);
}
		

		/// <summary>
		/// Java <c>setWidth(int)</c>.
		/// </summary>
		public void SetWidth(int width) {
Invoke("setWidth", new object[]{width});
}
		

		/// <summary>
		/// Java <c>setHeight(int)</c>.
		/// </summary>
		public void SetHeight(int height) {
Invoke("setHeight", new object[]{height});
}
		

		/// <summary>
		/// Java <c>paint(float, float, float, float, float, float, Graphics2D)</c>.
		/// </summary>
		public void Paint(float x, float y, float width, float height, float containerWidth, float containerHeight, JavaObject g) {
// Argument order must follow the Java signature. The floats stay boxed as float so the float
// overload is selected, and g must be a JVM Graphics2D.
Invoke("paint", new object[]{x, y, width, height, containerWidth, containerHeight, g});
}
		
		/// <summary>
		/// Java overload <c>paint(float, float, Graphics2D)</c>.
		/// </summary>
		public void Paint(float x, float y, JavaObject g) {
// The three-argument overload is told apart from the seven-argument one by argument count alone.
Invoke("paint", new object[]{x, y, g});
}
		

		/// <summary>
		/// Java <c>isEmptyTag()</c>.
		/// </summary>
		public bool IsEmptyTag() {
var __result = Invoke("isEmptyTag", new object[]{});
return Conv.To<bool>(__result);
}
		
	}
}
