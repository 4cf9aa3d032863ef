/*
 * Builds one closed outline from a half circle of Radius and a 160-degree arc of a quarter that
 * radius around Center, with Position choosing the four angles.
 */
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

internal class RadialSector : GeometryFactory
{
	private Point center;
	private ArcPosition position;
	private double radius;

	public RadialSector(Point center, double radius)
		: this(center, radius, ArcPosition.Top)
	{
	}

	public RadialSector(Point center, double radius, ArcPosition position)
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
		double outerRadius = this.Radius;
		// The inner circle is a quarter of the outer: radius 80 gives 20.
		double innerRadius = outerRadius / 4d;
		double outerStart;
		double outerEnd;
		double innerStart;
		double innerEnd;

		// For each Position the outer arc spans 180 degrees and the inner arc starts 10 degrees
		// past the outer end and stops 10 short of the outer start, spanning 160; Left goes 90 to
		// 270 outside, then 280 to 80 inside. Other values use the Top angles.
		switch (this.Position)
		{
			case ArcPosition.Left:
				outerStart = 90d;
				outerEnd = 270d;
				innerStart = 280d;
				innerEnd = 80d;
				break;
			case ArcPosition.Right:
				outerStart = 270d;
				outerEnd = 90d;
				innerStart = 100d;
				innerEnd = 260d;
				break;
			case ArcPosition.Bottom:
				outerStart = 0d;
				outerEnd = 180d;
				innerStart = 190d;
				innerEnd = 350d;
				break;
			default:
				outerStart = 180d;
				outerEnd = 0d;
				innerStart = 10d;
				innerEnd = 170d;
				break;
		}

		Size outerSize = new Size(outerRadius, outerRadius);
		Size innerSize = new Size(innerRadius, innerRadius);
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.GetPointOnCircle(this.Center, outerRadius, outerStart);
		figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, outerRadius, outerEnd), outerSize, 0d, true, SweepDirection.Clockwise, true));
		figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(this.Center, innerRadius, innerStart), true));
		// Both arcs turn clockwise, so the inner one continues the same way round on the side
		// opposite the outer half circle; its large-arc flag is false since 160 is under 180.
		figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, innerRadius, innerEnd), innerSize, 0d, false, SweepDirection.Clockwise, true));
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
