namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the shape of a marker pointer.
	/// </summary>
	public enum PointerMarkerType
	{
		Circle,
		Ellipse,
		Rectangle,
		RoundedRectangle,
		Diamond,
		SwordBlunt,
		SwordSharp,
		TriangleBlunt,
		TriangleSharp,
		DoubleCircleBar,
		DoubleRectangleBar,
		DoubleTriangleBar,
		CustomGeometry,
		CustomImage
	}
}
