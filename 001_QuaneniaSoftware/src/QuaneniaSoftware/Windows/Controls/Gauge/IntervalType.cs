namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies how tick intervals are laid out.
	/// </summary>
	public enum IntervalType
	{
		Auto,
		Logarithmic
	}
}
