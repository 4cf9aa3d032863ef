using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

/// <summary>
/// Triangle inside Bounds whose tip lies at the middle of the side named by Direction and whose
/// base is the opposite side. A blunt triangle has its tip cut off, leaving a third of the base.
/// </summary>
internal class TriangleGeometry : GeometryFactory
{
	private Rect bounds;
	private Sharpness sharpness;
	private ArcPosition direction;

	public TriangleGeometry(Rect bounds, Sharpness sharpness, ArcPosition direction)
	{
		this.Bounds = bounds;
		this.Sharpness = sharpness;
		this.Direction = direction;
	}

	public TriangleGeometry(Point center, double radius, Sharpness sharpness, ArcPosition direction)
		: this(new Rect(AlgorithmHelper.GetPointOnCircle(center, radius, 225), AlgorithmHelper.GetPointOnCircle(center, radius, 45)), sharpness, direction)
	{
	}

	public override Geometry CreateGeometry()
	{
		double length = GetLength(this.Bounds, this.Direction);
		double half = GetBreadth(this.Bounds, this.Direction) / 2d;
		PathFigure figure = new PathFigure();
		figure.StartPoint = GetPoint(this.Bounds, this.Direction, 0d, -half);
		if (this.Sharpness == Sharpness.Sharp)
			figure.Segments.Add(new LineSegment(GetPoint(this.Bounds, this.Direction, length, 0d), true));
		else
		{
			figure.Segments.Add(new LineSegment(GetPoint(this.Bounds, this.Direction, length, -half / 3d), true));
			figure.Segments.Add(new LineSegment(GetPoint(this.Bounds, this.Direction, length, half / 3d), true));
		}
		figure.Segments.Add(new LineSegment(GetPoint(this.Bounds, this.Direction, 0d, half), true));
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}

	/// <summary>
	/// Returns the unit vector from the base side of the bounds towards the tip side.
	/// </summary>
	private static Vector GetAxis(ArcPosition direction)
	{
		switch (direction)
		{
			case ArcPosition.Top:
				return new Vector(0d, -1d);
			case ArcPosition.Bottom:
				return new Vector(0d, 1d);
			case ArcPosition.Left:
			case ArcPosition.Start:
			case ArcPosition.Inside:
				return new Vector(-1d, 0d);
			default:
				return new Vector(1d, 0d);
		}
	}

	/// <summary>
	/// Returns the length of the bounds from the base side to the tip side.
	/// </summary>
	internal static double GetLength(Rect bounds, ArcPosition direction)
	{
		Vector axis = GetAxis(direction);
		return Math.Abs(axis.X) * bounds.Width + Math.Abs(axis.Y) * bounds.Height;
	}

	/// <summary>
	/// Returns the breadth of the bounds across the axis from the base to the tip.
	/// </summary>
	internal static double GetBreadth(Rect bounds, ArcPosition direction)
	{
		Vector axis = GetAxis(direction);
		return Math.Abs(axis.X) * bounds.Height + Math.Abs(axis.Y) * bounds.Width;
	}

	/// <summary>
	/// Returns the point that lies <paramref name="along"/> pixels from the middle of the base side
	/// towards the tip and <paramref name="across"/> pixels to the side. Arcs drawn from the negative
	/// to the positive side around the base run counterclockwise for every direction.
	/// </summary>
	internal static Point GetPoint(Rect bounds, ArcPosition direction, double along, double across)
	{
		Vector axis = GetAxis(direction);
		Vector side = new Vector(-axis.Y, axis.X);
		Point baseCenter = new Point(bounds.Left + bounds.Width / 2d, bounds.Top + bounds.Height / 2d) - axis * (GetLength(bounds, direction) / 2d);
		return baseCenter + axis * along + side * across;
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
