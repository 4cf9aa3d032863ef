/*
 * Draws a gauge needle around the element's centre in one of several preset shapes, from a
 * caller-supplied geometry, or from an image. OnRender pushes a rotation of ValueAngle +
 * StartAngle about the centre and builds each shape in an unrotated frame pointing along +X, so
 * the push makes it point at the current value. PointerAscent sets the needle's thickness and
 * PointerExtent its length, both resolved against Radius. For each shape, an optional shadow is
 * drawn first and the filled, outlined shape on top. The three shape properties re-render the
 * control when they change, and the static constructor gives this type its own ascent and extent
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
    /// <summary>
    /// Represents a the needle for a circular pointer in a circular gauge.
    /// </summary>
    /// <remarks>Note that this class is not supported in a design-time environment.</remarks>
    [DesignTimeVisible(false)]
    public class CircularPointerNeedle : CircularPointerBase
    {
        /// <summary>
        /// The <see cref="DependencyProperty"/> for the <see cref="Geometry"/> property.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register("Geometry",
            typeof(Geometry), typeof(CircularPointerNeedle), new FrameworkPropertyMetadata((Geometry)null, FrameworkPropertyMetadataOptions.AffectsRender));
        
        /// <summary>
        /// The <see cref="DependencyProperty"/> for the <see cref="ImageSource"/> property.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
            typeof(ImageSource), typeof(CircularPointerNeedle), new FrameworkPropertyMetadata((ImageSource)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The <see cref="DependencyProperty"/> for the <see cref="NeedleType"/> property.
        /// </summary>
        public static readonly DependencyProperty NeedleTypeProperty = DependencyProperty.Register("NeedleType",
            typeof(PointerNeedleType), typeof(CircularPointerNeedle), new FrameworkPropertyMetadata(PointerNeedleType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender ));


        /// <summary>
        /// Static class constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static CircularPointerNeedle()
        {
           // Overrides the inherited defaults for this type only: a needle is 10% thick and 100%
           // long unless set. AffectsRender makes a change to either one trigger a new OnRender.
           PointerAscentProperty.OverrideMetadata(typeof(CircularPointerNeedle), new FrameworkPropertyMetadata(Unit.Percentage(10d), FrameworkPropertyMetadataOptions.AffectsRender));
           PointerExtentProperty.OverrideMetadata(typeof(CircularPointerNeedle), new FrameworkPropertyMetadata(Unit.Percentage(100d), FrameworkPropertyMetadataOptions.AffectsRender));
        }


        /// <summary>
        /// Gets or sets the geometry.
        /// </summary>
        /// <value>The geometry.</value>
        public Geometry Geometry
        {
            // Only read when NeedleType is CustomGeometry. It may be null, in which case nothing
            // is drawn for that type.
            get { return (Geometry)this.GetValue(GeometryProperty); }
            set { this.SetValue(GeometryProperty, value); }
        }

        
        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>The image source.</value>
        public ImageSource ImageSource
        {
            // Only read when NeedleType is CustomImage. A null source draws nothing.
            get { return (ImageSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of pointer.
        /// </summary>
        /// <value>The type of pointer.</value>
        public PointerNeedleType NeedleType
        {
            // Selects the switch branch in OnRender. A value the switch does not handle falls
            // through and draws nothing, though the base rendering still runs.
            get { return (PointerNeedleType)this.GetValue(NeedleTypeProperty); }
            set { this.SetValue(NeedleTypeProperty, value); }
        }


        /// <summary>
        /// When overridden in a derived class, responds to the render event.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions.</param>
        /// <exception cref="ArgumentNullException"><paramref name="drawingContext"/> is null.</exception>
        /// <remarks>This method is invoked once when the element is displayed, and subsequently whenever the system determines that the rendering created previously is no longer valid.</remarks>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Check arguments
            if (drawingContext == null)
                throw new ArgumentNullException("drawingContext");

            // Push transformations
            drawingContext.PushTransform(new RotateTransform(this.ValueAngle + this.StartAngle, this.ActualWidth / 2, this.ActualHeight / 2));
            // The try/finally pairs the rotation push with the Pop below, so the context's
            // transform stack stays balanced even if building or drawing a shape throws.
            try
            {
                // A null pen makes DrawGeometry fill without an outline. This happens when
                // BorderBrush is null or BorderWidth is zero.
                Pen borderPen = null;
                if ((BorderBrush != null) && (0 != BorderWidth)) {
                    borderPen = new Pen();
                    borderPen.Brush = this.BorderBrush;
                    borderPen.DashStyle = this.BorderDashStyle;
                    borderPen.Thickness = this.BorderWidth;
                }

                // Same angle as the pushed rotation. It is handed to ShadowHelper with each shape,
                // which is already drawn in the rotated frame.
                double valueAngle = ValueAngle + StartAngle;

                Geometry geom;
                // Pivot point at the element's centre. The rotation above turns about the same
                // point, so the pivot stays fixed while the needle swings.
                Point pt = new Point(ActualWidth/2, ActualHeight/2);
                // h is the needle's thickness across the pointing direction, and w below is its
                // length along +X.
                double h = this.PointerAscent.GetPixels(this.Radius);
                double w = this.PointerExtent.GetPixels(this.Radius);

                PointerNeedleType type = this.NeedleType;
                switch (type)
                {
                    // The plain shapes span from the pivot outward. For example, with pt =
                    // (150,150), w = 100 and h = 10, the rect covers x 150..250 and y 145..155,
                    // centred vertically on the pivot.
                    case PointerNeedleType.Rectangle:
                        geom = new RectangleGeometry(new Rect(pt.X, pt.Y - h / 2, w, h));
                        // The shadow is drawn before the shape so the shape paints over it.
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.RoundedRectangle:
                        // Same rect as Rectangle, with corner radii of 3 pixels in both
                        // directions.
                        geom = new RectangleGeometry(new Rect(pt.X, pt.Y - h / 2, w, h), 3, 3);
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.TriangleBlunt:
                        // TriangleGeometry is turned into a drawable Geometry by GeometryFactory.
                        // ArcPosition.End is passed for every triangle, sword and teardrop shape
                        // here.
                        geom = GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(pt.X, pt.Y - h / 2, w, h), Sharpness.Blunt, ArcPosition.End));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.TriangleSharp:
                        geom = GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(pt.X, pt.Y - h / 2, w, h), Sharpness.Sharp, ArcPosition.End));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    // The pivot variants shift the body back by 20% of its length so it starts
                    // behind the centre, and union it with a circle of radius h around the pivot.
                    // For example, with pt.X = 150, w = 100 and h = 10, the body spans x 130..230
                    // and the circle covers 140..160.
                    case PointerNeedleType.PivotRectangle:
                        CombinedGeometry pivotRectangle = new CombinedGeometry();
                        // Union merges the body and the circle into one outline, so the border pen
                        // traces their joint edge rather than two overlapping shapes.
                        pivotRectangle.GeometryCombineMode = GeometryCombineMode.Union;
                        pivotRectangle.Geometry1 = new RectangleGeometry(new Rect(pt.X - w*0.2, pt.Y - h/2, w, h));
                        pivotRectangle.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y-h, h*2, h*2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotRectangle, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotRectangle);
                        break;
                    case PointerNeedleType.PivotRoundedRectangle:
                        CombinedGeometry pivotRoundedRectangle = new CombinedGeometry();
                        pivotRoundedRectangle.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same layout as PivotRectangle, but the body has rounded corners of
                        // radius 3.
                        pivotRoundedRectangle.Geometry1 = new RectangleGeometry(new Rect(pt.X - w*0.2, pt.Y - h/2, w, h), 3, 3);
                        pivotRoundedRectangle.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotRoundedRectangle, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotRoundedRectangle);
                        break;
                     case PointerNeedleType.PivotTriangleBlunt:
                        CombinedGeometry pivotTriangleBlunt = new CombinedGeometry();
                        pivotTriangleBlunt.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same shift-and-union scheme, using the blunt triangle as the body.
                        pivotTriangleBlunt.Geometry1 = GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(pt.X - w * 0.2, pt.Y - h / 2, w, h), Sharpness.Blunt, ArcPosition.End));
                        pivotTriangleBlunt.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                       if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotTriangleBlunt, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotTriangleBlunt);
                        break;
                    case PointerNeedleType.PivotTriangleSharp:
                        CombinedGeometry pivotTriangleSharp = new CombinedGeometry();
                        pivotTriangleSharp.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same shift-and-union scheme, using the sharp triangle as the body.
                        pivotTriangleSharp.Geometry1 = GeometryFactory.GetGeometry(new TriangleGeometry(new Rect(pt.X - w * 0.2, pt.Y - h / 2, w, h), Sharpness.Sharp, ArcPosition.End));
                        pivotTriangleSharp.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotTriangleSharp, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotTriangleSharp);
                        break;
                    case PointerNeedleType.SwordBlunt:
                        // Sword bodies use the same rect as Rectangle, starting at the pivot.
                        geom = GeometryFactory.GetGeometry(new SwordGeometry(new Rect(pt.X, pt.Y - h / 2, w, h), Sharpness.Blunt, ArcPosition.End));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.SwordSharp:
                        // Same rect as SwordBlunt, with Sharpness.Sharp.
                        geom = GeometryFactory.GetGeometry(new SwordGeometry(new Rect(pt.X, pt.Y - h / 2, w, h), Sharpness.Sharp, ArcPosition.End));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.PivotSwordBlunt:
                        CombinedGeometry pivotSwordBlunt = new CombinedGeometry();
                        pivotSwordBlunt.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same shift-and-union scheme, using the blunt sword as the body.
                        pivotSwordBlunt.Geometry1 = GeometryFactory.GetGeometry(new SwordGeometry(new Rect(pt.X - w * 0.2, pt.Y - h / 2, w, h), Sharpness.Blunt, ArcPosition.End));
                        pivotSwordBlunt.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotSwordBlunt, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotSwordBlunt);
                        break;
                    case PointerNeedleType.PivotSwordSharp:
                        CombinedGeometry pivotSwordSharp = new CombinedGeometry();
                        pivotSwordSharp.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same shift-and-union scheme, using the sharp sword as the body.
                        pivotSwordSharp.Geometry1 = GeometryFactory.GetGeometry(new SwordGeometry(new Rect(pt.X - w * 0.2, pt.Y - h / 2, w, h), Sharpness.Sharp, ArcPosition.End));
                        pivotSwordSharp.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotSwordSharp, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotSwordSharp);
                        break;
                    case PointerNeedleType.Teardrop:
                        // Teardrop body spanning the same rect as Rectangle.
                        geom = GeometryFactory.GetGeometry(new TeardropGeometry(new Rect(pt.X, pt.Y - h/ 2, w, h), ArcPosition.End));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);
                        break;
                    case PointerNeedleType.PivotTeardrop:
                        CombinedGeometry pivotTeardrop = new CombinedGeometry();
                        pivotTeardrop.GeometryCombineMode = GeometryCombineMode.Union;
                        // Same shift-and-union scheme, using the teardrop as the body.
                        pivotTeardrop.Geometry1 = GeometryFactory.GetGeometry(new TeardropGeometry(new Rect(pt.X - w * 0.2, pt.Y - h/2, w, h), ArcPosition.End));
                        pivotTeardrop.Geometry2 = new EllipseGeometry(new Rect(pt.X - h, pt.Y - h, h * 2, h * 2));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, pivotTeardrop, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, pivotTeardrop);
                        break;
                    // For the knob, w acts as a radius: the gear fills a square of side 2w centred
                    // on the pivot, and h sets the size of an indicator dot.
                    case PointerNeedleType.Knob:
                        geom = GeometryFactory.GetGeometry(new GearGeometry(
                            new Rect(pt.X - w, pt.Y - w, w*2, w*2), 3, 20));
                        if (HasDropShadow)
                            ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                        drawingContext.DrawGeometry(Background, borderPen, geom);

                        // The dot has diameter h, and its right edge sits 10 pixels inside the
                        // gear's right edge. For example, with w = 100 and h = 10, it spans pt.X +
                        // 80 to pt.X + 90. Because of the rotation, the dot marks the current
                        // angle.
                        geom = new EllipseGeometry(new Rect(pt.X + w - h - 10, pt.Y - h/2, h, h));
                        // The dot's gradient runs diagonally between two adjusted black tones. The
                        // second call passes 3f and 51 to AdjustColor where the first passes 2f
                        // and 68.
                        Brush lighting = LinearGradientBrushExtension.CreateBrush(
                            ColorHelper.AdjustColor(Colors.Black, 2f, 68),
                            ColorHelper.AdjustColor(Colors.Black, 3f, 51),
                            LinearGradientType.DiagonalTopLeftToBottomRight);
                        // Freezing makes the brush unmodifiable, so WPF need not track it for
                        // changes. The CanFreeze check avoids the exception Freeze throws on a
                        // brush that cannot be frozen.
                        if (lighting.CanFreeze)
                            lighting.Freeze();
                        // The dot is drawn without a pen or a shadow, on top of the gear.
                        drawingContext.DrawGeometry(lighting, null, geom);
                        break;
                    case PointerNeedleType.CustomImage:
                        // Leaving the switch here still reaches the finally block, so the rotation
                        // is popped.
                        if (ImageSource == null)
                            break;

                        // The image keeps its own Width and Height and is centred on the pivot.
                        // PointerAscent and PointerExtent do not affect it, and no shadow or
                        // border is drawn.
                        ImageDrawing img = new ImageDrawing(ImageSource,
                          new Rect(pt.X - ImageSource.Width/2, pt.Y - ImageSource.Height/2 ,
                          ImageSource.Width, ImageSource.Height));

                        drawingContext.DrawDrawing(img);
                        break;
                    case PointerNeedleType.CustomGeometry:
                        // The caller's geometry is drawn as given and is never copied or changed.
                        // Placement comes only from pushed transforms.
                        geom = this.Geometry;
                        if (geom == null)
                            break;

                        // The bounds are measured in the geometry's own coordinates, before any
                        // transform is pushed.
                        Rect bounds = geom.Bounds;
                        // This offset moves the centre of the bounds onto the pivot. For example,
                        // bounds (0,0,50,20) with pt = (150,150) give an offset of (125,140).
                        double centerX = pt.X - (bounds.Left + bounds.Width/2.0);
                        double centerY = pt.Y - (bounds.Top + bounds.Height/2.0);

                        // The scale stretches the bounds to exactly w by h. With the example
                        // bounds, w = 100 and h = 10, this gives 2 and 0.5.
                        double scaleX = w/bounds.Width;
                        double scaleY = h/bounds.Height;

                        // In a TransformGroup, children apply in order. The translate runs first,
                        // then the scale about the pivot keeps the centred shape centred. The
                        // result is centred on the pivot rather than extending from it like the
                        // preset shapes.
                        TransformGroup transform = new TransformGroup();
                        transform.Children.Add(new TranslateTransform(centerX, centerY));
                        transform.Children.Add(new ScaleTransform(scaleX, scaleY, pt.X, pt.Y));
                        // This nested push sits inside the rotation. Because the pen is drawn
                        // under this transform, the border thickness is scaled along with the
                        // geometry.
                        drawingContext.PushTransform(transform);
                        try
                        {
                            if (HasDropShadow)
                                ShadowHelper.DrawShadow(drawingContext, geom, 2, 2, valueAngle);
                            drawingContext.DrawGeometry(Background, borderPen, geom);
                        }
                        finally
                        {
                            // Pops only the custom-geometry transform. The outer finally then
                            // removes the rotation, keeping pushes and pops in the required
                            // last-in, first-out order.
                            drawingContext.Pop();
                        }
                        break;
                    
                }
            }
            finally
            {
                // Removes the rotation pushed before the try.
                drawingContext.Pop();
            }

            // The base rendering runs after the rotation is removed, so anything it draws is not
            // rotated with the needle.
            base.OnRender(drawingContext);
        }
    }
}
