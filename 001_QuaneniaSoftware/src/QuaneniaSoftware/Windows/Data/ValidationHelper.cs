using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Data
{
	/// <summary>
	/// Provides value validation callbacks for dependency properties.
	/// </summary>
	public static class ValidationHelper
	{
		/// <summary>
		/// Validates that a value is a <see cref="double"/> between the given bounds, bounds included.
		/// </summary>
		public static bool ValidateDoubleIsBetweenInclusive(object value, double minimum, double maximum)
		{
			return value is double && (double)value >= minimum && (double)value <= maximum;
		}

		/// <summary>
		/// Validates that a value is an <see cref="int"/> between the given bounds, bounds included.
		/// </summary>
		public static bool ValidateInt32IsBetweenInclusive(object value, int minimum, int maximum)
		{
			return value is int && (int)value >= minimum && (int)value <= maximum;
		}

		/// <summary>
		/// Validates that a value is a <see cref="double"/> that is not negative and not NaN.
		/// </summary>
		public static bool ValidateDoubleIsPositive(object value)
		{
			return value is double && (double)value >= 0;
		}

		/// <summary>
		/// Validates that a value is a <see cref="double"/> that is not negative, or NaN.
		/// </summary>
		public static bool ValidateDoubleIsPositiveOrNaN(object value)
		{
			return value is double && ((double)value >= 0 || double.IsNaN((double)value));
		}

		/// <summary>
		/// Validates that a value is a <see cref="Duration"/> with a time span that is not negative.
		/// </summary>
		public static bool ValidateDurationIsPositiveTimeSpan(object value)
		{
			return value is Duration && ((Duration)value).HasTimeSpan && ((Duration)value).TimeSpan >= TimeSpan.Zero;
		}
	}
}
