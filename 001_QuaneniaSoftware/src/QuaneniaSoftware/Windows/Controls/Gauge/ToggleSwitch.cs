using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a toggle switch control.
	/// </summary>
	public class ToggleSwitch : CircularGaugeBase
	{
		// Storyboards
		private Storyboard stateTransitionStoryboard = null;

		#region Events

		/// <summary>Identifies the Checked routed event.</summary>
		public static readonly RoutedEvent CheckedEvent = System.Windows.Controls.Primitives.ToggleButton.CheckedEvent.AddOwner(typeof(ToggleSwitch));
		/// <summary>Identifies the Indeterminate routed event.</summary>
		public static readonly RoutedEvent IndeterminateEvent = System.Windows.Controls.Primitives.ToggleButton.IndeterminateEvent.AddOwner(typeof(ToggleSwitch));
		/// <summary>Identifies the Unchecked routed event.</summary>
		public static readonly RoutedEvent UncheckedEvent = System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent.AddOwner(typeof(ToggleSwitch));

		/// <summary>
		/// Occurs when the IsChecked property is changed to true.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to true.")]
		public event RoutedEventHandler Checked
		{
			add => AddHandler(CheckedEvent, value);
			remove => RemoveHandler(CheckedEvent, value);
		}

		/// <summary>
		/// Occurs when the IsChecked property is changed to null.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to null.")]
		public event RoutedEventHandler Indeterminate
		{
			add => AddHandler(IndeterminateEvent, value);
			remove => RemoveHandler(IndeterminateEvent, value);
		}

		/// <summary>
		/// Occurs when the IsChecked property is changed to false.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to false.")]
		public event RoutedEventHandler Unchecked
		{
			add => AddHandler(UncheckedEvent, value);
			remove => RemoveHandler(UncheckedEvent, value);
		}

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Identifies the <see cref="BallBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BallBrushProperty = DependencyProperty.Register(
			nameof(BallBrush),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BaseAccentBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BaseAccentBrushProperty = DependencyProperty.Register(
			nameof(BaseAccentBrush),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BaseBackground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BaseBackgroundProperty = DependencyProperty.Register(
			nameof(BaseBackground),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="FocusBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusBrushProperty = DependencyProperty.Register(
			nameof(FocusBrush),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.DarkGoldenrod, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="FocusExtent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusExtentProperty = DependencyProperty.Register(
			nameof(FocusExtent),
			typeof(Unit),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Unit.Percentage(3), FrameworkPropertyMetadataOptions.AffectsRender),
			Unit.ValidateIsPositive);

		/// <summary>
		/// Identifies the <see cref="IsChecked"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty.AddOwner(
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsCheckedChanged)));

		/// <summary>
		/// Identifies the <see cref="IsSwitchEffectEnabled"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsSwitchEffectEnabledProperty = DependencyProperty.Register(
			nameof(IsSwitchEffectEnabled),
			typeof(bool),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="IsThreeState"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsThreeStateProperty = System.Windows.Controls.Primitives.ToggleButton.IsThreeStateProperty.AddOwner(
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Identifies the <see cref="RenderedFocused"/> dependency property.
		/// </summary>
		protected static readonly DependencyProperty RenderedFocusedProperty = DependencyProperty.Register(
			nameof(RenderedFocused),
			typeof(bool),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="ShaftBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShaftBrushProperty = DependencyProperty.Register(
			nameof(ShaftBrush),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="SwitchInterval"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchIntervalProperty = DependencyProperty.Register(
			nameof(SwitchInterval),
			typeof(Duration),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(250)), FrameworkPropertyMetadataOptions.AffectsRender),
			ValidationHelper.ValidateDurationIsPositiveTimeSpan);

		/// <summary>
		/// Identifies the <see cref="SwitchOffset"/> dependency property.
		/// </summary>
		protected static readonly DependencyProperty SwitchOffsetProperty = DependencyProperty.Register(
			nameof(SwitchOffset),
			typeof(double),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender),
			ValidateSwitchOffsetCallback);

		private static bool ValidateSwitchOffsetCallback(object value) =>	
			ValidationHelper.ValidateDoubleIsBetweenInclusive(value, -1, 1);

		/// <summary>
		/// Identifies the <see cref="SwitchRadiusRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchRadiusRatioProperty = DependencyProperty.Register(
			nameof(SwitchRadiusRatio),
			typeof(double),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(0.75, FrameworkPropertyMetadataOptions.AffectsRender),
			ValidateSwitchRadiusRatioCallback);

		private static bool ValidateSwitchRadiusRatioCallback(object value) =>
			ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0, 1);

		/// <summary>
		/// Identifies the <see cref="SwitchType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchTypeProperty = DependencyProperty.Register(
			nameof(SwitchType),
			typeof(ToggleSwitchType),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(ToggleSwitchType.Circular, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="TipBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TipBrushProperty = DependencyProperty.Register(
			nameof(TipBrush),
			typeof(Brush),
			typeof(ToggleSwitch),
			new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes the <see cref="ToggleSwitch"/> type.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static ToggleSwitch()
		{
			// Set default properties
			CircularGaugeBase.BackgroundTypeProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(CircularBackgroundType.None, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// Initializes a new instance of the <b>ToggleSwitch</b> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ToggleSwitch() : base()
		{
			// Create and set bindings
			MultiBinding multiBinding = new MultiBinding() {
				Converter = new BooleanOrConverter(),
				Bindings = {
					new Binding(nameof(IsMouseOver)) { Source = this },
					new Binding(nameof(IsMouseCaptured)) { Source = this }
				}
			};
			SetBinding(RenderedFocusedProperty, multiBinding);

			// Update the switch offset
			UpdateSwitchOffset();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the brush used to render the ball.
		/// A <see cref="DependencyProperty"/> backing an <see cref="System.Windows.Media.Brush"/> property used to render the ball.
		/// </summary>
		public Brush BallBrush
		{
			get => (Brush)GetValue(BallBrushProperty);
			set => SetValue(BallBrushProperty, value);
		}

		/// <summary>
		/// Gets or sets the brush used to render the accent of the base.
		/// </summary>
		public Brush BaseAccentBrush
		{
			get => (Brush)GetValue(BaseAccentBrushProperty);
			set => SetValue(BaseAccentBrushProperty, value);
		}

		/// <summary>
		/// Gets or sets the background of the toggle switch which is used for rendering the base background.
		/// </summary>
		public Brush BaseBackground
		{
			get => (Brush)GetValue(BaseBackgroundProperty);
			set => SetValue(BaseBackgroundProperty, value);
		}

		/// <summary>
		/// Gets or sets the brush used to render the focus element.
		/// </summary>
		public Brush FocusBrush
		{
			get => (Brush)GetValue(FocusBrushProperty);
			set => SetValue(FocusBrushProperty, value);
		}

		/// <summary>
		/// Gets or sets the thickness of the focus renderer.
		/// </summary>
		public Unit FocusExtent
		{
			get => (Unit)GetValue(FocusExtentProperty);
			set => SetValue(FocusExtentProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the switch is checked.
		/// </summary>
		public bool? IsChecked
		{
			get => (bool?)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}

		/// <summary>
		/// Gets or sets whether switch effect is enabled.
		/// </summary>
		public bool IsSwitchEffectEnabled
		{
			get => (bool)GetValue(IsSwitchEffectEnabledProperty);
			set => SetValue(IsSwitchEffectEnabledProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the toggle button can check three states.
		/// </summary>
		public bool IsThreeState
		{
			get => (bool)GetValue(IsThreeStateProperty);
			set => SetValue(IsThreeStateProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the switch is rendered focused.
		/// </summary>
		protected bool RenderedFocused
		{
			get => (bool)GetValue(RenderedFocusedProperty);
			set => SetValue(RenderedFocusedProperty, value);
		}

		/// <summary>
		/// Gets or sets the brush used to render the shaft.
		/// A <see cref="DependencyProperty"/> backing an <see cref="System.Windows.Media.Brush"/> property used to render the shaft.
		/// </summary>
		public Brush ShaftBrush
		{
			get => (Brush)GetValue(ShaftBrushProperty);
			set => SetValue(ShaftBrushProperty, value);
		}

		/// <summary>
		/// Gets or sets the duration of the switching effect.
		/// </summary>
		public Duration SwitchInterval
		{
			get => (Duration)GetValue(SwitchIntervalProperty);
			set => SetValue(SwitchIntervalProperty, value);
		}

		/// <summary>
		/// Gets or sets the switch ratio relative to the radius.
		/// </summary>
		public double SwitchRadiusRatio
		{
			get => (double)GetValue(SwitchRadiusRatioProperty);
			set => SetValue(SwitchRadiusRatioProperty, value);
		}

		/// <summary>
		/// Gets or sets the offset of the switch ball.
		/// </summary>
		protected double SwitchOffset
		{
			get => (double)GetValue(SwitchOffsetProperty);
			set => SetValue(SwitchOffsetProperty, value);
		}

		/// <summary>
		/// Gets or sets the type of switch to use.
		/// </summary>
		public ToggleSwitchType SwitchType
		{
			get => (ToggleSwitchType)GetValue(SwitchTypeProperty);
			set => SetValue(SwitchTypeProperty, value);
		}

		/// <summary>
		/// Gets or sets the brush used to render the tip.
		/// A <see cref="DependencyProperty"/> backing an <see cref="System.Windows.Media.Brush"/> property used to render the tip.
		/// </summary>
		public Brush TipBrush
		{
			get => (Brush)GetValue(TipBrushProperty);
			set => SetValue(TipBrushProperty, value);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Handles when the <see cref="IsChecked"/> property value changes.
		/// </summary>
		private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is ToggleSwitch target))
				return;

			// Ensure the ball position is correct
			target.UpdateSwitchOffset();

			bool? oldValue = (bool?)e.OldValue;
			bool? newValue = (bool?)e.NewValue;

			// Raise automation event
			if (UIElementAutomationPeer.FromElement(target) is ToggleSwitchAutomationPeer peer)
				peer.RaiseToggleStatePropertyChangedEvent(oldValue, newValue);

			// Raise the Checked, Unchecked, or Indeterminate event
			if (newValue == true)
				target.OnChecked(new RoutedEventArgs(CheckedEvent));
			else if (newValue == false)
				target.OnUnchecked(new RoutedEventArgs(UncheckedEvent));
			else
				target.OnIndeterminate(new RoutedEventArgs(IndeterminateEvent));
		}

		/// <summary>
		/// Raises the <see cref="Checked"/> event.
		/// </summary>
		protected virtual void OnChecked(RoutedEventArgs e) =>
			RaiseEvent(e);

		/// <summary>
		/// Returns a <see cref="ToggleSwitchAutomationPeer"/> for use by the automation infrastructure.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer() =>
			new ToggleSwitchAutomationPeer(this);

		/// <summary>
		/// Raises the <see cref="Indeterminate"/> event.
		/// </summary>
		protected virtual void OnIndeterminate(RoutedEventArgs e) =>
			RaiseEvent(e);

		/// <summary>
		/// Invoked when an unhandled <see cref="Mouse.MouseDownEvent"/> routed event reaches an element in its route that is derived from this class.
		/// Implement this method to add class handling for this event.
		/// </summary>
		/// <param name="e">A <see cref="MouseButtonEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseButtonEventArgs e) {
			if (e == null)
				throw new ArgumentNullException(nameof(e));

			// Left click does toggle
			if (e.LeftButton == MouseButtonState.Pressed) {
				e.Handled = true;
				
				// Select focus
				Focus();

				// Performs the default toggle action
				OnToggle();
			}

			// Pass the event on
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Occurs when the control is rendered.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);

			// Render the switch
			RenderToggleSwitch(drawingContext);
		}

		/// <summary>
		/// Occurs when the <see cref="ToggleSwitch"/> is toggled.
		/// </summary>
		protected internal virtual void OnToggle()
		{
			// Change state sequence...
			if (IsChecked == true)
			{
				if (IsThreeState)
					IsChecked = null;
				else
					IsChecked = false;
			}
			else if (IsChecked == null)
				IsChecked = false;
			else
				IsChecked = true;
		}

		/// <summary>
		/// Raises the <see cref="Unchecked"/> event.
		/// </summary>
		protected virtual void OnUnchecked(RoutedEventArgs e) =>
			RaiseEvent(e);

		/// <summary>
		/// Renders the ToggleSwitch.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected virtual void RenderToggleSwitch(DrawingContext drawingContext) {
			// Verify that the drawing context has been specified
			if (drawingContext == null)
				throw new ArgumentNullException(nameof(drawingContext));
			
			// Calculate metrics
			Point center = new Point(ActualWidth / 2d, ActualHeight / 2d);
			double outerRadius = Radius.GetPixels(Math.Min(center.X, center.Y)) * SwitchRadiusRatio;

			Pen renderedFocusPen = null;
			if (RenderedFocused && FocusBrush != null)
				renderedFocusPen = new Pen(FocusBrush, FocusExtent.GetPixels(outerRadius));

			// Render the base
			drawingContext.DrawGeometry(BaseBackground, renderedFocusPen, new EllipseGeometry(center, outerRadius, outerRadius));
			drawingContext.DrawGeometry(BaseAccentBrush, null, GeometryFactory.GetGeometry(new OctagonShape(center, outerRadius * 0.95)));

			// Render the ball
			Brush ballBrush = BallBrush;
			SolidColorBrush ballSolidColorBrush = ballBrush as SolidColorBrush;
			if (IsSwitchEffectEnabled && ballSolidColorBrush != null) {
				RadialGradientBrush ballGradientBrush = new RadialGradientBrush();
				ballGradientBrush.GradientOrigin = new Point(0.375, 0.333);
				ballGradientBrush.GradientStops.Add(new GradientStop(Colors.White, 0));
				ballGradientBrush.GradientStops.Add(new GradientStop(ballSolidColorBrush.Color, 0.75));
				if (ballGradientBrush.CanFreeze)
					ballGradientBrush.Freeze();
				ballBrush = ballGradientBrush;
			}
			drawingContext.DrawGeometry(ballBrush, null, new EllipseGeometry(center, outerRadius * 0.6, outerRadius * 0.6));

			// Render circle
			if (SwitchType == ToggleSwitchType.Circular) {
				double offset = outerRadius * 0.55 * SwitchOffset;
				double innerRadius = outerRadius * 0.8;

				Rect innerSwitchRect = new Rect(center.X - innerRadius / 2, center.Y + offset - innerRadius / 2, innerRadius, innerRadius);
				Rect offSwitchRect = new Rect(center.X - innerRadius / 4, center.Y - 0 / 2, innerRadius / 2, 0);

				// Render the shaft cap
				PathFigure capFigure = null;
				if (offset < 0) {
					capFigure = new PathFigure();
					capFigure.StartPoint = new Point(offSwitchRect.Left, center.Y + offset);
					capFigure.Segments.Add(new LineSegment(new Point(offSwitchRect.Right, center.Y + offset), true));
					capFigure.Segments.Add(new LineSegment(offSwitchRect.BottomRight, true));
					capFigure.Segments.Add(new ArcSegment(offSwitchRect.BottomLeft, new Size(innerRadius / 3, innerRadius / 3), 0, false, SweepDirection.Clockwise, true));
					capFigure.IsClosed = true;
				}
				else if (offset > 0) {
					capFigure = new PathFigure();
					capFigure.StartPoint = new Point(offSwitchRect.Right, center.Y + offset);
					capFigure.Segments.Add(new LineSegment(new Point(offSwitchRect.Left, center.Y + offset), true));
					capFigure.Segments.Add(new LineSegment(offSwitchRect.TopLeft, true));
					capFigure.Segments.Add(new ArcSegment(offSwitchRect.TopRight, new Size(innerRadius / 3, innerRadius / 3), 0, false, SweepDirection.Clockwise, true));
					capFigure.IsClosed = true;
				}

				if (capFigure != null) {
					Brush capShaftBrush = ShaftBrush;
					SolidColorBrush capShaftSolidColor = capShaftBrush as SolidColorBrush;
					if (IsSwitchEffectEnabled && capShaftSolidColor != null) {
						LinearGradientBrush capShaftGradientBrush = new LinearGradientBrush();
						capShaftGradientBrush.StartPoint = new Point(0, 1);
						capShaftGradientBrush.EndPoint = new Point(1, 1);
						if (offset > 0) {
							capShaftGradientBrush.GradientStops.Add(new GradientStop(capShaftSolidColor.Color, 0));
							capShaftGradientBrush.GradientStops.Add(new GradientStop(Colors.White, 0.333));
							capShaftGradientBrush.GradientStops.Add(new GradientStop(capShaftSolidColor.Color, 1));
						}
						else {
							capShaftGradientBrush.GradientStops.Add(new GradientStop(Colors.White, 0));
							capShaftGradientBrush.GradientStops.Add(new GradientStop(capShaftSolidColor.Color, 0.3));
							capShaftGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(capShaftSolidColor.Color, 2f), 1));
						}
						if (capShaftGradientBrush.CanFreeze)
							capShaftGradientBrush.Freeze();
						capShaftBrush = capShaftGradientBrush;
					}
					drawingContext.DrawGeometry(capShaftBrush, null, new PathGeometry(new[] {capFigure}));
				}

				// Render the tip
				Brush tipBrush = TipBrush;
				SolidColorBrush tipSolidColorBrush = tipBrush as SolidColorBrush;
				if (IsSwitchEffectEnabled && tipSolidColorBrush != null) {
					double normalizedOffset = (SwitchOffset + 1) / 2;

					RadialGradientBrush normalBrush = new RadialGradientBrush();
					normalBrush.GradientOrigin = new Point(0.35D + normalizedOffset * 0.05, 0.1D + normalizedOffset * 0.2);
					normalBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0));
					normalBrush.GradientStops.Add(new GradientStop(tipSolidColorBrush.Color, 0.812));
					if (normalBrush.CanFreeze)
						normalBrush.Freeze();
					tipBrush = normalBrush;
				}
				drawingContext.DrawGeometry(tipBrush, null, new EllipseGeometry(innerSwitchRect));
			}

			// Render flat
			else if (SwitchType == ToggleSwitchType.Flat) {
				double offset = outerRadius * 0.7 * SwitchOffset;
				double height = outerRadius * 0.7;
				double width = height * 0.4;

				Rect outerSwitchRect = new Rect(center.X - height / 2, center.Y + offset - width / 2, height, width);
				Rect innerSwitchRect = new Rect(center.X - height / 4, center.Y - width / 4, height / 2, width / 2);

				// Render the shaft cap
				PathFigure capFigure = null;
				if (offset < 0)
				{
					capFigure = new PathFigure();
					capFigure.StartPoint = outerSwitchRect.BottomLeft;
					capFigure.Segments.Add(new LineSegment(outerSwitchRect.BottomRight, true));
					capFigure.Segments.Add(new LineSegment(innerSwitchRect.BottomRight, true));
					capFigure.Segments.Add(new LineSegment(innerSwitchRect.BottomLeft, true));
					capFigure.IsClosed = true;
				}
				else if (offset > 0)
				{
					capFigure = new PathFigure();
					capFigure.StartPoint = outerSwitchRect.TopRight;
					capFigure.Segments.Add(new LineSegment(outerSwitchRect.TopLeft, true));
					capFigure.Segments.Add(new LineSegment(innerSwitchRect.TopLeft, true));
					capFigure.Segments.Add(new LineSegment(innerSwitchRect.TopRight, true));
					capFigure.IsClosed = true;
				}

				if (capFigure != null)
				{
					Brush capShaftBrush = ShaftBrush;
					SolidColorBrush capShaftSolidColor = capShaftBrush as SolidColorBrush;
					if (IsSwitchEffectEnabled && capShaftSolidColor != null)
					{
						LinearGradientBrush capShaftGradientBrush = new LinearGradientBrush();
						capShaftGradientBrush.StartPoint = new Point(-0.188, 0.985);
						capShaftGradientBrush.EndPoint = new Point(1.23, 0.833);
						capShaftGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(capShaftSolidColor.Color, 2f), 0.491));
						capShaftGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(capShaftSolidColor.Color, 2f), 0));
						if (capShaftGradientBrush.CanFreeze)
							capShaftGradientBrush.Freeze();
						capShaftBrush = capShaftGradientBrush;
					}
					drawingContext.DrawGeometry(capShaftBrush, null, new PathGeometry(new [] { capFigure }));
				}

				// Render the tip
				Brush tipBrush = TipBrush;
				SolidColorBrush tipSolidColorBrush = tipBrush as SolidColorBrush;
				if (IsSwitchEffectEnabled && tipSolidColorBrush != null)
				{
					LinearGradientBrush normalBrush = new LinearGradientBrush();
					normalBrush.StartPoint = new Point(-0.188, 0.985);
					normalBrush.EndPoint = new Point(1.23, 0.833);
					normalBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(tipSolidColorBrush.Color, 2f), 0));
					normalBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(tipSolidColorBrush.Color, 2f), 0.491));
					if (normalBrush.CanFreeze)
						normalBrush.Freeze();
					tipBrush = normalBrush;
				}
				drawingContext.DrawGeometry(tipBrush, null, new RectangleGeometry(outerSwitchRect));
			}
		}

		/// <summary>
		/// Updates the switch offset to the correct value.
		/// </summary>
		protected virtual void UpdateSwitchOffset() {
			if (stateTransitionStoryboard == null)
				stateTransitionStoryboard = new Storyboard();
			stateTransitionStoryboard.Children.Clear();

			double offset;
			if (IsChecked == true)
				offset = -1;
			else if (IsChecked == null)
				offset = -0.3;
			else
				offset = 1;

			if (IsInitialized) {
				DoubleAnimation switchAnimation = new DoubleAnimation();
				switchAnimation.To = offset;
				switchAnimation.Duration = SwitchInterval;
				Storyboard.SetTargetProperty(switchAnimation, new PropertyPath(SwitchOffsetProperty));
				stateTransitionStoryboard.Children.Add(switchAnimation);
				stateTransitionStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
			}
			else {
				BeginAnimation(SwitchOffsetProperty, null);

				// Just set it if a UI has not been rendered yet
				SwitchOffset = offset;
			}
		}

		#endregion
	}
}
