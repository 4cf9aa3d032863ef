/*
 * Draws a marker pointer for a circular gauge. The static constructor reuses the needle's Geometry
 * and ImageSource properties, registers MarkerType with a Diamond default, and sets the ascent and
 * extent defaults to 10 and 20 pixels. OnRender rotates the context about the element centre by
 * ValueAngle plus StartAngle, places an extent-by-ascent rectangle relative to Radius according to
 * ScalePlacement, and fills it with a built-in shape, a custom geometry stretched to fit, or a
 * custom image at its natural size. Each transform it pushes is popped in a finally block, so the
 * context stays balanced if drawing throws.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System;
using System.Windows.Automation.Peers;
using System.ComponentModel;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>
	/// Represents a marker pointer used in the radial and circular gauge controls to indicate the exact value.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularPointerMarker : CircularPointerBase {
		/// <summary>
		/// Identifies the <see cref="Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty;
		/// <summary>
		/// Identifies the <see cref="ImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty;
		/// <summary>
		/// Identifies the <see cref="MarkerType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MarkerTypeProperty;

		/// <summary>
		/// Initializes the <see cref="CircularPointerMarker"/> class. 
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularPointerMarker() {
			// Create dependency properties
			GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
            // AddOwner shares the needle's property identifiers, and this type gets its own
            // metadata with a null default and AffectsRender, so changes trigger a re-render.
            ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
            MarkerTypeProperty = DependencyProperty.Register("MarkerType", typeof(PointerMarkerType), typeof(CircularPointerMarker), new FrameworkPropertyMetadata(PointerMarkerType.Diamond, FrameworkPropertyMetadataOptions.AffectsRender));

            // Modify dependency property metadata
            PointerAscentProperty.OverrideMetadata(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(10d), FrameworkPropertyMetadataOptions.AffectsRender));
            // OnRender uses ascent as the marker's height across the radius line and extent as its
            // length along it, so the default marker is 20 pixels long and 10 pixels thick.
            PointerExtentProperty.OverrideMetadata(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(20d), FrameworkPropertyMetadataOptions.AffectsRender));
        }

		/// <summary>
		/// Gets or sets the geometry used to render the marker when the marker type is <see cref="PointerMarkerType.CustomGeometry"/>.
		/// </summary>
		/// <returns>
		/// The geometry to use, if any.  The default is <c>null</c>.
		/// </returns>
		public Geometry Geometry {
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the image source to use when the marker type is <see cref="PointerMarkerType.CustomImage"/>.
		/// </summary>
		/// <returns>
		/// The image source to use.  The default is <c>null</c>.
		/// </returns>
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of shape to render for the marker.
		/// </summary>
		/// <returns>
		/// A <see cref="PointerMarkerType"/> indicating the type of shape to render for the marker.  The default is <see cref="PointerMarkerType.Diamond"/>.
		/// </returns>
		public PointerMarkerType MarkerType {
			get { return (PointerMarkerType)GetValue(MarkerTypeProperty); }
			set { SetValue(MarkerTypeProperty, value); }
		}

		/// <summary>
		/// Renders the content.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.  This context is provided to the layout system.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Determine angle constants
			double angle = ValueAngle + StartAngle;
			// The marker is laid out unrotated, lying along the positive X axis from the centre,
			// and the rotation pushed next swings it to the value's angle in degrees.
			Point center = new Point(ActualWidth / 2, ActualHeight / 2);

			// This is pushed before the try so that the outer finally pops exactly this transform.
			drawingContext.PushTransform(new RotateTransform(angle, center.X, center.Y));

			try {

				Pen pen = null;
				double thickness = BorderWidth;
				// A pen is built only when there is a border brush and a nonzero width, so
				// otherwise the shape is filled with no outline.
				if ((BorderBrush != null) && (0d != thickness)) {
					pen = new Pen();
					pen.Brush = BorderBrush;
					pen.DashStyle = BorderDashStyle;
					pen.Thickness = BorderWidth;
				}

				// Get real sizes
				double height = PointerAscent.GetPixels(Radius);
				// Both sizes and the offset below are resolved against Radius, so relative units
				// scale with the gauge.
				double width = PointerExtent.GetPixels(Radius);

				Rect rect = Rect.Empty;
				ArcPosition arcPosition = ArcPosition.Inside;
				double offset = ScaleOffset.GetPixels(Radius);
				ScalePlacement scalePlacement = this.ScalePlacement;
				// Example with centre (100,100), Radius 80, ScaleBarExtent 10, width 20, height 10
				// and offset 0: Outside gives a rectangle from x 180 to 200, Inside from 150 to
				// 170, ending at the bar's inner edge, and Overlay from 165 to 185, centred on the
				// bar's midpoint at 175. Each case gives a top of 95, so the marker is centred on
				// the radius line.
				switch (scalePlacement) {
					case ScalePlacement.Outside:
						rect = new Rect(center.X + Radius + offset, center.Y - height / 2, width, height);
						// Only the Outside placement flips arcPosition, which the sword and
						// triangle shapes receive.
						arcPosition = ArcPosition.Outside;
						break;
					case ScalePlacement.Inside:
						rect = new Rect(center.X + Radius - ScaleBarExtent - width - offset, center.Y - height / 2, width, height);
						break;
					case ScalePlacement.Overlay:
						rect = new Rect(center.X + Radius - ScaleBarExtent / 2 - width / 2 + offset, center.Y - height / 2, width, height);
						break;
				}

				Geometry markerGeometry = null;
				ImageSource markerImageSource = null;
				Transform markerTransform = null;
				// The rectangle's centre anchors custom geometries and images, which are
				// positioned around it instead of inside the rectangle.
				Point markerGeometryCenter = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

				PointerMarkerType markerType = MarkerType;

				switch (markerType) {
					case PointerMarkerType.Circle:
						// The diameter is the shorter side, so a 20 by 10 rectangle gets a 10-wide
						// circle centred in it.
						double circleWidth = Math.Min(rect.Width, rect.Height);
						markerGeometry = new EllipseGeometry(new Rect(new Point(rect.Left + rect.Width / 2 - circleWidth / 2, rect.Top + rect.Height / 2 - circleWidth / 2), new Size(circleWidth, circleWidth)));
						break;

					case PointerMarkerType.CustomGeometry:
						markerGeometry = Geometry;
						break;

					case PointerMarkerType.CustomImage:
						markerImageSource = ImageSource;
						break;

					case PointerMarkerType.DoubleCircleBar:
						// Each end cap is a square of the shorter side centred on the rectangle's
						// left or right edge, so caps reach half a cap beyond it. The connecting
						// bar is a third of a cap thick and runs between them. For 20 by 10 the
						// caps span 5 on either side of each edge and the bar covers the middle 10
						// units, 3.33 thick.
						double cbarSize = Math.Min(rect.Width, rect.Height);
						GeometryGroup cbarGeometry = new GeometryGroup();
						cbarGeometry.Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left - cbarSize / 2, rect.Top + rect.Height / 2 - cbarSize / 2), new Size(cbarSize, cbarSize))));
						cbarGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + cbarSize / 2, rect.Top + rect.Height / 2 - cbarSize / 6), new Size(rect.Width - cbarSize, cbarSize / 3))));
						cbarGeometry.Children.Add(new EllipseGeometry(new Rect(new Point(rect.Left + rect.Width - cbarSize / 2, rect.Top + rect.Height / 2 - cbarSize / 2), new Size(cbarSize, cbarSize))));
						markerGeometry = cbarGeometry;
						break;

					case PointerMarkerType.DoubleRectangleBar:
						// Same layout as the double circle bar, with square caps.
						double rbarSize = Math.Min(rect.Width, rect.Height);
						GeometryGroup rbarGeometry = new GeometryGroup();
						rbarGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left - rbarSize / 2, rect.Top + rect.Height / 2 - rbarSize / 2), new Size(rbarSize, rbarSize))));
						rbarGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + rbarSize / 2, rect.Top + rect.Height / 2 - rbarSize / 6), new Size(rect.Width - rbarSize, rbarSize / 3))));
						rbarGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + rect.Width - rbarSize / 2, rect.Top + rect.Height / 2 - rbarSize / 2), new Size(rbarSize, rbarSize))));
						markerGeometry = rbarGeometry;
						break;

					case PointerMarkerType.DoubleTriangleBar:
						// Same layout again, with blunt triangle caps whose arc positions are
						// opposite at the two ends.
						double tbarSize = Math.Min(rect.Width, rect.Height);
						GeometryGroup tbarGeometry = new GeometryGroup();
						tbarGeometry.Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left - tbarSize / 2, rect.Top + rect.Height / 2 - tbarSize / 2), new Size(tbarSize, tbarSize)), Sharpness.Blunt, ArcPosition.Inside)));
						tbarGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(rect.Left + tbarSize / 2, rect.Top + rect.Height / 2 - tbarSize / 6), new Size(rect.Width - tbarSize, tbarSize / 3))));
						tbarGeometry.Children.Add(GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(new Point(rect.Left + rect.Width - tbarSize / 2, rect.Top + rect.Height / 2 - tbarSize / 2), new Size(tbarSize, tbarSize)), Sharpness.Blunt, ArcPosition.Outside)));
						markerGeometry = tbarGeometry;
						break;

					case PointerMarkerType.Diamond:
						markerGeometry = GeometryFactory.GetGeometry(new DiamondShape(rect));
						break;

					case PointerMarkerType.Ellipse:
						markerGeometry = new EllipseGeometry(rect);
						break;

					case PointerMarkerType.Rectangle:
						markerGeometry = new RectangleGeometry(rect);
						break;

					case PointerMarkerType.RoundedRectangle:
						// The corners have a fixed 3-pixel radius regardless of the marker size.
						markerGeometry = new RectangleGeometry(rect, 3, 3);
						break;

					case PointerMarkerType.SwordBlunt:
						markerGeometry = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Blunt, arcPosition));
						break;

					case PointerMarkerType.SwordSharp:
						markerGeometry = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Sharp, arcPosition));
						break;

					case PointerMarkerType.TriangleBlunt:
						markerGeometry = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Blunt, arcPosition));
						break;

					case PointerMarkerType.TriangleSharp:
						markerGeometry = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Sharp, arcPosition));
						break;
				}

				// A custom geometry is first translated so that its bounds centre lands on the
				// rectangle centre, then scaled about that centre to exactly width by height,
				// stretching any source size or aspect. For example, bounds (0,0,4,2) with centre
				// (2,1) and rectangle centre (190,100) translate by (188,99) and scale by 20/4 and
				// 10/2, both 5.
				if ((markerType == PointerMarkerType.CustomGeometry) && (markerGeometry != null)) {
					Rect bounds = markerGeometry.Bounds;
					double targetX = markerGeometryCenter.X - (bounds.Left + bounds.Width / 2);
					double targetY = markerGeometryCenter.Y - (bounds.Top + bounds.Height / 2);
					double scaleX = width / bounds.Width;
					double scaleY = height / bounds.Height;

					TransformGroup transformGroup = new TransformGroup();
					transformGroup.Children.Add(new TranslateTransform(targetX, targetY));
					transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, markerGeometryCenter.X, markerGeometryCenter.Y));

					markerTransform = transformGroup;
				}

				// Only the custom geometry path sets a marker transform, and the inner finally
				// pops it.
				if (markerTransform != null)
					drawingContext.PushTransform(markerTransform);

				try {
					if (HasDropShadow) {
						if (markerGeometry != null) {
							// The shadow is drawn before the fill so the shape covers it, and it
							// also receives the rotation angle.
							ShadowHelper.DrawShadow(drawingContext, markerGeometry, 2, 2, angle);
						}
					}

					if (markerGeometry != null) {
						// Background fills the shape, and a null pen leaves it without an outline.
						drawingContext.DrawGeometry(Background, pen, markerGeometry);
					}
					else if (markerImageSource != null) {
						// Images are drawn at their own Width and Height, centred on the rectangle
						// centre, and are not sized to the ascent or extent.
						ImageDrawing drawing = new ImageDrawing(markerImageSource, new Rect(markerGeometryCenter.X - markerImageSource.Width / 2, markerGeometryCenter.Y - markerImageSource.Height / 2, markerImageSource.Width, markerImageSource.Height));
						drawingContext.DrawDrawing(drawing);
					}
				}
				finally {
					if (markerTransform != null)
						drawingContext.Pop();
				}
			}
			finally {
				// This pops the rotation pushed before the outer try.
				drawingContext.Pop();
			}

			// The base class renders after the rotation is removed, so it draws in unrotated
			// coordinates.
			base.OnRender(drawingContext);
		}
	}
}
