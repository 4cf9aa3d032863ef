/*
 * Draws a linear gauge pointer as a marker shape or image. It takes the Geometry, ImageSource and
 * MarkerType properties from the circular pointer types through AddOwner, and it gives
 * PointerAscent and PointerExtent their own default sizes. OnRender first builds a bounding
 * rectangle from the orientation, the scale placement, the scale offset and the ValueExtent
 * supplied by the base class. It then builds a geometry or picks an image for the chosen marker
 * type. Finally it draws the result with an optional border pen, drop shadow and transform, and
 * then calls the base rendering.
 */
namespace QuaneniaSoftware.Windows.Controls.Gauge {
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Represents a pointer that is displayed as a marker within a Gauge.
	/// </summary>
	/// <preliminary/>
	[DesignTimeVisible(false)]
	public class LinearPointerMarker : QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearPointerBase {

		/// <summary>
		/// Identifies the Geometry dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(LinearPointerMarker));

		/// <summary>
		/// Identifies the ImageSource dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(LinearPointerMarker));

		/// <summary>
		/// Identifies the MarkerType dependency property.
		/// </summary>
		public static readonly DependencyProperty MarkerTypeProperty = CircularPointerMarker.MarkerTypeProperty.AddOwner(
			typeof(LinearPointerMarker),
			new FrameworkPropertyMetadata(
				PointerMarkerType.Diamond,
				FrameworkPropertyMetadataOptions.AffectsRender
			)
		);

		/// <summary>
		/// Initializes static members of the <see cref="LinearPointerMarker"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static LinearPointerMarker() {
			// The ascent defaults to 20 pixels for this type. OnRender reads ascent as the size
			// across the scale bar: the width when vertical and the height when horizontal.
			QuaneniaSoftware.Windows.Controls.Gauge.Primitives.PointerBase.PointerAscentProperty.OverrideMetadata(
				typeof(LinearPointerMarker), 
				new FrameworkPropertyMetadata(
					Unit.Pixel(20),
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			// The extent defaults to 10 pixels and is the marker's size along the scale bar.
			QuaneniaSoftware.Windows.Controls.Gauge.Primitives.PointerBase.PointerExtentProperty.OverrideMetadata(
				typeof(LinearPointerMarker), 
				new FrameworkPropertyMetadata(
					Unit.Pixel(10),
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);
		}
	
		/// <summary>
		/// Gets or sets the geometry that is used to draw the contents of the interactor.
		/// </summary>
		/// <value>
		/// The geometry that is used to draw the contents of the interactor.
		/// The default value is null.
		/// </value>
		public Geometry Geometry {
			// OnRender reads this only when MarkerType is CustomGeometry. It then moves and
			// rescales the geometry to fill the marker rectangle, so the geometry's own
			// coordinates and size do not matter.
			get { return (Geometry)this.GetValue(LinearPointerMarker.GeometryProperty);  }
			set {	this.SetValue(LinearPointerMarker.GeometryProperty, value);  }
		}

		/// <summary>
		/// Gets or sets the image source that is used to draw the contents of the control.
		/// </summary>
		/// <value>The image source that is used to draw the contents of the control.</value>
		public ImageSource ImageSource {
			// OnRender reads this only when MarkerType is CustomImage. The image is drawn at its
			// own Width and Height, centred on the marker, and is not stretched to the pointer
			// size.
			get { return (ImageSource)this.GetValue(LinearPointerMarker.ImageSourceProperty); }
			set { this.SetValue(LinearPointerMarker.ImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of marker for the pointer.
		/// </summary>
		/// <value>
		/// The type of marker for the pointer.
		/// The default value is <see cref="PointerMarkerType.Diamond"/>.
		/// </value>
		public PointerMarkerType MarkerType {
			// A marker type that OnRender's switch does not handle leaves both the geometry and
			// the image null, so only the base rendering appears.
			get { return (PointerMarkerType)this.GetValue(LinearPointerMarker.MarkerTypeProperty);  }
			set { this.SetValue(LinearPointerMarker.MarkerTypeProperty, value);  }
		}

		/// <summary>
		/// Renders the marker pointer using the specified drawing context.
		/// </summary>
		/// <param name="drawingContext">The drawing context used to render the pointer.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override void OnRender(DrawingContext drawingContext) {
			// Exit if no context was provided
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			// ValueExtent is the distance along the bar that the current value places the marker.
			// The vertical layout subtracts it from Y, and the horizontal layout adds it to X.
			double valueExtent = this.ValueExtent;
			// Despite its type, this holds half the actual width and height, which is the
			// control's centre.
			var arrangeCenter = new Size(this.ActualWidth / 2, this.ActualHeight / 2);
			var rect = new Rect();

			// Determine width, height, and devicePoint
			ArcPosition position = ArcPosition.Left;
			// Any orientation other than Horizontal takes the vertical layout.
			if (this.Orientation != Orientation.Horizontal) {
				double pointerWidth = this.PointerAscent.GetPixels(this.ActualWidth);
				double pointerHeight = this.PointerExtent.GetPixels(this.ActualHeight);
				double scaleBarAscent = this.ScaleBarAscent;
				double scaleBarExtent = this.ScaleBarExtent;
				// In this example the height is 200, the scale bar extent is 180, the pointer
				// height is 10 and the value extent is 0. That gives Y = 100 + 90 - 5 = 185, so
				// the marker's centre sits at 190, the lower end of the bar.
				rect.Y = arrangeCenter.Height + (scaleBarExtent / 2) - (pointerHeight / 2) - valueExtent;
				rect.Width = pointerWidth;
				rect.Height = pointerHeight;
				// In the vertical layout the offset is resolved against the width, because it
				// moves the marker sideways away from the bar.
				double offset = this.ScaleOffset.GetPixels(this.ActualWidth);

				// Position the marker relative to the scale bar
				switch (this.ScalePlacement) {
					case ScalePlacement.Overlay:
						// Overlay centres the marker on the bar's axis, and a positive offset
						// shifts it right.
						rect.X = arrangeCenter.Width - (pointerWidth / 2) + offset;
						position = ArcPosition.Left;
						break;
					case ScalePlacement.Inside:
						// Inside puts the marker's right edge at the bar's left edge, minus the
						// offset. With a width of 100, a bar ascent of 20, a pointer width of 20
						// and no offset, X = 50 - 10 - 20 = 20, so the marker spans 20 to 40 and
						// meets the bar at 40.
						rect.X = arrangeCenter.Width - (scaleBarAscent / 2) - pointerWidth - offset;
						position = ArcPosition.Left;
						break;
					case ScalePlacement.Outside:
						// Outside puts the marker's left edge at the bar's right edge, plus the
						// offset. Right makes directional shapes point back toward the bar.
						rect.X = arrangeCenter.Width + (scaleBarAscent / 2) + offset;
						position = ArcPosition.Right;
						break;
				}
			}
			else {
				double scaleBarExtent = this.ScaleBarExtent;
				double scaleBarAscent = this.ScaleBarAscent;
				double pointerHeight = this.PointerAscent.GetPixels(this.ActualHeight);
				double pointerWidth = this.PointerExtent.GetPixels(this.ActualWidth);
				// The horizontal layout starts at the bar's left end and moves right by the value
				// extent.
				rect.X = arrangeCenter.Width - (scaleBarExtent / 2) - (pointerWidth / 2) + valueExtent;
				rect.Width = pointerWidth;
				rect.Height = pointerHeight;
				double offset = this.ScaleOffset.GetPixels(this.ActualHeight);

				// Position the marker relative to the scale bar
				switch (this.ScalePlacement) {
					case ScalePlacement.Overlay:
						// Here a positive offset moves an overlaid marker upward.
						rect.Y = arrangeCenter.Height - (pointerHeight / 2) - offset;
						position = ArcPosition.Bottom;
						break;
					case ScalePlacement.Inside:
						// Inside places the marker below the bar.
						rect.Y = arrangeCenter.Height + (scaleBarAscent / 2) + offset;
						position = ArcPosition.Bottom;
						break;
					case ScalePlacement.Outside:
						// Outside places the marker above the bar, with its bottom edge at the
						// bar's top edge minus the offset.
						rect.Y = arrangeCenter.Height - (scaleBarAscent / 2) - pointerHeight - offset;
						position = ArcPosition.Top;
						break;
				}
			}

			// Create pointer geometry and transform
			Transform transform = null;
			Geometry pointer = null;
			ImageSource imagePointer = null;
			// This is the centre of the marker rectangle. It anchors custom geometry and images.
			Point devicePoint = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			Pen drawingPen = null;
			// A border pen is created only when the width is non-zero and a brush is set.
			// Otherwise a null pen is passed, and WPF then fills the shape without a stroke.
			if (this.BorderWidth != 0 && this.BorderBrush != null) {
				drawingPen = new Pen();
				drawingPen.Brush = this.BorderBrush;
				drawingPen.DashStyle = this.BorderDashStyle;
				drawingPen.Thickness = this.BorderWidth;
			}

			PointerMarkerType markerType = this.MarkerType;
			switch (markerType) {
				case PointerMarkerType.Circle: {
					// The shorter side becomes the diameter, placed at the left edge and centred
					// vertically. For example, a 20 by 10 rectangle gives a 10 by 10 circle.
					double minValue = Math.Min(rect.Width, rect.Height);
					pointer = new EllipseGeometry(new Rect(rect.Left, rect.Top + rect.Height / 2 - minValue / 2, minValue, minValue));
					break;
				}
				case PointerMarkerType.Diamond:
					pointer = GeometryFactory.GetGeometry(new DiamondShape(rect));
					break;
				case PointerMarkerType.DoubleCircleBar: {
					// Two circles with a diameter of minValue are joined by a bar one third of
					// minValue thick. In the horizontal case, a 10 by 20 rectangle gives a top
					// circle from 0 to 10, a bar from 10 to 20 and a bottom circle from 20 to 30.
					// The bottom circle starts at rect.Bottom, so it extends past the rectangle.
					// Any other orientation leaves the group empty.
					double minValue = Math.Min(rect.Width, rect.Height);
					pointer = new GeometryGroup();
					if (this.Orientation == Orientation.Horizontal) {
						((GeometryGroup)pointer).Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue / 3, rect.Top + minValue), new Size(minValue / 3, rect.Height - minValue))));
						((GeometryGroup)pointer).Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left, rect.Bottom), new Size(minValue, minValue))));
					}
					else if (this.Orientation == Orientation.Vertical) {
						((GeometryGroup)pointer).Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue, rect.Top + minValue / 3), new Size(rect.Width - minValue, minValue / 3))));
						((GeometryGroup)pointer).Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left + rect.Width, rect.Top), new Size(minValue, minValue))));
					}
					break;
				}
				case PointerMarkerType.DoubleRectangleBar: {
					// This uses the same layout as the double circle, with squares in place of
					// circles.
					double minValue = Math.Min(rect.Width, rect.Height);
					pointer = new GeometryGroup();
					if (this.Orientation == Orientation.Horizontal) {
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue / 3, rect.Top + minValue), new Size(minValue / 3, rect.Height - minValue))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left, rect.Bottom), new Size(minValue, minValue))));
					}
					else if (this.Orientation == Orientation.Vertical) {
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue, rect.Top + minValue / 3), new Size(rect.Width - minValue, minValue / 3))));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + rect.Width, rect.Top), new Size(minValue, minValue))));
					}
					break;
				}
				case PointerMarkerType.DoubleTriangleBar: {
					// This uses the same layout again, with blunt triangles as the end caps. Each
					// triangle points outward: up and down when horizontal, left and right when
					// vertical.
					double minValue = Math.Min(rect.Width, rect.Height);
					pointer = new GeometryGroup();
					if (this.Orientation == Orientation.Horizontal) {
						((GeometryGroup)pointer).Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue)), Sharpness.Blunt, ArcPosition.Top)));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue / 3, rect.Top + minValue), new Size(minValue / 3, rect.Height - minValue))));
						((GeometryGroup)pointer).Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left, rect.Bottom), new Size(minValue, minValue)), Sharpness.Blunt, ArcPosition.Bottom)));
					}
					else if (this.Orientation == Orientation.Vertical) {
						((GeometryGroup)pointer).Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left, rect.Top), new Size(minValue, minValue)), Sharpness.Blunt, ArcPosition.Left)));
						((GeometryGroup)pointer).Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + minValue, rect.Top + minValue / 3), new Size(rect.Width - minValue, minValue / 3))));
						((GeometryGroup)pointer).Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left + rect.Width, rect.Top), new Size(minValue, minValue)), Sharpness.Blunt, ArcPosition.Right)));
					}
					break;
				}
				case PointerMarkerType.Ellipse:
					pointer = new EllipseGeometry(rect);
					break;
				case PointerMarkerType.Rectangle:
					pointer = new RectangleGeometry(rect);
					break;
				case PointerMarkerType.RoundedRectangle:
					// The corner radius is a fixed 3 pixels whatever the marker's size.
					pointer = new RectangleGeometry(rect, 3, 3);
					break;
				case PointerMarkerType.SwordBlunt:
					// The position chosen from the scale placement sets which way the sword
					// points.
					pointer = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Blunt, position));
					break;
				case PointerMarkerType.SwordSharp:
					pointer = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Sharp, position));
					break;
				case PointerMarkerType.TriangleBlunt:
					pointer = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Blunt, position));
					break;
				case PointerMarkerType.TriangleSharp:
					pointer = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Sharp, position));
					break;
				case PointerMarkerType.CustomImage:
					// An image has no geometry, so the border pen and the drop shadow do not apply
					// to it.
					imagePointer = this.ImageSource;
					break;
				case PointerMarkerType.CustomGeometry:
					pointer = this.Geometry;
					if (pointer != null) {
						// Center and scale the custom geometry within the marker bounds
						Rect bounds = pointer.Bounds;
						// These offsets move the centre of the geometry's bounds onto devicePoint.
						double offsetX = devicePoint.X - (bounds.Left + bounds.Width / 2);
						double offsetY = devicePoint.Y - (bounds.Top + bounds.Height / 2);
						// Each axis is scaled on its own, so the aspect ratio is not kept. For
						// example, 4 by 2 bounds in a 20 by 10 rectangle give a scale of 5 on each
						// axis.
						double scaleX = rect.Width / bounds.Width;
						double scaleY = rect.Height / bounds.Height;
						TransformGroup transformGroup = new TransformGroup();
						transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));
						// The children apply in order. The geometry is first centred, then scaled
						// about that same centre, so it stays centred.
						transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, devicePoint.X, devicePoint.Y));
						transform = transformGroup;
					}
					break;
			}

			// Only custom geometry sets a transform. The matching Pop in the finally block keeps
			// the drawing context's stack balanced even if drawing throws.
			if (transform != null)
				drawingContext.PushTransform(transform);

			// Render pointer
			try {
				if (pointer != null ) {
					if (this.HasDropShadow) {
						// The shadow is drawn before the fill so that it lies beneath it, offset
						// by 2 pixels on each axis.
						ShadowHelper.DrawShadow(drawingContext, pointer, 2, 2);
					}
					drawingContext.DrawGeometry(this.Background, drawingPen, pointer);
				}
				else if (imagePointer != null) {
					// The image keeps its natural size and is centred on devicePoint. For example,
					// a 30 by 30 image centred at (50, 50) covers 35 to 65 on each axis.
					ImageDrawing drawing = new ImageDrawing(imagePointer, new Rect(devicePoint.X - imagePointer.Width / 2, devicePoint.Y - imagePointer.Height / 2, imagePointer.Width, imagePointer.Height));
					drawingContext.DrawDrawing(drawing);
				}
			} finally {
				if (transform != null)
					drawingContext.Pop();
			}

			// The base class renders after the marker, so its output appears on top of the marker.
			base.OnRender(drawingContext);
		}
	}
}
