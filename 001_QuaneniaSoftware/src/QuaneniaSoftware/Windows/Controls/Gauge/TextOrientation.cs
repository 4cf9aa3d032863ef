namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies how a label is turned along a circular scale.
	/// </summary>
	public enum TextOrientation
	{
		Normal,
		Rotated,
		RotatedAdjusted
	}
}
