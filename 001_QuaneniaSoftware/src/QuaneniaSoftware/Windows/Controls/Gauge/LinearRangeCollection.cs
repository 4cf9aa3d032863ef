using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A strongly-typed collection of <see cref="LinearRange"/> instances.
	/// </summary>
	public class LinearRangeCollection : QuaneniaSoftware.Windows.LogicalChildrenCollection<QuaneniaSoftware.Windows.Controls.Gauge.LinearRange> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearRangeCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent object reference.</param>
		public LinearRangeCollection(QuaneniaSoftware.Windows.ILogicalParent parent) : base(parent, true) { }

	}

}
