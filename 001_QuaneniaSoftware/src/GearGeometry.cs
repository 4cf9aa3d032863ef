/*
 * Builds a gear outline inside Bounds from alternating arcs on an outer and an inner circle joined
 * by radial lines, with one outer arc per tooth and one inner arc per gap.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

internal class GearGeometry : GeometryFactory
{
	private double thickness;
	private int count;
	private Rect bounds;

	public GearGeometry(Rect bounds, double thickness, int count)
	{
		this.Bounds = bounds;
		this.Thickness = thickness;
		this.Count = count;
	}

	public double Thickness
	{
		get { return this.thickness; }
		set { this.thickness = value; }
	}

	public int Count
	{
		get { return this.count; }
		set { this.count = value; }
	}

	public override Geometry CreateGeometry()
	{
		Rect rect = this.Bounds;
		int toothCount = this.Count;
		// A zero count gives a plain ellipse filling the bounds.
		if (toothCount == 0)
		{
			return new EllipseGeometry(rect);
		}

		// Each loop pass uses two steps, a tooth and a gap, so odd counts round up: 5 becomes 6,
		// which draws 3 teeth and 3 gaps.
		if (toothCount % 2 != 0)
		{
			toothCount++;
		}

		double outerRadius = Math.Min(rect.Width, rect.Height) / 2d;
		// Thickness is the tooth depth, taken inward from an outer radius of half the shorter
		// side.
		double innerRadius = outerRadius - this.Thickness;
		Size outerSize = new Size(outerRadius, outerRadius);
		Size innerSize = new Size(innerRadius, innerRadius);
		Point center = new Point(rect.Left + rect.Width / 2d, rect.Top + rect.Height / 2d);
		double step = 360d / toothCount;
		// Starting half a step before 270 centers the first tooth on 270: with 6 steps of 60 it
		// runs from 240 to 300.
		double angle = 270d - step / 2d;
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.GetPointOnCircle(center, outerRadius, angle);

		for (int index = 0; index < toothCount; index += 2)
		{
			angle = AlgorithmHelper.NormalizeAngle(angle + step);
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(center, outerRadius, angle), outerSize, 0d, (step >= 180d), SweepDirection.Clockwise, true));
			figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(center, innerRadius, angle), true));
			angle = AlgorithmHelper.NormalizeAngle(angle + step);
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(center, innerRadius, angle), innerSize, 0d, (step >= 180d), SweepDirection.Clockwise, true));
			figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(center, outerRadius, angle), true));
		}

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
}
