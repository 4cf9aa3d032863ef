#define CODE_ANALYSIS

using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Windows.Media.Animation;
#if CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents an LED for a circular gauge.
	/// </summary>	
	public class Led : CircularGaugeBase {

		private Storyboard ledBlinkingOnOffStoryboard;
		
		/// <summary>
		/// Identifies the <see cref="Led.LedStateChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent LedStateChangedEvent = EventManager.RegisterRoutedEvent("LedStateChanged", RoutingStrategy.Bubble, typeof(EventHandler<LedStatePropertyChangedRoutedEventArgs>), typeof(Led));

		/// <summary>
		/// Identifies the <see cref="Led.BlinkInterval"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BlinkIntervalProperty = DependencyProperty.Register("BlinkInterval", typeof(Duration), typeof(Led), new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(500.0)), FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnBlinkIntervalPropertyChanged)), new ValidateValueCallback(ValidationHelper.ValidateDurationIsPositiveTimeSpan));

		/// <summary>
		/// Identifies the <see cref="Led.IsLedEffectEnabled"/> dependency property.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "IsLed")]
		public static readonly DependencyProperty IsLedEffectEnabledProperty = DependencyProperty.Register("IsLedEffectEnabled", typeof(bool), typeof(Led), new FrameworkPropertyMetadata(/* defaultValue */ true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedBackground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedBackgroundProperty = DependencyProperty.Register("LedBackground", typeof(Brush), typeof(Led), new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedBorderBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedBorderBrushProperty = DependencyProperty.Register("LedBorderBrush", typeof(Brush), typeof(Led), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedBorderThickness"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedBorderThicknessProperty = DependencyProperty.Register("LedBorderThickness", typeof(double), typeof(Led), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(ValidationHelper.ValidateDoubleIsPositive));

		/// <summary>
		/// Identifies the <see cref="Led.LedForeground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedForegroundProperty = DependencyProperty.Register("LedForeground", typeof(Brush), typeof(Led), new FrameworkPropertyMetadata(Brushes.DarkRed, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedGeometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedGeometryProperty = DependencyProperty.Register("LedGeometry", typeof(Geometry), typeof(Led), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedOpacity"/> dependency property.
		/// </summary>
		protected static readonly DependencyProperty LedOpacityProperty = DependencyProperty.Register("LedOpacity", typeof(double), typeof(Led), new FrameworkPropertyMetadata(/* defaultValue */ 1.0, FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(ValidateOpacity));

		/// <summary>
		/// Identifies the <see cref="Led.LedRadiusRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedRadiusRatioProperty = DependencyProperty.Register("LedRadiusRatio", typeof(double), typeof(Led), new FrameworkPropertyMetadata(/* defaultValue */ 0.5, FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(ValidateRadiusRatio));

		/// <summary>
		/// Identifies the <see cref="Led.LedState"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedStateProperty = DependencyProperty.Register("LedState", typeof(LedState), typeof(Led), new FrameworkPropertyMetadata(LedState.On, new PropertyChangedCallback(OnLedStatePropertyChanged)));

		/// <summary>
		/// Identifies the <see cref="Led.LedType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedTypeProperty = DependencyProperty.Register("LedType", typeof(LedType), typeof(Led), new FrameworkPropertyMetadata(LedType.Circle, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Led.LedOffOpacity"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedOffOpacityProperty = DependencyProperty.Register("LedOffOpacity", typeof(double), typeof(Led), new FrameworkPropertyMetadata(0.4, new PropertyChangedCallback(OnLedOffOpacityPropertyChanged)), new ValidateValueCallback(ValidateOpacity));

		/// <summary>
		/// Identifies the <see cref="Led.LedOnOpacity"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LedOnOpacityProperty = DependencyProperty.Register("LedOnOpacity", typeof(double), typeof(Led), new FrameworkPropertyMetadata(1.0, new PropertyChangedCallback(OnLedOnOpacityPropertyChanged)), new ValidateValueCallback(ValidateOpacity));
		
		/// <summary>
		/// Occurs when the LedState property is changed.
		/// </summary>
		[System.ComponentModel.Description("Occurs when the LedState property is changed.")]
		public event EventHandler<LedStatePropertyChangedRoutedEventArgs> LedStateChanged {
			add { AddHandler(LedStateChangedEvent, value); }
			remove { RemoveHandler(LedStateChangedEvent, value); }
		}

		/// <summary>
		/// Initializes the <see cref="Led"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static Led() {
			BackgroundTypeProperty.OverrideMetadata(typeof(Led), new FrameworkPropertyMetadata(CircularBackgroundType.None, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Led"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public Led() {
			this.UpdateLedOpacity();
		}

		/// <summary>
		/// Called when the <see cref="Led.BlinkInterval"/> dependency property is changed.
		/// </summary>
		/// <param name="o">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">
		/// Event data that is issued by any event that tracks changes to the effective 
		/// value of this property.
		/// </param>
		private static void OnBlinkIntervalPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			Led led = o as Led;
			if (led != null) led.UpdateLedOpacity();
		}

		/// <summary>
		/// Called when the <see cref="Led.LedOffOpacity"/> dependency property is changed.
		/// </summary>
		/// <param name="o">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">
		/// Event data that is issued by any event that tracks changes to the effective 
		/// value of this property.
		/// </param>
		private static void OnLedOffOpacityPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			Led led = o as Led;
			if (led != null) led.UpdateLedOpacity();
		}

		/// <summary>
		/// Called when the <see cref="Led.LedOnOpacity"/> dependency property is changed.
		/// </summary>
		/// <param name="o">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">
		/// Event data that is issued by any event that tracks changes to the effective 
		/// value of this property.
		/// </param>
		private static void OnLedOnOpacityPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			Led led = o as Led;
			if (led != null) led.UpdateLedOpacity();
		}

		/// <summary>
		/// Called when the <see cref="Led.LedState"/> dependency property is changed.
		/// </summary>
		/// <param name="o">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">
		/// Event data that is issued by any event that tracks changes to the effective 
		/// value of this property.
		/// </param>
		private static void OnLedStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			Led led = o as Led;
			if (led == null)
				return;

			led.UpdateLedOpacity();
			led.OnLedStateChanged((LedState)e.OldValue, (LedState)e.NewValue);

			LedAutomationPeer peer = UIElementAutomationPeer.FromElement(led) as LedAutomationPeer;
			if (peer == null)
				return;
			
			peer.RaiseLedStateChangeEvent((LedState)e.OldValue, (LedState)e.NewValue);
		}
		
		/// <summary>
		/// Gets or sets the duration of each blink.
		/// </summary>
		/// <value>The duration of each blink.</value>
		/// <remarks>The total interval between function transitions will be double this setting.</remarks>
		public Duration BlinkInterval {
			get { return (Duration)this.GetValue(BlinkIntervalProperty); }
			set { this.SetValue(BlinkIntervalProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the gauge supports a special appearance for the LED.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the gauge supports the LED effect; otherwise, <see langword="false" />.
		/// </value>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "IsLed")]
		public bool IsLedEffectEnabled {
			get { return (bool)this.GetValue(IsLedEffectEnabledProperty); }
			set { this.SetValue(IsLedEffectEnabledProperty, value); }
		}

		/// <summary>
		/// Gets or sets the background of the LED.
		/// </summary>
		/// <value>The background of the LED.</value>
		public Brush LedBackground {
			get { return (Brush)this.GetValue(LedBackgroundProperty); }
			set { this.SetValue(LedBackgroundProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets a brush that specifies the LED border brush.
		/// </summary>
		/// <value>A <see cref="Brush"/> that specifies the LED border brush.</value>
		public Brush LedBorderBrush {
			get { return (Brush)this.GetValue(LedBorderBrushProperty); }
			set { this.SetValue(LedBorderBrushProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets a <see cref="double"/> that specifies the thickness of the LED outline.
		/// </summary>
		/// <value>A <see cref="double"/> that specifies the thickness of the LED outline.</value>
		public double LedBorderThickness {
			get { return (double)this.GetValue(LedBorderThicknessProperty); }
			set { this.SetValue(LedBorderThicknessProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the foreground of the LED.
		/// </summary>
		/// <value>The foreground of the LED.</value>
		public Brush LedForeground {
			get { return (Brush)this.GetValue(LedForegroundProperty); }
			set { this.SetValue(LedForegroundProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the LED geometry.  This is used only when the <see cref="Led.LedType"/> dependency property is <see cref="LedType.CustomGeometry"/>.
		/// </summary>
		/// <value>The LED geometry.</value>
		public Geometry LedGeometry {
			get { return (Geometry)this.GetValue(LedGeometryProperty); }
			set { this.SetValue(LedGeometryProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the opacity of the LED when in the Off state.
		/// </summary>
		/// <value>The opacity of the LED when in the Off state.</value>
		public double LedOffOpacity {
			get { return (double)this.GetValue(LedOffOpacityProperty); }
			set { this.SetValue(LedOffOpacityProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the opacity of the LED when in the On state.
		/// </summary>
		/// <value>The opacity of the LED when in the On state.</value>
		public double LedOnOpacity {
			get { return (double)this.GetValue(LedOnOpacityProperty); }
			set { this.SetValue(LedOnOpacityProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets a <see cref="double"/> that is the current opacity of the LED.
		/// </summary>
		/// <value>A <see cref="double"/> that is the opacity of the LED.</value>
		protected double LedOpacity {
			get { return (double)this.GetValue(LedOpacityProperty); }
			set { this.SetValue(LedOpacityProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the LED radius ratio (relative to the gauge radius).
		/// </summary>
		/// <value>The LED radius ratio (relative to the gauge radius).</value>
		public double LedRadiusRatio {
			get { return (double)this.GetValue(LedRadiusRatioProperty); }
			set { this.SetValue(LedRadiusRatioProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the current state of the LED.
		/// </summary>
		/// <value>The current state of the LED.</value>
		public LedState LedState {
			get { return (LedState)this.GetValue(LedStateProperty); }
			set { this.SetValue(LedStateProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the shape of the LED.
		/// </summary>
		/// <value>The shape of the LED.</value>
		public LedType LedType {
			get { return (LedType)this.GetValue(LedTypeProperty); }
			set { this.SetValue(LedTypeProperty, value); }
		}
		
		/// <summary>
		/// Creates an automation peer for this element.
		/// </summary>
		/// <returns>An <see cref="LedAutomationPeer"/> instance.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new LedAutomationPeer(this);
		}
		
		/// <summary>
		/// Raises the <see cref="Led.LedStateChanged"/> routed event.
		/// </summary>
		/// <param name="oldValue">The <see cref="LedState"/> value of the old LED state.</param>
		/// <param name="newValue">The <see cref="LedState"/> value of the new LED state.</param>
		protected virtual void OnLedStateChanged(LedState oldValue, LedState newValue) {
			LedStatePropertyChangedRoutedEventArgs e = new LedStatePropertyChangedRoutedEventArgs(Led.LedStateChangedEvent, oldValue, newValue);
			e.Source = this;
			this.RaiseEvent(e);
		}

		/// <summary>
		/// Starts the opacity of the current state, blinking included, once the LED is initialized.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnInitialized(EventArgs e) {
			base.OnInitialized(e);
			this.UpdateLedOpacity();
		}

		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);

			this.RenderLed(drawingContext);
		}
		
		/// <summary>
		/// Renders the LED.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to render into.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected virtual void RenderLed(DrawingContext drawingContext) {
			if (drawingContext == null)
				throw new ArgumentNullException((String.Format("{0}.{1}", typeof(Led).Name, LedGeometryProperty.Name)));

			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			double radius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));
			double ledRadius = radius * this.LedRadiusRatio;
			bool isEffectEnabled = false;
			Color ledShineColor = Colors.Transparent;

			SolidColorBrush ledColor = this.LedForeground as SolidColorBrush;
			if (ledColor != null) {
				isEffectEnabled = this.IsLedEffectEnabled;
				ledShineColor = ledColor.Color;
			}

			bool isReflectionEnabled = false;
			Color ledReflectionColor = Colors.Transparent;

			ledColor = this.LedBackground as SolidColorBrush;
			if (ledColor != null) {
				isReflectionEnabled = this.IsLedEffectEnabled;
				ledReflectionColor = ledColor.Color;
			}

			Rect glowRect = new Rect(center.X - ledRadius, center.Y - ledRadius, ledRadius * 2, ledRadius * 2);
			Geometry geometry = null;
			Brush brush = null;
			RadialGradientBrush ledShineBrush, ledReflectionBrush;

			switch (LedType) {
				case LedType.CustomGeometry:
					geometry = this.LedGeometry;
					if (geometry != null) {
						// Resets the center, scale, and size of the custom geometry to fit the bounding boxes size and center
						Rect customGeometryBounds = geometry.Bounds;
						double translateX = (glowRect.Left + glowRect.Width / 2) - (customGeometryBounds.Left + customGeometryBounds.Width / 2);
						double translateY = (glowRect.Top + glowRect.Height / 2) - (customGeometryBounds.Top + customGeometryBounds.Height / 2);

						double scaleX = ledRadius * 2 / customGeometryBounds.Width;
						double scaleY = ledRadius * 2 / customGeometryBounds.Height;

						GeometryGroup customGeometryGroup = new GeometryGroup();
						customGeometryGroup.Children.Add(geometry);
						geometry = customGeometryGroup;
						TransformGroup customGeometryTransformGroup = new TransformGroup();
						customGeometryTransformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, customGeometryBounds.Left + customGeometryBounds.Width / 2, customGeometryBounds.Top + customGeometryBounds.Height / 2));
						customGeometryTransformGroup.Children.Add(new TranslateTransform(translateX, translateY));
						geometry.Transform = customGeometryTransformGroup;
					}
					break;
				case LedType.Circle:
					geometry = new EllipseGeometry(center, ledRadius, ledRadius);
					break;
				case LedType.TriangleBluntDown:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Bottom));
					break;
				case LedType.TriangleBluntLeft:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Left));
					break;
				case LedType.TriangleBluntRight:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Right));
					break;
				case LedType.TriangleBluntUp:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Top));
					break;
				case LedType.TriangleSharpDown:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Bottom));
					break;
				case LedType.TriangleSharpLeft:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Left));
					break;
				case LedType.TriangleSharpRight:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Right));
					break;
				case LedType.TriangleSharpUp:
					geometry = GeometryFactory.GetGeometry(new TriangleGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Top));
					break;
				case LedType.Rectangle:
					geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(center, ledRadius, 0, 0, false));
					break;
				case LedType.ClippedRectangle:
					geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(center, ledRadius, ledRadius * .3, ledRadius * .3, true));
					break;
				case LedType.RoundedRectangle:
					geometry = GeometryFactory.GetGeometry(new RoundedRectangleShape(center, ledRadius, ledRadius * .3, ledRadius * .3, false));
					break;
				case LedType.Semicircular:
					geometry = GeometryFactory.GetGeometry(new RadialArc(center, ledRadius));
					break;
				case LedType.Diamond:
					geometry = GeometryFactory.GetGeometry(new DiamondShape(glowRect));
					break;
				case LedType.Fan:
					geometry = GeometryFactory.GetGeometry(new RadialSector(center, ledRadius));
					break;
				case LedType.SwordBluntDown:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Bottom));
					break;
				case LedType.SwordBluntLeft:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Left));
					break;
				case LedType.SwordBluntRight:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Right));
					break;
				case LedType.SwordBluntUp:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Blunt, ArcPosition.Top));
					break;
				case LedType.SwordSharpDown:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Bottom));
					break;
				case LedType.SwordSharpLeft:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Left));
					break;
				case LedType.SwordSharpRight:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Right));
					break;
				case LedType.SwordSharpUp:
					geometry = GeometryFactory.GetGeometry(new SwordGeometry(center, ledRadius, Sharpness.Sharp, ArcPosition.Top));
					break;
				case LedType.TeardropDown:
					geometry = GeometryFactory.GetGeometry(new TeardropGeometry(center, ledRadius, ArcPosition.Bottom));
					break;
				case LedType.TeardropLeft:
					geometry = GeometryFactory.GetGeometry(new TeardropGeometry(center, ledRadius, ArcPosition.Left));
					break;
				case LedType.TeardropRight:
					geometry = GeometryFactory.GetGeometry(new TeardropGeometry(center, ledRadius, ArcPosition.Right));
					break;
				case LedType.TeardropUp:
					geometry = GeometryFactory.GetGeometry(new TeardropGeometry(center, ledRadius, ArcPosition.Top));
					break;
				case LedType.ArrowDown:
					geometry = GeometryFactory.GetGeometry(new ArrowGeometry(center, ledRadius, ArcPosition.Bottom));
					break;
				case LedType.ArrowLeft:
					geometry = GeometryFactory.GetGeometry(new ArrowGeometry(center, ledRadius, ArcPosition.Left));
					break;
				case LedType.ArrowRight:
					geometry = GeometryFactory.GetGeometry(new ArrowGeometry(center, ledRadius, ArcPosition.Right));
					break;
				case LedType.ArrowUp:
					geometry = GeometryFactory.GetGeometry(new ArrowGeometry(center, ledRadius, ArcPosition.Top));
					break;
			}

			// Create border pen
			Pen borderPen = null;
			if (this.LedBorderBrush != null && this.LedBorderThickness != 0)
				borderPen = new Pen(this.LedBorderBrush, this.LedBorderThickness);

			// Background
			if (isReflectionEnabled) {
				// Create reflection
				ledReflectionBrush = new RadialGradientBrush();
				ledReflectionBrush.Center = ledReflectionBrush.GradientOrigin = new Point(.5, .5);
				ledReflectionBrush.RadiusX = ledReflectionBrush.RadiusY = 0.6;
				ledReflectionBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(ledReflectionColor, 2f), 0));
				ledReflectionBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(ledReflectionColor, 1f), 0.65));
				ledReflectionBrush.GradientStops.Add(new GradientStop(Colors.Black, 1));

				if (ledReflectionBrush.CanFreeze)
					ledReflectionBrush.Freeze();

				brush = ledReflectionBrush;
			}
			else {
				brush = this.LedBackground;
			}

			drawingContext.DrawGeometry(brush, borderPen, geometry);

			brush = null;

			// Foreground
			if (isEffectEnabled) {
				// Create shine
				ledShineBrush = new RadialGradientBrush();
				ledShineBrush.Center = ledShineBrush.GradientOrigin = new Point(.5, .5);
				ledShineBrush.RadiusX = ledShineBrush.RadiusY = 0.6;
				ledShineBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(ledShineColor, 2f), 0));
				ledShineBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(ledShineColor, 1f), 0.65));
				ledShineBrush.GradientStops.Add(new GradientStop(Colors.Black, 1));

				if (ledShineBrush.CanFreeze)
					ledShineBrush.Freeze();

				brush = ledShineBrush;
			}
			else {
				brush = this.LedForeground;
			}

			drawingContext.PushOpacity(LedOpacity);
			try {
				drawingContext.DrawGeometry(brush, borderPen, geometry);
			}
			finally {
				drawingContext.Pop();
			}
		}		

		/// <summary>
		/// Updates the LED opacity based on the state of the LED.
		/// </summary>
		protected virtual void UpdateLedOpacity() {
			if (this.ledBlinkingOnOffStoryboard == null) {
				this.ledBlinkingOnOffStoryboard = new Storyboard();
			}
			else {
				this.ledBlinkingOnOffStoryboard.Children.Clear();
			}

			if (!this.IsInitialized) {
				this.BeginAnimation(LedOpacityProperty, null);

				if (LedState.On == this.LedState)
					this.LedOpacity = this.LedOnOpacity;
				else
					this.LedOpacity = this.LedOffOpacity;
				return;
			}

			double blinkMilliseconds = 0.0;
			Duration blinkDuration = this.BlinkInterval;

			if (blinkDuration.HasTimeSpan) {
				blinkMilliseconds = blinkDuration.TimeSpan.TotalMilliseconds;
			}
			blinkDuration = new Duration(TimeSpan.FromMilliseconds(Math.Max(blinkMilliseconds * 0.2, 50.0)));

			if (LedState.On == this.LedState) {
				DoubleAnimation toOnPartAnimation = new DoubleAnimation();
				toOnPartAnimation.To = this.LedOnOpacity;
				toOnPartAnimation.Duration = blinkDuration;
				Storyboard.SetTargetProperty(toOnPartAnimation, new PropertyPath(LedOpacityProperty));
				this.ledBlinkingOnOffStoryboard.Children.Add(toOnPartAnimation);
				this.ledBlinkingOnOffStoryboard.ClearValue(Timeline.DurationProperty);
				this.ledBlinkingOnOffStoryboard.ClearValue(Timeline.RepeatBehaviorProperty);
			}
			else if (LedState.Off == this.LedState) {
				DoubleAnimation toOffPartAnimation = new DoubleAnimation();
				toOffPartAnimation.To = this.LedOffOpacity;
				toOffPartAnimation.Duration = blinkDuration;
				Storyboard.SetTargetProperty(toOffPartAnimation, new PropertyPath(LedOpacityProperty));
				this.ledBlinkingOnOffStoryboard.Children.Add(toOffPartAnimation);
				this.ledBlinkingOnOffStoryboard.ClearValue(Timeline.DurationProperty);
				this.ledBlinkingOnOffStoryboard.ClearValue(Timeline.RepeatBehaviorProperty);
			}
			else {
				DoubleAnimation toOnPartAnimation = new DoubleAnimation();
				toOnPartAnimation.To = this.LedOnOpacity;
				toOnPartAnimation.Duration = blinkDuration;
				Storyboard.SetTargetProperty(toOnPartAnimation, new PropertyPath(LedOpacityProperty));
				this.ledBlinkingOnOffStoryboard.Children.Add(toOnPartAnimation);
				DoubleAnimation toOffPartAnimation = new DoubleAnimation();
				toOffPartAnimation.BeginTime = TimeSpan.FromMilliseconds(blinkMilliseconds);
				toOffPartAnimation.To = this.LedOffOpacity;
				toOffPartAnimation.Duration = blinkDuration;
				Storyboard.SetTargetProperty(toOffPartAnimation, new PropertyPath(LedOpacityProperty));
				this.ledBlinkingOnOffStoryboard.Children.Add(toOffPartAnimation);

				this.ledBlinkingOnOffStoryboard.Duration = new Duration(TimeSpan.FromMilliseconds(blinkMilliseconds * 2.0));
				this.ledBlinkingOnOffStoryboard.RepeatBehavior = RepeatBehavior.Forever;
			}

			this.ledBlinkingOnOffStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
		}

		private static bool ValidateOpacity(object value) {
			return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0.0, 1.0);
		}

		private static bool ValidateRadiusRatio(object value) {
			return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0.0, 1.0);
		}
	}
}
