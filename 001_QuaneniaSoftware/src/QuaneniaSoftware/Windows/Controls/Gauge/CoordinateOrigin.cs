namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the point of a gauge from which an item is placed.
	/// </summary>
	public enum CoordinateOrigin
	{
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		CenterTop,
		CenterBottom,
		MiddleLeft,
		MiddleRight
	}
}
