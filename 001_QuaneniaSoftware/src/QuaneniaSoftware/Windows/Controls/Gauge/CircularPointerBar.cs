using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a bar on a circular gauge used to indicate value in a bar-style format.</summary>
	[DesignTimeVisible(false)]
	public class CircularPointerBar : CircularPointerBase {
		/// <summary>Identifies the BarOrigin dependency property.</summary>
		public static readonly DependencyProperty BarOriginProperty;

		/// <summary>Initializes the <see cref="CircularPointerBar"/> class.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularPointerBar() {
			// Register dependency properties
			BarOriginProperty = DependencyProperty.Register("BarOrigin", typeof(PointerBarOrigin), typeof(CircularPointerBar), new FrameworkPropertyMetadata(PointerBarOrigin.Minimum, FrameworkPropertyMetadataOptions.AffectsRender));

			// Override dependency property metadata
			PointerAscentProperty.OverrideMetadata(typeof(CircularPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));
			PointerExtentProperty.OverrideMetadata(typeof(CircularPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>Gets or sets where the bar rendering originates.</summary>
		/// <value>One of the <see cref="PointerBarOrigin"/> enumeration values. The default is <see cref="PointerBarOrigin.Minimum"/>.</value>
		public PointerBarOrigin BarOrigin {
			get { return (PointerBarOrigin)GetValue(BarOriginProperty); }
			set { SetValue(BarOriginProperty, value); }
		}

		/// <summary>Draws the content of the element on a drawing context passed from <see cref="System.Windows.FrameworkElement.OnRender" />.</summary>
		/// <param name="drawingContext">The <see cref="DrawingContext" /> that displays the content of the <see cref="CircularPointerBar"/>.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			double valueAngle = ValueAngle;

			Point center = new Point(ActualWidth / 2d, ActualHeight / 2d);
			double radius;

			Unit pointerExtent = PointerExtent;
			double pointerExtentPixels = pointerExtent.GetPixels(Radius);

			Unit scaleOffset = ScaleOffset;
			double scaleOffsetPixels = scaleOffset.GetPixels(Radius);

			ScalePlacement scalePlacement = ScalePlacement;
			switch (scalePlacement) {
				case ScalePlacement.Inside:
					radius = Radius - ScaleBarExtent - scaleOffsetPixels;
					break;

				case ScalePlacement.Overlay:
					radius = Radius - ScaleBarExtent / 2d + pointerExtentPixels / 2d + scaleOffsetPixels;
					break;

				default:		// ScalePlacement.Outside
					radius = Radius + pointerExtentPixels + scaleOffsetPixels;
					break;
			}

			if (radius <= 0) return;

			PointerBarOrigin barOrigin = BarOrigin;

			if (barOrigin == PointerBarOrigin.Zero) {
				if (Maximum <= 0 && Minimum < 0 && !IsReversed) barOrigin = PointerBarOrigin.Maximum;
				else if (Maximum > 0 && Minimum >= 0 && IsReversed) barOrigin = PointerBarOrigin.Minimum;
			}

			double startAngle = AlgorithmHelper.NormalizeAngle(StartAngle);

			// Calculate the real start angle.
			if (IsReversed ? barOrigin == PointerBarOrigin.Minimum : barOrigin == PointerBarOrigin.Maximum) {
				valueAngle = SweepAngle - valueAngle;
				startAngle = AlgorithmHelper.NormalizeAngle(startAngle + SweepAngle - valueAngle);
			}
			else if (barOrigin == PointerBarOrigin.Zero) {
				double zeroAngle = CalculateAngle(0);

				if (valueAngle >= zeroAngle) {
					startAngle = AlgorithmHelper.NormalizeAngle(startAngle + zeroAngle);
					valueAngle -= zeroAngle;
				}
				else {
					startAngle = AlgorithmHelper.NormalizeAngle(startAngle + valueAngle);
					valueAngle = zeroAngle - valueAngle;
				}
			}

			if (valueAngle <= 0) return;

			System.Windows.Media.Pen pen;
			if (BorderBrush != null && BorderWidth != 0) {
				pen = new System.Windows.Media.Pen();
				pen.Brush = BorderBrush;
				pen.DashStyle = BorderDashStyle;
				pen.Thickness = BorderWidth;
			}
			else pen = null;

			Geometry geometry = GeometryFactory.GetGeometry(new DonutSector(center, radius, pointerExtentPixels, startAngle, valueAngle));

			if (HasDropShadow) ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2);

			drawingContext.DrawGeometry(Background, pen, geometry);
			base.OnRender(drawingContext);
		}

	}
}
