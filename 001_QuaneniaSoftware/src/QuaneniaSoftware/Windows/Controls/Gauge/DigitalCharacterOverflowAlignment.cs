namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies which part of a text that is too long for a digital gauge is shown.
	/// </summary>
	public enum DigitalCharacterOverflowAlignment
	{
		Left,
		Right
	}
}
