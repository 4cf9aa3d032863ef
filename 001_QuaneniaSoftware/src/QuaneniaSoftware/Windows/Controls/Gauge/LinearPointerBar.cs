/*
 * Draws a gauge pointer as a filled bar whose length tracks the gauge value along a horizontal or
 * vertical scale bar. The static constructor sets up the origin and shape properties and gives
 * this class its own default pointer sizes. Every property set up there is flagged AffectsRender,
 * so changing it causes a fresh OnRender. OnRender first builds one bounding rectangle:
 * ValueExtent is the starting bar length, the origin setting and IsReversed decide which end of
 * the scale the bar grows from, and ScalePlacement sets its position across the scale. It then
 * turns that rectangle into the geometry for the chosen bar type, with an optional shadow and
 * border, and finally calls the base render.
 */
namespace QuaneniaSoftware.Windows.Controls.Gauge {
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

	/// <summary>
	/// Represents a bar-type pointer for a <see cref="LinearGauge"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearPointerBar : LinearPointerBase {
		
		/// <summary>
		/// Identifies the <see cref="BarOrigin"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarOriginProperty;
		
		/// <summary>
		/// Identifies the <see cref="BarType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarTypeProperty;

		/// <summary>
		/// Initializes the <see cref="LinearPointerBar"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static LinearPointerBar() {
			// AddOwner reuses the dependency property identity already declared on
			// CircularPointerBar, so both pointer kinds share one origin property and value type,
			// while this metadata gives the linear bar its own Minimum default.
			BarOriginProperty = CircularPointerBar.BarOriginProperty.AddOwner(typeof(LinearPointerBar), new FrameworkPropertyMetadata(PointerBarOrigin.Minimum, FrameworkPropertyMetadataOptions.AffectsRender));
			BarTypeProperty = DependencyProperty.Register(nameof(BarType), typeof(PointerBarType), typeof(LinearPointerBar), new FrameworkPropertyMetadata(PointerBarType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));

			// Metadata is overridden only for this type, so other pointers keep their own
			// defaults. Ascent becomes the bar thickness across the scale; extent is later used as
			// the bulb arc size and as the length of each segment.
			PointerAscentProperty.OverrideMetadata(typeof(LinearPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(10d), FrameworkPropertyMetadataOptions.AffectsRender));
			PointerExtentProperty.OverrideMetadata(typeof(LinearPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(10d), FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// A <see cref="PointerBarOrigin"/> enumeration value indicating the origin of the bar.
		/// </summary>
		/// <example>
		///    <code language="XAML">&lt;ag:LinearPointerBar BarOrigin="Minimum" /&gt;</code>
		/// </example>
		public PointerBarOrigin BarOrigin {
			get { return (PointerBarOrigin)GetValue(BarOriginProperty); }
			set { SetValue(BarOriginProperty, value); }
		}
		
		/// <summary>
		/// A <see cref="PointerBarType"/> enumeration value indicating the type of bar to render.
		/// </summary>
		/// <example>
		///    <code language="XAML">&lt;ag:LinearPointerBar BarType="Rectangle" /&gt;</code>
		/// </example>
		public PointerBarType BarType {
			get { return (PointerBarType)GetValue(BarTypeProperty); }
			set { SetValue(BarTypeProperty, value); }
		}

		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext) {

			// Reject calls with no DrawingContext
			if (drawingContext == null)
				throw new ArgumentNullException(nameof(drawingContext));

			// Cache commonly used values
			double value = ValueExtent;
			// The scale bar is laid out around the control's midpoint, so its ends sit at center
			// plus or minus half of ScaleBarExtent on the long axis.
			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			bool isFlipped = false;

			// Determine whether the bar grows from the opposite end
			if (IsReversed) {
				// With a Minimum or Maximum origin, the bar is drawn from the far end when exactly
				// one of these holds: the scale is reversed, or the origin is Maximum. A reversed
				// scale with a Maximum origin therefore grows from the near end again. A Zero
				// origin is settled separately below.
				if (BarOrigin == PointerBarOrigin.Minimum)
					isFlipped = true;
			} else if (BarOrigin == PointerBarOrigin.Maximum) {
				isFlipped = true;
			}

			double scaleBarExtent, scaleBarAscent, pointerAscent, pointerExtent, scaleOffset;
			double radius;

			// Determine the bounds to use
			Rect rect = new Rect();

			// Horizontal bars run along X, so percentage-style extents resolve against the width
			// and the thickness resolves against the height. The vertical branch swaps these.
			if (Orientation == Orientation.Horizontal) {
				scaleBarExtent = ScaleBarExtent;
				scaleBarAscent = ScaleBarAscent;
				pointerExtent = PointerExtent.GetPixels(this.ActualWidth);
				pointerAscent = PointerAscent.GetPixels(this.ActualHeight);
				// By default the bar starts at the left end of the scale bar and is value pixels
				// wide.
				rect.X = center.X - (scaleBarExtent / 2);

				// For a Zero origin there are three cases. An all-negative range on a normal
				// scale, or an all-non-negative range on a reversed scale, has zero at the right
				// end, so the bar is flipped. A range spanning zero has its length and start
				// measured from the zero point. Other ranges fall through to the default
				// left-anchored bar.
				if (BarOrigin == PointerBarOrigin.Zero) {
					if (Maximum <= 0 && Minimum < 0 && !IsReversed) {
						isFlipped = true;
					} else if (Maximum > 0 && Minimum >= 0 && IsReversed) {
						isFlipped = true;
					} else if (Minimum < 0 && Maximum > 0) {
						// A value of exactly zero leaves a zero-width bar at the default start
						// position.
						if (Value == 0) {
							value = 0d;
						} else if (Value < 0 && IsReversed) {
							value = -(scaleBarExtent * (Maximum / (Maximum - Minimum)) - value);
							rect.X = center.X + (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum));
						} else if (Value > 0 && IsReversed) {
							value = scaleBarExtent * (Maximum / (Maximum - Minimum)) - value;
							rect.X = center.X + (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum)) - value;
						} else if (Value < 0 && !IsReversed) {
							// Example: with Minimum -50, Maximum 50, ScaleBarExtent 200, center.X
							// 100 and ValueExtent 75, the length becomes 200 * 50 / 100 - 75 = 25.
							// X becomes 100 - 0 - 25 = 75, so the bar spans 75 to 100 and ends at
							// the zero point.
							value = scaleBarExtent * -Minimum / (Maximum - Minimum) - value;
							rect.X = center.X - (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum)) - value;
						} else if (Value > 0 && !IsReversed) {
							// Example: with the same range and ValueExtent 150, the length is -100
							// + 150 = 50. The start is 100 - 100 * 0 / 100 = 100, so the bar runs
							// right from zero.
							value = scaleBarExtent * Minimum / (Maximum - Minimum) + value;
							rect.X = center.X - (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum));
						}
					}
				}

				// Flipping keeps the unused part of the scale as the bar and anchors its right
				// edge to the scale's right end. With ScaleBarExtent 200, center.X 100 and value
				// 150, the length becomes 50 and X becomes 150.
				if (isFlipped) {
					value = scaleBarExtent - value;
					rect.X = center.X + (scaleBarExtent / 2) - value;
				}
				// A negative length is clamped to zero because WPF's Rect rejects a negative width
				// or height with an exception.
				if (value < 0) value = 0d;

				rect.Width = value;
				rect.Height = pointerAscent;
				scaleOffset = ScaleOffset.GetPixels(this.ActualHeight);

				// Adjust where the pointer is rendered based upon the placement of the tick marks
				switch (ScalePlacement) {
					case ScalePlacement.Inside:
						rect.Y = center.Y + (scaleBarAscent / 2) + scaleOffset;
						break;
					case ScalePlacement.Outside:
						rect.Y = center.Y - (scaleBarAscent / 2) - pointerAscent - scaleOffset;
						break;
					case ScalePlacement.Overlay:
						rect.Y = center.Y - (pointerAscent / 2) - scaleOffset;
						break;
				}
			} else {
				scaleBarExtent = ScaleBarExtent;
				scaleBarAscent = ScaleBarAscent;
				pointerExtent = PointerExtent.GetPixels(this.ActualHeight);
				pointerAscent = PointerAscent.GetPixels(this.ActualWidth);
				// Vertical bars grow upward, so the top edge is set value pixels above the scale's
				// bottom end.
				rect.Y = center.Y + (scaleBarExtent / 2) - value;

				if (BarOrigin == PointerBarOrigin.Zero) {
					if (Maximum <= 0 && Minimum < 0 && !IsReversed) {
						isFlipped = true;
					} else if (Maximum > 0 && Minimum >= 0 && IsReversed) {
						isFlipped = true;
					} else if (Minimum < 0 && Maximum > 0) {
						if (Value == 0) {
							value = 0d;
						} else if (Value < 0 && IsReversed) {
							value = -(scaleBarExtent * (Maximum / (Maximum - Minimum)) - value);
							rect.Y = center.Y - (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum)) - value;
						} else if (Value > 0 && IsReversed) {
							value = scaleBarExtent * (Maximum / (Maximum - Minimum)) - value;
							rect.Y = center.Y - (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum));
						} else if (Value < 0 && !IsReversed) {
							value = scaleBarExtent * -Minimum / (Maximum - Minimum) - value;
							rect.Y = center.Y + (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum));
						} else if (Value > 0 && !IsReversed) {
							value = scaleBarExtent * Minimum / (Maximum - Minimum) + value;
							rect.Y = center.Y + (scaleBarExtent / 2) * ((Maximum + Minimum) / (Maximum - Minimum)) - value;
						}
					}
				}

				// A flipped vertical bar hangs from the top end of the scale, with its height set
				// to the remaining part of the scale extent.
				if (isFlipped) {
					value = scaleBarExtent - value;
					rect.Y = center.Y - (scaleBarExtent / 2);
				}
				if (value < 0) value = 0d;

				rect.Width = pointerAscent;
				rect.Height = value;
				scaleOffset = ScaleOffset.GetPixels(this.ActualWidth);

				// Adjust where the pointer is rendered based upon the placement of the tick marks
				switch (ScalePlacement) {
					// Vertically, Inside puts the bar left of the scale bar and Outside puts it
					// right. Overlay centres the bar on the scale bar, and a positive offset moves
					// it right.
					case ScalePlacement.Inside:
						rect.X = center.X - (scaleBarAscent / 2) - pointerAscent - scaleOffset;
						break;
					case ScalePlacement.Outside:
						rect.X = center.X + (scaleBarAscent / 2) + scaleOffset;
						break;
					case ScalePlacement.Overlay:
						rect.X = center.X - (pointerAscent / 2) + scaleOffset;
						break;
				}
			}

			// Get the border pen
			Pen borderPen = null;
			// A border is drawn only when a brush is set and the width is non-zero. Otherwise the
			// pen stays null and DrawGeometry fills the shapes without an outline.
			if ((BorderBrush != null) && (BorderWidth != 0d)) borderPen = new Pen() { Brush = BorderBrush, DashStyle = BorderDashStyle,	Thickness = BorderWidth };
			radius = 0d;

			PathFigure figure;
			PathGeometry figureGeometry;

			PointerBarType barType = this.BarType;
			// Bar types without a case here draw nothing, and only the base render runs.
			switch (barType) {

				// Rectangle
				case PointerBarType.Rectangle:
					Geometry rectGeometry = new RectangleGeometry(rect);
					// The shadow is drawn first, offset by 2 pixels each way, so the filled bar
					// paints over it.
					if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, rectGeometry, 2, 2);
					drawingContext.DrawGeometry(Background, borderPen, rectGeometry);
					break;
					
				// Rounded Rectangle
				case PointerBarType.RoundedRectangle:
					// The same rectangle, drawn with 3-pixel corner radii.
					Geometry roundedRectGeometry = new RectangleGeometry(rect, 3, 3);
					if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, roundedRectGeometry, 2, 2);
					drawingContext.DrawGeometry(Background, borderPen, roundedRectGeometry);
					break;
					
				// Circled Rectangle
				case PointerBarType.CircleBulbRectangle:
					// A union of the rectangle with a closed figure. The figure draws a line
					// across the bar's origin-side edge, then a large arc of radius pointerExtent
					// back to its start, which forms a bulb at that end. The origin side is the
					// left edge, or the right edge when flipped; for vertical bars it is the
					// bottom edge, or the top edge when flipped.
					CombinedGeometry combinedGeometry = new CombinedGeometry();
					combinedGeometry.GeometryCombineMode = GeometryCombineMode.Union;
					combinedGeometry.Geometry1 = new RectangleGeometry(rect);
					figure = new PathFigure();
					if (Orientation == Orientation.Horizontal) {
						if (isFlipped) {
							figure.StartPoint = rect.BottomRight;
							figure.Segments.Add(new LineSegment(rect.TopRight, true));
							figure.Segments.Add(new ArcSegment(rect.BottomRight, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						} else {
							figure.StartPoint = rect.TopLeft;
							figure.Segments.Add(new LineSegment(rect.BottomLeft, true));
							figure.Segments.Add(new ArcSegment(rect.TopLeft, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						}
					} else {
						if (isFlipped) {
							figure.StartPoint = rect.TopRight;
							figure.Segments.Add(new LineSegment(rect.TopLeft, true));
							figure.Segments.Add(new ArcSegment(rect.TopRight, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						} else {
							figure.StartPoint = rect.BottomLeft;
							figure.Segments.Add(new LineSegment(rect.BottomRight, true));
							figure.Segments.Add(new ArcSegment(rect.BottomLeft, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						}
					}
					figure.IsClosed = true;
					figureGeometry = new PathGeometry();
					figureGeometry.Figures.Add(figure);
					combinedGeometry.Geometry2 = figureGeometry;
					if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, combinedGeometry, 2, 2);
					drawingContext.DrawGeometry(Background, borderPen, combinedGeometry);
					break;
					
				// Rounded Circled Rectangle
				case PointerBarType.CircleBulbRoundedRectangle:
					// The far-end corner radius is 3 pixels, cut down to the bar length so a short
					// bar cannot get corners longer than itself. This shape is one path rather
					// than a union.
					double pointerAscentCap = 3d;
					Size pointerCapRadius;
					figure = new PathFigure();
					if (Orientation == Orientation.Horizontal) {
						if (rect.Width < pointerAscentCap) pointerAscentCap = rect.Width;
						pointerCapRadius = new Size(pointerAscentCap, pointerAscentCap);
						if (isFlipped) {
							figure.StartPoint = rect.BottomRight;
							// A zero-length bar skips the rounded far corners, leaving only the
							// origin edge and the bulb.
							if (rect.Width != 0) {
								figure.Segments.Add(new LineSegment(new Point(rect.Left + pointerAscentCap, rect.Bottom), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Left, rect.Bottom - pointerAscentCap), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
								figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + pointerAscentCap), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Left + pointerAscentCap, rect.Top), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
							}
							// Returns along the far side of the bar to the origin-side edge and
							// closes with the same large bulb arc used by the plain bulb shape.
							figure.Segments.Add(new LineSegment(rect.TopRight, true));
							figure.Segments.Add(new ArcSegment(rect.BottomRight, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						} else {
							figure.StartPoint = rect.TopLeft;
							if (rect.Width != 0) {
								figure.Segments.Add(new LineSegment(new Point(rect.Right - pointerAscentCap, rect.Top), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Right, rect.Top + pointerAscentCap), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
								figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - pointerAscentCap), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Right - pointerAscentCap, rect.Bottom), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
							}
							figure.Segments.Add(new LineSegment(rect.BottomLeft, true));
							figure.Segments.Add(new ArcSegment(rect.TopLeft, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						}
					} else {
						// Vertical bars clamp the corner radius to the bar height instead of its
						// width.
						if (rect.Height < pointerAscentCap) pointerAscentCap = rect.Height;
						pointerCapRadius = new Size(pointerAscentCap, pointerAscentCap);
						if (isFlipped) {
							figure.StartPoint = rect.TopRight;
							if (rect.Height != 0) {
								figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - pointerAscentCap), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Right - pointerAscentCap, rect.Bottom), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
								figure.Segments.Add(new LineSegment(new Point(rect.Left + pointerAscentCap, rect.Bottom), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Left, rect.Bottom - pointerAscentCap), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
							}
							figure.Segments.Add(new LineSegment(rect.TopLeft, true));
							figure.Segments.Add(new ArcSegment(rect.TopRight, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						} else {
							figure.StartPoint = rect.BottomLeft;
							if (rect.Height != 0) {
								figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + pointerAscentCap), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Left + pointerAscentCap, rect.Top), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
								figure.Segments.Add(new LineSegment(new Point(rect.Right - pointerAscentCap, rect.Top), true));
								figure.Segments.Add(new ArcSegment(new Point(rect.Right, rect.Top + pointerAscentCap), pointerCapRadius, 0, false, SweepDirection.Clockwise, true));
							}
							figure.Segments.Add(new LineSegment(rect.BottomRight, true));
							figure.Segments.Add(new ArcSegment(rect.BottomLeft, new Size(pointerExtent, pointerExtent), 0, true, SweepDirection.Clockwise, true));
						}
					}
					figure.IsClosed = true;
					figureGeometry = new PathGeometry();
					figureGeometry.Figures.Add(figure);
					if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, figureGeometry, 2, 2);
					drawingContext.DrawGeometry(Background, borderPen, figureGeometry);
					break;
					
				// Segmented Rectangle and Segmented Rounded Rectangle
				case PointerBarType.SegmentedRectangle:
				case PointerBarType.SegmentedRoundedRectangle:
					// Both segmented styles share this code; only the rounded variant gives each
					// segment a 2-pixel corner radius.
					if (barType == PointerBarType.SegmentedRoundedRectangle) radius = 2d;

					Geometry segmentGeometry;
					double position, limit;

					if (Orientation == Orientation.Horizontal) {
						if (isFlipped) {
							// Render segments from the right edge towards the left edge
							position = rect.Right - pointerExtent;
							limit = rect.Left;
							rect.Width = pointerExtent;
							while (true) {
								rect.X = position;
								if (rect.Left < limit) {
									double overflow = limit - rect.Left;
									rect.X += overflow;
									rect.Width = System.Math.Max(rect.Width - overflow, 0d);
								}
								segmentGeometry = new RectangleGeometry(rect, radius, radius);
								if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, segmentGeometry, 2, 2);
								drawingContext.DrawGeometry(Background, borderPen, segmentGeometry);
								// Trimming happens only when a segment crosses the limit, and that
								// also meets this exit test. So a reduced width never carries into
								// another segment. At least one segment is drawn even for a
								// zero-length bar, with zero width.
								if (position - 2 <= limit) break;
								position -= pointerExtent + 2;
							}
						} else {
							// Render segments from the left edge towards the right edge
							position = rect.Left;
							limit = rect.Right;
							// Example: for a bar from 0 to 25 with extent 10, segments are drawn
							// at 0–10 and 12–22, then 24–34 is cut to 24–25. After that, 24 + 12
							// >= 25 ends the loop.
							rect.Width = pointerExtent;
							while (true) {
								rect.X = position;
								if (rect.Right > limit)
									rect.Width = System.Math.Max(rect.Width - (rect.Right - limit), 0d);
								segmentGeometry = new RectangleGeometry(rect, radius, radius);
								if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, segmentGeometry, 2, 2);
								drawingContext.DrawGeometry(Background, borderPen, segmentGeometry);
								if (position + pointerExtent + 2 >= limit) break;
								position += pointerExtent + 2;
							}
						}
					} else {
						if (isFlipped) {
							// Render segments from the top edge towards the bottom edge
							position = rect.Top;
							// A flipped vertical bar hangs from the top, so segments step downward
							// and the last one is trimmed at the bar's bottom edge.
							limit = rect.Bottom;
							rect.Height = pointerExtent;
							while (true) {
								rect.Y = position;
								if (rect.Bottom > limit)
									rect.Height = System.Math.Max(rect.Height - (rect.Bottom - limit), 0d);
								segmentGeometry = new RectangleGeometry(rect, radius, radius);
								if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, segmentGeometry, 2, 2);
								drawingContext.DrawGeometry(Background, borderPen, segmentGeometry);
								if (position + pointerExtent + 2 >= limit) break;
								position += pointerExtent + 2;
							}
						} else {
							// Render segments from the bottom edge towards the top edge
							position = rect.Bottom - pointerExtent;
							limit = rect.Top;
							rect.Height = pointerExtent;
							while (true) {
								rect.Y = position;
								if (rect.Top < limit) {
									double overflow = limit - rect.Top;
									rect.Y += overflow;
									rect.Height = System.Math.Max(rect.Height - overflow, 0d);
								}
								segmentGeometry = new RectangleGeometry(rect, radius, radius);
								if (HasDropShadow) QuaneniaSoftware.Windows.Controls.Gauge.ShadowHelper.DrawShadow(drawingContext, segmentGeometry, 2, 2);
								drawingContext.DrawGeometry(Background, borderPen, segmentGeometry);
								if (position - 2 <= limit) break;
								position -= pointerExtent + 2;
							}
						}
					}
					break;
			}
			
			// The base render runs after the bar, so anything the base class draws is layered
			// above it.
			base.OnRender(drawingContext);
		}
	}
}
