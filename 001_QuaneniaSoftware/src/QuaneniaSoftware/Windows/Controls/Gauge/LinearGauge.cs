using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a linear gauge that can have an arbitrary number of <see cref="LinearScale"/> elements.</summary>
	[ContentProperty("Scales")]
	public class LinearGauge : RectangularGaugeBase {

		/// <summary>Identifies the <see cref="Orientation"/> attached dependency property.</summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.RegisterAttached("Orientation", typeof(Orientation), typeof(LinearGauge),
			new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsArrange));

		private LinearScaleCollection scales;

		/// <summary>Initializes a new instance of the <see cref="LinearGauge"/> class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearGauge() {
			scales = new LinearScaleCollection(this);
		}

		/// <summary>Positions the scales and determines the size of the gauge.</summary>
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

		/// <summary>Measures the scales.</summary>
		/// <param name="availableSize">The available size that was given by the parent.</param>
		/// <returns>The size that is required to render the gauge.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			foreach (var childScale in Scales) {
				childScale.Measure(availableSize);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>Gets or sets whether the scales run horizontally or vertically.</summary>
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>Gets a collection of <see cref="LinearScale"/> elements.</summary>
		/// <value>A collection of <see cref="LinearScale" /> elements.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearScaleCollection Scales {
			get {
				return scales;
			}
		}

		/// <summary>Gets the value of the <see cref="OrientationProperty"/> attached property.</summary>
		/// <param name="obj">The object from which the value is read.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Orientation GetOrientation(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (Orientation)obj.GetValue(OrientationProperty);
		}

		/// <summary>Sets the value of the <see cref="OrientationProperty"/> attached property.</summary>
		/// <param name="obj">The object on which the value is set.</param>
		/// <param name="value">The value to set.</param>
		public static void SetOrientation(DependencyObject obj, Orientation value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(OrientationProperty, value);
		}

	}
}
