using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A strongly-typed collection of <see cref="LinearScale"/> instances.
	/// </summary>
	public class LinearScaleCollection : QuaneniaSoftware.Windows.LogicalChildrenCollection<QuaneniaSoftware.Windows.Controls.Gauge.LinearScale> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearScaleCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent object reference.</param>
		public LinearScaleCollection(QuaneniaSoftware.Windows.ILogicalParent parent) : base(parent, true) { }

	}

}
