namespace QuaneniaSoftware.Windows.Data
{
	/// <summary>
	/// Specifies how a value is rounded for display.
	/// </summary>
	public enum RoundMode
	{
		/// <summary>The value is left unchanged.</summary>
		Auto,
		/// <summary>The value is rounded to two decimal places.</summary>
		Places,
		/// <summary>The value is rounded to a whole number.</summary>
		Round,
		/// <summary>The value is rounded to twelve significant digits.</summary>
		Scale
	}
}
