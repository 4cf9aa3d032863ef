namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the value from which tick intervals are counted.
	/// </summary>
	public enum IntervalOrigin
	{
		Minimum,
		Maximum,
		Zero
	}
}
