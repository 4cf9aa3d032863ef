using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Windows;
using System.Windows.Markup;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a circular gauge that can have an arbitrary number of <see cref="CircularScale"/> elements.</summary>
	[ContentProperty("Scales")]
	public class CircularGauge : CircularGaugeBase {

		private CircularScaleCollection scales;

		/// <summary>Initializes a new instance of the <see cref="CircularGauge"/> class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CircularGauge() {
			scales = new CircularScaleCollection(this);
		}

		/// <summary>Provides the behavior for the Arrange pass of layout. Classes can override this method to define their own Arrange pass behavior.</summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			foreach (var childScale in Scales) {
				if (childScale != null)
					childScale.Arrange(new Rect(GetLocation(childScale, finalSize), finalSize));
			}
			return base.ArrangeOverride(finalSize);
		}

		/// <summary>Gets an enumerator for logical child elements.</summary>
		/// <value>The enumerator that contains all of the children for this element.</value>
		protected override IEnumerator LogicalChildren {
			get {
				return LogicalTreeHelperExtended.Merge(base.LogicalChildren, Scales);
			}
		}

		/// <summary>Provides the behavior for the Measure pass of layout. Classes can override this method to define their own Measure pass behavior.</summary>
		/// <param name="availableSize">The available size that was given by the parent when it (the parent) performed a measure on itself and its content.</param>
		/// <returns>The size that is required to properly render the gauge.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			foreach (var childScale in Scales) {
				childScale.Measure(availableSize);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>Gets a collection of <see cref="CircularScale"/> elements.</summary>
		/// <value>A collection of <see cref="CircularScale" /> elements.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularScaleCollection Scales { get {
				return scales;
			}
		}

	}
}
