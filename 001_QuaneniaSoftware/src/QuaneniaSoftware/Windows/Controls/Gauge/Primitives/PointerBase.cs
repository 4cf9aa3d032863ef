using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Provides the base class for pointers.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class PointerBase : GaugeElement {

		// Fields
		private bool isDragging;

		private static readonly DependencyPropertyKey DisplayValuePropertyKey = DependencyProperty.RegisterReadOnly("DisplayValue", typeof(double), typeof(PointerBase),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Background"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty = ScaleBase.BackgroundProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(Brushes.OrangeRed, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderBrushProperty = ScaleBase.BorderBrushProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderDashStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderDashStyleProperty = ScaleBase.BorderDashStyleProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = ScaleBase.BorderWidthProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="DampeningMaximumDuration"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DampeningMaximumDurationProperty = DependencyProperty.Register("DampeningMaximumDuration", typeof(Duration), typeof(PointerBase),
			new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(750))), ValidationHelper.ValidateDurationIsPositiveTimeSpan);

		/// <summary>
		/// Identifies the <see cref="DampeningMinimumDuration"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DampeningMinimumDurationProperty = DependencyProperty.Register("DampeningMinimumDuration", typeof(Duration), typeof(PointerBase),
			new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(100))), ValidationHelper.ValidateDurationIsPositiveTimeSpan);

		/// <summary>
		/// Identifies the <see cref="DisplayValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DisplayValueProperty = DisplayValuePropertyKey.DependencyProperty;

		/// <summary>
		/// Identifies the <see cref="HasDropShadow"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HasDropShadowProperty = ToolTipService.HasDropShadowProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="IsDraggingAnimated"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsDraggingAnimatedProperty = DependencyProperty.Register("IsDraggingAnimated", typeof(bool), typeof(PointerBase),
			new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Identifies the <see cref="PointerAscent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PointerAscentProperty = DependencyProperty.Register("PointerAscent", typeof(Unit), typeof(PointerBase),
			new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="PointerExtent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PointerExtentProperty = DependencyProperty.Register("PointerExtent", typeof(Unit), typeof(PointerBase),
			new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="ScaleOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ScaleOffsetProperty = TickBase.ScaleOffsetProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(Unit.Pixel(0), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="ScalePlacement"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ScalePlacementProperty = TickBase.ScalePlacementProperty.AddOwner(typeof(PointerBase),
			new FrameworkPropertyMetadata(ScalePlacement.Overlay, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="Value"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(PointerBase),
			new FrameworkPropertyMetadata(0d));

		/// <summary>
		/// Returns the value that corresponds to a point of the pointer's area.
		/// </summary>
		/// <param name="point">The point, relative to the pointer.</param>
		/// <returns>The value at the point.</returns>
		protected abstract double CalculateValue(Point point);

		/// <summary>
		/// Gets or sets the brush that fills the pointer.
		/// </summary>
		public Brush Background {
			get { return (Brush)this.GetValue(BackgroundProperty); }
			set { this.SetValue(BackgroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush that draws the border of the pointer.
		/// </summary>
		public Brush BorderBrush {
			get { return (Brush)this.GetValue(BorderBrushProperty); }
			set { this.SetValue(BorderBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the dash style of the border of the pointer.
		/// </summary>
		public DashStyle BorderDashStyle {
			get { return (DashStyle)this.GetValue(BorderDashStyleProperty); }
			set { this.SetValue(BorderDashStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the width of the border of the pointer.
		/// </summary>
		public double BorderWidth {
			get { return (double)this.GetValue(BorderWidthProperty); }
			set { this.SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets the longest time the pointer takes to move to a new value.
		/// </summary>
		public Duration DampeningMaximumDuration {
			get { return (Duration)this.GetValue(DampeningMaximumDurationProperty); }
			set { this.SetValue(DampeningMaximumDurationProperty, value); }
		}

		/// <summary>
		/// Gets or sets the shortest time the pointer takes to move to a new value.
		/// </summary>
		public Duration DampeningMinimumDuration {
			get { return (Duration)this.GetValue(DampeningMinimumDurationProperty); }
			set { this.SetValue(DampeningMinimumDurationProperty, value); }
		}

		/// <summary>
		/// Gets the value the pointer shows at the moment, while it moves to <see cref="Value"/>.
		/// </summary>
		public double DisplayValue {
			get { return (double)this.GetValue(DisplayValueProperty); }
			protected set { this.SetValue(DisplayValuePropertyKey, value); }
		}

		/// <summary>
		/// Gets or sets whether the pointer casts a shadow.
		/// </summary>
		public bool HasDropShadow {
			get { return (bool)this.GetValue(HasDropShadowProperty); }
			set { this.SetValue(HasDropShadowProperty, value); }
		}

		/// <summary>
		/// Gets whether the pointer is being dragged with the mouse.
		/// </summary>
		protected bool IsDragging {
			get { return this.isDragging; }
		}

		/// <summary>
		/// Gets or sets whether the pointer moves animated while it is dragged.
		/// </summary>
		public bool IsDraggingAnimated {
			get { return (bool)this.GetValue(IsDraggingAnimatedProperty); }
			set { this.SetValue(IsDraggingAnimatedProperty, value); }
		}

		/// <summary>
		/// Gets whether the scale is logarithmic.
		/// </summary>
		protected internal bool IsLogarithmic {
			get { return (bool)this.GetValue(TickSetBase.IsLogarithmicProperty); }
		}

		/// <summary>
		/// Gets whether the scale runs from the maximum to the minimum.
		/// </summary>
		protected internal bool IsReversed {
			get { return (bool)this.GetValue(TickSetBase.IsReversedProperty); }
		}

		/// <summary>
		/// Gets the base of the logarithm of a logarithmic scale.
		/// </summary>
		protected internal double LogarithmicBase {
			get { return (double)this.GetValue(TickSetBase.LogarithmicBaseProperty); }
		}

		/// <summary>
		/// Gets the maximum of the scale.
		/// </summary>
		protected internal double Maximum {
			get { return (double)this.GetValue(TickSetBase.MaximumProperty); }
		}

		/// <summary>
		/// Gets the minimum of the scale.
		/// </summary>
		protected internal double Minimum {
			get { return (double)this.GetValue(TickSetBase.MinimumProperty); }
		}

		/// <summary>
		/// Gets or sets the size of the pointer across the scale.
		/// </summary>
		public Unit PointerAscent {
			get { return (Unit)this.GetValue(PointerAscentProperty); }
			set { this.SetValue(PointerAscentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the length of the pointer.
		/// </summary>
		public Unit PointerExtent {
			get { return (Unit)this.GetValue(PointerExtentProperty); }
			set { this.SetValue(PointerExtentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the offset of the pointer from the scale bar.
		/// </summary>
		public Unit ScaleOffset {
			get { return (Unit)this.GetValue(ScaleOffsetProperty); }
			set { this.SetValue(ScaleOffsetProperty, value); }
		}

		/// <summary>
		/// Gets or sets where the pointer is placed relative to the scale bar.
		/// </summary>
		public ScalePlacement ScalePlacement {
			get { return (ScalePlacement)this.GetValue(ScalePlacementProperty); }
			set { this.SetValue(ScalePlacementProperty, value); }
		}

		/// <summary>
		/// Gets the value the pointer moves to.
		/// </summary>
		protected double ThrottledValue {
			get { return this.Value; }
		}

		/// <summary>
		/// Gets or sets the value the pointer points at.
		/// </summary>
		public double Value {
			get { return (double)this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Creates a <see cref="PointerBaseAutomationPeer"/> for this pointer.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new PointerBaseAutomationPeer(this);
		}

		/// <summary>
		/// Starts dragging the pointer: the value follows the mouse.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			if (e == null || e.Handled) return;
			if (this.CaptureMouse()) {
				this.isDragging = true;
				this.Value = this.CalculateValue(e.GetPosition(this));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Ends dragging the pointer.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			if (this.IsMouseCaptured) {
				this.ReleaseMouseCapture();
				if (e != null) e.Handled = true;
			}
		}

		/// <summary>
		/// Sets the value from the mouse while the pointer is dragged.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (e != null && this.isDragging && this.IsMouseCaptured)
				this.Value = this.CalculateValue(e.GetPosition(this));
		}

		/// <summary>
		/// Ends dragging when the mouse capture is lost.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e) {
			this.isDragging = false;
			base.OnLostMouseCapture(e);
		}

		/// <summary>
		/// Tells the automation peer of changes of the value and of the scale's bounds.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if (e.Property != ValueProperty && e.Property != TickSetBase.MinimumProperty && e.Property != TickSetBase.MaximumProperty)
				return;
			PointerBaseAutomationPeer peer = UIElementAutomationPeer.FromElement(this) as PointerBaseAutomationPeer;
			if (peer == null) return;
			if (e.Property == ValueProperty)
				peer.RaiseValuePropertyChanged((double)e.OldValue, (double)e.NewValue);
			else if (e.Property == TickSetBase.MinimumProperty)
				peer.RaiseMinimumPropertyChanged((double)e.OldValue, (double)e.NewValue);
			else
				peer.RaiseMaximumPropertyChanged((double)e.OldValue, (double)e.NewValue);
		}
	}
}
