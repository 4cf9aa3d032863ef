using System;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Data;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a circular range.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class CircularRange : RangeBase {

		// Dependency properties
		public static readonly DependencyProperty EndExtentProperty;
		public static readonly DependencyProperty StartExtentProperty;

		/// <summary>
		/// Initializes static members of the <see cref="CircularRange"/> class.
		/// </summary>
		static CircularRange() {
			EndExtentProperty = DependencyProperty.Register("EndExtent", typeof(Unit), typeof(CircularRange), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));
			StartExtentProperty = DependencyProperty.Register("StartExtent", typeof(Unit), typeof(CircularRange), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));
		}
		
		/// <summary>
		/// Calculates the angle associated with the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>A <see cref="double"/> representing the number of degrees associated with the specified value.</returns>
		protected double CalculateAngle(double value) {
			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double startAngle = this.StartAngle;
			double sweepAngle = this.SweepAngle;
			
			double valueAngle;
			if (value < minimum)
				value = minimum;
			else if (value > maximum)
				value = maximum;
			
			if (maximum == minimum) {
				if (IsReversed)
					return AlgorithmHelper.NormalizeAngle(startAngle + sweepAngle);
				return AlgorithmHelper.NormalizeAngle(startAngle);
			}

			if (IsLogarithmic) {
				double base_ = this.LogarithmicBase;

				valueAngle = 0d;
				if (0d != value) {
					if (0d == minimum) {
						valueAngle = sweepAngle * System.Math.Log(value, base_) / System.Math.Log(maximum, base_);
					}
					else {
						valueAngle = sweepAngle * (System.Math.Log(value, base_) - System.Math.Log(minimum, base_)) / (System.Math.Log(maximum, base_) - System.Math.Log(minimum, base_));
					}
				}
			}
			else {
				double factor = sweepAngle / (maximum - minimum);
				valueAngle = (value - minimum) * factor;
			}

			if (IsReversed) {
				return AlgorithmHelper.NormalizeAngle(startAngle + sweepAngle - valueAngle);
			}
			else {
				return AlgorithmHelper.NormalizeAngle(startAngle + valueAngle);
			}
		}

		/// <summary>
		/// Gets or sets the extent of the end of this instance.
		/// </summary>
		public Unit EndExtent {
			get { return (Unit)GetValue(EndExtentProperty); }
			set { SetValue(EndExtentProperty, value); }
		}

		/// <summary>
		/// Draws the content of a <see cref="UIElement" />.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");
			
			double startValue = this.StartValue;
			double endValue = this.EndValue;
			if (startValue == endValue)
				return;

			Unit startExtentUnit = this.StartExtent;
			double startExtent = startExtentUnit.GetPixels(Radius);

			Unit endExtentUnit = this.EndExtent;
			double endExtent = endExtentUnit.GetPixels(Radius);

			if (startValue > endValue) {
				double temp = startValue;
				startValue = endValue;
				endValue = temp;
				temp = startExtent;
				startExtent = endExtent;
				endExtent = temp;
			}
			
			double startAngle = AlgorithmHelper.NormalizeAngle(CalculateAngle(startValue));
			double endAngle = AlgorithmHelper.NormalizeAngle(CalculateAngle(endValue));
			if (this.IsReversed) {
				double temp = startAngle;
				startAngle = endAngle;
				endAngle = temp;
			}

			double sweepAngle = endAngle - startAngle;
			if (0d == sweepAngle)
				return;

			// Get the render center of the printable area
			System.Windows.Point renderCenter = new Point(ActualWidth / 2, ActualHeight / 2);
			
			double innerRadius = 0d;
			double outerRadius = 0d;
			double endInnerRadius = 0d;
			double endOuterRadius = 0d;
			double scaleOffset = ScaleOffset.GetPixels(Radius);

			ScalePlacement placement = this.ScalePlacement;
			switch (placement) {
				case ScalePlacement.Inside:
					double insideRadius = Radius - ScaleBarExtent - scaleOffset;
					innerRadius = insideRadius - startExtent;
					outerRadius = insideRadius;
					endInnerRadius = insideRadius - endExtent;
					endOuterRadius = insideRadius;
					break;
				case ScalePlacement.Outside:
					innerRadius = Radius + scaleOffset;
					outerRadius = innerRadius + startExtent;
					endInnerRadius = innerRadius;
					endOuterRadius = innerRadius + endExtent;
					break;
				case ScalePlacement.Overlay:
					double overlayRadius = Radius - ScaleBarExtent / 2 + scaleOffset;
					innerRadius = overlayRadius - (startExtent / 2);
					outerRadius = overlayRadius + (startExtent / 2);
					endInnerRadius = overlayRadius - (endExtent / 2);
					endOuterRadius = overlayRadius + (endExtent / 2);
					break;
			}

			Pen borderPen = null;
			if ((null != this.BorderBrush) && (0d != this.BorderWidth)) {
				borderPen = new Pen();
				borderPen.Brush = this.BorderBrush;
				borderPen.DashStyle = this.BorderDashStyle;
				borderPen.Thickness = this.BorderWidth;
			}

			// Ensure the radii are not negative
			if (outerRadius < 0d)
				outerRadius = 0d;
			if (innerRadius < 0d)
				innerRadius = 0d;
			if (endOuterRadius < 0d)
				endOuterRadius = 0d;
			if (endInnerRadius < 0d)
				endInnerRadius = 0d;

			Geometry mapGeometry = GeometryFactory.GetGeometry(new ArcGeometry(renderCenter, outerRadius, innerRadius, endOuterRadius, endInnerRadius, startAngle, sweepAngle));
			
			// Draw a drop shadow
			if (this.HasDropShadow)
				ShadowHelper.DrawShadow(drawingContext, mapGeometry, 2, 2);

			// Draw the range
			drawingContext.DrawGeometry(this.Background, borderPen, mapGeometry);

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets the radius.
		/// </summary>
		protected double Radius {
			get { 
				Unit radiusUnit = (Unit)GetValue(CircularScale.RadiusProperty);
				return radiusUnit.GetPixels(Math.Min(ActualWidth / 2, ActualHeight / 2));
			}
		}

		/// <summary>
		/// Gets the bar extent pixels.
		/// </summary>
		protected double ScaleBarExtent {
			get { return ScaleBase.GetBarExtent(this).GetPixels(this.Radius); }
		}
		
		/// <summary>
		/// Gets the start angle.
		/// </summary>
		protected double StartAngle {
			get { return (double)GetValue(CircularScale.StartAngleProperty); }
		}

		/// <summary>
		/// Gets or sets the extent of the start of this instance.
		/// </summary>
		public Unit StartExtent {
			get { return (Unit)GetValue(StartExtentProperty); }
			set { SetValue(StartExtentProperty, value); }
		}

		/// <summary>
		/// Gets the sweep angle.
		/// </summary>
		protected double SweepAngle {
			get { return (double)GetValue(CircularScale.SweepAngleProperty); }
		}
	}
}
