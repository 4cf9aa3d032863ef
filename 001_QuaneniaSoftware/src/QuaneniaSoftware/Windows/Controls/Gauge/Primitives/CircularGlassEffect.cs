/*
 * Draws a translucent glass overlay on a circular gauge, with its shape fixed at construction by a
 * CircularGlassType value. OnRender centers on the element and turns the Radius unit into pixels.
 * It then draws a 75%-opaque black rim for the chosen shape and fills that same shape with a faint
 * radial gradient. For each of the four shaped types it then layers three white highlight bands of
 * decreasing width. By default the element is excluded from hit testing, so input reaches the
 * gauge parts beneath it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
		/// This draws the glass effect in accordance to the CircularGlassType
		/// </summary>
	internal class CircularGlassEffect : GaugeElement {
		static CircularGlassEffect() {
			// Overrides only the default for this type, so clicks pass through the glass unless an
			// instance sets IsHitTestVisible back to true.
			IsHitTestVisibleProperty.OverrideMetadata(typeof(CircularGlassEffect), new FrameworkPropertyMetadata(false));
		}

		/// <summary>
		/// Never changes after construction; None makes OnRender return before drawing anything,
		/// including the base render.
		/// </summary>
		private CircularGlassType circularGlassType = CircularGlassType.None;

		/// <summary>
			/// Initializes a new instance of the <see cref="T:CircularGlassEffect"/> class.
		/// </summary>
		/// <param name="circularGlassType">A <see cref="T:CircularGlassType"/> that specifies the type of glass effect that should be drawn.</param>
		internal CircularGlassEffect(CircularGlassType circularGlassType) {
			this.circularGlassType = circularGlassType;
		}
		
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException();
			if (circularGlassType == CircularGlassType.None) return;

			Geometry geometry;

			Point point = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			// GetPixels is given half the smaller side as its reference, so a 200x100 element
			// centers at (100,50) and resolves the radius against 50.
			double radius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));

			// Shared by every shape: the light tint sits at offset 0 around an origin pushed
			// toward the upper right, and black starts at 0.942, so the highlight is off-center.
			RadialGradientBrush radialGradientBrush = new RadialGradientBrush();
			radialGradientBrush.GradientOrigin = new Point(0.704, 0.2);
			radialGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.942));
			radialGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 248, 248), 0.0));
			radialGradientBrush.Opacity = 0.3;
			// Each brush is frozen once built, so it cannot be modified afterwards.
			if (radialGradientBrush.CanFreeze) radialGradientBrush.Freeze();

			// Only the CircularGear case uses this; a negative Inflate shrinks each side, so
			// radius 100 turns the 200x200 gear box into 190x190.
			double insetVal = -radius * 0.05;

			switch (circularGlassType) {
				case CircularGlassType.Circular:
					SolidColorBrush circularBackBrush = new SolidColorBrush(Colors.Black);
					circularBackBrush.Opacity = 0.75;
					if (circularBackBrush.CanFreeze) circularBackBrush.Freeze();

					// The rim is a DonutSector swept over the full 0 to 360 degrees, and the
					// gradient then fills the whole circle over it.
					geometry = GeometryFactory.GetGeometry(new DonutSector(point, radius, radius * 0.05, 0, 360));
					drawingContext.DrawGeometry(circularBackBrush, null, geometry);
					geometry = new EllipseGeometry(point, radius, radius);
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
					break;
				case CircularGlassType.Fan:
					// The inset is radius/13 scaled by 0.6, so radius 130 gives outerRim 10,
					// rimInset 6 and a 124 px sector.
					double outerRim = radius / 13;
					double rimInset = outerRim * 0.6;
					double innerNobCircleRadius = radius - rimInset;

					SolidColorBrush blackBrush = new SolidColorBrush(Colors.Black);
					blackBrush.Opacity = 0.75;
					if (blackBrush.CanFreeze) blackBrush.Freeze();

					// The black ring is the sector minus a copy at 95% of its radius, so the rim
					// is only the outer 5% band.
					Geometry upperNobGeometry = Geometry.Combine(GeometryFactory.GetGeometry(new RadialSector(point, innerNobCircleRadius)), GeometryFactory.GetGeometry(new RadialSector(point, innerNobCircleRadius * 0.95)), GeometryCombineMode.Exclude, null);

					drawingContext.DrawGeometry(blackBrush, null, upperNobGeometry);
					geometry = GeometryFactory.GetGeometry(new RadialSector(point, innerNobCircleRadius));
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
					break;
				case CircularGlassType.CircularGear:
					Point gearRectLocation = new Point(point.X - radius, point.Y - radius);
					Rect gearRect = new Rect(gearRectLocation.X, gearRectLocation.Y, radius * 2, radius * 2);
					// Starts identical to gearRect; only this copy is shrunk, and the black ring
					// is the difference between the two gears.
					Rect gearRectSmall = new Rect(point.X - radius, point.Y - radius, radius * 2, radius * 2);
					gearRectSmall.Inflate(insetVal, insetVal);

					SolidColorBrush circularGearBackBrush = new SolidColorBrush(Colors.Black);
					circularGearBackBrush.Opacity = 0.75;
					if (circularGearBackBrush.CanFreeze) circularGearBackBrush.Freeze();

					Geometry gearRingGeometry = Geometry.Combine(GeometryFactory.GetGeometry(new GearGeometry(gearRect, 5, 12)), GeometryFactory.GetGeometry(new GearGeometry(gearRectSmall, 5, 12)), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(circularGearBackBrush, null, gearRingGeometry);
					geometry = GeometryFactory.GetGeometry(new GearGeometry(gearRectSmall, 5, 12));
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
					break;
				case CircularGlassType.Semicircular:
					SolidColorBrush semicircularBackBrush = new SolidColorBrush(Colors.Black);
					semicircularBackBrush.Opacity = 0.75;
					if (semicircularBackBrush.CanFreeze) semicircularBackBrush.Freeze();

					// Builds the rim the same way as Fan, removing an arc at 95% of the radius;
					// the gradient then fills the full arc.
					Geometry fullCircleGeometry = Geometry.Combine(GeometryFactory.GetGeometry(new RadialArc(point, radius)), GeometryFactory.GetGeometry(new RadialArc(point, radius * 0.95)), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(semicircularBackBrush, null, fullCircleGeometry);
					geometry = GeometryFactory.GetGeometry(new RadialArc(point, radius));
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
					break;
			}

			// Lists every shaped type, so any other enum value draws neither a shape nor
			// highlights.
			if ((circularGlassType == CircularGlassType.Circular) || (circularGlassType == CircularGlassType.CircularGear) ||
				(circularGlassType == CircularGlassType.Fan) || (circularGlassType == CircularGlassType.Semicircular)) {
				// The three bands sit between 0.82 and 0.9 of the radius, each at 30% opacity, and
				// each later band is narrower and lighter than the one before.
				Brush lowerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(Colors.White, 0F), ColorHelper.AdjustColor(Colors.White, 0.5F), LinearGradientType.BottomLeftToTopRight);
				lowerBrush.Opacity = 0.30;
				if (lowerBrush.CanFreeze) lowerBrush.Freeze();
				geometry = GeometryFactory.GetGeometry(new ArcGeometry(point, radius * 0.9, radius * 0.82, radius * 0.9, radius * 0.85, 293, 15));
				drawingContext.DrawGeometry(lowerBrush, null, geometry);

				Brush middleBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(Colors.White, 0.5F), ColorHelper.AdjustColor(Colors.White, 0.7F), LinearGradientType.TopLeftToBottomRight);
				middleBrush.Opacity = 0.30;
				if (middleBrush.CanFreeze) middleBrush.Freeze();
				geometry = GeometryFactory.GetGeometry(new ArcGeometry(point, radius * 0.9, radius * 0.85, radius * 0.9, radius * 0.85, 310, 5));
				drawingContext.DrawGeometry(middleBrush, null, geometry);

				Brush upperBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(Colors.White, 0.7F), ColorHelper.AdjustColor(Colors.White, 0.9F), LinearGradientType.TopLeftToBottomRight);
				upperBrush.Opacity = 0.30;
				if (upperBrush.CanFreeze) upperBrush.Freeze();
				geometry = GeometryFactory.GetGeometry(new ArcGeometry(point, radius * 0.9, radius * 0.87, radius * 0.9, radius * 0.87, 318, 3));
				drawingContext.DrawGeometry(upperBrush, null, geometry);
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Has no setter here: the value is read through CircularGaugeBase.RadiusProperty on this
		/// element.
		/// </summary>
		protected Unit Radius {
			get { return (Unit)this.GetValue(CircularGaugeBase.RadiusProperty); }
		}
	}
}
