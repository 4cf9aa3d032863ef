namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the frame of a rectangular gauge.
	/// </summary>
	public enum RectangularFrameType
	{
		None,
		ClippedRectangle,
		RectangleGradient,
		RoundedRectangleDarkerGradient,
		RoundedRectangleLightGradient,
		RoundedRectangleThinRim,
		RoundedSideThickRim,
		RoundedSideThinRim
	}
}
