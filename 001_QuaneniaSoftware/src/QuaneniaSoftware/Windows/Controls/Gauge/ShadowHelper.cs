namespace QuaneniaSoftware.Windows.Controls.Gauge;

using QuaneniaSoftware.Windows.Media;
using System.Windows;
using System.Windows.Media;

/// <summary>
/// Provides methods to paint drop shadows.
/// </summary>
internal static class ShadowHelper
{
	/// <summary>
	/// Paints a shadow.
	/// </summary>
	/// <param name="dc">The <see cref="DrawingContext"/> to paint the shadow in.</param>
	/// <param name="data">The <see cref="Geometry"/> to paint the shadow around.</param>
	/// <param name="xOffset">The horizontal shadow offset.</param>
	/// <param name="yOffset">The vertical shadow offset.</param>
	public static void DrawShadow(DrawingContext dc, Geometry data, double xOffset, double yOffset)
	{
		ShadowHelper.DrawShadow(dc, data, xOffset, yOffset, 0d);
	}

	/// <summary>
	/// Paints a shadow.
	/// </summary>
	/// <param name="dc">The <see cref="DrawingContext"/> to paint the shadow in.</param>
	/// <param name="data">The <see cref="Geometry"/> to paint the shadow around.</param>
	/// <param name="xOffset">The horizontal shadow offset.</param>
	/// <param name="yOffset">The vertical shadow offset.</param>
	/// <param name="rotation">The background rotation in degrees.</param>
	public static void DrawShadow(DrawingContext dc, Geometry data, double xOffset, double yOffset, double rotation)
	{
		ShadowHelper.DrawShadow(dc, data, xOffset, yOffset, rotation, null);
	}

	/// <summary>
	/// Paints a shadow.
	/// </summary>
	/// <param name="dc">The <see cref="DrawingContext"/> to paint the shadow in.</param>
	/// <param name="data">The <see cref="Geometry"/> to paint the shadow around.</param>
	/// <param name="xOffset">The horizontal shadow offset.</param>
	/// <param name="yOffset">The vertical shadow offset.</param>
	/// <param name="rotation">The background rotation in degrees.</param>
	/// <param name="transform">The <see cref="Transform"/> to apply to the shadow data.</param>
	public static void DrawShadow(DrawingContext dc, Geometry data, double xOffset, double yOffset, double rotation, Transform? transform)
	{
		// Adjust for rotation
		if (rotation != 0)
		{
			// The offsets are scaled by the sine and cosine of the rotation plus 45 degrees, with
			// the X and Y components swapped. At 45 degrees the rotation gives 90, so one offset
			// keeps its full length and the other drops to about zero.
			var offset = AlgorithmHelper.GetPointOnCircle(new Point(), 1, rotation + 45);
			xOffset *= offset.Y;
			yOffset *= offset.X;
		}

		// The translation is pushed before the optional transform. Because of this order, the
		// transform acts in the shadow's shifted space.
		dc.PushTransform(new TranslateTransform(xOffset, yOffset));

		// Adjust for transform
		if (transform is not null)
		{
			dc.PushTransform(transform);
		}

		try
		{
			// Both stops use alpha 150 and start from black, which is lifted to 30 before scaling.
			// The horizontal gradient therefore runs from 60 to 90 per channel, half transparent.
			var brush = LinearGradientBrushExtension.CreateBrush(
				ColorHelper.AdjustColor(Colors.Black, 2, 150),
				ColorHelper.AdjustColor(Colors.Black, 3, 150),
				LinearGradientType.Horizontal);

			if (brush.CanFreeze)
				brush.Freeze();
			dc.DrawGeometry(brush, null, data);
		}
		finally
		{
			// The pops mirror the pushes, so the optional transform is popped only when it was
			// pushed. The translation is popped last, even if drawing throws.
			if (transform is not null)
			{
				dc.Pop();
			}

			dc.Pop();
		}
	}
}
