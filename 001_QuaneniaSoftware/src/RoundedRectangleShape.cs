/*
 * Turns a rectangle, given directly or derived from a circle, and two corner radii into either a
 * rounded rectangle or one with concave corners, chosen by IsClipped; CreateGeometry reads the
 * current property values on each call.
 */
using System.Windows;
using System.Windows.Media;

using QuaneniaSoftware.Windows.Controls.Gauge;

/// <summary>
/// Rectangle with elliptical corners of CornerRadius by CornerHeight. With IsClipped false it falls back
/// to the platform's rounded RectangleGeometry using the same radii.
/// </summary>
internal class RoundedRectangleShape : GeometryFactory
{
	private bool isClipped;
	private Rect bounds;
	private double cornerRadius;
	private double cornerHeight;

	public RoundedRectangleShape(Rect bounds, double cornerRadius, double cornerHeight, bool isClipped)
	{
		this.Bounds = bounds;
		this.CornerRadius = cornerRadius;
		this.CornerHeight = cornerHeight;
		this.IsClipped = isClipped;
	}

	public RoundedRectangleShape(Point center, double radius, double cornerRadius, double cornerHeight, bool isClipped)
	{
		// The points at 225 and 45 degrees are opposite ends of a diameter, and Rect(Point, Point)
		// spans between them whichever is top-left, so the circle sets the rectangle's diagonal:
		// radius 10 gives a diagonal of 20.
		Point startCorner = AlgorithmHelper.GetPointOnCircle(center, radius, 225d);
		Point endCorner = AlgorithmHelper.GetPointOnCircle(center, radius, 45d);
		this.Bounds = new Rect(startCorner, endCorner);
		this.CornerRadius = cornerRadius;
		this.CornerHeight = cornerHeight;
		this.IsClipped = isClipped;
	}

	public override Geometry CreateGeometry()
	{
		Rect rect = this.Bounds;
		// CornerRadius is the horizontal inset of each corner and CornerHeight the vertical one.
		double radiusX = this.CornerRadius;
		double radiusY = this.CornerHeight;
		if (this.IsClipped)
		{
			Size size = new Size(radiusX, radiusY);
			PathFigure figure = new PathFigure();
			// The path starts just right of the top-left corner and goes round clockwise; for
			// bounds (0,0,100,60) and radii 10 and 5 the top edge runs from x 10 to 90 and the
			// right edge from y 5 to 55.
			figure.StartPoint = new Point(rect.Left + radiusX, rect.Top);
			figure.Segments.Add(new LineSegment(new Point(rect.Right - radiusX, rect.Top), true));
			// Counterclockwise arcs between the given points scoop the corners inward in screen
			// coordinates, where y points down: the clipped corners of the ClippedRectangle types.
			figure.Segments.Add(new ArcSegment(new Point(rect.Right, rect.Top + radiusY), size, 0d, false, SweepDirection.Counterclockwise, true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - radiusY), true));
			figure.Segments.Add(new ArcSegment(new Point(rect.Right - radiusX, rect.Bottom), size, 0d, false, SweepDirection.Counterclockwise, true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + radiusX, rect.Bottom), true));
			figure.Segments.Add(new ArcSegment(new Point(rect.Left, rect.Bottom - radiusY), size, 0d, false, SweepDirection.Counterclockwise, true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + radiusY), true));
			// The fourth arc ends back at the start point, so the closed figure needs no extra
			// line.
			figure.Segments.Add(new ArcSegment(new Point(rect.Left + radiusX, rect.Top), size, 0d, false, SweepDirection.Counterclockwise, true));
			figure.IsClosed = true;
			PathGeometry geometry = new PathGeometry();
			geometry.Figures.Add(figure);
			return geometry;
		}
		return new RectangleGeometry(this.Bounds, radiusX, radiusY);
	}

	public bool IsClipped
	{
		get { return this.isClipped; }
		set { this.isClipped = value; }
	}

	public Rect Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	public double CornerRadius
	{
		get { return this.cornerRadius; }
		set { this.cornerRadius = value; }
	}

	public double CornerHeight
	{
		get { return this.cornerHeight; }
		set { this.cornerHeight = value; }
	}
}
