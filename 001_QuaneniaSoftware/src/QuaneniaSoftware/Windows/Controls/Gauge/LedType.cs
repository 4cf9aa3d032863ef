/*
 * Enumerates the shapes an LED can take: plain outlines, a custom geometry, and arrow, sword,
 * teardrop and triangle shapes, each in four directions.
 */
namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies the shape of an LED.
	/// </summary>
	public enum LedType
	{
		Circle,
		CustomGeometry,
		Rectangle,
		ClippedRectangle,
		RoundedRectangle,
		Semicircular,
		Diamond,
		Fan,
		ArrowDown,
		ArrowLeft,
		ArrowRight,
		ArrowUp,
		/// <summary>
		/// Sword and triangle shapes come in blunt and sharp forms, and each form covers all four
		/// directions.
		/// </summary>
		SwordBluntDown,
		SwordBluntLeft,
		SwordBluntRight,
		SwordBluntUp,
		SwordSharpDown,
		SwordSharpLeft,
		SwordSharpRight,
		SwordSharpUp,
		TeardropDown,
		TeardropLeft,
		TeardropRight,
		TeardropUp,
		TriangleBluntDown,
		TriangleBluntLeft,
		TriangleBluntRight,
		TriangleBluntUp,
		TriangleSharpDown,
		TriangleSharpLeft,
		TriangleSharpRight,
		TriangleSharpUp
	}
}
