/*
 * Builds an octagon by cutting a third of each side off every corner of Bounds, with vertices
 * traced clockwise from the left end of the top edge.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

internal class OctagonShape : GeometryFactory
{
	private Rect bounds;

	public OctagonShape()
	{
	}

	public OctagonShape(Point center, double radius)
	{
		// For a square of half-side h, the vertex next to a corner sits at (h, h/3) from the
		// center, which is at atan(1/3) degrees; the X of the point at that angle on the radius
		// circle is used as h, and it sets both width and height.
		Point p = AlgorithmHelper.GetPointOnCircle(new Point(0, 0), radius, Math.Atan(1 / 3d) * AlgorithmHelper.RadiansToDegrees);
		this.Bounds = new Rect(center.X - p.X, center.Y - p.X, p.X * 2d, p.X * 2d);
	}

	public override Geometry CreateGeometry()
	{
		var rect = this.Bounds;
		PathFigure figure = new PathFigure();
		figure.StartPoint = new Point(rect.Left + rect.Width / 3d, rect.Top);
		figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 3d, rect.Top), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Top + rect.Height / 3d), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - rect.Height / 3d), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 3d, rect.Bottom), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 3d, rect.Bottom), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Bottom - rect.Height / 3d), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + rect.Height / 3d), true));
		figure.Segments.Add(new LineSegment(figure.StartPoint, true));
		figure.IsClosed = true;
		var geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}

	public Rect Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}
}
