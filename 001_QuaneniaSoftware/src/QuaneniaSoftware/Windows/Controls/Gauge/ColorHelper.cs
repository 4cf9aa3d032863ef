namespace QuaneniaSoftware.Windows.Controls.Gauge;

using System.Windows.Media;

/// <summary>
/// Provides miscellaneous helper methods for working with <see cref="Color"/> values.
/// </summary>
internal static class ColorHelper
{
	/// <summary>
	/// Scales the specified color by a value between 0 and 10.
	/// </summary>
	/// <param name="baseColor">The base color to scale.</param>
	/// <param name="value">The scale value, from 0 to 10, where 10 keeps the color unchanged.</param>
	/// <returns>The scaled color.</returns>
	public static Color ScaleColor(Color baseColor, float value)
	{
		return ColorHelper.ScaleColor(baseColor, value, baseColor.A);
	}

	/// <summary>
	/// Scales the specified color by a value between 0 and 10.
	/// </summary>
	/// <param name="baseColor">The base color to scale.</param>
	/// <param name="value">The scale value, from 0 to 10, where 10 keeps the color unchanged.</param>
	/// <param name="alpha">The alpha value of the resulting color.</param>
	/// <returns>The scaled color.</returns>
	public static Color ScaleColor(Color baseColor, float value, byte alpha)
	{
		// Values outside 0 to 10 return the base color untouched, keeping its original alpha
		// rather than the requested one.
		if (value is >= 0 and <= 10)
		{
			var multiplier = value / 10f;

			var color = Color.Multiply(baseColor, multiplier);
			// Color.Multiply scales the alpha channel too, so the requested alpha is written back
			// afterwards. Example: value 5 turns (200, 100, 50, 40) into (100, 50, 25) with the
			// given alpha.
			color.A = alpha;

			return color;
		}

		return baseColor;
	}

	/// <summary>
	/// Multiplies the specified color by the specified factor, when the factor is at least 1.
	/// </summary>
	/// <param name="baseColor">The base color to adjust.</param>
	/// <param name="value">The factor by which to multiply the color.</param>
	/// <returns>The adjusted color.</returns>
	public static Color AdjustColor(Color baseColor, float value)
	{
		return ColorHelper.AdjustColor(baseColor, value, baseColor.A);
	}

	/// <summary>
	/// Multiplies the specified color by the specified factor, when the factor is at least 1.
	/// </summary>
	/// <param name="baseColor">The base color to adjust.</param>
	/// <param name="value">The factor by which to multiply the color.</param>
	/// <param name="alpha">The alpha value of the resulting color.</param>
	/// <returns>The adjusted color.</returns>
	public static Color AdjustColor(Color baseColor, float value, byte alpha)
	{
		// Factors below 1 would darken the color, so they return the base color unchanged,
		// including its original alpha.
		if (value >= 1)
		{
			// Pure black multiplied by any factor stays black, so it is first raised to 30 per
			// channel; a factor of 2 then gives 60.
			var color = baseColor == Colors.Black
				? Color.FromArgb(baseColor.A, 30, 30, 30) // Give black a little more contrast in a gradient fill
				: baseColor;

			color = Color.Multiply(color, value);
			color.A = alpha;

			return color;
		}

		return baseColor;
	}
}
