/*
 * Builds a circular segment around Center, an arc closed by a straight chord, with Position
 * choosing where the arc lies.
 */
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

internal class RadialArc : GeometryFactory
{
	private Point center;
	private ArcPosition position;
	private double radius;

	public RadialArc(Point center, double radius)
		: this(center, radius, ArcPosition.Top)
	{
	}

	public RadialArc(Point center, double radius, ArcPosition position)
	{
		this.Center = center;
		this.Radius = radius;
		this.Position = position;
	}

	public Point Center
	{
		get { return this.center; }
		set { this.center = value; }
	}

	public ArcPosition Position
	{
		get { return this.position; }
		set { this.position = value; }
	}

	public override Geometry CreateGeometry()
	{
		double arcRadius = this.Radius;
		double startAngle;
		double endAngle;

		// Each pair of angles is 220 degrees apart counting up through 360, so with the large-arc
		// flag the clockwise arc covers 220 degrees and the chord spans the remaining 140; any
		// Position not listed uses the Top angles.
		switch (this.Position)
		{
			case ArcPosition.Left:
				startAngle = 70d;
				endAngle = 290d;
				break;
			case ArcPosition.Right:
				startAngle = 250d;
				endAngle = 110d;
				break;
			case ArcPosition.Bottom:
				startAngle = 340d;
				endAngle = 200d;
				break;
			default:
				startAngle = 160d;
				endAngle = 20d;
				break;
		}

		Size size = new Size(arcRadius, arcRadius);
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.GetPointOnCircle(this.Center, arcRadius, startAngle);
		figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, arcRadius, endAngle), size, 0d, true, SweepDirection.Clockwise, true));
		// Both ends share the radius, so for radius 50 the chord between points 140 degrees apart
		// is about 94 long (2 times 50 times sin 70).
		figure.Segments.Add(new LineSegment(figure.StartPoint, true));
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}

	public double Radius
	{
		get { return this.radius; }
		set { this.radius = value; }
	}
}
