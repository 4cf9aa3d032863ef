namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Specifies the rim of a circular gauge.
	/// </summary>
	public enum CircularRimType
	{
		CircularMediumRim,
		CircularGearRim,
		CircularNoRimMediumGradient,
		CircularNoRimSideGradient,
		CircularThickRim,
		CircularThinRim,
		ClippedRectangle,
		FanClippedRectangle,
		FanRoundedRectangle,
		RoundedRectangle,
		SemicircularClippedRectangle,
		SemicircularRoundedRectangle,
		SemicircularThickRim,
		SemicircularThinRim,
		CustomRimGeometry,
		CustomRimImage,
		None
	}
}
