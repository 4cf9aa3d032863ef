using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;


namespace QuaneniaSoftware.Windows.Controls.Gauge
{

	/// <summary>
	/// Represents a collection of <see cref="CircularTickSet"/> instances.
	/// </summary>
	/// <remarks>
	/// This collection does not allow <c>null</c> values and it always fires logical parent events for its items.
	/// </remarks>
	public class CircularTickSetCollection : LogicalChildrenCollection<CircularTickSet>
	{
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CircularTickSetCollection"/> class.
		/// </summary>
		/// <param name="parent">The logical parent for the collection to generate logical parent events on.</param>
		public CircularTickSetCollection(ILogicalParent parent)
			: base(parent, true) { }
	}
}
