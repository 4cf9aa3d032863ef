using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Provides the base class for scales.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class ScaleBase : GaugeElement {

		/// <summary>
		/// Identifies the <see cref="Background"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(ScaleBase),
			new FrameworkPropertyMetadata(Brushes.Silver, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BarExtent"/> attached dependency property.
		/// </summary>
		public static readonly DependencyProperty BarExtentProperty = DependencyProperty.RegisterAttached("BarExtent", typeof(Unit), typeof(ScaleBase),
			new FrameworkPropertyMetadata(Unit.Percentage(90), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsArrange),
			Unit.ValidateIsPositive);

		/// <summary>
		/// Identifies the <see cref="BorderBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(ScaleBase),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderDashStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderDashStyleProperty = DependencyProperty.Register("BorderDashStyle", typeof(DashStyle), typeof(ScaleBase),
			new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(ScaleBase),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="IsBarVisible"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsBarVisibleProperty = DependencyProperty.Register("IsBarVisible", typeof(bool), typeof(ScaleBase),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the brush that fills the scale bar.
		/// </summary>
		public Brush Background {
			get { return (Brush)this.GetValue(BackgroundProperty); }
			set { this.SetValue(BackgroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the extent of the scale bar: its length on a linear scale, its thickness on a circular scale.
		/// </summary>
		public Unit BarExtent {
			get { return (Unit)this.GetValue(BarExtentProperty); }
			set { this.SetValue(BarExtentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush that draws the border of the scale bar.
		/// </summary>
		public Brush BorderBrush {
			get { return (Brush)this.GetValue(BorderBrushProperty); }
			set { this.SetValue(BorderBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the dash style of the border of the scale bar.
		/// </summary>
		public DashStyle BorderDashStyle {
			get { return (DashStyle)this.GetValue(BorderDashStyleProperty); }
			set { this.SetValue(BorderDashStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the width of the border of the scale bar.
		/// </summary>
		public double BorderWidth {
			get { return (double)this.GetValue(BorderWidthProperty); }
			set { this.SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the scale bar is drawn.
		/// </summary>
		public bool IsBarVisible {
			get { return (bool)this.GetValue(IsBarVisibleProperty); }
			set { this.SetValue(IsBarVisibleProperty, value); }
		}

		/// <summary>
		/// Gets the value of the <see cref="BarExtentProperty"/> attached property.
		/// </summary>
		/// <param name="obj">The object from which the value is read.</param>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetBarExtent(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (Unit)obj.GetValue(BarExtentProperty);
		}

		/// <summary>
		/// Sets the value of the <see cref="BarExtentProperty"/> attached property.
		/// </summary>
		/// <param name="obj">The object on which the value is set.</param>
		/// <param name="value">The value to set.</param>
		public static void SetBarExtent(DependencyObject obj, Unit value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(BarExtentProperty, value);
		}

		/// <summary>
		/// Creates a <see cref="ScaleBaseAutomationPeer"/> for this scale.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new ScaleBaseAutomationPeer(this);
		}
	}
}
