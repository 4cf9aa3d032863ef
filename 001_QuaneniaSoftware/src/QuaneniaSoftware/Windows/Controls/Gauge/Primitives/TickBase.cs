using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Provides the base class for tick marks and tick labels.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class TickBase : GaugeElement {

		/// <summary>
		/// Identifies the <see cref="Angle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(TickBase),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderBrushProperty = ScaleBase.BorderBrushProperty.AddOwner(typeof(TickBase),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderDashStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderDashStyleProperty = ScaleBase.BorderDashStyleProperty.AddOwner(typeof(TickBase),
			new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BorderWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = ScaleBase.BorderWidthProperty.AddOwner(typeof(TickBase),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="HasDropShadow"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HasDropShadowProperty = ToolTipService.HasDropShadowProperty.AddOwner(typeof(TickBase),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="ScaleOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ScaleOffsetProperty = DependencyProperty.Register("ScaleOffset", typeof(Unit), typeof(TickBase),
			new FrameworkPropertyMetadata(Unit.Pixel(0), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="ScalePlacement"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ScalePlacementProperty = DependencyProperty.Register("ScalePlacement", typeof(ScalePlacement), typeof(TickBase),
			new FrameworkPropertyMetadata(ScalePlacement.Inside, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the angle by which each tick is turned about its own centre.
		/// </summary>
		public double Angle {
			get { return (double)this.GetValue(AngleProperty); }
			set { this.SetValue(AngleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush that draws the border of the ticks.
		/// </summary>
		public Brush BorderBrush {
			get { return (Brush)this.GetValue(BorderBrushProperty); }
			set { this.SetValue(BorderBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the dash style of the border of the ticks.
		/// </summary>
		public DashStyle BorderDashStyle {
			get { return (DashStyle)this.GetValue(BorderDashStyleProperty); }
			set { this.SetValue(BorderDashStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the width of the border of the ticks.
		/// </summary>
		public double BorderWidth {
			get { return (double)this.GetValue(BorderWidthProperty); }
			set { this.SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the ticks cast a shadow.
		/// </summary>
		public bool HasDropShadow {
			get { return (bool)this.GetValue(HasDropShadowProperty); }
			set { this.SetValue(HasDropShadowProperty, value); }
		}

		/// <summary>
		/// Gets or sets the offset of the ticks from the scale bar.
		/// </summary>
		public Unit ScaleOffset {
			get { return (Unit)this.GetValue(ScaleOffsetProperty); }
			set { this.SetValue(ScaleOffsetProperty, value); }
		}

		/// <summary>
		/// Gets or sets where the ticks are placed relative to the scale bar.
		/// </summary>
		public ScalePlacement ScalePlacement {
			get { return (ScalePlacement)this.GetValue(ScalePlacementProperty); }
			set { this.SetValue(ScalePlacementProperty, value); }
		}

		/// <summary>
		/// Gets the value from which the tick intervals are counted.
		/// </summary>
		protected IntervalOrigin IntervalOrigin {
			get { return (IntervalOrigin)this.GetValue(TickSetBase.IntervalOriginProperty); }
		}

		/// <summary>
		/// Gets whether the scale is logarithmic.
		/// </summary>
		protected bool IsLogarithmic {
			get { return (bool)this.GetValue(TickSetBase.IsLogarithmicProperty); }
		}

		/// <summary>
		/// Gets whether the scale runs from the maximum to the minimum.
		/// </summary>
		protected bool IsReversed {
			get { return (bool)this.GetValue(TickSetBase.IsReversedProperty); }
		}

		/// <summary>
		/// Gets the base of the logarithm of a logarithmic scale.
		/// </summary>
		protected double LogarithmicBase {
			get { return (double)this.GetValue(TickSetBase.LogarithmicBaseProperty); }
		}

		/// <summary>
		/// Gets the interval between major ticks.
		/// </summary>
		protected double MajorInterval {
			get { return (double)this.GetValue(TickSetBase.MajorIntervalProperty); }
		}

		/// <summary>
		/// Gets the type of the interval between major ticks.
		/// </summary>
		protected IntervalType MajorIntervalType {
			get { return (IntervalType)this.GetValue(TickSetBase.MajorIntervalTypeProperty); }
		}

		/// <summary>
		/// Gets the maximum of the scale.
		/// </summary>
		protected double Maximum {
			get { return (double)this.GetValue(TickSetBase.MaximumProperty); }
		}

		/// <summary>
		/// Gets the minimum of the scale.
		/// </summary>
		protected double Minimum {
			get { return (double)this.GetValue(TickSetBase.MinimumProperty); }
		}

		/// <summary>
		/// Gets the interval between minor ticks.
		/// </summary>
		protected double MinorInterval {
			get { return (double)this.GetValue(TickSetBase.MinorIntervalProperty); }
		}

		/// <summary>
		/// Gets the type of the interval between minor ticks.
		/// </summary>
		protected IntervalType MinorIntervalType {
			get { return (IntervalType)this.GetValue(TickSetBase.MinorIntervalTypeProperty); }
		}
	}
}
