using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Contains global extensions.
	/// </summary>
	internal static class PointExtensions {

		/// <summary>
		/// Returns the angle of the current point from another point
		/// </summary>
		/// <param name="point1">The first point.</param>
		/// <param name="point2">The second point.</param>
		/// <returns>
		/// An angle (in radians) between -Pi and Pi representing the angle from the first point to the second point.
		/// </returns>
		/// <remarks>
		/// This is the angle where the second point is at (0, 0).
		/// </remarks>
		public static double GetAngleFromPoint(this Point point1, Point point2) {
			if (point1 == point2) return 0;
			return Math.Atan2(point1.Y - point2.Y, point1.X - point2.X);
		}

		/// <summary>
		/// Returns the linear distance between two points using the Pythagorean theorem.
		/// </summary>
		/// <param name="point1">The first point.</param>
		/// <param name="point2">The second point.</param>
		/// <returns>
		/// The linear distance between the two points.
		/// </returns>
		public static double DistanceTo(this Point point1, Point point2) {
			if (point1 == point2) return 0;
			double deltaX = Math.Abs(point1.X - point2.X);
			double deltaY = Math.Abs(point1.Y - point2.Y);
			return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
		}

		/// <summary>
		/// Returns the point (X, Y) at a specific direction (in degrees) and distance from another point.
		/// </summary>
		/// <param name="point">The original point.</param>
		/// <param name="distance">The distance to the new point.</param>
		/// <param name="direction">The angle direction (in degrees) to the new point.</param>
		/// <returns>
		/// The new point at the specific direction (in degrees) and distance from another point.
		/// </returns>
		public static Point ResolvePoint(this Point point, double distance, double direction) {
			direction = direction.Normalize();
			Point result = new Point(0, 0);

			if (direction <= 90) {
				result.X = (distance * Math.Cos(direction.ToRadians())) + point.X;
				result.Y = (distance * Math.Sin(direction.ToRadians())) + point.Y;
			}
			else if (direction <= 180) {
				result.X = point.X - (distance * Math.Cos((180.0 - direction).ToRadians()));
				result.Y = (distance * Math.Sin((180.0 - direction).ToRadians())) + point.Y;
			}
			else if (direction <= 270) {
				result.X = point.X - (distance * Math.Cos((direction - 180.0).ToRadians()));
				result.Y = point.Y - (distance * Math.Sin((direction - 180.0).ToRadians()));
			}
			else {
				result.X = (distance * Math.Cos((360.0 - direction).ToRadians())) + point.X;
				result.Y = point.Y - (distance * Math.Sin((360.0 - direction).ToRadians()));
			}

			return result;
		}
	}
}
