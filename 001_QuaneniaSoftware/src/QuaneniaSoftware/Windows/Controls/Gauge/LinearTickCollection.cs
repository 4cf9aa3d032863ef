using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A strongly-typed collection of <see cref="LinearTickBase"/> instances.
	/// </summary>
	public class LinearTickCollection : QuaneniaSoftware.Windows.LogicalChildrenCollection<QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearTickBase> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearTickCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent object reference.</param>
		public LinearTickCollection(QuaneniaSoftware.Windows.ILogicalParent parent) : base(parent, true) { }

	}

}
