using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Defines a linear scale.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	[System.Windows.Markup.ContentProperty("TickSets")]
	public class LinearScale : QuaneniaSoftware.Windows.Controls.Gauge.Primitives.ScaleBase {

		#region Private Members

		private LinearTickSetCollection tickSets;

		#endregion

		#region Dependency Property Fields


		/// <summary>Identifies the <see cref="BarAscent"/> dependency property.</summary>
		public static readonly DependencyProperty BarAscentProperty = DependencyProperty.RegisterAttached(nameof(BarAscent), typeof(Unit), typeof(LinearScale),
			new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits), Unit.ValidateIsPositive);
		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearScale"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearScale() {
			tickSets = new LinearTickSetCollection(this);
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Provides the size that this element should use to arrange itself and its children.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			var rect = new Rect(new Point(0, 0), finalSize);

			foreach (var tickSet in this.TickSets) {
				tickSet.Arrange(rect);
			}

			return base.ArrangeOverride(finalSize);
		}


		/// <summary>
		/// Gets or sets the bar ascent.
		/// </summary>
		/// <value>The bar ascent.</value>
		public Unit BarAscent {
			get => (Unit)this.GetValue(BarAscentProperty);
			set => this.SetValue(BarAscentProperty, value);
		}
		
		/// <summary>
		/// Returns the attached value for the <see cref="P:BarAscentProperty" /> attached property.
		/// </summary>
		/// <param name="obj">The dependency object that the value is read from.</param>
		/// <returns>Returns a <see cref="T:Unit" /> value.</returns>
		[System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetBarAscent(System.Windows.DependencyObject obj) {
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Unit)obj.
				GetValue(BarAscentProperty);
		}
		
		/// <summary>
		/// Gets an enumerator of logical children for the element.
		/// </summary>
		/// <returns>An enumerator of logical children.</returns>
		protected override System.Collections.IEnumerator LogicalChildren => QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.TickSets);

		/// <summary>
		/// Measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement" />-derived class.
		/// </summary>
		/// <param name="availableSize">The available size that the parent element can give to the child elements.</param>
		/// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			var constraint = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

			foreach (var tickSet in this.TickSets) {
				tickSet.Measure(constraint);
			}

			return base.MeasureOverride(availableSize);
		}
		
		/// <summary>
		/// Provides the behavior for the Render method.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		/// <exception cref="System.ArgumentNullException">
		/// drawingContext
		/// </exception>
		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException(nameof(drawingContext));

			// Create center
			Point center = new Point(ActualWidth / 2, ActualHeight / 2);
			double width;
			double height;

			if (Orientation == System.Windows.Controls.Orientation.Vertical) {
				var unit = this.BarExtent;
				
				height = unit.GetPixels(ActualHeight);
				unit = this.BarAscent;
				width = unit.GetPixels(ActualWidth);
			} else {
				var unit = this.BarExtent;
				
				width = unit.GetPixels(ActualWidth);
				unit = this.BarAscent;
				height = unit.GetPixels(ActualHeight);
			}

			if (this.IsBarVisible) {
				Pen pen = null;
				if (this.BorderBrush != null && this.BorderWidth != 0) {
					pen = new Pen {
						Brush = this.BorderBrush,
						Thickness = this.BorderWidth,
						DashStyle = this.BorderDashStyle,
					};
				}

				Geometry geometry = new RectangleGeometry(new Rect(center.X - width / 2, center.Y - height / 2, width, height), 1.0, 1.0);
				drawingContext.DrawGeometry(this.Background, pen, geometry);
			}
			
			base.OnRender(drawingContext);
		}
		
		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		protected System.Windows.Controls.Orientation Orientation => (System.Windows.Controls.Orientation)this.GetValue(LinearGauge.OrientationProperty);
		
		/// <summary>
		/// Sets the attached value for the <see cref="P:BarAscentProperty" /> attached property.
		/// </summary>
		/// <param name="obj">The dependency object that the value is set on.</param>
		/// <param name="value">A <see cref="T:Unit" /> value.</param>
		public static void SetBarAscent(System.Windows.DependencyObject obj, Unit value) {
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(BarAscentProperty, value);
		}

		/// <summary>
		/// Gets the tick sets.
		/// </summary>
		/// <value>The tick sets.</value>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public LinearTickSetCollection TickSets => tickSets;

		#endregion

	}

}
