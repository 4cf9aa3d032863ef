using System;

namespace QuaneniaSoftware.Windows.Data
{
	/// <summary>
	/// Provides numeric helper methods.
	/// </summary>
	public static class MathHelper
	{
		/// <summary>
		/// Rounds a value as the round mode says.
		/// </summary>
		public static double Round(RoundMode mode, double value)
		{
			switch (mode)
			{
				case RoundMode.Round:
					return Math.Round(value);
				case RoundMode.Places:
					return Math.Round(value, 2);
				case RoundMode.Scale:
					if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
						return value;
					int digits = 11 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
					return (digits >= 0 && digits <= 15) ? Math.Round(value, digits) : value;
				default:
					return value;
			}
		}

		/// <summary>
		/// Limits a value to a range; the minimum wins when the maximum is below it.
		/// </summary>
		public static double Range(double value, double minimum, double maximum)
		{
			return Math.Max(minimum, Math.Min(value, maximum));
		}

		/// <summary>
		/// Returns the largest of the values.
		/// </summary>
		public static double Max(params double[] values)
		{
			double result = double.MinValue;
			foreach (double value in values)
				result = Math.Max(result, value);
			return result;
		}

		/// <summary>
		/// Returns the smallest of the values.
		/// </summary>
		public static double Min(params double[] values)
		{
			double result = double.MaxValue;
			foreach (double value in values)
				result = Math.Min(result, value);
			return result;
		}
	}
}
