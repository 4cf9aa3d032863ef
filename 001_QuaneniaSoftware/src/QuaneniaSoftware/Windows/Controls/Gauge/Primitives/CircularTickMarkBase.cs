using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{

	/// <summary>
	/// Provides a base type for circular tick marks.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class CircularTickMarkBase : CircularTickBase
	{

		/// <summary>
		/// Identifies the <see cref="Background"/> property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty = ScaleBase.BackgroundProperty.AddOwner(typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));
	
		/// <summary>
		/// Identifies the <see cref="Geometry"/> property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularTickMarkBase));
	
		/// <summary>
		/// Identifies the <see cref="ImageSource"/> property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularTickMarkBase));
	
		/// <summary>
		/// Identifies the <see cref="TickMarkAscent"/> property.
		/// </summary>
		public static readonly DependencyProperty TickMarkAscentProperty = DependencyProperty.Register("TickMarkAscent", typeof(Unit), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(1f), FrameworkPropertyMetadataOptions.AffectsRender));
	
		/// <summary>
		/// Identifies the <see cref="TickMarkExtent"/> property.
		/// </summary>
		public static readonly DependencyProperty TickMarkExtentProperty = DependencyProperty.Register("TickMarkExtent", typeof(Unit), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(6f), FrameworkPropertyMetadataOptions.AffectsRender));
	
		/// <summary>
		/// Identifies the <see cref="TickMarkType"/> property.
		/// </summary>
		public static readonly DependencyProperty TickMarkTypeProperty = DependencyProperty.Register("TickMarkType", typeof(TickMarkType), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(TickMarkType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));
	
		/// <summary>
		/// Gets the values at which tick marks are drawn.
		/// </summary>
		/// <returns>The values at which tick marks are drawn.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();
		
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> used to fill the tick and content.
		/// </summary>
		public Brush Background {
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Geometry"/> used to create the tick marks.
		/// </summary>
		public Geometry Geometry {
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the <see cref="ImageSource"/> used to draw the tick marks.
		/// </summary>
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
		
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		///<summary>
		///When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
		///</summary>
		///<param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Setup
			var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			
			// Initialize
			Pen	pen = null;
			if ((this.BorderBrush != null) && (0 != this.BorderWidth)) {
				pen = new Pen();
				pen.Brush = this.BorderBrush;
				pen.DashStyle = this.BorderDashStyle;
				pen.Thickness = this.BorderWidth;
			}
			
			double ascent = this.TickMarkAscent.GetPixels(this.Radius);
			double extent = this.TickMarkExtent.GetPixels(this.Radius);

			Rect rect = Rect.Empty;
			double scaleOffset = this.ScaleOffset.GetPixels(this.Radius);

			// Determine position
			switch (this.ScalePlacement) {
				case ScalePlacement.Overlay:
					rect = new Rect(
						center.X + this.Radius - this.ScaleBarExtent / 2 - extent / 2 + scaleOffset,
						(center.Y - ascent / 2),
						extent,
						ascent
					);
					break;
				case ScalePlacement.Inside:
					rect = new Rect(
						center.X + this.Radius - this.ScaleBarExtent - extent - scaleOffset,
						(center.Y - ascent / 2),
						extent,
						ascent
					);
					break;
				case ScalePlacement.Outside:
					rect = new Rect(
						center.X + this.Radius + scaleOffset,
						(center.Y - ascent / 2),
						extent,
						ascent
					);
					break;
			}
			
			// Setup
			var rectangleCenter = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			
			// Initialize
			Geometry g = null;
			ImageSource image = null;
			Transform transform = null;

			// Determine the type of Geometry
			TickMarkType tickMarkType = this.TickMarkType;
			switch (tickMarkType) {
				case TickMarkType.Diamond:
					g = GeometryFactory.GetGeometry(new DiamondShape(rect));
					break;
				case TickMarkType.Ellipse:
					g = new EllipseGeometry(rect);
					break;
				case TickMarkType.Rectangle:
					g = new RectangleGeometry(rect);
					break;
				case TickMarkType.RoundedRectangle:
					g = new RectangleGeometry(rect, 2, 2);
					break;
				case TickMarkType.SwordBlunt:
					g = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Blunt, this.ScalePlacement == ScalePlacement.Outside ? ArcPosition.Start : ArcPosition.End));
					break;
				case TickMarkType.SwordSharp:
					g = GeometryFactory.GetGeometry(new SwordGeometry(rect, Sharpness.Sharp, this.ScalePlacement == ScalePlacement.Outside ? ArcPosition.Start : ArcPosition.End));
					break;
				case TickMarkType.TriangleBlunt:
					g = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Blunt, this.ScalePlacement == ScalePlacement.Outside ? ArcPosition.Start : ArcPosition.End));
					break;
				case TickMarkType.TriangleSharp:
					g = GeometryFactory.GetGeometry(new TriangleGeometry(rect, Sharpness.Sharp, this.ScalePlacement == ScalePlacement.Outside ? ArcPosition.Start : ArcPosition.End));
					break;
				case TickMarkType.CustomImage:
					image = this.ImageSource;
					break;
				case TickMarkType.CustomGeometry:
					g = this.Geometry;
					break;
			}

			if ((tickMarkType == TickMarkType.CustomGeometry) && (g != null)) {
				// Get the bounds and center
				var geometryBounds = g.Bounds;
				
				// Calculate the translation amount
				double offsetX = rectangleCenter.X - (geometryBounds.Left + (geometryBounds.Width / 2));
				double offsetY = rectangleCenter.Y - (geometryBounds.Top + (geometryBounds.Height / 2));
				
				// Calculate the scaling amount
				double scaleX = rect.Width / geometryBounds.Width;
				double scaleY = rect.Height / geometryBounds.Height;
				
				// Translate and scale
				var transformGroup = new TransformGroup();
				transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));
				transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, rectangleCenter.X, rectangleCenter.Y));
				transform = transformGroup;
			}

			// Normalize the angle and store it.
			double angle = AlgorithmHelper.NormalizeAngle(this.Angle);
			
			// Get the list of points
			DoubleCollection doubles = this.GetValues();
			if (doubles != null) {
				// Draw a Geometry at each point
				foreach (double current in doubles) {
					// Convert the point to an index and then to an angle
					double tickAngle = this.CalculateAngle(current);

					// Rotate the ticks
					drawingContext.PushTransform(new RotateTransform(tickAngle, center.X, center.Y));
					
					try {
						// Rotate each tick around its own center
						drawingContext.PushTransform(new RotateTransform(angle, rectangleCenter.X, rectangleCenter.Y));
						try {
							// Translate and scale if a transform was calculated
							if (transform != null) drawingContext.PushTransform(transform);
							try {
								// Draw the Geometry
								if (g != null) {
									// Draw the drop shadow
									if (this.HasDropShadow) {
										ShadowHelper.DrawShadow(drawingContext, g, 2, 2, angle + tickAngle);
									}
		
									// Fill the Geometry
									drawingContext.DrawGeometry(this.Background, pen, g);
								}
								else if (image != null) {
									var imageDrawing = new ImageDrawing(image, new Rect(rectangleCenter.X - image.Width / 2, rectangleCenter.Y - image.Height / 2, image.Width, image.Height));
									drawingContext.DrawDrawing(imageDrawing);
								}
							}
							finally {
								// Remove translation
								if (transform != null) drawingContext.Pop();
							}
						}
						finally {
							// Remove tick rotation
							drawingContext.Pop();
						}
					}
					finally {
						// Remove rotation
						drawingContext.Pop();
					}
				}
			}
		
			base.OnRender(drawingContext);
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Unit"/> describing the amount of space the tick should take on the radius perpendicular to the scale.
		/// </summary>
		public Unit TickMarkAscent {
			get { return (Unit)GetValue(TickMarkAscentProperty); }
			set { SetValue(TickMarkAscentProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Unit"/> describing the length of the tick.
		/// </summary>
		public Unit TickMarkExtent {
			get { return (Unit)GetValue(TickMarkExtentProperty); }
			set { SetValue(TickMarkExtentProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the <see cref="TickMarkType"/>.
		/// </summary>
		public TickMarkType TickMarkType {
			get { return (TickMarkType)GetValue(TickMarkTypeProperty); }
			set { SetValue(TickMarkTypeProperty, value); }
		}

	}

}
