namespace QuaneniaSoftware.Windows.Extensions {
	using System;
	using System.Windows;

	/// <summary>
	/// Contains helpers for <see cref="Point"/> values.
	/// </summary>
	internal static class PointExtensions {

		/// <summary>
		/// Determines whether both coordinates of two points are effectively equal.
		/// </summary>
		public static bool IsEffectivelyEqual(Point point1, Point point2) {
			return point1.X.IsEffectivelyEqual(point2.X) && point1.Y.IsEffectivelyEqual(point2.Y);
		}

		/// <summary>
		/// Returns the point halfway between two points.
		/// </summary>
		public static Point Midpoint(Point point1, Point point2) {
			return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
		}

		/// <summary>
		/// Determines whether a point lies within the specified distance of another point.
		/// </summary>
		public static bool IsWithin(this Point point1, Point point2, double tolerance) {
			return (point1 - point2).Length <= tolerance;
		}
	}
}
