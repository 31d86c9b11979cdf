/*
 * Two helpers: a null-or-empty check callable on a string, and string formatting fixed to the
 * invariant culture.
 */
using System.Globalization;

namespace DORRINIA.NOC.QueueStatusEvaluator {
	internal static class DotNetExtensions {
		internal static bool IsNullOrEmpty( this string value ) {
			return string.IsNullOrEmpty( value );
		}

		internal static string FormatInvariant( string format, params object[] args ) {
			return string.Format( CultureInfo.InvariantCulture, format, args );
		}
	}
}
