namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the shape of a tick mark.
	/// </summary>
	public enum TickMarkType
	{
		Rectangle,
		RoundedRectangle,
		Ellipse,
		Diamond,
		SwordBlunt,
		SwordSharp,
		TriangleBlunt,
		TriangleSharp,
		CustomGeometry,
		CustomImage
	}
}
