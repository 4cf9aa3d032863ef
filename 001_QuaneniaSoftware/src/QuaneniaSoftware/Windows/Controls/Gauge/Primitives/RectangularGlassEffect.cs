/*
 * Draws a glass-like overlay entirely in code: a translucent black rim between the element's
 * bounds and a slightly inset rectangle, a vertical gloss gradient over the whole shape, and two
 * thin diagonal highlight streaks near the top-right corner. The glass type given to the
 * constructor picks the rim outline, and None draws nothing. All sizes are derived from
 * ActualWidth and ActualHeight on each render.
 */
using System;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	internal class RectangularGlassEffect : GaugeElement {
		/// <summary>
		/// Because this overrides the type's default metadata, every instance starts out not
		/// hit-testable unless a caller sets the property explicitly.
		/// </summary>
		static RectangularGlassEffect() {
			// Since the control is entirely crafted in code, no need to allow it to be hit tested
			UIElement.IsHitTestVisibleProperty.OverrideMetadata(typeof(RectangularGlassEffect), new FrameworkPropertyMetadata(false));
		}

		/// <summary>
		/// Set only by the constructor; it chooses the outline drawn by OnRender.
		/// </summary>
		private RectangularGlassType glassType = RectangularGlassType.None;

		#region Constructor
			
		/// <summary>
		/// Initializes a new instance of a <see cref="RectangularGlassEffect"/> class.
		/// </summary>
		/// <param name="glassType">The <see cref="RectangularGlassType"/> for the effect.</param>
		internal RectangularGlassEffect(RectangularGlassType glassType) {
			// Set field values
			this.glassType = glassType;
		}

		#endregion

		#region OnRender

		/// <summary>
		/// Renders the content.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Returning here skips the streaks and the base call as well.
			if (glassType == RectangularGlassType.None)
				return;

			Geometry geometry = null;
			Rect outerRect = new Rect(new Point(), new Size(this.ActualWidth, this.ActualHeight));
			// Scales with the shorter side, with a floor of 2 so tiny elements still get a visible
			// rim: 200x50 gives 50 * 0.2 = 10, while 5x5 gives 1, which is raised to 2.
			double innerOffsetRelative = Math.Max(Math.Min(this.ActualWidth, this.ActualHeight) * 0.2, 2);

			// Create a brush describing a gloss gradient
			LinearGradientBrush glossBrush = new LinearGradientBrush();
			// Relative coordinates run the gradient top to bottom: black at the top edge, white at
			// 0.284 of the height, black again at the bottom.
			glossBrush.StartPoint = new Point(0.5, 0);
			glossBrush.EndPoint = new Point(0.5, 1);
			glossBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0 , 0, 0), 1));
			glossBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.284));
			glossBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0));

			glossBrush.Opacity = 0.3;
			
			// Freeze it
			if (glossBrush.CanFreeze)
				glossBrush.Freeze();

			// The rim is a tenth of innerOffsetRelative wide on each side, so 10 gives a 1-unit
			// inset all round.
			Rect innerRect = Rect.Inflate(outerRect, -innerOffsetRelative * 0.1, -innerOffsetRelative * 0.1);

			switch(glassType) {
				case RectangularGlassType.ClippedRectangle: {
					// For example, innerOffsetRelative 10 gives 4.
					double borderThickness = innerOffsetRelative * 0.4;

					SolidColorBrush backgroundBrush = new SolidColorBrush(Colors.Black);
					backgroundBrush.Opacity = 0.75;
					if (backgroundBrush.CanFreeze)
						backgroundBrush.Freeze();

					// Exclude subtracts the inset shape from the outer one, leaving only the rim
					// ring to fill with the translucent black brush.
					Geometry innerGeometry = Geometry.Combine(GeometryFactory.GetGeometry(new RoundedRectangleShape(outerRect, borderThickness, borderThickness, true)), GeometryFactory.GetGeometry(new RoundedRectangleShape(innerRect, borderThickness, borderThickness, true)), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(backgroundBrush, null, innerGeometry);

					geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(outerRect, borderThickness, borderThickness, true));

					// Draw gradient
					drawingContext.DrawGeometry(glossBrush, null, geometry);
					break;
				}
				case RectangularGlassType.Rectangle: {
					// Create transparent brush
					SolidColorBrush transparentBackgroundBrush = new SolidColorBrush(Colors.Black);
					transparentBackgroundBrush.Opacity = 0.75;
					if (transparentBackgroundBrush.CanFreeze)
						transparentBackgroundBrush.Freeze();

					// Same rim-by-subtraction as the other cases, here with square corners.
					Geometry outerGeometry = Geometry.Combine(new RectangleGeometry(outerRect), new RectangleGeometry(innerRect), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(transparentBackgroundBrush, null, outerGeometry);

					geometry = new RectangleGeometry(outerRect);

					// Draw gradient
					drawingContext.DrawGeometry(glossBrush, null, geometry);
					break;
				}
				case RectangularGlassType.RoundedRectangle: {
					// Passed as both radiusX and radiusY, so the corners are circular; 10 gives a
					// 4-unit radius.
					double roundingRadius = innerOffsetRelative * 0.4;

					// Create transparent brush
					SolidColorBrush transparentBackgroundBrush = new SolidColorBrush(Colors.Black);
					transparentBackgroundBrush.Opacity = 0.75;
					if (transparentBackgroundBrush.CanFreeze)
						transparentBackgroundBrush.Freeze();

					Geometry outerGeometry = Geometry.Combine(new RectangleGeometry(outerRect, roundingRadius, roundingRadius), new RectangleGeometry(innerRect, roundingRadius, roundingRadius), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(transparentBackgroundBrush, null, outerGeometry);

					geometry = new RectangleGeometry(outerRect, roundingRadius, roundingRadius);

					// Draw gradient
					drawingContext.DrawGeometry(glossBrush, null, geometry);
					break;
				}
				case RectangularGlassType.RoundedSideRectangle: {
					// Half the shorter side makes the short ends fully semicircular: 200x50 gives
					// 25.
					double roundingRadius = Math.Min(outerRect.Height, outerRect.Width) / 2;

					// Create transparent brush
					SolidColorBrush transparentBackgroundBrush = new SolidColorBrush(Colors.Black);
					transparentBackgroundBrush.Opacity = 0.75;
					if (transparentBackgroundBrush.CanFreeze)
						transparentBackgroundBrush.Freeze();

					Geometry outerGeometry = Geometry.Combine(new RectangleGeometry(outerRect, roundingRadius, roundingRadius), new RectangleGeometry(innerRect, roundingRadius, roundingRadius), GeometryCombineMode.Exclude, null);
					drawingContext.DrawGeometry(transparentBackgroundBrush, null, outerGeometry);

					geometry = new RectangleGeometry(outerRect, roundingRadius, roundingRadius);

					// Draw gradient
					drawingContext.DrawGeometry(glossBrush, null, geometry);
					break;
				}
			}

			// Determine the position and size of the highlight streak
			double streakFactor = 0.25;
			// The fully rounded outline cuts into the corner more, so its streak starts farther
			// from the right edge.
			if (glassType == RectangularGlassType.RoundedSideRectangle)
				streakFactor = 0.4;

			double streakThickness = 0;
			double streakX = 0;
			double streakY = 0;

			// The streak origin is scaled by the shorter side, so it sits the same distance from
			// the corner in either orientation. For 200x50 (landscape), streakX = 200 - 200 * 0.25
			// * 50 / 200 = 187.5, streakY = 12.5, and the thickness is 200 * 0.0125 = 2.5.
			if (outerRect.Height > outerRect.Width) {
				streakX = outerRect.Right - outerRect.Width * streakFactor;
				streakY = outerRect.Top + outerRect.Height * streakFactor * outerRect.Width / outerRect.Height;
				streakThickness = outerRect.Height * 0.0125;
			}
			else {
				streakX = outerRect.Right - outerRect.Width * streakFactor * outerRect.Height / outerRect.Width;
				streakY = outerRect.Top + outerRect.Height * streakFactor;
				streakThickness = outerRect.Width * 0.0125;
			}

			// With thickness 2.5, the streaks start 5 units below the top edge and end 5 units
			// left of the right edge.
			double streakSpacing = 2 * streakThickness;
			double streakTop = outerRect.Top + streakSpacing;
			double streakRight = outerRect.Right - streakSpacing;

			// Create the first streak figure
			PathFigure streakFigure = new PathFigure();
			// A thin parallelogram from a point near the top edge down to a point near the right
			// edge, widened by streakThickness on each end.
			streakFigure.StartPoint = new Point(streakX, streakTop);
			streakFigure.Segments.Add(new LineSegment(new Point(streakRight, streakY), true));
			streakFigure.Segments.Add(new LineSegment(new Point(streakRight, streakY + streakThickness), true));
			streakFigure.Segments.Add(new LineSegment(new Point(streakX - streakThickness, streakTop), true));
			streakFigure.Segments.Add(new LineSegment(streakFigure.StartPoint, true));
			streakFigure.IsClosed = true;

			// Create the second streak figure
			PathFigure secondStreakFigure = new PathFigure();
			// The second streak is shifted left along the top and down along the right by one
			// spacing, so the two run parallel with a gap between them.
			secondStreakFigure.StartPoint = new Point(streakX - streakSpacing, streakTop);
			secondStreakFigure.Segments.Add(new LineSegment(new Point(streakRight, streakY + streakSpacing), true));
			secondStreakFigure.Segments.Add(new LineSegment(new Point(streakRight, streakY + streakSpacing + streakThickness), true));
			secondStreakFigure.Segments.Add(new LineSegment(new Point(streakX - streakSpacing - streakThickness, streakTop), true));
			secondStreakFigure.Segments.Add(new LineSegment(secondStreakFigure.StartPoint, true));
			secondStreakFigure.IsClosed = true;

			// One frozen brush serves both streaks.
			Brush streakBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(Colors.White, 0f), ColorHelper.AdjustColor(Colors.White, 0.5f), LinearGradientType.BottomLeftToTopRight);
			streakBrush.Opacity = 0.5;
			if (streakBrush.CanFreeze)
				streakBrush.Freeze();

			// Draw the streaks
			PathGeometry streakGeometry = new PathGeometry();
			streakGeometry.Figures.Add(streakFigure);
			drawingContext.DrawGeometry(streakBrush, null, streakGeometry);

			PathGeometry secondStreakGeometry = new PathGeometry();
			secondStreakGeometry.Figures.Add(secondStreakFigure);
			drawingContext.DrawGeometry(streakBrush, null, secondStreakGeometry);

			// Called after the custom drawing, so anything the base class draws lands on top of
			// the glass.
			base.OnRender(drawingContext);
		}

		#endregion
	}
}
