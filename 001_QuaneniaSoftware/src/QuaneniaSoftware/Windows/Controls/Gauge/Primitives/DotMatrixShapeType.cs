namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Specifies the shape of the dots of a dot-matrix character.
	/// </summary>
	internal enum DotMatrixShapeType
	{
		Ellipse,
		Rectangle
	}
}
