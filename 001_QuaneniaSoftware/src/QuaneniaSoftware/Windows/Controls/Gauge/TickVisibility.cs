namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies when a tick at the minimum or maximum of a tick set is shown.
	/// </summary>
	public enum TickVisibility
	{
		Always,
		Never,
		OnInterval
	}
}
