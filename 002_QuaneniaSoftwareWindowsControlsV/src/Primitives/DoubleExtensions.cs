using System;

namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Contains global extensions.
	/// </summary>
	internal static class DoubleExtensions {

		private const double DegreesToRadians = 0.017453292519943295;
		private const double RadiansToDegrees = 57.29577951308232;

		/// <summary>
		/// Converts radians to degrees.
		/// </summary>
		public static double ToDegrees(this double value) {
			return ToDegrees(value, false);
		}

		/// <summary>
		/// Converts radians to degrees.
		/// </summary>
		public static double ToDegrees(this double value, bool normalize) {
			double result = value * RadiansToDegrees;

			return normalize ? result.Normalize() : result;
		}

		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		public static double ToRadians(this double value) {
			return ToRadians(value, false);
		}

		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		public static double ToRadians(this double value, bool normalize) {
			double result = value * DegreesToRadians;

			return normalize ? result.NormalizeRadians() : result;
		}

		/// <summary>
		/// Normalizes degrees to fit between 0 and 360.
		/// </summary>
		public static double Normalize(this double value) {
			// Normalize value to fit between 0 and 360.
			while (value < 0) value += 360.0;
			while (value >= 360.0) value -= 360.0;

			return value;
		}

		/// <summary>
		/// Normalizes radians to fit between -Pi and Pi.
		/// </summary>
		public static double NormalizeRadians(this double value) {
			// Normalize value to fit between -Pi and Pi.
			while (value < -Math.PI) value += 2 * Math.PI;
			while (value >= Math.PI) value -= 2 * Math.PI;

			return value;
		}
	}
}
