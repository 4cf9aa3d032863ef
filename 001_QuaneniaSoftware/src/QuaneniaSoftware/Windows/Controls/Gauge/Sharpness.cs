namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies whether the tip of a shape is pointed or cut off.
	/// </summary>
	public enum Sharpness
	{
		Blunt,
		Sharp
	}
}
