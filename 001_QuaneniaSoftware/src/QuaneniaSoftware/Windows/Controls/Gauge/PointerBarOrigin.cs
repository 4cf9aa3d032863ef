namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the value from which a bar pointer starts.
	/// </summary>
	public enum PointerBarOrigin
	{
		Minimum,
		Maximum,
		Zero
	}
}
