/*
 * Builds the outline in a frame turned to Direction, using TriangleGeometry's static helpers for
 * length, breadth and points, so sword and triangle shapes share one orientation. The properties
 * are read only when CreateGeometry runs, so later changes apply to the next geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

/// <summary>
/// Bar filling Bounds that ends at the side named by Direction in a point (sharp) or in a chamfer
/// that leaves a third of its breadth (blunt). The point is as long as half the breadth of the bar.
/// </summary>
internal class SwordGeometry : GeometryFactory
{
	private Rect bounds;
	private Sharpness sharpness;
	private ArcPosition direction;

	public SwordGeometry(Rect bounds, Sharpness sharpness, ArcPosition direction)
	{
		this.Bounds = bounds;
		this.Sharpness = sharpness;
		this.Direction = direction;
	}

	public SwordGeometry(Point center, double radius, Sharpness sharpness, ArcPosition direction)
		: this(new Rect(AlgorithmHelper.GetPointOnCircle(center, radius, 225), AlgorithmHelper.GetPointOnCircle(center, radius, 45)), sharpness, direction)
	{
	}

	public override Geometry CreateGeometry()
	{
		Rect rect = this.Bounds;
		ArcPosition position = this.Direction;
		double length = TriangleGeometry.GetLength(rect, position);
		double half = TriangleGeometry.GetBreadth(rect, position) / 2d;
		// The point is as long as half the breadth, or half the length if that is smaller, so the
		// shoulder never falls before the middle; 40 long and 20 broad give a shoulder at 30,
		// while 10 long and 20 broad give a shoulder at 5.
		double shoulder = length - Math.Min(half, length / 2d);
		PathFigure figure = new PathFigure();
		// The outline runs from the negative base corner along that edge, over the tip and back
		// along the positive edge; closing the figure draws the base.
		figure.StartPoint = TriangleGeometry.GetPoint(rect, position, 0d, -half);
		figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, shoulder, -half), true));
		if (this.Sharpness == Sharpness.Sharp)
			figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, length, 0d), true));
		else
		{
			// The negative side comes first so the outline does not cross itself.
			figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, length, -half / 3d), true));
			figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, length, half / 3d), true));
		}
		figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, shoulder, half), true));
		figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, 0d, half), true));
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}

	public Rect Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	public Sharpness Sharpness
	{
		get { return this.sharpness; }
		set { this.sharpness = value; }
	}

	public ArcPosition Direction
	{
		get { return this.direction; }
		set { this.direction = value; }
	}
}
