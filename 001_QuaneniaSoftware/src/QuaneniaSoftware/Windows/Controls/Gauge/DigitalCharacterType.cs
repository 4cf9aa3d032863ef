namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies how the characters of a digital gauge are drawn.
	/// </summary>
	public enum DigitalCharacterType
	{
		Segment7Normal,
		Segment7Trapezoid,
		Segment14Normal,
		DotMatrix5By7Ellipse,
		DotMatrix5By7Rectangle
	}
}
