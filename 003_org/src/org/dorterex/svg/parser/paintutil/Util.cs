/*
 * Version checks that answer false for every input.
 */
namespace org.dorterex.svg.parser.paintutil {
	public class Util {
		
		public static bool JdkVersionOlder16 {get {
			return false;
		}}

		public static bool isVersionOlder(int minorVersionNumber) {
			return false;
		}
	}
}
