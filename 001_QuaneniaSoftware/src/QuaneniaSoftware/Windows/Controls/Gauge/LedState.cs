namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the state of an LED.
	/// </summary>
	public enum LedState
	{
		Off,
		On,
		Blinking
	}
}
