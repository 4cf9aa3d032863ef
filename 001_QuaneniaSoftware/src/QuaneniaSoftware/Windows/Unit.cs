using System;

namespace QuaneniaSoftware.Windows
{
	/// <summary>
	/// Represents a length given in pixels or as a percentage of a basis length.
	/// </summary>
	public struct Unit : IEquatable<Unit>
	{
		// Fields
		private readonly double value;
		private readonly bool isPercentage;

		private Unit(double value, bool isPercentage)
		{
			this.value = value;
			this.isPercentage = isPercentage;
		}

		/// <summary>
		/// Creates a unit of pixels.
		/// </summary>
		public static Unit Pixel(double value)
		{
			return new Unit(value, false);
		}

		/// <summary>
		/// Creates a unit that is a percentage of a basis length.
		/// </summary>
		public static Unit Percentage(double value)
		{
			return new Unit(value, true);
		}

		/// <summary>
		/// Returns the length in pixels.
		/// </summary>
		/// <param name="basis">The length in pixels that a percentage refers to.</param>
		public double GetPixels(double basis)
		{
			return this.isPercentage ? basis * this.value / 100 : this.value;
		}

		/// <summary>
		/// Validates that a value is a <see cref="Unit"/> that is not negative.
		/// </summary>
		public static bool ValidateIsPositive(object value)
		{
			return value is Unit && ((Unit)value).value >= 0;
		}

		/// <summary>
		/// Indicates whether this unit equals another.
		/// </summary>
		public bool Equals(Unit other)
		{
			return this.value.Equals(other.value) && this.isPercentage == other.isPercentage;
		}

		/// <summary>
		/// Overridden. Indicates whether this unit equals an object.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Unit && this.Equals((Unit)obj);
		}

		/// <summary>
		/// Overridden. Returns a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return this.value.GetHashCode() ^ this.isPercentage.GetHashCode();
		}

		/// <summary>
		/// Indicates whether two units are equal.
		/// </summary>
		public static bool operator ==(Unit left, Unit right)
		{
			return left.Equals(right);
		}

		/// <summary>
		/// Indicates whether two units differ.
		/// </summary>
		public static bool operator !=(Unit left, Unit right)
		{
			return !left.Equals(right);
		}
	}
}
