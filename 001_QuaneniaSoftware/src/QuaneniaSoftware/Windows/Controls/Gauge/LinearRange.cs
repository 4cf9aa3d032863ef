/*
 * Draws a band along a linear gauge scale between StartValue and EndValue as a closed
 * four-cornered figure whose thickness can taper from StartAscent to EndAscent. OnRender maps both
 * values to pixel positions along the bar from ScaleBarExtent, with an optional logarithmic
 * mapping and an optional reversed direction. It then places the band across the bar from
 * ScalePlacement, ScaleOffset and ScaleBarAscent. The horizontal and vertical branches mirror each
 * other: the scale runs along X and width when horizontal, and along Y and height when vertical.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Defines a range along a <see cref="LinearScale" />.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearRange : RangeBase {

		#region Dependency Property Fields

		/// <summary>Identifies the <see cref="EndAscent"/> dependency property.</summary>
		public static readonly DependencyProperty EndAscentProperty = DependencyProperty.Register(nameof(EndAscent), typeof(Unit), typeof(LinearRange),
			new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="StartAscent"/> dependency property.</summary>
		public static readonly DependencyProperty StartAscentProperty = DependencyProperty.Register(nameof(StartAscent), typeof(Unit), typeof(LinearRange),
			new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Static constructor for the LinearRange class.
		/// </summary>
		static LinearRange() {
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Gets or sets the end ascent.
		/// </summary>
		/// <value>The end ascent.</value>
		public Unit EndAscent {
			// Both ascents use AffectsRender, so setting one redraws the band; each defaults to 5
			// pixels.
			get => (Unit)this.GetValue(EndAscentProperty);
			set => this.SetValue(EndAscentProperty, value);
		}

		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		protected System.Windows.Controls.Orientation Orientation => (System.Windows.Controls.Orientation)this.GetValue(LinearGauge.OrientationProperty);
		
		/// <summary>
		/// Gets the scale bar ascent.
		/// </summary>
		/// <value>The scale bar ascent.</value>
		protected double ScaleBarAscent {
			get {
				// BarAscent is read from this range itself, not from a scale instance, so the
				// value comes from whatever this element resolves for the attached property.
				var unit = LinearScale.GetBarAscent(this);
				// Ascent is measured across the scale, so it resolves against height when
				// horizontal and against width when vertical.
				return (Orientation == System.Windows.Controls.Orientation.Horizontal ? unit.GetPixels(this.ActualHeight) : unit.GetPixels(this.ActualWidth));
			}
		}


		/// <summary>
		/// Gets the scale bar extent.
		/// </summary>
		/// <value>The scale bar extent.</value>
		protected double ScaleBarExtent {
			get {
				var unit = ScaleBase.GetBarExtent(this);
				// Extent is measured along the scale, the opposite axis from ScaleBarAscent.
				return (Orientation == System.Windows.Controls.Orientation.Horizontal ? unit.GetPixels(this.ActualWidth) : unit.GetPixels(this.ActualHeight));
			}
		}


		/// <summary>
		/// Gets or sets the start ascent.
		/// </summary>
		/// <value>The start ascent.</value>
		public Unit StartAscent {
			get => (Unit)this.GetValue(StartAscentProperty);
			set => this.SetValue(StartAscentProperty, value);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides the behavior for the Render method.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		/// <exception cref="System.ArgumentNullException">
		/// drawingContext
		/// </exception>
		protected override void OnRender(DrawingContext drawingContext) {
			// Sizes come from ActualWidth and ActualHeight, so nothing meaningful is drawn before
			// layout.
			if (drawingContext == null)
				throw new ArgumentNullException(nameof(drawingContext));
			var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

			var maximum = this.Maximum;
			var minimum = this.Minimum;
			var startDistance = this.StartValue - minimum;
			var endDistance = this.EndValue - minimum;
			// A zero-length range, where StartValue equals EndValue, draws nothing at all, not
			// even a border.
			if (startDistance == endDistance)
				return;

			// Corners 1 and 4 sit at the start value and corners 2 and 3 at the end value; the
			// reversal swaps near the end of each branch reorder them.
			var corner1 = new Point();
			var corner2 = new Point();
			var corner3 = new Point();
			var corner4 = new Point();

			if (Orientation == System.Windows.Controls.Orientation.Horizontal) {
				var startAscent = this.StartAscent.GetPixels(this.ActualHeight);
				var endAscent = this.EndAscent.GetPixels(this.ActualHeight);

				// Orders the range so start is the lower value, swapping its ascent with it so
				// each width stays at its own end.
				if (endDistance < startDistance) {
					this.Swap(ref startDistance, ref endDistance);
					this.Swap(ref startAscent, ref endAscent);
				}

				var barExtent = this.ScaleBarExtent;
				var barAscent = this.ScaleBarAscent;
				// Example: an extent of 200 pixels on a 0 to 100 scale gives 2 pixels per unit.
				var slope = barExtent / (maximum - minimum);

				if (IsLogarithmic) {
					var logBase = LogarithmicBase;
					var logMinimum = 0d;
					if (minimum != 0)
						logMinimum = Math.Log(minimum, logBase);

					slope = barExtent / (Math.Log(maximum, logBase) - logMinimum);
					// Distances are turned back into values, then into log offsets from the
					// minimum. Example: minimum 1, maximum 100, base 10 and extent 200 give a
					// slope of 100, so the value 10 lands at 100 pixels.
					startDistance = Math.Log(startDistance + minimum, logBase) - logMinimum;
					endDistance = Math.Log(endDistance + minimum, logBase) - logMinimum;
				}

				// Align positions along the scale
				if (IsReversed) {
					var x = center.X + barExtent / 2;
					corner4.X = corner1.X = x - startDistance * slope;
					corner3.X = corner2.X = x - endDistance * slope;
				}
				else {
					// Example: width 300, extent 200, range 25 to 75 on a 0 to 100 scale: x is 50,
					// corner 1 is at 100 and corner 2 is at 200.
					var x = center.X - barExtent / 2;
					corner4.X = corner1.X = x + startDistance * slope;
					corner3.X = corner2.X = x + endDistance * slope;
				}

				// Align ascents
				var offset = this.ScaleOffset.GetPixels(this.ActualHeight);

				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						// Inside places the band just below the bar and grows it downward. Outside
						// places it just above the bar and grows it upward. Overlay centres it on
						// the offset line.
						var insideY = center.Y + offset;
						corner2.Y = corner1.Y = insideY + barAscent / 2;
						corner4.Y = corner1.Y + startAscent;
						corner3.Y = corner2.Y + endAscent;
						break;

					case ScalePlacement.Outside:
						var outsideY = center.Y - offset;
						corner3.Y = corner4.Y = outsideY - barAscent / 2;
						corner1.Y = corner4.Y - startAscent;
						corner2.Y = corner3.Y - endAscent;
						break;

					case ScalePlacement.Overlay:
						var overlayY = center.Y - offset;
						corner1.Y = overlayY - startAscent / 2;
						corner4.Y = overlayY + startAscent / 2;
						corner2.Y = overlayY - endAscent / 2;
						corner3.Y = overlayY + endAscent / 2;
						break;
				}

				if (IsReversed) {
					// Reversed values run right to left, so swapping puts the left-hand corners
					// first again and keeps the figure traced in the same order.
					this.Swap(ref corner1, ref corner2);
					this.Swap(ref corner4, ref corner3);
				}
			}
			else {
				var startAscent = this.StartAscent.GetPixels(this.ActualWidth);
				var endAscent = this.EndAscent.GetPixels(this.ActualWidth);

				if (endDistance < startDistance) {
					this.Swap(ref startDistance, ref endDistance);
					this.Swap(ref startAscent, ref endAscent);
				}

				var barExtent = this.ScaleBarExtent;
				var barAscent = this.ScaleBarAscent;
				var slope = barExtent / (maximum - minimum);

				if (IsLogarithmic) {
					var logBase = LogarithmicBase;
					var logMinimum = 0d;
					if (minimum != 0)
						logMinimum = Math.Log(minimum, logBase);

					slope = barExtent / (Math.Log(maximum, logBase) - logMinimum);
					startDistance = Math.Log(startDistance + minimum, logBase) - logMinimum;
					endDistance = Math.Log(endDistance + minimum, logBase) - logMinimum;
				}

				// Align positions along the scale
				if (IsReversed) {
					var y = center.Y - barExtent / 2;
					corner2.Y = corner1.Y = y + endDistance * slope;
					corner3.Y = corner4.Y = y + startDistance * slope;
				}
				else {
					// Vertical scales grow upward from the bottom of the bar. The end corners 1
					// and 2 are therefore above the start corners 3 and 4.
					var y = center.Y + barExtent / 2;
					corner2.Y = corner1.Y = y - endDistance * slope;
					corner3.Y = corner4.Y = y - startDistance * slope;
				}

				// Align ascents
				var offset = this.ScaleOffset.GetPixels(this.ActualWidth);

				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						// Inside extends the band leftward from the bar's left edge, Outside
						// extends it rightward from the right edge, and Overlay centres it on the
						// offset line.
						var insideX = center.X - offset;
						corner3.X = corner2.X = insideX - barAscent / 2;
						corner1.X = corner2.X - endAscent;
						corner4.X = corner3.X - startAscent;
						break;

					case ScalePlacement.Outside:
						var outsideX = center.X + offset;
						corner4.X = corner1.X = outsideX + barAscent / 2;
						corner2.X = corner1.X + endAscent;
						corner3.X = corner4.X + startAscent;
						break;
						
					case ScalePlacement.Overlay:
						var overlayX = center.X + offset;
						corner1.X = overlayX - endAscent / 2;
						corner2.X = overlayX + endAscent / 2;
						corner4.X = overlayX - startAscent / 2;
						corner3.X = overlayX + startAscent / 2;
						break;
				}

				if (IsReversed) {
					// Reversed values run top to bottom, so the start and end corners trade places
					// to keep the same tracing order.
					this.Swap(ref corner1, ref corner4);
					this.Swap(ref corner2, ref corner3);
				}
			}

			Pen pen = null;
			// Without a brush or with zero width, no pen is used and the figure is only filled.
			if (this.BorderBrush != null && this.BorderWidth != 0) {
				pen = new Pen {
					Brush = this.BorderBrush,
					DashStyle = this.BorderDashStyle,
					Thickness = this.BorderWidth,
				};
			}
			
			// Each side joins neighbouring corners, so unequal ascents give a trapezoid.
			var path = new PathFigure {
				StartPoint = corner1,
				Segments = {
					new LineSegment(corner2, true),
					new LineSegment(corner3, true),
					new LineSegment(corner4, true),
					new LineSegment(corner1, true),
				},
				IsClosed = true
			};
			
			var geometry = new PathGeometry();
			geometry.Figures.Add(path);

			// The shadow is drawn first, so the fill paints over it.
			if (this.HasDropShadow)
				ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2);

			drawingContext.DrawGeometry(this.Background, pen, geometry);
			base.OnRender(drawingContext);
		}

		#endregion
		
		/// <summary>
		/// Exchanges two values of any type; OnRender uses it for doubles and Points.
		/// </summary>
		private void Swap<T>(ref T left, ref T right) {
			var temporary = left;
			left = right;
			right = temporary;
		}
		
	}
}
