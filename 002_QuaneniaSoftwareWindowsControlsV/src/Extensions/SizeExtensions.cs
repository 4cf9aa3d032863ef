namespace QuaneniaSoftware.Windows.Extensions {
	using System.Windows;

	/// <summary>
	/// Contains helpers for <see cref="Size"/> values.
	/// </summary>
	internal static class SizeExtensions {

		/// <summary>
		/// Determines whether both dimensions of two sizes are effectively equal.
		/// </summary>
		public static bool IsEffectivelyEqual(Size size1, Size size2) {
			return size1.Width.IsEffectivelyEqual(size2.Width) && size1.Height.IsEffectivelyEqual(size2.Height);
		}
	}
}
