namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Specifies the glass effect of a circular gauge.
	/// </summary>
	public enum CircularGlassType
	{
		None,
		Circular,
		CircularGear,
		Fan,
		Semicircular
	}
}
