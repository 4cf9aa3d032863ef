namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Specifies the background of a circular gauge.
	/// </summary>
	public enum CircularBackgroundType
	{
		CircularOrb,
		CircularDarkEdge,
		CircularEclipseShade,
		CircularSideGradient,
		CircularTopGradient,
		FanSideGradient,
		FanTopGradient,
		SemicircularOrb,
		SemicircularSideGradient,
		SemicircularTopGradient,
		CustomBackgroundGeometry,
		CustomBackgroundImage,
		None
	}
}
