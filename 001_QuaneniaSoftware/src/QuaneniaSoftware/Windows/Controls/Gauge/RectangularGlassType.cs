namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the glass effect of a rectangular gauge.
	/// </summary>
	public enum RectangularGlassType
	{
		None,
		Rectangle,
		RoundedRectangle,
		ClippedRectangle,
		RoundedSideRectangle
	}
}
