/*
 * Draws a rectangular gauge frame and keeps a glass overlay child on top of the derived gauge's
 * content. OnRender paints the rim over the full control size, then a background inset by
 * BackgroundSizeRatio, then the base content. Both layers read ActualWidth, ActualHeight,
 * FrameAngle and the Background or RimBrush colour. Changing FrameType applies a preset to
 * BackgroundType, RimType and BackgroundSizeRatio. The glass overlay is built in the constructor
 * and rebuilt on each GlassType change. It is measured and arranged to the whole control and added
 * to the logical children.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Data;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

  /// <summary>
  /// Represents the base class for all rectangular gauges.
  /// </summary>
  /// <remarks>Developers may extend this class to create their own custom rectangular gauges.</remarks>
  [DesignTimeVisible(false)]
  public abstract class RectangularGaugeBase : GaugeBase {
    #region Fields

    /// <summary>
    /// Identifies the <see cref="BackgroundGeometry"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackgroundGeometryProperty = CircularGaugeBase.BackgroundGeometryProperty.AddOwner(
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// Identifies the <see cref="BackgroundImageSource"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackgroundImageSourceProperty = CircularGaugeBase.BackgroundImageSourceProperty.AddOwner(
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// Identifies the <see cref="BackgroundSizeRatio"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackgroundSizeRatioProperty = DependencyProperty.Register(
        "BackgroundSizeRatio",
        typeof(double),
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(0.88d, FrameworkPropertyMetadataOptions.AffectsRender),
        new ValidateValueCallback(ValidateBackgroundSizeRatioProperty)
    );

    /// <summary>
    /// Identifies the <see cref="BackgroundType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackgroundTypeProperty = DependencyProperty.Register(
        "BackgroundType",
        typeof(RectangularBackgroundType),
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(RectangularBackgroundType.RoundedRectangleLightGradient, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// Identifies the <see cref="FrameType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FrameTypeProperty = DependencyProperty.Register(
        "FrameType",
        typeof(RectangularFrameType),
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(RectangularFrameType.RoundedRectangleDarkerGradient, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnFrameTypeChanged))
    );

    /// <summary>
    /// Identifies the <see cref="GlassType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty GlassTypeProperty = DependencyProperty.Register(
        "GlassType",
        typeof(RectangularGlassType),
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(RectangularGlassType.None, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnGlassTypeChanged))
    );

    /// <summary>
    /// Identifies the <see cref="RimGeometry"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty RimGeometryProperty = CircularGaugeBase.RimGeometryProperty.AddOwner(
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// Identifies the <see cref="RimImageSource"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty RimImageSourceProperty = CircularGaugeBase.RimImageSourceProperty.AddOwner(
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// Identifies the <see cref="RimType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty RimTypeProperty = DependencyProperty.Register(
        "RimType",
        typeof(RectangularRimType),
        typeof(RectangularGaugeBase),
        new FrameworkPropertyMetadata(RectangularRimType.RoundedRectangleDarkerGradient, FrameworkPropertyMetadataOptions.AffectsRender)
    );

    /// <summary>
    /// The current glass overlay. It is replaced by a new instance on every GlassType change rather
    /// than updated in place. It must be kept in step with the visual and logical trees and with
    /// LogicalChildren.
    /// </summary>
    private RectangularGlassEffect glassEffect;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangularGaugeBase"/> class.
    /// </summary>
    protected RectangularGaugeBase() {
      // A dependency property cannot hold a local value yet while the constructor runs, so this
      // first overlay is built from the GlassType default, None.
      this.InitializeGlass();
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Routes the static dependency-property callback to the instance method. The cast guard lets
    /// the callback ignore any other owner type.
    /// </summary>
    private static void OnFrameTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      RectangularGaugeBase gaugeBase = d as RectangularGaugeBase;
      if (gaugeBase != null) gaugeBase.OnFrameTypeChanged();
    }

    /// <summary>
    /// Routes GlassType changes to the instance method that tears down and rebuilds the overlay.
    /// </summary>
    private static void OnGlassTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      RectangularGaugeBase gaugeBase = d as RectangularGaugeBase;
      if (gaugeBase != null) gaugeBase.OnGlassTypeChanged();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Applies a preset by setting BackgroundType, RimType and BackgroundSizeRatio as local values.
    /// A later set of any of those properties overrides the preset, and a later FrameType change
    /// overwrites them again, so markup order decides which wins. The callback fires only on an
    /// actual change, so the default FrameType never runs this switch. That is why the registered
    /// defaults of the three properties equal the RoundedRectangleDarkerGradient case. A frame type
    /// not listed here leaves the three properties as they were.
    /// </summary>
    private void OnFrameTypeChanged() {
      switch (this.FrameType) {
        case RectangularFrameType.None:
          this.BackgroundType = RectangularBackgroundType.None;
          this.RimType = RectangularRimType.None;
          // With BackgroundType None, RenderFrameBackground returns early, so this ratio only
          // takes effect if BackgroundType is changed afterwards.
          this.BackgroundSizeRatio = 0.9d;
          break;

        case RectangularFrameType.RoundedRectangleLightGradient:
          this.BackgroundType = RectangularBackgroundType.RoundedRectangleLightGradient;
          this.RimType = RectangularRimType.RoundedRectangleLightGradient;
          this.BackgroundSizeRatio = 0.88d;
          break;

        // Pairs the darker rim with the light background at the default 0.88 ratio. These values
        // equal the registered defaults.
        case RectangularFrameType.RoundedRectangleDarkerGradient:
          this.BackgroundType = RectangularBackgroundType.RoundedRectangleLightGradient;
          this.RimType = RectangularRimType.RoundedRectangleDarkerGradient;
          this.BackgroundSizeRatio = 0.88d;
          break;

        case RectangularFrameType.RoundedRectangleThinRim:
          this.BackgroundType = RectangularBackgroundType.RoundedRectangleDarkGradient;
          this.RimType = RectangularRimType.RoundedRectangleThinRim;
          this.BackgroundSizeRatio = 0.92d;
          break;

        case RectangularFrameType.ClippedRectangle:
          this.BackgroundType = RectangularBackgroundType.ClippedRectangle;
          this.RimType = RectangularRimType.ClippedRectangle;
          this.BackgroundSizeRatio = 0.92d;
          break;

        // The thick rim uses the smallest ratio, 0.84, so the inset background leaves a wider band
        // of rim showing.
        case RectangularFrameType.RoundedSideThickRim:
          this.BackgroundType = RectangularBackgroundType.RoundedSide;
          this.RimType = RectangularRimType.RoundedSideThickRim;
          this.BackgroundSizeRatio = 0.84d;
          break;

        case RectangularFrameType.RoundedSideThinRim:
          this.BackgroundType = RectangularBackgroundType.RoundedSide;
          this.RimType = RectangularRimType.RoundedSideThinRim;
          this.BackgroundSizeRatio = 0.92d;
          break;

        case RectangularFrameType.RectangleGradient:
          this.BackgroundType = RectangularBackgroundType.RoundedRectangleDarkGradient;
          this.RimType = RectangularRimType.RectangleGradient;
          this.BackgroundSizeRatio = 0.92d;
          break;
      }
    }

    /// <summary>
    /// The old overlay is detached from both trees before a new one is created. Otherwise it would
    /// still be rendered and enumerated next to its replacement.
    /// </summary>
    private void OnGlassTypeChanged() {
      // Remove old glass effect
      if (this.glassEffect != null) {
        ((IVisualParent)this).RemoveVisualChild(this.glassEffect);
        ((ILogicalParent)this).RemoveLogicalChild(this.glassEffect);
      }

      // Rebuilding, rather than changing, the existing overlay means each GlassType value gets a
      // freshly constructed RectangularGlassEffect.
      this.InitializeGlass();
    }

    /// <summary>
    /// Creates the overlay from the current GlassType and attaches it as a logical child, then as a
    /// visual child. Callers must first detach any previous overlay, because the field is
    /// overwritten here.
    /// </summary>
    private void InitializeGlass() {
      // Create a new glass effect
      this.glassEffect = new RectangularGlassEffect(this.GlassType);
      ((ILogicalParent)this).AddLogicalChild(this.glassEffect);
      ((IVisualParent)this).AddVisualChild(this.glassEffect);

      // The z-index is set on each new instance, because a replaced overlay does not carry over
      // the value set on the old one.
      GaugeElement.SetZIndex(this.glassEffect, 100);
    }

    /// <summary>
    /// When implemented in a derived class, returns class-specific arranged child elements.
    /// </summary>
    /// <param name="finalSize">The final area within the parent that the object should use to arrange itself and its children.</param>
    /// <returns>The actual size of the user control arranged content.</returns>
    protected override Size ArrangeOverride(Size finalSize) {
      // The overlay is always arranged at the origin with the full final size, so it covers the
      // whole gauge whatever the base class does with its children.
      if (this.glassEffect != null) this.glassEffect.Arrange(new Rect(new Point(0, 0), finalSize));

      // The size the base class returns is used as is; the overlay has no influence on the
      // arranged size.
      return base.ArrangeOverride(finalSize);
    }

    /// <summary>
    /// When implemented in a derived class, returns class-specific measured child elements.
    /// </summary>
    /// <param name="availableSize">The available size that parent can givde to the child.</param>
    /// <returns>The desired size that the element determines.</returns>
    protected override Size MeasureOverride(Size availableSize) {
      // The overlay is measured against the full available size, but its desired size is
      // discarded. Only the base measurement decides the control's desired size.
      if (this.glassEffect != null) this.glassEffect.Measure(availableSize);

      return base.MeasureOverride(availableSize);
    }

    /// <summary>
    /// Called when the element should be rendered.
    /// </summary>
    /// <param name="drawingContext">The <see cref="DrawingContext"/> that defines the rendering instructions.</param>
    protected override void OnRender(DrawingContext drawingContext) {
      // The order matters. The rim is drawn first over the whole control, the inset background
      // covers its centre so the rim shows as a border, and the base content is drawn last on top
      // of both.
      this.RenderFrameRim(drawingContext);
      this.RenderFrameBackground(drawingContext);
      base.OnRender(drawingContext);
    }

    /// <summary>
    /// Renders the background of the frame.
    /// </summary>
    /// <param name="drawingContext">The drawing instructions.</param>
    protected virtual void RenderFrameBackground(DrawingContext drawingContext) {
      // Derived classes may call this directly, so the context is checked here as well as in
      // OnRender.
      if (drawingContext == null) throw new ArgumentNullException("drawingContext");

      if (this.BackgroundType == RectangularBackgroundType.None) return;

      // Worked example for a 200x100 gauge at ratio 0.88: cornerRadius = max(100 * 0.2, 2) = 20,
      // and inflate = -100 * 0.12 / 2 = -6. The rounded types shrink the rectangle to 188x88 at
      // (6,6) with corner radius 8.
      Rect backgroundRect = new Rect(new Point(), new Size(this.ActualWidth, this.ActualHeight));
      // The lower bound of 2 keeps a visible rounding on very small gauges.
      double cornerRadius = Math.Max(Math.Min(this.ActualWidth, this.ActualHeight) * 0.2, 2);
      // The inset is based on the smaller side, so the border is equally thick on both axes. A
      // ratio of 1 gives no inset, and a ratio of 0 shrinks the smaller side to zero.
      double inflate = -Math.Min(this.ActualWidth, this.ActualHeight) * (1 - this.BackgroundSizeRatio) / 2;
      bool backgroundEffectEnabled = false;

      Color baseColor = Colors.Transparent;
      // The gradient effect can only be used with a SolidColorBrush background, because it needs a
      // single base colour. Any other brush, or null, leaves the effect off and the colour
      // transparent, and the branches below then paint Background unchanged.
      SolidColorBrush solidColorBrush = this.Background as SolidColorBrush;
      if (solidColorBrush != null) {
        backgroundEffectEnabled = this.IsBackgroundEffectEnabled;
        baseColor = solidColorBrush.Color;
      }

      // Read once and shared by every FrameAngle-based gradient below. Derived classes override
      // the property to rotate them.
      double frameAngle = this.FrameAngle;

      RectangularBackgroundType backgroundType = this.BackgroundType;

      // Clipped corners use a shape from GeometryFactory instead of a RectangleGeometry. The
      // radius is 0.4 of cornerRadius, as in the rounded-rectangle types.
      if (backgroundType == RectangularBackgroundType.ClippedRectangle) {
        double radius = cornerRadius * 0.4d;
        backgroundRect.Inflate(inflate, inflate);
        Geometry geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(backgroundRect, radius, radius, true));
        if (backgroundEffectEnabled) {
          // This WPF constructor creates stops at offsets 0 and 1 along the given angle in
          // degrees. The extra stop at 0.85 with the end colour makes the blend finish at 85% and
          // stay flat for the remainder.
          LinearGradientBrush backgroundBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7), 
            ColorHelper.ScaleColor(baseColor, 4),
            frameAngle
          );
          backgroundBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(baseColor, 4), 0.85d));

          // The brush is rebuilt on every render. Freezing it makes it read-only before it is
          // handed to the drawing context.
          if (backgroundBrush.CanFreeze) backgroundBrush.Freeze();
          drawingContext.DrawGeometry(backgroundBrush, null, geometry);
        } else {
          drawingContext.DrawGeometry(this.Background, null, geometry);
        }

      } else if (backgroundType == RectangularBackgroundType.CustomBackgroundGeometry) {
        // A custom geometry type with no geometry set draws nothing, leaving the rim visible.
        Geometry drawingGeometry = this.BackgroundGeometry;
        if (drawingGeometry != null) {
          // Moves the geometry's bounds centre onto the control centre, then scales it about that
          // centre. For bounds (0,0,50,20) on a 200x100 gauge: offsets are (75,40), xScale = 200 *
          // 0.88 / 50 = 3.52 and yScale = 88 / 20 = 4.4. The aspect ratio is therefore not kept.
          Rect geometryBounds = drawingGeometry.Bounds;            
          Point backgroundCenter = new Point(backgroundRect.Left + backgroundRect.Width / 2, backgroundRect.Top + backgroundRect.Height / 2);
          double xOffset = backgroundCenter.X - (geometryBounds.Left + geometryBounds.Width / 2);
          double yOffset = backgroundCenter.Y - (geometryBounds.Top + geometryBounds.Height / 2);
          // Unlike the rounded types, the ratio here scales each axis by its own length, not by an
          // inset taken from the smaller side.
          double xScale = (backgroundRect.Width * this.BackgroundSizeRatio) / geometryBounds.Width;
          double yScale = (backgroundRect.Height * this.BackgroundSizeRatio) / geometryBounds.Height;

          // TransformGroup applies its children in order, so the translation comes first. After
          // it, the scale centre coincides with the geometry's centre.
          TransformGroup transformGroup = new TransformGroup();
          transformGroup.Children.Add(new TranslateTransform(xOffset, yOffset));
          transformGroup.Children.Add(new ScaleTransform(xScale, yScale, backgroundCenter.X, backgroundCenter.Y));
          	
          // Everything drawn until the matching Pop is transformed, so the push must stay
          // balanced.
          drawingContext.PushTransform(transformGroup);

          Brush geometryBrush;
          if (backgroundEffectEnabled) {
            // This gradient is built from a fixed named direction and does not follow FrameAngle.
            LinearGradientBrush backgroundBrush = QuaneniaSoftware.Windows.Media.LinearGradientBrushExtension.CreateBrush(
              ColorHelper.ScaleColor(baseColor, 0),
              ColorHelper.AdjustColor(baseColor, 4),
              LinearGradientType.CenterHorizontalTopToBottom
            );

            if (backgroundBrush.CanFreeze) backgroundBrush.Freeze();
            geometryBrush = backgroundBrush;
          } else {
            geometryBrush = this.Background;
          }

          // The finally block pops the transform even if drawing throws, so later drawing on the
          // same context is not left transformed.
          try {
            drawingContext.DrawGeometry(geometryBrush, null, drawingGeometry);
          } finally {
            drawingContext.Pop();
          }
        }

      } else if (backgroundType == RectangularBackgroundType.CustomBackgroundImage) {
        // With no image set, nothing is drawn. Otherwise the image is stretched into a centred
        // rectangle scaled by the ratio on each axis. For 200x100 at 0.88 the rectangle is 176x88
        // at (12,6), regardless of the image's own aspect ratio.
        if (this.BackgroundImageSource != null) {
          Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

          ImageDrawing backgroundImageDrawing = new ImageDrawing(
            this.BackgroundImageSource,
            new Rect(center.X - (this.ActualWidth * this.BackgroundSizeRatio) / 2, center.Y - (this.ActualHeight * this.BackgroundSizeRatio) / 2, this.ActualWidth * this.BackgroundSizeRatio, this.ActualHeight * this.BackgroundSizeRatio)
          );
          drawingContext.DrawDrawing(backgroundImageDrawing);
        }
        
      } else if (backgroundType == RectangularBackgroundType.RoundedRectangleDarkGradient) {
        // Same geometry as the light gradient type. Only the colours differ, and the end colour is
        // reached at 0.7 instead of 0.5.
        double radius = cornerRadius * 0.4d;
        backgroundRect.Inflate(inflate, inflate);
        Geometry geometry = new RectangleGeometry(backgroundRect, radius, radius);
        if (backgroundEffectEnabled) {
          LinearGradientBrush backgroundBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            ColorHelper.ScaleColor(baseColor, 4),
            frameAngle
          );
          backgroundBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(baseColor, 4), 0.7d));

          if (backgroundBrush.CanFreeze) backgroundBrush.Freeze();
          drawingContext.DrawGeometry(backgroundBrush, null, geometry);
        } else {
          drawingContext.DrawGeometry(this.Background, null, geometry);
        }

      } else if (backgroundType == RectangularBackgroundType.RoundedRectangleLightGradient) {
        // The start colour blends into the base colour over the first half, and the extra stop at
        // 0.5 keeps the second half at the plain base colour.
        double radius = cornerRadius * 0.4d;
        backgroundRect.Inflate(inflate, inflate);
        Geometry geometry = new RectangleGeometry(backgroundRect, radius, radius);
        if (backgroundEffectEnabled) {
          LinearGradientBrush backgroundBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            baseColor,
            frameAngle
          );
          backgroundBrush.GradientStops.Add(new GradientStop(baseColor, 0.5d));

          if (backgroundBrush.CanFreeze) backgroundBrush.Freeze();
          drawingContext.DrawGeometry(backgroundBrush, null, geometry);
        } else {
          drawingContext.DrawGeometry(this.Background, null, geometry);
        }

      } else if (backgroundType == RectangularBackgroundType.RoundedSide) {
        // The radius is taken after the inset, so it is half the shorter side of the shrunk
        // rectangle and the short ends become full semicircles. For 200x100 at 0.88 the rectangle
        // is 188x88 and the radius 44.
        backgroundRect.Inflate(inflate, inflate);
        double radius = Math.Min(backgroundRect.Height, backgroundRect.Width) / 2;
        Geometry geometry = new RectangleGeometry(backgroundRect, radius, radius);
        if (backgroundEffectEnabled) {
          LinearGradientBrush backgroundBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            ColorHelper.ScaleColor(baseColor, 4),
            frameAngle
          );
          backgroundBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(baseColor, 4), 0.7d));

          if (backgroundBrush.CanFreeze) backgroundBrush.Freeze();
          drawingContext.DrawGeometry(backgroundBrush, null, geometry);
        } else {
          drawingContext.DrawGeometry(this.Background, null, geometry);
        }
      }
    }

    /// <summary>
    /// Renders the rim of the frame.
    /// </summary>
    /// <param name="drawingContext">The drawing instructions.</param>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    protected virtual void RenderFrameRim(DrawingContext drawingContext) {
      // Same contract as RenderFrameBackground. The rim always starts from the full control
      // rectangle, with no ratio inset.
      if (drawingContext == null) throw new ArgumentNullException("drawingContext");

      if (this.RimType == RectangularRimType.None) return;

      Rect rimRect = new Rect(new Point(), new Size(this.ActualWidth, this.ActualHeight));
      double cornerRadius = Math.Max(Math.Min(this.ActualWidth, this.ActualHeight) * 0.2, 2);
      bool rimEffectEnabled = false;

      Color baseColor = Colors.Transparent;
      // As for the background, the effect layer needs a solid RimBrush to get its base colour.
      // Otherwise only the plain RimBrush layer is drawn.
      SolidColorBrush solidColorBrush = this.RimBrush as SolidColorBrush;
      if (solidColorBrush != null) {
        rimEffectEnabled = this.IsRimEffectEnabled;
        baseColor = solidColorBrush.Color;
      }

      double frameAngle = this.FrameAngle;

      RectangularRimType rimType = this.RimType;

      // Each rim type first fills the full shape with RimBrush. When the effect is on, it then
      // draws a gradient copy inset by a fraction of cornerRadius, leaving a thin RimBrush edge
      // around it.
      if (rimType == RectangularRimType.ClippedRectangle) {
        double radius = cornerRadius * 0.4d;
        Geometry geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(rimRect, radius, radius, true));
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          // On a 200x100 gauge, cornerRadius is 20, so the gradient layer is inset by 2 on each
          // side to 196x96. The corner radius stays at 8.
          double inflate = -cornerRadius * 0.1d;
          rimRect.Inflate(inflate, inflate);
          geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(rimRect, radius, radius, true));
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.7d));

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.CustomRimGeometry) {
        // Same centring as the custom background geometry, but the scale fills the full control
        // size with no ratio. Bounds of 50x20 on a 200x100 gauge give scales of 4 and 5.
        Geometry drawingGeometry = this.RimGeometry;
        if (drawingGeometry != null) {
          Rect geometryBounds = drawingGeometry.Bounds;            
          Point rimCenter = new Point(rimRect.Left + rimRect.Width / 2, rimRect.Top + rimRect.Height / 2);
          double xOffset = rimCenter.X - (geometryBounds.Left + geometryBounds.Width / 2);
          double yOffset = rimCenter.Y - (geometryBounds.Top + geometryBounds.Height / 2);
          double xScale = rimRect.Width / geometryBounds.Width;
          double yScale = rimRect.Height / geometryBounds.Height;

          TransformGroup transformGroup = new TransformGroup();
          transformGroup.Children.Add(new TranslateTransform(xOffset, yOffset));
          transformGroup.Children.Add(new ScaleTransform(xScale, yScale, rimCenter.X, rimCenter.Y));
          	
          drawingContext.PushTransform(transformGroup);

          Brush geometryBrush;
          if (rimEffectEnabled) {
            // The rim gradient runs along a fixed vertical-centre direction rather than
            // FrameAngle.
            LinearGradientBrush rimBrush = QuaneniaSoftware.Windows.Media.LinearGradientBrushExtension.CreateBrush(
              ColorHelper.ScaleColor(baseColor, 0),
              ColorHelper.AdjustColor(baseColor, 4),
              LinearGradientType.CenterVerticalLeftToRight
            );

            if (rimBrush.CanFreeze) rimBrush.Freeze();
            geometryBrush = rimBrush;
          } else {
            geometryBrush = this.RimBrush;
          }

          // The finally block keeps the PushTransform/Pop pair balanced if drawing throws.
          try {
            drawingContext.DrawGeometry(geometryBrush, null, drawingGeometry);
          } finally {
            drawingContext.Pop();
          }
        }

      } else if (rimType == RectangularRimType.CustomRimImage) {
        // The centre minus half the size is the origin, so the rim image is stretched over the
        // whole control, from (0,0) to (ActualWidth,ActualHeight).
        if (this.RimImageSource != null) {
          Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

          ImageDrawing rimImageDrawing = new ImageDrawing(
            this.RimImageSource,
            new Rect(center.X - this.ActualWidth / 2, center.Y - this.ActualHeight / 2, this.ActualWidth, this.ActualHeight)
          );
          drawingContext.DrawDrawing(rimImageDrawing);
        }
        
      } else if (rimType == RectangularRimType.RoundedRectangleDarkerGradient) {
        // Same base layer as the light gradient type. The effect layer instead uses a fixed
        // corner-to-corner gradient that ignores FrameAngle.
        double radius = cornerRadius * 0.4d;
        Geometry geometry = new RectangleGeometry(rimRect, radius, radius);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.1d;
          rimRect.Inflate(inflate, inflate);
          geometry = new RectangleGeometry(rimRect, radius, radius);
          LinearGradientBrush rimBrush = QuaneniaSoftware.Windows.Media.LinearGradientBrushExtension.CreateBrush(
            ColorHelper.AdjustColor(baseColor, 0),
            ColorHelper.AdjustColor(baseColor, 2),
            LinearGradientType.BottomRightCornerToTopLeft
          );

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.RoundedRectangleLightGradient) {
        // The only difference from the thin-rim type below is the extra stop at 0.3, so the base
        // colour is reached earlier and fills most of the rim.
        double radius = cornerRadius * 0.4d;
        Geometry geometry = new RectangleGeometry(rimRect, radius, radius);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.1d;
          rimRect.Inflate(inflate, inflate);
          geometry = new RectangleGeometry(rimRect, radius, radius);
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7), 
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.3d));

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.RoundedRectangleThinRim) {
        // The rim gets its thin look from the 0.92 background ratio chosen by the frame preset,
        // not from this inset, which equals that of the other rounded-rectangle types.
        double radius = cornerRadius * 0.4d;
        Geometry geometry = new RectangleGeometry(rimRect, radius, radius);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.1d;
          rimRect.Inflate(inflate, inflate);
          geometry = new RectangleGeometry(rimRect, radius, radius);
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.7d));

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.RectangleGradient) {
        // No radius is passed, so both layers have square corners. The effect inset still uses
        // cornerRadius, 2 on a 200x100 gauge.
        Geometry geometry = new RectangleGeometry(rimRect);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.1d;
          rimRect.Inflate(inflate, inflate);
          geometry = new RectangleGeometry(rimRect);
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7), 
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.7d));

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.RoundedSideThickRim) {
        // Half the shorter side gives semicircular ends. On a 200x100 gauge the outer radius is
        // 50. The effect layer is inset by 20 * 0.4 = 8 to 184x84, with its radius recomputed to
        // 42 so its ends stay round.
        double radius = Math.Min(rimRect.Height, rimRect.Width) / 2;
        Geometry geometry = new RectangleGeometry(rimRect, radius, radius);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.4d;
          rimRect.Inflate(inflate, inflate);
          radius = Math.Min(rimRect.Height, rimRect.Width) / 2;
          geometry = new RectangleGeometry(rimRect, radius, radius);
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.5d));

          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }

      } else if (rimType == RectangularRimType.RoundedSideThinRim) {
        // Same shape as the thick rim but with half the inset, 20 * 0.2 = 4 on a 200x100 gauge,
        // giving 192x92 with radius 46.
        double radius = Math.Min(rimRect.Height, rimRect.Width) / 2;
        Geometry geometry = new RectangleGeometry(rimRect, radius, radius);
        drawingContext.DrawGeometry(this.RimBrush, null, geometry);

        if (rimEffectEnabled) {
          double inflate = -cornerRadius * 0.2d;
          rimRect.Inflate(inflate, inflate);
          radius = Math.Min(rimRect.Height, rimRect.Width) / 2;
          geometry = new RectangleGeometry(rimRect, radius, radius);
          LinearGradientBrush rimBrush = new LinearGradientBrush(
            ColorHelper.AdjustColor(baseColor, 7),
            baseColor,
            frameAngle
          );
          rimBrush.GradientStops.Add(new GradientStop(baseColor, 0.7d));

          if (rimBrush.CanFreeze) rimBrush.Freeze();
          drawingContext.DrawGeometry(rimBrush, null, geometry);
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a geometry to use when the <see cref="BackgroundType"/> is set to <see cref="RectangularBackgroundType.CustomBackgroundGeometry"/>.
    /// </summary>
    public Geometry BackgroundGeometry {
      // Read by RenderFrameBackground only when BackgroundType is CustomBackgroundGeometry. The
      // field is shared with CircularGaugeBase through AddOwner, with metadata of its own here.
      get { return (Geometry)this.GetValue(RectangularGaugeBase.BackgroundGeometryProperty); }
      set { this.SetValue(RectangularGaugeBase.BackgroundGeometryProperty, value); }
    }

    /// <summary>
    /// Gets or sets an image source to display behind itemsWhen the <see cref="BackgroundType"/> is set to <see cref="RectangularBackgroundType.CustomBackgroundImage"/>.
    /// </summary>
    /// <remarks>The image will be centered within the bounds of the gauge.</remarks>
    public ImageSource BackgroundImageSource {
      // Used only for CustomBackgroundImage. A null value draws no background.
      get { return (ImageSource)this.GetValue(RectangularGaugeBase.BackgroundImageSourceProperty); }
      set { this.SetValue(RectangularGaugeBase.BackgroundImageSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the size of the background as a percent relative to the <see cref="RimType"/>.
    /// </summary>
    /// <remarks>The property value must be between 0.0 and 1.0.  The default value is 0.88.</remarks>
    public double BackgroundSizeRatio {
      // Values outside 0 to 1 are rejected by the validation callback, which makes SetValue throw
      // an ArgumentException.
      get { return (double)this.GetValue(RectangularGaugeBase.BackgroundSizeRatioProperty); }
      set { this.SetValue(RectangularGaugeBase.BackgroundSizeRatioProperty, value); }
    }

    /// <summary>
    /// Gets or sets the default type to use when drawing the background.
    /// </summary>
    public RectangularBackgroundType BackgroundType {
      // Setting this after FrameType overrides the frame preset until FrameType changes again.
      get { return (RectangularBackgroundType)this.GetValue(RectangularGaugeBase.BackgroundTypeProperty); }
      set { this.SetValue(RectangularGaugeBase.BackgroundTypeProperty, value); }
    }

    /// <summary>
    /// Gets the angle of the frame background and rim fill gradients.
    /// </summary>
    protected virtual double FrameAngle {
      // At 0 degrees the WPF LinearGradientBrush constructor runs horizontally, left to right.
      // Overrides turn every FrameAngle-based gradient in both render methods at once.
      get { return 0; }
    }

    /// <summary>
    /// Gets or sets the type of frame to use.
    /// </summary>
    /// <remarks>When the property value is changed, the <see cref="BackgroundType"/>, <see cref="BackgroundSizeRatio"/>, and <see cref="RimType"/> properties will be changed to match the specified frame type.</remarks>
    public RectangularFrameType FrameType {
      // Setting the same value again does not raise the change callback, so it does not restore a
      // preset whose properties were changed afterwards.
      get { return (RectangularFrameType)this.GetValue(RectangularGaugeBase.FrameTypeProperty); }
      set { this.SetValue(RectangularGaugeBase.FrameTypeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the type of glass to draw.
    /// </summary>
    public RectangularGlassType GlassType {
      // Each change replaces the glass overlay child with a new instance.
      get { return (RectangularGlassType)this.GetValue(RectangularGaugeBase.GlassTypeProperty); }
      set { this.SetValue(RectangularGaugeBase.GlassTypeProperty, value); }
    }

    /// <summary>
    /// Gets an enumerator that can iterate through the element's logical children.
    /// </summary>
    /// <returns>An enumerator that can iterate through the logical children of the element.</returns>
    protected override System.Collections.IEnumerator LogicalChildren {
      // Adds the glass overlay to the base logical children, so logical-tree walks such as
      // resource lookup and property inheritance reach it.
      get { return QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.glassEffect); }
    }

    /// <summary>
    /// Gets or sets a geometry to use when the <see cref="RimType"/> is set to <see cref="RectangularRimType.CustomRimGeometry"/>.
    /// </summary>
    public Geometry RimGeometry {
      // Read only for CustomRimGeometry, and scaled to the full control size without the
      // background ratio.
      get { return (Geometry)this.GetValue(RectangularGaugeBase.RimGeometryProperty); }
      set { this.SetValue(RectangularGaugeBase.RimGeometryProperty, value); }
    }

    /// <summary>
    /// Gets or sets an image source to display behind items when the <see cref="RimType"/> is set to <see cref="RectangularRimType.CustomRimImage"/>.
    /// </summary>
    /// <remarks>The image will be centered within the bounds of the gauge.</remarks>
    public ImageSource RimImageSource {
      // Used only for CustomRimImage, stretched over the whole control.
      get { return (ImageSource)this.GetValue(RectangularGaugeBase.RimImageSourceProperty); }
      set { this.SetValue(RectangularGaugeBase.RimImageSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the default type to use when drawing the rim of the frame.
    /// </summary>
    public RectangularRimType RimType {
      // Setting this after FrameType overrides the rim chosen by the frame preset.
      get { return (RectangularRimType)this.GetValue(RectangularGaugeBase.RimTypeProperty); }
      set { this.SetValue(RectangularGaugeBase.RimTypeProperty, value); }
    }

    #endregion

    #region Statics

    /// <summary>
    /// Runs before any value is stored, including the 0.88 default. Both ends of the range are
    /// allowed.
    /// </summary>
    private static bool ValidateBackgroundSizeRatioProperty(object value) {
      // Ensure the value is a valid double
      return QuaneniaSoftware.Windows.Data.ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0, 1);
    }

    #endregion
  }
}
