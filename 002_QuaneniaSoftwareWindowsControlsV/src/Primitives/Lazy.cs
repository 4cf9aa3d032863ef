namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Creates its value on first use. A mutable struct, so an unassigned field works.
	/// </summary>
	/// <typeparam name="T">The type of the value.</typeparam>
	internal struct Lazy<T> where T : class, new() {

		private T value;

		/// <summary>
		/// Gets whether the value has been created.
		/// </summary>
		public bool HasValue {
			get { return (this.value != null); }
		}

		/// <summary>
		/// Gets the value, creating it when it does not exist yet.
		/// </summary>
		public T Value {
			get {
				if (this.value == null) this.value = new T();
				return this.value;
			}
		}
	}
}
