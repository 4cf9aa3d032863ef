using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Data;
namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
	/// <summary>Contains helper methods for working with quadrangles.</summary>
	internal static class QuadrangleExtensions {
		
		/// <summary>Normalizes the specified quadrangle.</summary>
		/// <param name="quadrangle">The quadrangle to normalize.</param>
		/// <returns>The quadrangle in a normalized state.</returns>
		public static Quadrangle GetNormalized(this Quadrangle quadrangle) {
			Rect bounds = quadrangle.Bounds;
			Point newPoint1 = new Point((quadrangle.Point1.X - bounds.Left) / bounds.Width, (quadrangle.Point1.Y - bounds.Top) / bounds.Height);
			Point newPoint2 = new Point((quadrangle.Point2.X - bounds.Left) / bounds.Width, (quadrangle.Point2.Y - bounds.Top) / bounds.Height);
			Point newPoint3 = new Point((quadrangle.Point3.X - bounds.Left) / bounds.Width, (quadrangle.Point3.Y - bounds.Top) / bounds.Height);
			Point newPoint4 = new Point((quadrangle.Point4.X - bounds.Left) / bounds.Width, (quadrangle.Point4.Y - bounds.Top) / bounds.Height);
			return new Quadrangle(newPoint1, newPoint2, newPoint3, newPoint4);
		}
		
		/// <summary>Returns a new <c>PathGeometry</c> describing the quadrangle.</summary>
		/// <param name="quadrangle">The quadrangle to generate the geometry for.</param>
		/// <returns>A <c>PathGeometry</c> describing the quadrangle.</returns>
		public static PathGeometry GetPathGeometry(this Quadrangle quadrangle) {
			PathFigure pathFigure = new PathFigure() { StartPoint = quadrangle.Point1, IsClosed = true, IsFilled = true };
			pathFigure.Segments.Add(new LineSegment() { Point = quadrangle.Point2 });
			pathFigure.Segments.Add(new LineSegment() { Point = quadrangle.Point3 });
			pathFigure.Segments.Add(new LineSegment() { Point = quadrangle.Point4 });
			return new PathGeometry() { Figures = { pathFigure } };
		}
		
		/// <summary>Returns a transformed version of the specified <c>Quadrangle</c>.</summary>
		/// <param name="quadrangle">The <c>Quadrangle</c> to transform.</param>
		/// <param name="transform">The transform to apply to the <c>Quadrangle</c>.</param>
		/// <returns>A new <c>Quadrangle</c> representing the result of the transform applied to the specified <c>Quadrangle</c>.</returns>
		public static Quadrangle Transform(this Quadrangle quadrangle, GeneralTransform transform) {
			return new Quadrangle(transform.Transform(quadrangle.Point1), transform.Transform(quadrangle.Point2), transform.Transform(quadrangle.Point3), transform.Transform(quadrangle.Point4));
	}
}
}
