namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Specifies the frame of a circular gauge.
	/// </summary>
	public enum CircularFrameType
	{
		CircularDarkEdge,
		CircularEclipseShade,
		CircularGear,
		CircularOrb,
		CircularThickRim,
		CircularThickRimEclipse,
		CircularTopGradient,
		ClippedRectangle,
		FanClippedRectangle,
		FanRoundedRectangle,
		None,
		RoundedRectangle,
		SemicircularClippedRectangle,
		SemicircularRoundedRectangle,
		SemicircularThickRim,
		SemicircularThinRim
	}
}
