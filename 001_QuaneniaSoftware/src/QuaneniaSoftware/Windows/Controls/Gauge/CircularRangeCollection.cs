using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Represents a strongly-typed collection of <see cref="CircularRange"/> objects.
	/// </summary>
	public class CircularRangeCollection : LogicalChildrenCollection<CircularRange> {

		/// <summary>
		/// Initializes a new instance of the <see cref="CircularRangeCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		public CircularRangeCollection(ILogicalParent parent)
			: base(parent, true) {
		}
	}
}
