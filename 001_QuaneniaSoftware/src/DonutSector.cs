/*
 * Builds a ring slice around Center from a start angle and a sweep, or the whole ring when the
 * sweep normalizes to zero; angles go through AlgorithmHelper to normalize them and to place
 * points on each circle.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

internal class DonutSector : GeometryFactory
{
	private Point center;
	private double outerRadius;
	private double innerRadius;
	private double startAngle;
	private double sweepAngle;

	public DonutSector(Point center, double outerRadius, double innerRadius, double startAngle, double sweepAngle)
	{
		this.Center = center;
		this.OuterRadius = outerRadius;
		this.InnerRadius = innerRadius;
		this.StartAngle = startAngle;
		this.SweepAngle = sweepAngle;
	}

	public Point Center
	{
		get { return this.center; }
		set { this.center = value; }
	}

	public override Geometry CreateGeometry()
	{
		double sweep = AlgorithmHelper.NormalizeAngle(this.SweepAngle);
		double outer = this.OuterRadius;
		// InnerRadius is a thickness measured inward from the outer edge, not a radius: outer 100
		// and InnerRadius 30 give an inner circle of 70, and any thickness past the outer radius
		// clamps to 0.
		double inner = Math.Max(outer - this.InnerRadius, 0d);
		GeometryGroup group;
		// The full ring is two concentric circles in a GeometryGroup, whose default even-odd fill
		// makes the inner circle a hole.
		if (0d == sweep)
		{
			group = new GeometryGroup();
			group.Children.Add(new EllipseGeometry(this.Center, outer, outer));
			group.Children.Add(new EllipseGeometry(this.Center, inner, inner));
			return group;
		}
		double start = AlgorithmHelper.NormalizeAngle(this.StartAngle);
		double end = AlgorithmHelper.NormalizeAngle(start + sweep);
		Size outerSize = new Size(outer, outer);
		Size innerSize = new Size(inner, inner);
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.GetPointOnCircle(this.Center, outer, start);
		// The outline runs clockwise along the outer circle, in to the inner one at the end angle,
		// and back counterclockwise to the start; the large-arc flag picks the longer arc once the
		// sweep reaches 180.
		figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, outer, end), outerSize, 0d, (sweep >= 180d), SweepDirection.Clockwise, true));
		figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(this.Center, inner, end), true));
		figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, inner, start), innerSize, 0d, (sweep >= 180d), SweepDirection.Counterclockwise, true));
		figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(this.Center, outer, start), true));
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}

	public double OuterRadius
	{
		get { return this.outerRadius; }
		set { this.outerRadius = value; }
	}

	public double InnerRadius
	{
		get { return this.innerRadius; }
		set { this.innerRadius = value; }
	}

	public double StartAngle
	{
		get { return this.startAngle; }
		set { this.startAngle = value; }
	}

	public double SweepAngle
	{
		get { return this.sweepAngle; }
		set { this.sweepAngle = value; }
	}
}
