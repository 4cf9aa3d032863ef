namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the direction in which a circular pointer moves to a new value.
	/// </summary>
	public enum CircularPointerDirection
	{
		Normal,
		Clockwise,
		CounterClockwise,
		ShortestDistance
	}
}
