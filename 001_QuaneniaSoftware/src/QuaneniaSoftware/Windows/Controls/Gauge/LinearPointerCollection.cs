using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Represents a collection of <see cref="LinearPointerBase"/> items.
	/// </summary>
	public class LinearPointerCollection : LogicalChildrenCollection<LinearPointerBase> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearPointerCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent of the collection.</param>
		public LinearPointerCollection(ILogicalParent parent) : base(parent, true) {
		}
	}
}
