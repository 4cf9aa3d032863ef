namespace QuaneniaSoftware.Products.Views {
	using System.Globalization;

	/// <summary>
	/// Names the messages of this library.
	/// </summary>
	internal enum SRName {
		ExScrollOffsetCannotBeNaN
	}

	/// <summary>
	/// Returns the messages of this library.
	/// </summary>
	internal static class SR {

		/// <summary>
		/// Returns the message with the specified name, formatted with the specified arguments.
		/// </summary>
		public static string GetString(SRName name, params object[] args) {
			string format = name switch {
				SRName.ExScrollOffsetCannotBeNaN => "{0} cannot be NaN.",
				_ => name.ToString()
			};
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
}
