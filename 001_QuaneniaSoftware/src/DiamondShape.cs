/*
 * Builds a closed diamond whose four vertices are the midpoints of the Bounds edges, traced top,
 * right, bottom, left; each CreateGeometry call reads Bounds at that moment and returns a new
 * PathGeometry.
 */
using System.Windows;
using System.Windows.Media;

internal class DiamondShape : GeometryFactory
{
	private Rect bounds;

	public DiamondShape()
	{
	}

	public DiamondShape(Rect bounds) => this.Bounds = bounds;

	public override Geometry CreateGeometry()
	{
		var rect = this.Bounds;
		PathFigure figure = new PathFigure();
		// For bounds (0,0,40,20) the vertices are (20,0), (40,10), (20,20) and (0,10).
		figure.StartPoint = new Point(rect.Left + rect.Width / 2d, rect.Top);
		figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Top + rect.Height / 2d), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 2d, rect.Bottom), true));
		figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + rect.Height / 2d), true));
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
