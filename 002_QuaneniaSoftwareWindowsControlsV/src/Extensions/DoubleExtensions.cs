namespace QuaneniaSoftware.Windows.Extensions {
	using System;

	/// <summary>
	/// Compares <see cref="Double"/> values within the rounding error of a double.
	/// </summary>
	internal static class DoubleExtensions {

		/// <summary>
		/// Determines whether two values are equal, or differ by less than a tolerance that grows
		/// with their magnitude.
		/// </summary>
		public static bool IsEffectivelyEqual(this double value1, double value2) {
			if (value1 == value2) return true;
			return Math.Abs(value1 - value2) < ((Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131E-16);
		}

		/// <summary>
		/// Determines whether the first value is less than, and not effectively equal to, the second.
		/// </summary>
		public static bool IsEffectivelyLessThan(this double value1, double value2) {
			return (value1 < value2) && !value1.IsEffectivelyEqual(value2);
		}

		/// <summary>
		/// Determines whether the first value is greater than, and not effectively equal to, the second.
		/// </summary>
		public static bool IsEffectivelyGreaterThan(this double value1, double value2) {
			return (value1 > value2) && !value1.IsEffectivelyEqual(value2);
		}

		/// <summary>
		/// Determines whether the first value is less than or effectively equal to the second.
		/// </summary>
		public static bool IsEffectivelyLessThanOrEqual(this double value1, double value2) {
			return (value1 < value2) || value1.IsEffectivelyEqual(value2);
		}

		/// <summary>
		/// Determines whether the first value is greater than or effectively equal to the second.
		/// </summary>
		public static bool IsEffectivelyGreaterThanOrEqual(this double value1, double value2) {
			return (value1 > value2) || value1.IsEffectivelyEqual(value2);
		}
	}
}
