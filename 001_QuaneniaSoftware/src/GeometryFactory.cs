using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge;

#region GeometryFactory

/// <summary>
/// Represents a base object that creates a <see cref="Geometry"/>.
/// </summary>
internal abstract class GeometryFactory {
	/// <summary>
	/// Initializes a new instance of a <see cref="GeometryFactory"/> class.
	/// </summary>
	protected GeometryFactory() {
	}

	/// <summary>
	/// Returns the <see cref="Geometry"/> created by the specified factory.
	/// </summary>
	/// <param name="instance">The factory, which may be <see langword="null"/>.</param>
	/// <returns>A <see cref="Geometry"/> object, or <see langword="null"/>.</returns>
	public static Geometry GetGeometry(GeometryFactory instance) {
		if (instance == null)
			return null;
		return instance.CreateGeometry();
	}

	/// <summary>
	/// Creates the <see cref="Geometry"/> object described by this factory.
	/// </summary>
	/// <returns>A <see cref="Geometry"/> object.</returns>
	public abstract Geometry CreateGeometry();
}

#endregion

#region ArcGeometry

/// <summary>
/// Describes a <see cref="GeometryFactory"/> object describing an arc.
/// </summary>
internal class ArcGeometry : GeometryFactory {
	/// <summary>
	/// Initializes a new instance of a <see cref="ArcGeometry"/> class.
	/// </summary>
	public ArcGeometry(Point center, double outerRadius, double innerRadius, double endOuterRadius, double endInnerRadius, double startAngle, double sweepAngle) {
		this.Center = center;
		this.OuterRadius = outerRadius;
		this.InnerRadius = innerRadius;
		this.EndOuterRadius = endOuterRadius;
		this.EndInnerRadius = endInnerRadius;
		this.StartAngle = startAngle;
		this.SweepAngle = sweepAngle;
	}

	/// <summary>
	/// Gets/sets the center.
	/// </summary>
	public Point Center { get; set; }

	/// <summary>
	/// Gets/sets the outer radius at the start of the arc.
	/// </summary>
	public double OuterRadius { get; set; }

	/// <summary>
	/// Gets/sets the inner radius at the start of the arc.
	/// </summary>
	public double InnerRadius { get; set; }

	/// <summary>
	/// Gets/sets the outer radius at the end of the arc.
	/// </summary>
	public double EndOuterRadius { get; set; }

	/// <summary>
	/// Gets/sets the inner radius at the end of the arc.
	/// </summary>
	public double EndInnerRadius { get; set; }

	/// <summary>
	/// Gets/sets the start angle.
	/// </summary>
	public double StartAngle { get; set; }

	/// <summary>
	/// Gets/sets the sweep angle.
	/// </summary>
	public double SweepAngle { get; set; }
	
	/// <summary>
	/// Creates the <see cref="Geometry"/> object describing the arc.
	/// </summary>
	/// <returns>A <see cref="Geometry"/> object.</returns>
	public override Geometry CreateGeometry() {
		double angle = AlgorithmHelper.NormalizeAngle(this.SweepAngle);
		double outerRadius = this.OuterRadius;
		double innerRadius = this.InnerRadius;

		if (0 == angle) {
			// A full circle is described by a ring
			GeometryGroup group = new GeometryGroup();
			group.Children.Add(new EllipseGeometry(this.Center, outerRadius, outerRadius));
			group.Children.Add(new EllipseGeometry(this.Center, innerRadius, innerRadius));
			return group;
		}

		double endOuterRadius = this.EndOuterRadius;
		double endInnerRadius = this.EndInnerRadius;
		
		// Get start and end angles
		double startAngle = AlgorithmHelper.NormalizeAngle(this.StartAngle);
		double endAngle = AlgorithmHelper.NormalizeAngle(startAngle + angle);
		
		// Create the actual path figure
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.GetPointOnCircle(this.Center, outerRadius, startAngle);

		// Outer edge
		if (endOuterRadius == outerRadius)
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, outerRadius, endAngle), new Size(outerRadius, outerRadius), 0, (angle >= 180), SweepDirection.Clockwise, true));
		else {
			// The radius changes along the arc, so approximate it one degree at a time
			int steps = (int)angle;
			double radiusStep = (endOuterRadius - outerRadius) / angle;
			double radius = outerRadius + radiusStep;
			for (int step = 1; step < steps - 1; step++) {
				figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, radius, startAngle + step), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));
				radius += radiusStep;
			}
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, endOuterRadius, endAngle), new Size(endOuterRadius, endOuterRadius), 0, false, SweepDirection.Clockwise, true));
		}

		figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(this.Center, endInnerRadius, endAngle), true));

		// Inner edge
		if (endInnerRadius == innerRadius)
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, innerRadius, startAngle), new Size(innerRadius, innerRadius), 0, (angle >= 180), SweepDirection.Counterclockwise, true));
		else {
			// The radius changes along the arc, so approximate it one degree at a time
			int steps = (int)angle;
			double radiusStep = (innerRadius - endInnerRadius) / angle;
			double radius = endInnerRadius + radiusStep;
			for (int step = 1; step < steps - 1; step++) {
				figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, radius, endAngle - step), new Size(radius, radius), 0, false, SweepDirection.Counterclockwise, true));
				radius += radiusStep;
			}
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.GetPointOnCircle(this.Center, innerRadius, startAngle), new Size(innerRadius, innerRadius), 0, false, SweepDirection.Counterclockwise, true));
		}

		figure.Segments.Add(new LineSegment(AlgorithmHelper.GetPointOnCircle(this.Center, outerRadius, startAngle), true));
		
		// Close the figure and create a path geometry
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
	
		// Add the figure to the geometry to draw
		geometry.Figures.Add(figure);

		return geometry;
	}
}

#endregion

#region ArrowGeometry

/// <summary>
/// Describes a <see cref="GeometryFactory"/> object describing an arrow.
/// </summary>
internal class ArrowGeometry : GeometryFactory {
	/// <summary>
	/// Initializes a new instance of a <see cref="ArrowGeometry"/> class.
	/// </summary>
	public ArrowGeometry(Point center, double radius, ArcPosition direction) {
		Point startCorner = AlgorithmHelper.GetPointOnCircle(center, radius, 225);
		Point endCorner = AlgorithmHelper.GetPointOnCircle(center, radius, 45);
		this.Bounds = new Rect(startCorner, endCorner);
		this.Direction = direction;
	}

	/// <summary>
	/// Gets/sets the direction the arrow points to.
	/// </summary>
	public ArcPosition Direction { get; set; }

	/// <summary>
	/// Gets/sets the bounds of the arrow.
	/// </summary>
	public Rect Bounds { get; set; }

	/// <summary>
	/// Creates the <see cref="Geometry"/> object describing the arrow.
	/// </summary>
	/// <returns>A <see cref="Geometry"/> object.</returns>
	public override Geometry CreateGeometry() {
		Rect bounds = this.Bounds;
		PathFigure figure = new PathFigure();

		switch (this.Direction) {
			case ArcPosition.Top: {
				double headSize = bounds.Height * 0.4;
				figure.StartPoint = new Point(bounds.Left + bounds.Width / 2, bounds.Top);
				figure.Segments.Add(new LineSegment(new Point(bounds.Right, bounds.Top + headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - bounds.Width / 4, bounds.Top + headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - bounds.Width / 4, bounds.Bottom), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + bounds.Width / 4, bounds.Bottom), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + bounds.Width / 4, bounds.Top + headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left, bounds.Top + headSize), true));
				figure.Segments.Add(new LineSegment(figure.StartPoint, true));
				break;
			}
			case ArcPosition.Left: {
				double headSize = bounds.Width * 0.4;
				figure.StartPoint = new Point(bounds.Left, bounds.Top + bounds.Height / 2);
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + headSize, bounds.Top), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + headSize, bounds.Top + bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right, bounds.Top + bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right, bounds.Bottom - bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + headSize, bounds.Bottom - bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + headSize, bounds.Bottom), true));
				figure.Segments.Add(new LineSegment(figure.StartPoint, true));
				break;
			}
			case ArcPosition.Right: {
				double headSize = bounds.Width * 0.4;
				figure.StartPoint = new Point(bounds.Right, bounds.Top + bounds.Height / 2);
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - headSize, bounds.Top), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - headSize, bounds.Top + bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left, bounds.Top + bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left, bounds.Bottom - bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - headSize, bounds.Bottom - bounds.Height / 4), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - headSize, bounds.Bottom), true));
				figure.Segments.Add(new LineSegment(figure.StartPoint, true));
				break;
			}
			case ArcPosition.Bottom: {
				double headSize = bounds.Height * 0.4;
				figure.StartPoint = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom);
				figure.Segments.Add(new LineSegment(new Point(bounds.Left, bounds.Bottom - headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + bounds.Width / 4, bounds.Bottom - headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Left + bounds.Width / 4, bounds.Top), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - bounds.Width / 4, bounds.Top), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right - bounds.Width / 4, bounds.Bottom - headSize), true));
				figure.Segments.Add(new LineSegment(new Point(bounds.Right, bounds.Bottom - headSize), true));
				figure.Segments.Add(new LineSegment(figure.StartPoint, true));
				break;
			}
		}

		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);

		return geometry;
	}
}

#endregion
