namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies where an element is placed relative to the scale bar.
	/// </summary>
	public enum ScalePlacement
	{
		Inside,
		Outside,
		Overlay
	}
}
