/*
 * Draws the rim and background of a round or partly round gauge control, and hosts a glass overlay
 * element on top of it. Each part of the look is held in dependency properties registered with
 * AffectsRender, so changing any of them redraws the control. Changing FrameType runs a callback
 * that writes a matching BackgroundType, RimType and BackgroundRadiusRatio, and changing GlassType
 * replaces the glass child. OnRender draws the rim first and the background over it. Both are
 * sized from one outer radius: the inheritable attached Radius resolved against half the smaller
 * of ActualWidth and ActualHeight, the same value UpdateUnitBases stores in UnitBaseX and
 * UnitBaseY. Defining CODE_ANALYSIS keeps the SuppressMessage attributes in the build, since that
 * attribute is conditional on that symbol.
 */
#define CODE_ANALYSIS
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	using QuaneniaSoftware.Windows.Data;
	using QuaneniaSoftware.Windows.Media;
	
	#region CircularGaugeBase
		
	/// <summary>
	/// An abstract base class for circular gauge types.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class CircularGaugeBase : GaugeBase {
		// Fields
		private CircularGlassEffect glass;

		// Dependency properties
		/// <summary>
		/// Identifies the <see cref="BackgroundGeometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundGeometryProperty =
			DependencyProperty.Register("BackgroundGeometry", typeof(System.Windows.Media.Geometry), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="BackgroundImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundImageSourceProperty =
			DependencyProperty.Register("BackgroundImageSource", typeof(ImageSource), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="BackgroundRadiusRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundRadiusRatioProperty =
			DependencyProperty.Register("BackgroundRadiusRatio", typeof(double), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(0.7846, FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(ValidateBackgroundRadiusRatio));

		/// <summary>
		/// Identifies the <see cref="BackgroundType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundTypeProperty =
			DependencyProperty.Register("BackgroundType", typeof(CircularBackgroundType), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(Primitives.CircularBackgroundType.CircularOrb, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="FrameType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FrameTypeProperty =
			DependencyProperty.Register("FrameType", typeof(CircularFrameType), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(CircularFrameType.CircularOrb, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnFrameTypeChanged)));
		
		/// <summary>
		/// Identifies the <see cref="GlassType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GlassTypeProperty =
			DependencyProperty.Register("GlassType", typeof(CircularGlassType), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(CircularGlassType.None, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnGlassTypeChanged)));

		/// <summary>
		/// Identifies the Attached <see cref="Radius"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RadiusProperty =
			DependencyProperty.RegisterAttached("Radius", typeof(Unit), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(Unit.Percentage(100), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnRadiusChanged)), new ValidateValueCallback(Unit.ValidateIsPositive));
		
		/// <summary>
		/// Identifies the <see cref="RimGeometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RimGeometryProperty =
			DependencyProperty.Register("RimGeometry", typeof(System.Windows.Media.Geometry), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="RimImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RimImageSourceProperty =
			DependencyProperty.Register("RimImageSource", typeof(ImageSource), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="RimType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RimTypeProperty =
			DependencyProperty.Register("RimType", typeof(CircularRimType), typeof(CircularGaugeBase), 
				new FrameworkPropertyMetadata(CircularRimType.CircularMediumRim, FrameworkPropertyMetadataOptions.AffectsRender)
				);
		
		// Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="CircularGaugeBase"/> class.
		/// </summary>
		protected CircularGaugeBase() {
			// Setup the glass
			this.UpdateGlass();
		}

		/// <summary>
		/// Handles when the <see cref="FrameType"/> property changes.
		/// </summary>
		private static void OnFrameTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			// The as-cast with a null check makes the handler ignore any sender that is not a
			// CircularGaugeBase; only a gauge reapplies its frame preset.
			var gaugeBase = sender as CircularGaugeBase;
			if (gaugeBase != null)
				gaugeBase.OnFrameTypeChanged();
		}

		/// <summary>
		/// Handles when the <see cref="GlassType"/> property changes.
		/// </summary>
		private static void OnGlassTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			// A GlassType change rebuilds the glass child rather than altering the existing one,
			// because the glass type is only handed to the CircularGlassEffect constructor.
			var gaugeBase = sender as CircularGaugeBase;
			if (gaugeBase != null)
				gaugeBase.UpdateGlass();
		}

		/// <summary>
		/// Handles when the attached <see cref="Radius"/> property changes.
		/// </summary>
		private static void OnRadiusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			// Radius is attached and inherited, so this callback also runs on descendant elements
			// whose inherited value changes. The cast lets only gauges recompute their unit bases,
			// while the metadata's AffectsArrange and AffectsRender flags handle layout and redraw
			// for everyone.
			var gaugeBase = sender as CircularGaugeBase;
			if (gaugeBase != null)
				gaugeBase.UpdateUnitBases();
		}
		
		/// <summary>
		/// Called when the frame type has changed to the <see cref="FrameType"/> property.
		/// </summary>
		private void OnFrameTypeChanged() {
			// Maps each frame preset to a background style, a rim style and a ratio of background
			// radius to rim outer radius, writing all three as local values. Earlier local values
			// are overwritten, so a customised BackgroundType, RimType or BackgroundRadiusRatio
			// must be set after FrameType. A FrameType value with no case leaves all three
			// untouched. Every ratio written lies in the 0 to 1 range that
			// ValidateBackgroundRadiusRatio requires, so none of these assignments throws.
			switch (this.FrameType) {
				case CircularFrameType.None:
					// With no frame, both render methods return at once on their None checks. The
					// ratio of 0 would give a background radius of 0 if BackgroundType were later
					// set to something else.
					this.BackgroundType = CircularBackgroundType.None;
					this.RimType = CircularRimType.None;
					this.BackgroundRadiusRatio = 0d;
					break;
				// Worked example with an outer radius of 130 pixels, so outerRim is 10. The rim
				// draws its inner rounded square and inner circle at 130 - 2 = 128. The ratio
				// places the dark-edge background at 118, leaving a 10 pixel band of rim visible.
				case CircularFrameType.ClippedRectangle:
					this.BackgroundType = CircularBackgroundType.CircularDarkEdge;
					this.RimType = CircularRimType.ClippedRectangle;
					this.BackgroundRadiusRatio = 0.9076923076923077;
					break;
				// At outer radius 130, the gear rim's inner disc has radius 130 - 16 = 114 and the
				// ratio puts the background at 112. That leaves 2 pixels of the disc showing
				// around the background.
				case CircularFrameType.CircularGear:
					this.BackgroundType = CircularBackgroundType.CircularSideGradient;
					this.RimType = CircularRimType.CircularGearRim;
					this.BackgroundRadiusRatio = 0.8615384615384616;
					break;
				// At outer radius 130, the rim draws arcs at 122 and 120 inside a rectangle three
				// quarters of the diameter tall. The ratio puts the background arc at 116.5.
				case CircularFrameType.SemicircularClippedRectangle:
					this.BackgroundType = CircularBackgroundType.SemicircularTopGradient;
					this.RimType = CircularRimType.SemicircularClippedRectangle;
					this.BackgroundRadiusRatio = 0.8961538461538462;
					break;
				// The side-gradient rim is one full disc of the outer radius. At 130 the ratio
				// shrinks the background to 118, so the disc shows only as the outer band.
				case CircularFrameType.CircularDarkEdge:
					this.BackgroundType = CircularBackgroundType.CircularDarkEdge;
					this.RimType = CircularRimType.CircularNoRimSideGradient;
					this.BackgroundRadiusRatio = 0.9076923076923077;
					break;
				// At outer radius 130, the rim's sectors are at 124 and 122 and the background
				// sector is at 118.5.
				case CircularFrameType.FanRoundedRectangle:
					this.BackgroundType = CircularBackgroundType.FanSideGradient;
					this.RimType = CircularRimType.FanRoundedRectangle;
					this.BackgroundRadiusRatio = 0.9115384615384615;
					break;
				// At outer radius 130, the thick rim's inner arc is at 122 and the background orb
				// arc is at 118.
				case CircularFrameType.SemicircularThickRim:
					this.BackgroundType = CircularBackgroundType.SemicircularOrb;
					this.RimType = CircularRimType.SemicircularThickRim;
					this.BackgroundRadiusRatio = 0.9076923076923077;
					break;
				// At outer radius 130 the background is at 124, so the single rim disc shows as a
				// 6 pixel ring.
				case CircularFrameType.CircularTopGradient:
					this.BackgroundType = CircularBackgroundType.CircularTopGradient;
					this.RimType = CircularRimType.CircularNoRimMediumGradient;
					this.BackgroundRadiusRatio = 0.9538461538461539;
					break;
				// Same rim and ratio as CircularTopGradient. Only the background style differs: it
				// adds the half-radius shade circle and the overlay on top of the base fill.
				case CircularFrameType.CircularEclipseShade:
					this.BackgroundType = CircularBackgroundType.CircularEclipseShade;
					this.RimType = CircularRimType.CircularNoRimMediumGradient;
					this.BackgroundRadiusRatio = 0.9538461538461539;
					break;
				// At outer radius 130, the arcs are at 122 and 120 and the background arc is at
				// 116.5. This matches the semicircular clipped case, but the rim uses a
				// RectangleGeometry whose corners are rounded by its radius arguments.
				case CircularFrameType.SemicircularRoundedRectangle:
					this.BackgroundType = CircularBackgroundType.SemicircularSideGradient;
					this.RimType = CircularRimType.SemicircularRoundedRectangle;
					this.BackgroundRadiusRatio = 0.8961538461538462;
					break;
				// At outer radius 130, the rim's inner circle is at 128 and the background is at
				// 118.
				case CircularFrameType.RoundedRectangle:
					this.BackgroundType = CircularBackgroundType.CircularTopGradient;
					this.RimType = CircularRimType.RoundedRectangle;
					this.BackgroundRadiusRatio = 0.9076923076923077;
					break;
				// At outer radius 130, the thick rim's inner discs are at 122 and 118 and the
				// background is at 114.
				case CircularFrameType.CircularThickRim:
					this.BackgroundType = CircularBackgroundType.CircularSideGradient;
					this.RimType = CircularRimType.CircularThickRim;
					this.BackgroundRadiusRatio = 0.8769230769230769;
					break;
				// These values match the metadata defaults of BackgroundType and RimType. The
				// default BackgroundRadiusRatio of 0.7846 differs from this ratio only after the
				// fourth decimal. A property callback does not run for a default value, so a new
				// gauge shows this look without this case running. At outer radius 130, the rim's
				// discs are at 124 and 122 and the background is at 102.
				case CircularFrameType.CircularOrb:
					this.BackgroundType = CircularBackgroundType.CircularOrb;
					this.RimType = CircularRimType.CircularMediumRim;
					this.BackgroundRadiusRatio = 0.7846153846153846;
					break;
				// At outer radius 130, the thin rim's inner discs are at 126 and 118 and the
				// eclipse background is at 112.
				case CircularFrameType.CircularThickRimEclipse:
					this.BackgroundType = CircularBackgroundType.CircularEclipseShade;
					this.RimType = CircularRimType.CircularThinRim;
					this.BackgroundRadiusRatio = 0.8615384615384616;
					break;
				// Same ratio as FanRoundedRectangle, so at outer radius 130 the background sector
				// is at 118.5, inside rim sectors at 124 and 122.
				case CircularFrameType.FanClippedRectangle:
					this.BackgroundType = CircularBackgroundType.FanTopGradient;
					this.RimType = CircularRimType.FanClippedRectangle;
					this.BackgroundRadiusRatio = 0.9115384615384615;
					break;
				// At outer radius 130, the single rim arc is at 130 and the background arc is at
				// 124.
				case CircularFrameType.SemicircularThinRim:
					this.BackgroundType = CircularBackgroundType.SemicircularSideGradient;
					this.RimType = CircularRimType.SemicircularThinRim;
					this.BackgroundRadiusRatio = 0.9538461538461539;
					break;
			}
		}
		
		/// <summary>
		/// Updates the effects.
		/// </summary>
		private void UpdateGlass() {
			// Remove the existing glass
			if (this.glass != null) {
				((Media.IVisualParent)this).RemoveVisualChild(this.glass);
				((ILogicalParent)this).RemoveLogicalChild(this.glass);
			}

			// Create the glass
			this.glass = new CircularGlassEffect(this.GlassType);
			((ILogicalParent)this).AddLogicalChild(this.glass);
			((Media.IVisualParent)this).AddVisualChild(this.glass);

			// Apply a Z-Index to ensure the glass is always on top
			GaugeElement.SetZIndex(this.glass, 100);
		}
		
		#region ArrangeOverride
		
		/// <summary>
		/// When implemented in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>
		/// The actual size that is used after the element is arranged in layout.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize) {
			// Arrange the glass
			if (this.glass != null) this.glass.Arrange(new Rect(new Point(0, 0), finalSize));
			
			// The glass is arranged over the whole final area, with its origin at the top left,
			// before the base class arranges the remaining children. The size returned comes from
			// the base class alone.
			return base.ArrangeOverride(finalSize);
		}

		#endregion

		/// <summary>
		/// Gets or sets the geometry to use as the background of the gauge when <see cref="BackgroundType"/> is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularBackgroundType.CustomBackgroundGeometry"/>.
		/// </summary>
		/// <value>
		/// The geometry to use as the background of the gauge.  The default is <see langword="null"/>.
		/// </value>
		public System.Windows.Media.Geometry BackgroundGeometry {
			get {
				return (System.Windows.Media.Geometry)this.GetValue(BackgroundGeometryProperty);
			}
			set {
				// Only the CustomBackgroundGeometry case of RenderFrameBackground reads this
				// value; every other BackgroundType ignores it. The geometry is stretched to the
				// background circle's bounding square, so its aspect ratio is not kept.
				this.SetValue(BackgroundGeometryProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the image to use as the background of the gauge when <see cref="BackgroundType"/> is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularBackgroundType.CustomBackgroundImage"/>.
		/// </summary>
		/// <value>
		/// The image to use as the background of the gauge.  The default is <see langword="null"/>.
		/// </value>
		/// <remarks>The image is drawn centered within the frame of the gauge, and will stretch to fit if it is smaller than the frame.</remarks>
		public System.Windows.Media.ImageSource BackgroundImageSource {
			get {
				return (System.Windows.Media.ImageSource)this.GetValue(BackgroundImageSourceProperty);
			}
			set {
				// Only the CustomBackgroundImage case reads this value. It draws the image into a
				// square that nearly fits inside the background circle.
				this.SetValue(BackgroundImageSourceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a ratio indicating the radius of the surface area inside of the rim.
		/// </summary>
		/// <value>
		/// The ratio indicating the radius of the surface area inside of the rim.  The default is <c>0.7846</c>.
		/// </value>
		public double BackgroundRadiusRatio {
			get {
				return (double)this.GetValue(BackgroundRadiusRatioProperty);
			}
			set {
				// The validation callback rejects values outside 0 to 1 inclusive, and WPF then
				// throws an ArgumentException instead of storing the value. A later FrameType
				// change with a matching case overwrites whatever is set here.
				this.SetValue(BackgroundRadiusRatioProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the type of background to use for the gauge background.
		/// </summary>
		/// <value>
		/// One of the <see cref="CircularBackgroundType"/> enumeration values.  The default is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularBackgroundType.CircularOrb"/>.
		/// </value>
		public CircularBackgroundType BackgroundType {
			get {
				return (CircularBackgroundType)this.GetValue(BackgroundTypeProperty);
			}
			set {
				// Every FrameType change that has a matching case overwrites this value, so set it
				// after FrameType to keep a custom background.
				this.SetValue(BackgroundTypeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the type of frame to use for the gauge.
		/// </summary>
		/// <value>
		/// One of the <see cref="CircularFrameType"/> enumeration values.  The default is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularFrameType.CircularOrb"/>.
		/// </value>
		public CircularFrameType FrameType {
			get {
				return (CircularFrameType)this.GetValue(FrameTypeProperty);
			}
			set {
				// The property callback runs only when the effective value changes. Assigning the
				// current FrameType again therefore does not restore a BackgroundType, RimType or
				// ratio that was set since.
				this.SetValue(FrameTypeProperty, value);
			}
		}
		
		/// <summary>
		/// Retrieves the Attached <see cref="Radius"/> for the specified dependency object.
		/// </summary>
		/// <param name="obj">The dependency object whose radius to retrieve.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetRadius(DependencyObject obj) { 
			// GetRadius and SetRadius are the accessor pair that XAML uses for the attached
			// Radius. A null target throws an ArgumentNullException here instead of a
			// NullReferenceException inside GetValue.
			if (obj == null) throw new ArgumentNullException("obj");
			// Because the property inherits, an element with no local value returns the nearest
			// ancestor's Radius, or 100 percent if none sets it.
			return (Unit)obj.GetValue(RadiusProperty); 
		}

		/// <summary>
		/// Gets or sets the <see cref="CircularGlassType"/> to apply to the gauge.
		/// </summary>
		/// <value>
		/// The <see cref="CircularGlassType"/> to apply to the gauge.  The default is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularGlassType.None"/>.
		/// </value>
		public CircularGlassType GlassType {
			get {
				return (CircularGlassType)this.GetValue(GlassTypeProperty);
			}
			set {
				// Each change builds a new CircularGlassEffect of the new type. The old one is
				// taken out of the visual and logical trees, and the new one is added with z-index
				// 100.
				this.SetValue(GlassTypeProperty, value);
			}
		}

		/// <summary>
		/// Gets an enumerator for the stored logical child objects.
		/// </summary>
		protected override IEnumerator LogicalChildren {
			get {
				// Reporting the glass here keeps the logical children enumeration in step with the
				// AddLogicalChild call in UpdateGlass, alongside the base class's own children.
				return QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.glass);
			}
		}
		
		#region MeasureOverride
		
		/// <summary>
		/// Measures the child elements of a <see cref="CircularGaugeBase"/> in anticipation of arranging them during the <see cref="ArrangeOverride"/> pass.
		/// </summary>
		/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
		/// <returns>
		/// The size that this object determines it needs during layout, based on its calculations of child element sizes.
		/// </returns>
		protected override Size MeasureOverride(Size availableSize) {
			// Measure the glass
			if (this.glass != null) this.glass.Measure(availableSize);

			// The glass is measured with the full available size, but its desired size does not
			// enter the returned value, which comes only from the base class's measurement.
			return base.MeasureOverride(availableSize);
		}
		#endregion
	
		#region OnRender
		
		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext) {
			// Render the parts
			this.RenderFrameRim(drawingContext);
			// The background is drawn after the rim so it covers the rim's inner area.
			// base.OnRender runs last, so whatever it draws sits above both.
			this.RenderFrameBackground(drawingContext);

			// Call base version
		    base.OnRender(drawingContext);
		}

		#endregion
		
		/// <summary>
		/// Gets or sets the radius.
		/// </summary>
		/// <value>The radius.  The default is <c>100%</c>.</value>
		public Unit Radius {
			get {
				return (Unit)this.GetValue(RadiusProperty);
			}
			set {
				// A local value here overrides the value inherited from an ancestor and is itself
				// inherited by this gauge's descendants.
				this.SetValue(RadiusProperty, value);
			}
		}

		#region RenderFrameBackground
		
		/// <summary>
		/// Renders the background background of the frame.
		/// </summary>
		/// <param name="drawingContext">The drawing context to render into.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected virtual void RenderFrameBackground(System.Windows.Media.DrawingContext drawingContext) {
			// The null check comes before the None check, so a null context throws even when no
			// background would be drawn.
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");
			// None draws nothing, and so does any BackgroundType without a case in the switch
			// below, since the switch has no default.
			if (CircularBackgroundType.None == this.BackgroundType) return;

			// Get the basics
			var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			// The attached Radius is resolved against half the smaller side, so the circle fits
			// the control whatever its shape; for a 300 by 200 control the base passed to
			// GetPixels is 100. RenderFrameRim and UpdateUnitBases compute the same value, which
			// keeps rim, background and units in step.
			var outerRadius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));
			// outerRim is one thirteenth of the outer radius and sets the pen widths and ring
			// insets used below. For an outer radius of 130 it is 10, so each 0.3 * outerRim
			// outline pen is 3 pixels wide.
			var outerRim = outerRadius / 13;
			var isBackgroundEffectEnabled = false;
			var backgroundColor = Colors.Transparent;
			// The gradients are all built from one base color, so the effect styles apply only
			// when Background is a SolidColorBrush. For any other brush, or none,
			// isBackgroundEffectEnabled stays false and each case fills its shape with Background
			// as it is.
			var backgroundBrush = this.Background as System.Windows.Media.SolidColorBrush;
			if (backgroundBrush != null) {
				backgroundColor = backgroundBrush.Color;
				// IsBackgroundEffectEnabled is read only for a solid brush; with any other brush
				// its value has no effect on drawing.
				isBackgroundEffectEnabled = this.IsBackgroundEffectEnabled;
			}
			
			// Render based upon type
			switch (this.BackgroundType) {
				// Moves and stretches the custom geometry so its bounding box becomes the
				// background circle's bounding square. Worked example: bounds (0, 0, 50, 20),
				// center (100, 100) and actualRadius 80 give offsets 75 and 90 and scales 3.2 and
				// 8. The box then becomes 160 by 160, centred on (100, 100).
				case CircularBackgroundType.CustomBackgroundGeometry: {
					var geometry = this.BackgroundGeometry;
					if (geometry != null) {
						var actualRadius = outerRadius * BackgroundRadiusRatio;
						var bounds = geometry.Bounds;

						var leftOffset = center.X - (bounds.Left + (bounds.Width / 2));
						var topOffset = center.Y - (bounds.Top + (bounds.Height / 2));
						// Each axis is scaled separately, so a geometry that is not square is
						// stretched unevenly to fill the square.
						var scaleX = actualRadius * 2 / bounds.Width;
						var scaleY = actualRadius * 2 / bounds.Height;

						var transformGroup = new TransformGroup();
						// TransformGroup applies its children in order. The translate first
						// centres the bounds on the control, then the scale grows them about that
						// same centre; reversing the two would also scale the offsets.
						transformGroup.Children.Add(new TranslateTransform(leftOffset, topOffset));
						transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, center.X, center.Y));
						drawingContext.PushTransform(transformGroup);
						
						// Create the area brush
						System.Windows.Media.Brush areaBrush;
						// With the effect on, a fixed diagonal gradient made from the background
						// color replaces Background as the fill for the custom geometry.
						if (isBackgroundEffectEnabled) {
							areaBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(backgroundColor, 0f), ColorHelper.AdjustColor(backgroundColor, 4f), LinearGradientType.BottomRightToTopLeft);
							if (areaBrush.CanFreeze) areaBrush.Freeze();
						}
						else
							areaBrush = this.Background;

						// The finally block pops the pushed transform even if drawing throws, so
						// later drawing on this context is not left transformed.
						try {
							drawingContext.DrawGeometry(areaBrush, null, geometry);
						}
						finally {
							drawingContext.Pop();
						}
					}
					break;
				}
				case CircularBackgroundType.CustomBackgroundImage: {
					var imageSource = this.BackgroundImageSource;
					if (imageSource != null) {
						var actualRadius = outerRadius * BackgroundRadiusRatio;
						// The destination is a square of side 1.414 * actualRadius centred on the
						// control. That is close to the square inscribed in the background circle,
						// whose side is the radius times the square root of 2. For actualRadius
						// 100 the square is 141.4 pixels wide and starts 70.7 left of and above
						// the centre; ImageDrawing stretches the image into it.
						var imageDrawing = new System.Windows.Media.ImageDrawing(imageSource, new Rect(center.X - (1.414 * actualRadius / 2), center.Y - (1.414 * actualRadius / 2), 1.414 * actualRadius, 1.414 * actualRadius));
						drawingContext.DrawDrawing(imageDrawing);
					}
					break;
				}
				// The gradient's RadiusX and RadiusY of 0.6 are relative to the circle's bounding
				// box, whose edge is at 0.5. The circle's edge therefore falls at gradient offset
				// 0.5 / 0.6, about 0.83, between the 0.65 stop and black, so full black would lie
				// outside the circle.
				case CircularBackgroundType.CircularDarkEdge: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var backgroundGeometry = new System.Windows.Media.EllipseGeometry(center, actualRadius, actualRadius);
					// Without the effect, the plain Background brush fills the circle and the
					// gradient is skipped; the other built-in cases below follow the same pattern.
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, backgroundGeometry);
						break;
					}
						
					// Create the area brush
					var radialBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.5),
						Center = new Point(0.5, 0.5),
						RadiusX = 0.6,
						RadiusY = 0.6
					};
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 2f), 0));
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 1f), 0.65));
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(Colors.Black, 1));
					// Freezing makes the brush unmodifiable, so WPF need not track changes to it.
					// CanFreeze is checked first because Freeze throws on a brush that cannot be
					// frozen.
					if (radialBrush.CanFreeze) radialBrush.Freeze();

					// A 1 pixel black pen outlines the circle on top of the gradient fill.
					drawingContext.DrawGeometry(radialBrush, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1), backgroundGeometry);
					break;
				}
				// Draws three layers on one circle: a diagonal gradient fill, a half-radius circle
				// in the same brush, and a radial overlay with a gradient outline.
				case CircularBackgroundType.CircularEclipseShade: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var eclipseGeometry = new System.Windows.Media.EllipseGeometry(center, actualRadius, actualRadius);
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, eclipseGeometry);
						break;
					}
						
					// Create the area brush
					var areaBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(backgroundColor, 3f), ColorHelper.AdjustColor(backgroundColor, 5f), LinearGradientType.TopLeftToBottomRight);
					if (areaBrush.CanFreeze) areaBrush.Freeze();
					drawingContext.DrawGeometry(areaBrush, null, eclipseGeometry);

					// Calculate the offset radius
					actualRadius /= 2;
					
					// Create the shade circle
					var circleGeometry = new System.Windows.Media.EllipseGeometry(new Point(center.X, center.Y - actualRadius), actualRadius, actualRadius);
					// The shade circle has half the background radius and its centre is raised by
					// that half radius, so its top touches the top of the background circle. For
					// actualRadius 124 it has radius 62 and is centred 62 above the control
					// centre.
					drawingContext.DrawGeometry(areaBrush, null, circleGeometry);

					// Create the overlay brush
					var overlayBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.25),
						Center = new Point(0.5, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 2.5f, 50), 0));
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 7f, 50), 0.3));
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f, 100), 1));
					if (overlayBrush.CanFreeze) overlayBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(backgroundColor, ColorHelper.ScaleColor(backgroundColor, 7f, 100), LinearGradientType.TopLeftToBottomRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
					// The overlay is painted over the whole circle after the shade circle, so it
					// tints both earlier layers. Its outline is 0.3 * outerRim wide.
					drawingContext.DrawGeometry(overlayBrush, outlinePen, eclipseGeometry);
					break;
				}
				// The highlight sits above and right of centre, at (0.65, 0.35) in the circle's
				// bounding box. It starts from white with alpha 170 of 255, passes through the
				// background color at 0.65 and reaches black at the gradient edge.
				case CircularBackgroundType.CircularOrb: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var orbGeometry = new System.Windows.Media.EllipseGeometry(center, actualRadius, actualRadius);
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, orbGeometry);
						break;
					}

					// Create the base area brush
					var radialBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.65, 0.35),
						Center = new Point(0.65, 0.35),
						RadiusX = 0.8,
						RadiusY = 0.8
					};
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromArgb(170, 255, 255, 255), 0));
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 0.65));
					radialBrush.GradientStops.Add(new System.Windows.Media.GradientStop(Colors.Black, 1));
					if (radialBrush.CanFreeze) radialBrush.Freeze();

					// Create the area brush
					drawingContext.DrawGeometry(radialBrush, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1), orbGeometry);
					break;
				}
				// Fills the circle top to bottom from white to the background color with a
				// diagonal gradient outline, then paints a radial overlay lit from the upper right
				// at (0.75, 0.25).
				case CircularBackgroundType.CircularSideGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var sideGeometry = new System.Windows.Media.EllipseGeometry(center, actualRadius, actualRadius);
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, sideGeometry);
						break;
					}
						
					// Create the area brush
					var areaBrush = LinearGradientBrushExtension.CreateBrush(Colors.White, backgroundColor, LinearGradientType.TopToBottom);
					if (areaBrush.CanFreeze) areaBrush.Freeze();
					
					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(backgroundColor, ColorHelper.ScaleColor(backgroundColor, 7f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
					drawingContext.DrawGeometry(areaBrush, outlinePen, sideGeometry);

					// Create the overlay brush
					var overlayBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.75, 0.25),
						Center = new Point(0.75, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 2.5f, 200), 0));
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 7f, 200), 0.3));
					overlayBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (overlayBrush.CanFreeze) overlayBrush.Freeze();

					// The overlay is drawn without a pen after the outlined fill, so the outline
					// stays on the edge while the overlay's colors decide how much of the first
					// fill shows through.
					drawingContext.DrawGeometry(overlayBrush, null, sideGeometry);
					break;
				}
				// A radial fill lit from the top centre at (0.5, 0.25), edged by a diagonal
				// gradient outline 0.3 * outerRim wide.
				case CircularBackgroundType.CircularTopGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var geometry = new System.Windows.Media.EllipseGeometry(center, actualRadius, actualRadius);
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, geometry);
						break;
					}
					
					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.25),
						Center = new Point(0.5, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(backgroundColor, 2f), ColorHelper.ScaleColor(backgroundColor, 0f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
						
					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, outlinePen, geometry);
					break;
				}
				// Uses the sector geometry from GeometryFactory instead of an ellipse. The fill is
				// lit from the upper left at (0.25, 0.25), which is what separates this case from
				// FanTopGradient.
				case CircularBackgroundType.FanSideGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var sectorGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, actualRadius));
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, sectorGeometry);
						break;
					}

					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.25, 0.25),
						Center = new Point(0.25, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(backgroundColor, 2f), ColorHelper.ScaleColor(backgroundColor, 0f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;

					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, outlinePen, sectorGeometry);
					break;
				}
				// Same sector and outline as FanSideGradient, but the radial fill is lit from the
				// top centre.
				case CircularBackgroundType.FanTopGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var sectorGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, actualRadius));
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, sectorGeometry);
						break;
					}

					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.25),
						Center = new Point(0.5, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(backgroundColor, 2f), ColorHelper.ScaleColor(backgroundColor, 0f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
						
					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, outlinePen, sectorGeometry);
					break;
				}
				// Arc geometry filled with a top-lit radial gradient; unlike the other
				// semicircular styles, no outline pen is drawn.
				case CircularBackgroundType.SemicircularOrb: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var backgroundGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, actualRadius));
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, backgroundGeometry);
						break;
					}

					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.25),
						Center = new Point(0.5, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();
					
					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, null, backgroundGeometry);
					break;
				}
				// Arc geometry lit from the upper left, with the same diagonal gradient outline as
				// the fan styles.
				case CircularBackgroundType.SemicircularSideGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var backgroundGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, actualRadius));
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, backgroundGeometry);
						break;
					}

					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.25, 0.25),
						Center = new Point(0.25, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(backgroundColor, 2f), ColorHelper.ScaleColor(backgroundColor, 0f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
					
					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, outlinePen, backgroundGeometry);
					break;
				}
				// Arc geometry lit from the top centre, with the same outline as
				// SemicircularSideGradient.
				case CircularBackgroundType.SemicircularTopGradient: {
					var actualRadius = outerRadius * BackgroundRadiusRatio;
					var backgroundGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, actualRadius));
					if (!isBackgroundEffectEnabled) {
						drawingContext.DrawGeometry(Background, null, backgroundGeometry);
						break;
					}

					// Create the area background brush
					var actualBrush = new System.Windows.Media.RadialGradientBrush() {
						GradientOrigin = new Point(0.5, 0.25),
						Center = new Point(0.5, 0.25),
						RadiusX = 1,
						RadiusY = 1
					};
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.AdjustColor(backgroundColor, 5f), 0));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(ColorHelper.ScaleColor(backgroundColor, 3f), 0.5));
					actualBrush.GradientStops.Add(new System.Windows.Media.GradientStop(backgroundColor, 1));
					if (actualBrush.CanFreeze) actualBrush.Freeze();

					var outlinePen = new System.Windows.Media.Pen();
					outlinePen.Brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.AdjustColor(backgroundColor, 2f), ColorHelper.ScaleColor(backgroundColor, 0f), LinearGradientType.BottomLeftToTopRight);
					if (outlinePen.Brush.CanFreeze) outlinePen.Brush.Freeze();
					outlinePen.Thickness = outerRim * 0.3;
						
					// Create the area brush
					drawingContext.DrawGeometry(actualBrush, outlinePen, backgroundGeometry);
					break;
				}
			}
		}
		
		#endregion

		#region RenderFrameRim
		
		/// <summary>
		/// Renders the frame rim.
		/// </summary>
		/// <param name="drawingContext">The drawing context to render into.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected virtual void RenderFrameRim(System.Windows.Media.DrawingContext drawingContext) {
			// The null check comes before the None check, so a null context throws even when no
			// rim would be drawn.
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");
			// None draws nothing, and so does any RimType without a case in the switch below.
			if (CircularRimType.None == this.RimType) return;

			// Get the basics
			var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			// This is the same outer radius that RenderFrameBackground computes, so
			// BackgroundRadiusRatio is applied to the rim's own size.
			var outerRadius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));
			var outerRim = outerRadius / 13;
			var isRimEffectEnabled = false;
			var rimColor = Colors.Transparent;
			// Effect styles need a single base color, so they apply only when RimBrush is a
			// SolidColorBrush. Otherwise each case fills just its outer shape with RimBrush as it
			// is and skips its inner layers.
			var rimBrush = this.RimBrush as System.Windows.Media.SolidColorBrush;
			if (rimBrush != null) {
				rimColor = rimBrush.Color;
				isRimEffectEnabled = this.IsRimEffectEnabled;
			}

			// Render based upon type
			switch (this.RimType) {
				// The gear's thickness is a fixed 5 pixels and does not scale with the radius; 12
				// is passed as the last GearGeometry argument. With the effect on, three layers
				// are drawn: a base disc 3 pixels inside the outer radius, the gear with a 1 pixel
				// pen in the rim color, and an inner disc at outerRadius - 1.6 * outerRim.
				case CircularRimType.CircularGearRim: {
					var gearThickness = 5d;
					var rimGeometry = global::GeometryFactory.GetGeometry(new global::GearGeometry(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2), gearThickness, 12));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Render the base circle
					var innerRadius = outerRadius - (gearThickness - 2);
					// For outer radius 130, the base disc has radius 130 - (5 - 2) = 127.
					var innerGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					System.Windows.Media.Brush rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, innerGeometry);

					// Render the gear
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					// The gear is drawn over the base disc with the opposite diagonal gradient;
					// its pen uses a new solid brush of the rim color.
					drawingContext.DrawGeometry(rimGradientBrush, new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(rimColor), 1), rimGeometry);

					// Render the inner circle
					innerRadius = outerRadius - (outerRim * 1.6);
					// For outer radius 130 and outerRim 10, this disc has radius 130 - 16 = 114.
					// It is drawn last, so it covers the middle of the gear.
					innerGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, innerGeometry);
					break;
				}
				// Three concentric discs, each drawn over the last: the full rim, one at
				// outerRadius - 0.6 * outerRim and one at outerRadius - 0.8 * outerRim. With outer
				// radius 130 they are 130, 124 and 122. The gradient direction alternates from
				// disc to disc.
				case CircularRimType.CircularMediumRim: {
					var rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}
					
					// Create the area background brush
					System.Windows.Media.Brush rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					var innerRadius = outerRadius - (outerRim * 0.6);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					innerRadius = outerRadius - (outerRim * 0.8);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 1f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// A single disc of the outer radius filled top to bottom. The extra argument 1 is
				// passed through to CreateBrush.
				case CircularRimType.CircularNoRimMediumGradient: {
					var rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 5f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopToBottom, 1);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
						
					// Create the area brush
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// A single disc of the outer radius with one diagonal gradient.
				case CircularRimType.CircularNoRimSideGradient: {
					var rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Create the rim brushes
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
						
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// Discs at the outer radius, 0.8 * outerRim inside it and 1.2 * outerRim inside
				// it; for outer radius 130 they are 130, 122 and 118. The last disc uses a
				// top-to-bottom gradient.
				case CircularRimType.CircularThickRim: {
					var rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Create the rim brushes
					System.Windows.Media.Brush rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
						
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					var innerRadius = outerRadius - (outerRim * 0.8);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					innerRadius = outerRadius - (outerRim * 1.2);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 1f), LinearGradientType.TopToBottom);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// Discs at 130, 126 and 118 for outer radius 130. The two inner discs use the same
				// colors, with top-to-bottom and diagonal gradients respectively.
				case CircularRimType.CircularThinRim: {
					var rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Create the rim brushes
					System.Windows.Media.Brush rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();

					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					var innerRadius = outerRadius - (outerRim * 0.4);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 2f), ColorHelper.AdjustColor(rimColor, 1f), LinearGradientType.TopToBottom, 1);
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					innerRadius = outerRadius - (outerRim * 1.2);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 2f), ColorHelper.AdjustColor(rimColor, 1f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// thickness is 10 percent of the diameter, 26 for outer radius 130, and is passed
				// as both corner sizes of the shape together with true. With the effect on, an
				// outer shape and an inner one 0.2 * outerRim smaller are drawn. Circles of the
				// same two radii are then drawn over them in matching brushes, so a round face
				// sits inside the clipped square.
				case CircularRimType.ClippedRectangle: {
					var thickness = outerRadius * 2 * 0.1;
					System.Windows.Media.Geometry rimGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2), thickness, thickness, true));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					// The inner shape's corner size is recomputed from innerRadius, giving 10
					// percent of the smaller diameter: 25.6 for an inner radius of 128.
					thickness = innerRadius * 2 * 0.1;
					rimGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2), thickness, thickness, true));
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rimGeometry);
					// The circles reuse the two frozen brushes. The outer circle is drawn before
					// the inner one, so the inner brush covers the middle.
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					rimGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					drawingContext.DrawGeometry(innerBrush, null, rimGeometry);
					break;
				}
				// The rectangle spans the full diameter in width but only two thirds of it in
				// height, from the top of the circle to one third of the radius below the centre.
				// For outer radius 130 it is 173.3 pixels tall and ends 43.3 below the centre. Its
				// corners are rounded by 10 percent of the diameter.
				case CircularRimType.FanRoundedRectangle: {
					var thickness = outerRadius * 2 * 0.1;
					System.Windows.Media.Geometry rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2 * 2 / 3), thickness, thickness);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rectangleGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					thickness = innerRadius * 2 * 0.1;
					rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2 * 2 / 3), thickness, thickness);
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.6);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, innerRadius));
					// Sectors at outerRadius - 0.6 * outerRim and - 0.8 * outerRim, 124 and 122
					// for outer radius 130, are drawn over the rectangles with the outer and then
					// the inner brush.
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.8);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, innerRadius));
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					break;
				}
				// Same layout as FanRoundedRectangle, but built through the shape factory with the
				// true flag, and with a corner size of 7 percent of the diameter: 18.2 for outer
				// radius 130.
				case CircularRimType.FanClippedRectangle: {
					var thickness = outerRadius * 2 * 0.07;
					var rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2 * 2 / 3), thickness, thickness, true));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rectangleGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					thickness = innerRadius * 2 * 0.07;
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2 * 2 / 3), thickness, thickness, true));
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.6);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, innerRadius));
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.8);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialSector(center, innerRadius));
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					break;
				}
				// A full-height square with corners rounded by 10 percent of the diameter, then an
				// inner one 0.2 * outerRim smaller. Outer and inner circles are drawn over them in
				// the same brushes, as in the ClippedRectangle case.
				case CircularRimType.RoundedRectangle: {
					var thickness = outerRadius * 2 * 0.1;
					System.Windows.Media.Geometry rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2), thickness, thickness);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rectangleGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Create the area brush
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					thickness = innerRadius * 2 * 0.1;
					rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2), thickness, thickness);
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					rectangleGeometry = new System.Windows.Media.EllipseGeometry(center, outerRadius, outerRadius);
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					rectangleGeometry = new System.Windows.Media.EllipseGeometry(center, innerRadius, innerRadius);
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					break;
				}
				// The shape is three quarters of the diameter tall, from the circle's top to half
				// the radius below the centre: 195 pixels for outer radius 130. Arcs at
				// outerRadius - 0.8 * outerRim and - 1.0 * outerRim, 122 and 120, are drawn over
				// it.
				case CircularRimType.SemicircularClippedRectangle: {
					var thickness = outerRadius * 2 * 0.07;
					var rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2 * 0.75), thickness, thickness, true));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rectangleGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
						
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					thickness = innerRadius * 2 * 0.07;
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RoundedRectangleShape(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2 * 0.75), thickness, thickness, true));
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.8);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, innerRadius));
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 1);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, innerRadius));
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					break;
				}
				// Same layout as SemicircularClippedRectangle, but with RectangleGeometry corners
				// rounded by 10 percent of the diameter.
				case CircularRimType.SemicircularRoundedRectangle: {
					var thickness = outerRadius * 2 * 0.1;
					System.Windows.Media.Geometry rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2 * 0.75), thickness, thickness);
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rectangleGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
						
					// Create the area brush
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					var innerRadius = outerRadius - (outerRim * 0.2);
					thickness = innerRadius * 2 * 0.1;
					rectangleGeometry = new System.Windows.Media.RectangleGeometry(new Rect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2 * 0.75), thickness, thickness);
					var innerBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (innerBrush.CanFreeze) innerBrush.Freeze();
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 0.8);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, innerRadius));
					drawingContext.DrawGeometry(rimGradientBrush, null, rectangleGeometry);
					innerRadius = outerRadius - (outerRim * 1);
					rectangleGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, innerRadius));
					drawingContext.DrawGeometry(innerBrush, null, rectangleGeometry);
					break;
				}
				// An arc at the outer radius with one diagonal gradient, then an arc 0.8 *
				// outerRim smaller with the opposite diagonal: 122 for outer radius 130.
				case CircularRimType.SemicircularThickRim: {
					var rimGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, outerRadius));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}
					
					// Create the area background brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);

					// Create the inner rim
					var innerRadius = outerRadius - (outerRim * 0.8);
					rimGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, innerRadius));
					rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.BottomLeftToTopRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// A single arc at the outer radius with one diagonal gradient.
				case CircularRimType.SemicircularThinRim: {
					var rimGeometry = global::GeometryFactory.GetGeometry(new global::RadialArc(center, outerRadius));
					if (!isRimEffectEnabled) {
						drawingContext.DrawGeometry(RimBrush, null, rimGeometry);
						break;
					}

					// Create the area brush
					var rimGradientBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 3f), ColorHelper.AdjustColor(rimColor, 2f), LinearGradientType.TopLeftToBottomRight);
					if (rimGradientBrush.CanFreeze) rimGradientBrush.Freeze();
							
					// Render
					drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
					break;
				}
				// Fits the geometry the same way as the custom background geometry, but to the
				// outer radius rather than the background radius. The bounds are centred on the
				// control and stretched to a 2 * outerRadius square, without keeping their aspect
				// ratio.
				case CircularRimType.CustomRimGeometry: {
					var geometry = this.RimGeometry;
					if (geometry != null) {
						var bounds = geometry.Bounds;

						var leftOffset = center.X - (bounds.Left + (bounds.Width / 2));
						var topOffset = center.Y - (bounds.Top + (bounds.Height / 2));
						var scaleX = outerRadius * 2 / bounds.Width;
						var scaleY = outerRadius * 2 / bounds.Height;

						var transformGroup = new TransformGroup();
						transformGroup.Children.Add(new TranslateTransform(leftOffset, topOffset));
						transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, center.X, center.Y));
						drawingContext.PushTransform(transformGroup);
						
						// Create the area brush
						System.Windows.Media.Brush geometryBrush;
						// With the effect on, a diagonal gradient from the rim color replaces
						// RimBrush as the fill.
						if (isRimEffectEnabled) {
							geometryBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(rimColor, 0f), ColorHelper.AdjustColor(rimColor, 4f), LinearGradientType.TopLeftToBottomRight);
							if (geometryBrush.CanFreeze) geometryBrush.Freeze();
						}
						else
							geometryBrush = RimBrush;

						// The finally block keeps PushTransform and Pop paired if drawing throws.
						try {
							drawingContext.DrawGeometry(geometryBrush, null, geometry);
						}
						finally {
							drawingContext.Pop();
						}
					}
					break;
				}
				case CircularRimType.CustomRimImage: {
					var imageSource = this.RimImageSource;
					if (imageSource != null) {
						// center.X - ActualWidth / 2 is 0, and likewise for Y, so the image fills
						// the control's whole area. Radius has no effect in this case.
						var imageDrawing = new System.Windows.Media.ImageDrawing(imageSource, new Rect(center.X - (this.ActualWidth / 2), center.Y - (this.ActualHeight / 2), this.ActualWidth, this.ActualHeight));
						drawingContext.DrawDrawing(imageDrawing);
					}
					break;
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Gets or sets the geometry to use as the rim when <see cref="RimType"/> is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularRimType.CustomRimGeometry"/>.
		/// </summary>
		/// <value>
		/// The geometry to use as the rim.  The default is <see langword="null"/>.
		/// </value>
		public System.Windows.Media.Geometry RimGeometry {
			get {
				return (System.Windows.Media.Geometry)this.GetValue(RimGeometryProperty);
			}
			set {
				// Only the CustomRimGeometry case of RenderFrameRim reads this value.
				this.SetValue(RimGeometryProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the image to use as the rim when <see cref="RimType"/> is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularRimType.CustomRimImage"/>.
		/// </summary>
		/// <value>
		/// The image to use as the rim.  The default is <see langword="null"/>.
		/// </value>
		/// <remarks>The image is rendered to fit into the entire window.  There is no scaling or cropping performed.</remarks>
		public System.Windows.Media.ImageSource RimImageSource {
			get {
				return (System.Windows.Media.ImageSource)this.GetValue(RimImageSourceProperty);
			}
			set {
				// Only the CustomRimImage case reads this value, and it ignores Radius.
				this.SetValue(RimImageSourceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the type of rim to use for the meter.
		/// </summary>
		/// <value>
		/// One of the <see cref="CircularRimType"/> enumeration values.  The default is <see cref="F:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularRimType.CircularMediumRim"/>.
		/// </value>
		public CircularRimType RimType {
			get {
				return (CircularRimType)this.GetValue(RimTypeProperty);
			}
			set {
				// FrameType changes with a matching case overwrite this value, so set it after
				// FrameType to keep a custom rim.
				this.SetValue(RimTypeProperty, value);
			}
		}

		/// <summary>
		/// Sets the Attached <see cref="Radius"/> for the specified dependency object.
		/// </summary>
		/// <param name="obj">The dependency object whose radius to set.</param>
		/// <param name="value">The value to set.</param>
		public static void SetRadius(DependencyObject obj, Unit value) { 
			// Sets a local value on obj, which descendants without their own value inherit. If obj
			// is a CircularGaugeBase, OnRadiusChanged then recomputes its unit bases.
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(RadiusProperty, value); 
		}
		
		#region UpdateUnitBases
		
		/// <summary>
		/// Updates unit base values.
		/// </summary>
		protected override void UpdateUnitBases() {
			// Both unit bases get the same pixel radius, so units scale equally on both axes. For
			// a 300 by 200 control the base handed to GetPixels is 100, the same base the render
			// methods use for outerRadius.
			this.UnitBaseX = this.UnitBaseY = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));
		}
		
		#endregion

		private static bool ValidateBackgroundRadiusRatio(object value) {
			// Accepts values from 0 to 1 inclusive. The frame presets write ratios between 0 and
			// about 0.954, all inside that range.
			return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0, 1);
		}
	}
	#endregion
}
