using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	///   Represents an abstract linear tick based on a specified value.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearTickMarkBase : LinearTickBase {
		public static readonly DependencyProperty BackgroundProperty;
		public static readonly DependencyProperty GeometryProperty;
		public static readonly DependencyProperty ImageSourceProperty;
		public static readonly DependencyProperty TickMarkAscentProperty;
		public static readonly DependencyProperty TickMarkExtentProperty;
		public static readonly DependencyProperty TickMarkTypeProperty;

		/// <summary>
			///   Returns a collection of values where this tick mark should be positioned at.
		/// </summary>
		/// <returns>A <see cref="T:System.Windows.Media.DoubleCollection"/> of positions in scale values.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
			///   Gets or sets the <see cref="T:System.Windows.Media.Brush"/> to use as the background of the tick mark.
		/// </summary>
		/// <value>A <see cref="T:System.Windows.Media.Brush"/> that represents the interior color and pattern of the object.</value>
		public Brush Background {
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}
	
		/// <summary>
			///   Gets or sets the <see cref="T:System.Windows.Media.Geometry"/> that specifies the shape of the tick mark.
		/// </summary>
		/// <value>A <see cref="T:System.Windows.Media.Geometry"/> that specifies the shape of the tick mark.</value>
		public Geometry Geometry {
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}
	
		/// <summary>
			///   Gets or sets the <see cref="T:System.Windows.Media.ImageSource"/> to use as the ImageSource of the tick mark.
		/// </summary>
		/// <value>A <see cref="T:System.Windows.Media.ImageSource"/> that specifies the image of the tick mark.</value>
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
			/// Draws the tick with the given drawing context.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException();

			Point origin = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			Pen pen = null;
			if ((this.BorderBrush != null) && (this.BorderWidth != 0)) {
				pen = new Pen();
				pen.Brush = this.BorderBrush;
				pen.DashStyle = this.BorderDashStyle;
				pen.Thickness = this.BorderWidth;
			}
			
			// Setup the geometry
			Rect geometryBounds = Rect.Empty;
			ArcPosition geometryPosition = ArcPosition.Right;
			if (this.Orientation == Orientation.Vertical) {
				double graphicWidth = this.TickMarkAscent.GetPixels(this.ActualWidth);
				double graphicHeight = this.TickMarkExtent.GetPixels(this.ActualHeight);
				double graphicTop = origin.Y + this.ScaleBarExtent / 2 - graphicHeight / 2;
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualWidth);
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						geometryBounds = new Rect(origin.X - this.ScaleBarAscent / 2 - graphicWidth - scaleOffset, graphicTop, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Right;
						break;
					case ScalePlacement.Outside:
						geometryBounds = new Rect(origin.X + this.ScaleBarAscent / 2 + scaleOffset, graphicTop, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Left;
						break;
					case ScalePlacement.Overlay:
						geometryBounds = new Rect(origin.X - graphicWidth / 2 + scaleOffset, graphicTop, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Right;
						break;
				}
			}
			else {
				double graphicWidth = this.TickMarkExtent.GetPixels(this.ActualWidth);
				double graphicHeight = this.TickMarkAscent.GetPixels(this.ActualHeight);
				double graphicLeft = origin.X - this.ScaleBarExtent / 2 - graphicWidth / 2;
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualHeight);
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						geometryBounds = new Rect(graphicLeft, origin.Y + this.ScaleBarAscent / 2 + scaleOffset, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Top;
						break;
					case ScalePlacement.Outside:
						geometryBounds = new Rect(graphicLeft, origin.Y - this.ScaleBarAscent / 2 - graphicHeight - scaleOffset, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Bottom;
						break;
					case ScalePlacement.Overlay:
						geometryBounds = new Rect(graphicLeft, origin.Y - graphicHeight / 2 - scaleOffset, graphicWidth, graphicHeight);
						geometryPosition = ArcPosition.Top;
						break;
				}
			}

			// Setup pointer geometry
			Geometry geometry = null;
			Point center = new Point(geometryBounds.Left + geometryBounds.Width / 2, geometryBounds.Top + geometryBounds.Height / 2);

			// Setup image
			ImageSource imageSource = null;
			Transform transform = null;

			switch (this.TickMarkType) {
				case TickMarkType.CustomGeometry:
					geometry = this.Geometry;
					if (geometry != null) {
						Rect customBounds = geometry.Bounds;
						TransformGroup transformGroup = new TransformGroup();
						transformGroup.Children.Add(new TranslateTransform(center.X - (customBounds.Left + customBounds.Width / 2), center.Y - (customBounds.Top + customBounds.Height / 2)));
						transformGroup.Children.Add(new ScaleTransform(geometryBounds.Width / customBounds.Width, geometryBounds.Height / customBounds.Height, center.X, center.Y));
						transform = transformGroup;
					}
					break;
				case TickMarkType.CustomImage:
					imageSource = this.ImageSource;
					break;
				case TickMarkType.Diamond:
					geometry = GeometryFactory.GetGeometry(new DiamondShape(geometryBounds));
					break;
				case TickMarkType.Ellipse:
					geometry = new EllipseGeometry(geometryBounds);
					break;
				case TickMarkType.Rectangle:
					geometry = new RectangleGeometry(geometryBounds);
					break;
				case TickMarkType.RoundedRectangle:
					geometry = new RectangleGeometry(geometryBounds, 2, 2);
					break;
				case TickMarkType.SwordSharp:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(geometryBounds, Sharpness.Sharp, geometryPosition));
					break;
				case TickMarkType.SwordBlunt:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(geometryBounds, Sharpness.Blunt, geometryPosition));
					break;
				case TickMarkType.TriangleSharp:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(geometryBounds, Sharpness.Sharp, geometryPosition));
					break;
				case TickMarkType.TriangleBlunt:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(geometryBounds, Sharpness.Blunt, geometryPosition));
					break;
			}

			// Calculate the rotation of each tick mark
			double angle = AlgorithmHelper.NormalizeAngle(this.Angle);

			// Render the tick marks
			DoubleCollection values = this.GetValues();
			if (values != null) {
				foreach (double cur in values) {
					double extent = this.CalculateExtent(cur);
					if (this.Orientation == Orientation.Vertical) drawingContext.PushTransform(new TranslateTransform(0, -extent));
					else drawingContext.PushTransform(new TranslateTransform(extent, 0));
					try {
						drawingContext.PushTransform(new RotateTransform(angle, center.X, center.Y));
						try {
							// Draw the graphic
							if (transform != null) drawingContext.PushTransform(transform);
							try {
								if (geometry != null) {
									if (this.HasDropShadow) ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2, angle);
									drawingContext.DrawGeometry(this.Background, pen, geometry);
								}
								else if (imageSource != null) {
									ImageDrawing imageDrawing = new ImageDrawing(
										imageSource,
										new Rect(center.X - imageSource.Width / 2, center.Y - imageSource.Height / 2, imageSource.Width, imageSource.Height)
									);
									drawingContext.DrawDrawing(imageDrawing);
								}
							}
							finally {
								if (transform != null) drawingContext.Pop();
							}
						}
						finally {
							drawingContext.Pop();
						}
					}
					finally {
						drawingContext.Pop();
					}
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
			///   Gets or sets the ascent of the tick mark.
		/// </summary>
		/// <value>A <see cref="T:Unit"/> that indicates the ascent of the tick mark.</value>
		public Unit TickMarkAscent {
			get { return (Unit)GetValue(TickMarkAscentProperty); }
			set { SetValue(TickMarkAscentProperty, value); }
		}
		
		/// <summary>
			///   Gets or sets the extent of the tick mark.
		/// </summary>
		/// <value>A <see cref="T:Unit"/> that indicates the extent of the tick mark.</value>
		public Unit TickMarkExtent {
			get { return (Unit)GetValue(TickMarkExtentProperty); }
			set { SetValue(TickMarkExtentProperty, value); }
		}
		
		/// <summary>
			///   Gets or sets the type of tick mark to draw.
		/// </summary>
		/// <value>A <see cref="P:TickMarkType"/> that identifies the type of tick mark to draw.</value>
		public TickMarkType TickMarkType {
			get { return (TickMarkType)GetValue(TickMarkTypeProperty); }
			set { SetValue(TickMarkTypeProperty, value); }
		}

		/// <summary>
			/// Initializes the <see cref="T:LinearTickMarkBase"/> class.
		/// </summary>
		static LinearTickMarkBase() {
			BackgroundProperty = ScaleBase.BackgroundProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));
			GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(LinearTickMarkBase));
			ImageSourceProperty = CircularTickMarkBase.ImageSourceProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
			TickMarkAscentProperty = CircularTickMarkBase.TickMarkAscentProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(6), FrameworkPropertyMetadataOptions.AffectsRender));
			TickMarkExtentProperty = CircularTickMarkBase.TickMarkExtentProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(1), FrameworkPropertyMetadataOptions.AffectsRender));
			TickMarkTypeProperty = CircularTickMarkBase.TickMarkTypeProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(TickMarkType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));
		}
	}
}
