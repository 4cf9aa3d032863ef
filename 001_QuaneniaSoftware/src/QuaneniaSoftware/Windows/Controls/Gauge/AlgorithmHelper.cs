using System;
using System.Windows;
namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Contains helper methods used for algorithmic calculations.
	/// </summary>
	internal static class AlgorithmHelper {
		public const double DegreesToRadians = 0.017453292519943295;
		public const double RadiansToDegrees = 57.29577951308232;
		/// <summary>
		/// Calculates the angle (in degrees) of the line running from the first point to the second point.
		/// </summary>
		public static double GetVectorAngle(Point startPoint, Point endPoint) {
			double dx = endPoint.X - startPoint.X;
			double dy = endPoint.Y - startPoint.Y;
			// Check if the angle is 0, 90, 180 or 270 degrees
			// Otherwise we run into trouble with the Tan function
			if (dx > 0 && dy == 0) {
				return 0;
			}
			if (dx == 0 && dy > 0) { // 90
				return 90;
			}
			if (dx < 0 && dy == 0) { // 180
				return 180;
			}
			if (dx == 0 && dy < 0) { // 270
				return 270;
			}
			if (dx > 0 && dy > 0) { // 1st quadrent
				return Math.Atan(Math.Abs(dy / dx)) * RadiansToDegrees;
			}
			if (dx < 0 && dy > 0) { // 2nd quadrent
				return 180 - Math.Atan(Math.Abs(dy / dx)) * RadiansToDegrees;
			}
			if (dx < 0 && dy < 0) { // 3rd quadrent
				return Math.Atan(Math.Abs(dy / dx)) * RadiansToDegrees + 180;
			}
			if (dx > 0 && dy < 0) { // 4th quadrent
				return 360 - Math.Atan(Math.Abs(dy / dx)) * RadiansToDegrees;
			}
			return 0;
		}
		/// <summary>
		/// Calculates the angle between angles (in degrees)
		/// </summary>
		/// <returns>An angle that is never negative</returns>
		public static double GetSweepAngle(double startAngle, double endAngle) {
			startAngle = AlgorithmHelper.NormalizeAngle(startAngle);
			endAngle = AlgorithmHelper.NormalizeAngle(endAngle);
			if (startAngle > endAngle) {
				return 360 - (startAngle - endAngle);
			}
			if (startAngle < endAngle) {
				return endAngle - startAngle;
			}
			return 0;
		}
		/// <summary>
		/// Returns the location of a point that lies at a given angle and radius from the specified point.
		/// </summary>
		/// <param name="startPoint">The location of the point on which to base the ending point</param>
		/// <param name="radius">The distance of the ending point from the starting point</param>
		/// <param name="degreesAngle">The angle of the ending point (in degrees) - (0 is 3 o'clock, 90 is 6 o'clock, 180 is 9 o'clock, and 270 is 12 o'clock)</param>
		public static Point GetPointOnCircle(Point startPoint, double radius, double degreesAngle) {
			degreesAngle = NormalizeAngle(degreesAngle);
			Point endPoint = new Point(0, 0);
			if (degreesAngle <= 90) {
				endPoint.X = radius * Math.Cos(degreesAngle * DegreesToRadians) + startPoint.X;
				endPoint.Y = radius * Math.Sin(degreesAngle * DegreesToRadians) + startPoint.Y;
			} else if (degreesAngle <= 180) {
				endPoint.X = startPoint.X - radius * Math.Cos((180 - degreesAngle) * DegreesToRadians);
				endPoint.Y = radius * Math.Sin((180 - degreesAngle) * DegreesToRadians) + startPoint.Y;
			} else if (degreesAngle <= 270) {
				endPoint.X = startPoint.X - radius * Math.Cos((degreesAngle - 180) * DegreesToRadians);
				endPoint.Y = startPoint.Y - radius * Math.Sin((degreesAngle - 180) * DegreesToRadians);
			} else {
				endPoint.X = radius * Math.Cos((360 - degreesAngle) * DegreesToRadians) + startPoint.X;
				endPoint.Y = startPoint.Y - radius * Math.Sin((360 - degreesAngle) * DegreesToRadians);
			}
			return endPoint;
		}
		/// <summary>
		/// Gets an angle that falls within the range of 0 and 360 using a modulo equation (in degrees).
		/// </summary>
		public static double NormalizeAngle(double degreesAngle) {
			// Add/minus 360 until a value is reached that falls within the range
			while ((degreesAngle < 0) || (degreesAngle >= 360)) {
				if (degreesAngle < 0) {
                    degreesAngle = degreesAngle + 360;
				} else {
					degreesAngle = degreesAngle - 360;
				}
			}
			return degreesAngle;
		}
	}
}
