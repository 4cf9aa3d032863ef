namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the side of a shape that its tip points to.
	/// </summary>
	public enum ArcPosition
	{
		Top,
		Left,
		Right,
		Bottom,
		Start,
		End,
		Inside,
		Outside
	}
}
