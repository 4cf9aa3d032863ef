/*
 * Turns a Pentagon into WPF geometry: one closed, filled figure that starts at Point1 and runs
 * straight through Point2 to Point5. IsClosed draws the final edge back to Point1.
 */
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Contains extensions for <see cref="Pentagon"/>.
	/// </summary>
	internal static class PentagonExtensions {
		/// <summary>
		/// Gets the path geometry representing the pentagon.
		/// </summary>
		public static PathGeometry ToPathGeometry(this Pentagon pentagon) {
			PathFigure pathFigure = new PathFigure() {
				StartPoint = pentagon.Point1,
				IsClosed = true,
				IsFilled = true,
			};
			pathFigure.Segments.Add(new LineSegment() { Point = pentagon.Point2 });
			pathFigure.Segments.Add(new LineSegment() { Point = pentagon.Point3 });
			pathFigure.Segments.Add(new LineSegment() { Point = pentagon.Point4 });
			pathFigure.Segments.Add(new LineSegment() { Point = pentagon.Point5 });

			// Vertices are joined in the given order, so callers must supply them around the
			// outline.
			return new PathGeometry() { Figures = { pathFigure } };
		}
	}
}
