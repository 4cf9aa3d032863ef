using System.Windows;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a set of ticks on a <see cref="LinearGauge"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickSet : TickSetBase
	{
		

		// Fields
		private LinearPointerCollection	pointers;
		private LinearRangeCollection		ranges;
		private LinearTickCollection		ticks;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearTickSet"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearTickSet() : base() {
			pointers	= new LinearPointerCollection(this);
			ranges		= new LinearRangeCollection(this);
			ticks		= new LinearTickCollection(this);
		}
		#endregion

		#region Methods

		/// <summary>
		/// When implemented in a derived class, returns class-specific <see cref="IEnumerator"/> to iterate over an element's most immediate logical children.
		/// </summary>
		protected override IEnumerator LogicalChildren {
			get {
				return QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.Pointers, this.Ranges, this.Ticks);
			}
		}
		/// <summary>
		/// Arranges the content of a <see cref="FrameworkElement"/>.
		/// </summary>
		/// <param name="finalSize">The <see cref="Size"/> that this element should use to arrange its child elements.</param>
		/// <returns>
		/// The actual <see cref="Size"/> that is used after the element is arranged in layout.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize) {
			Rect renderedBounds = new Rect(new Point(0, 0), finalSize);

			foreach (LinearPointerBase pointer in this.Pointers)
				pointer.Arrange(renderedBounds);

			foreach (LinearRange range in this.Ranges)
				range.Arrange(renderedBounds);

			foreach (LinearTickBase tick in this.Ticks)
				tick.Arrange(renderedBounds);

			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// Measures the children of a <see cref="FrameworkElement"/> in anticipation of arranging them during the <see cref="FrameworkElement.ArrangeOverride"/> pass.
		/// </summary>
		/// <param name="availableSize">The <see cref="Size"/> that represents the upper limit of size that the element should not exceed.</param>
		/// <returns>
		/// A <see cref="Size"/> that represents the desired size of the element and its child elements.
		/// </returns>
		protected override Size MeasureOverride(Size availableSize) {
			Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

			foreach (LinearPointerBase pointer in this.Pointers)
				pointer.Measure(infiniteSize);

			foreach (LinearRange range in this.Ranges)
				range.Measure(infiniteSize);

			foreach (LinearTickBase tick in this.Ticks)
				tick.Measure(infiniteSize);
			
			return base.MeasureOverride(availableSize);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the collection of pointers on this tick set.
		/// </summary>
		/// <value>
		/// A <see cref="LinearPointerCollection"/> containing the pointers on this tick set.
		/// </value>
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public LinearPointerCollection Pointers {
			get { return pointers; }
		}
		/// <summary>
		/// Gets the collection of ranges on this tick set.
		/// </summary>
		/// <value>
		/// A <see cref="LinearRangeCollection"/> containing the ranges on this tick set.
		/// </value>
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public LinearRangeCollection Ranges {
			get { return ranges; }
		}
		/// <summary>
		/// Gets the collection of ticks on this tick set.
		/// </summary>
		/// <value>
		/// A <see cref="LinearTickCollection"/> containing the ticks on this tick set.
		/// </value>
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public LinearTickCollection Ticks {
			get { return ticks; }
		}
		#endregion
		

	}
}
