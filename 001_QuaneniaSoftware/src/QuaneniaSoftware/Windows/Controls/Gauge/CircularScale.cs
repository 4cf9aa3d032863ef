using System;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Defines a circular scale.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	[System.Windows.Markup.ContentProperty("TickSets")]
	public class CircularScale : QuaneniaSoftware.Windows.Controls.Gauge.Primitives.ScaleBase {

		#region Private Members

		private CircularTickSetCollection tickSets;

		#endregion

		#region Dependency Property Fields

		/// <summary>Identifies the <see cref="Radius"/> attached dependency property.</summary>
		public static readonly DependencyProperty RadiusProperty = DependencyProperty.RegisterAttached(nameof(Radius), typeof(Unit), typeof(CircularScale),
			new FrameworkPropertyMetadata(Unit.Percentage(70), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits), Unit.ValidateIsPositive);

		/// <summary>Identifies the <see cref="StartAngle"/> attached dependency property.</summary>
		public static readonly DependencyProperty StartAngleProperty = DependencyProperty.RegisterAttached(nameof(StartAngle), typeof(double), typeof(CircularScale),
			new FrameworkPropertyMetadata(135d, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the <see cref="SweepAngle"/> attached dependency property.</summary>
		public static readonly DependencyProperty SweepAngleProperty = DependencyProperty.RegisterAttached(nameof(SweepAngle), typeof(double), typeof(CircularScale),
			new FrameworkPropertyMetadata(270d, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CircularScale"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CircularScale() {
			tickSets = new CircularTickSetCollection(this);
			// The ring of a circular scale is thin: its extent is relative to the radius.
			this.SetCurrentValue(BarExtentProperty, Unit.Percentage(5));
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
		/// Gets an enumerator of logical children for the element.
		/// </summary>
		/// <returns>An enumerator of logical children.</returns>
		protected override System.Collections.IEnumerator LogicalChildren => QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.TickSets);

		/// <summary>
		/// Measures the size in layout required for child elements.
		/// </summary>
		/// <param name="availableSize">The available size that the parent element can give to the child elements.</param>
		/// <returns>The size that this element determines it needs during layout.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			var constraint = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

			foreach (var tickSet in this.TickSets) {
				tickSet.Measure(constraint);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Draws the ring of the scale.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException(nameof(drawingContext));

			if (this.IsBarVisible) {
				Point center = new Point(ActualWidth / 2, ActualHeight / 2);
				double radius = this.Radius.GetPixels(Math.Min(ActualWidth / 2, ActualHeight / 2));
				double extent = this.BarExtent.GetPixels(radius);

				Pen pen = null;
				if (this.BorderBrush != null && this.BorderWidth != 0) {
					pen = new Pen {
						Brush = this.BorderBrush,
						Thickness = this.BorderWidth,
						DashStyle = this.BorderDashStyle,
					};
				}

				Geometry geometry = GeometryFactory.GetGeometry(new DonutSector(center, radius, extent, this.StartAngle, this.SweepAngle));
				drawingContext.DrawGeometry(this.Background, pen, geometry);
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the radius of the scale, relative to half the smaller side of the gauge.
		/// </summary>
		public Unit Radius {
			get => (Unit)this.GetValue(RadiusProperty);
			set => this.SetValue(RadiusProperty, value);
		}

		/// <summary>
		/// Gets or sets the angle, in degrees clockwise from the right, at which the scale starts.
		/// </summary>
		public double StartAngle {
			get => (double)this.GetValue(StartAngleProperty);
			set => this.SetValue(StartAngleProperty, value);
		}

		/// <summary>
		/// Gets or sets the angle, in degrees, that the scale sweeps clockwise.
		/// </summary>
		public double SweepAngle {
			get => (double)this.GetValue(SweepAngleProperty);
			set => this.SetValue(SweepAngleProperty, value);
		}

		/// <summary>
		/// Gets the tick sets.
		/// </summary>
		/// <value>The tick sets.</value>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CircularTickSetCollection TickSets => tickSets;

		/// <summary>
		/// Returns the attached value of the <see cref="RadiusProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is read from.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetRadius(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			return (Unit)obj.GetValue(RadiusProperty);
		}

		/// <summary>
		/// Sets the attached value of the <see cref="RadiusProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is set on.</param>
		/// <param name="value">The value.</param>
		public static void SetRadius(DependencyObject obj, Unit value) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			obj.SetValue(RadiusProperty, value);
		}

		/// <summary>
		/// Returns the attached value of the <see cref="StartAngleProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is read from.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static double GetStartAngle(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			return (double)obj.GetValue(StartAngleProperty);
		}

		/// <summary>
		/// Sets the attached value of the <see cref="StartAngleProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is set on.</param>
		/// <param name="value">The value.</param>
		public static void SetStartAngle(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			obj.SetValue(StartAngleProperty, value);
		}

		/// <summary>
		/// Returns the attached value of the <see cref="SweepAngleProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is read from.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static double GetSweepAngle(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			return (double)obj.GetValue(SweepAngleProperty);
		}

		/// <summary>
		/// Sets the attached value of the <see cref="SweepAngleProperty"/>.
		/// </summary>
		/// <param name="obj">The dependency object that the value is set on.</param>
		/// <param name="value">The value.</param>
		public static void SetSweepAngle(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			obj.SetValue(SweepAngleProperty, value);
		}

		#endregion

	}

}
