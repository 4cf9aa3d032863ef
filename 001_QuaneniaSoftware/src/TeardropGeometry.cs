/*
 * Builds the outline in the Direction-aligned frame of TriangleGeometry's helpers: two straight
 * sides from the tip, then a half circle around the base. The properties are read only when
 * CreateGeometry runs, so later changes apply to the next geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

/// <summary>
/// Teardrop inside Bounds: a round end at the side opposite Direction, as broad as the bounds,
/// narrowing to a point at the middle of the side named by Direction.
/// </summary>
internal class TeardropGeometry : GeometryFactory
{
	private Rect bounds;
	private ArcPosition direction;

	public TeardropGeometry(Rect bounds, ArcPosition direction)
	{
		this.Bounds = bounds;
		this.Direction = direction;
	}

	public TeardropGeometry(Point center, double radius, ArcPosition direction)
		: this(new Rect(AlgorithmHelper.GetPointOnCircle(center, radius, 225), AlgorithmHelper.GetPointOnCircle(center, radius, 45)), direction)
	{
	}

	public override Geometry CreateGeometry()
	{
		Rect rect = this.Bounds;
		ArcPosition position = this.Direction;
		double length = TriangleGeometry.GetLength(rect, position);
		// Taking the smaller of breadth and length keeps the round end inside the bounds; 30 long
		// and 10 broad give radius 5, but 6 long and 10 broad give radius 3, narrower than the
		// bounds.
		double radius = Math.Min(TriangleGeometry.GetBreadth(rect, position), length) / 2d;
		PathFigure figure = new PathFigure();
		figure.StartPoint = TriangleGeometry.GetPoint(rect, position, length, 0d);
		figure.Segments.Add(new LineSegment(TriangleGeometry.GetPoint(rect, position, radius, -radius), true));
		// The arc's ends lie a diameter apart around the centre at along equal to radius, so it is
		// a half circle; counterclockwise takes it around the base side for every direction.
		figure.Segments.Add(new ArcSegment(TriangleGeometry.GetPoint(rect, position, radius, radius), new Size(radius, radius), 0d, false, SweepDirection.Counterclockwise, true));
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

	public ArcPosition Direction
	{
		get { return this.direction; }
		set { this.direction = value; }
	}
}
