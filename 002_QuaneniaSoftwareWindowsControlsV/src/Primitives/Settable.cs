namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Wraps a value that may itself be null, so that "set to null" differs from "not set".
	/// </summary>
	/// <typeparam name="T">The type of the value.</typeparam>
	internal sealed class Settable<T> {

		/// <summary>
		/// Initializes a new instance of the <see cref="Settable{T}"/> class.
		/// </summary>
		/// <param name="value">The wrapped value.</param>
		public Settable(T value) {
			this.Value = value;
		}

		/// <summary>
		/// Gets the wrapped value.
		/// </summary>
		public T Value { get; }
	}
}
