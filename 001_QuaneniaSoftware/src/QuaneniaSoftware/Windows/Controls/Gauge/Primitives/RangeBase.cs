namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.ComponentModel;
    
    /// <summary>
    /// Provides the base class for ranges.
    /// </summary>
    [DesignTimeVisible(false)]
    public abstract class RangeBase : GaugeElement {
        /// <summary>
        /// Identifies the <see cref="Background"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = 
            ScaleBase.BackgroundProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(Brushes.DarkGoldenrod, FrameworkPropertyMetadataOptions.AffectsRender));
        
        /// <summary>
        /// Identifies the <see cref="BorderBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty = 
            ScaleBase.BorderBrushProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));
        
        /// <summary>
        /// Identifies the <see cref="BorderDashStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderDashStyleProperty = 
            ScaleBase.BorderDashStyleProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));
        
        /// <summary>
        /// Identifies the <see cref="BorderWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = 
            ScaleBase.BorderWidthProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
            
        /// <summary>
        /// Identifies the <see cref="EndValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EndValueProperty = 
            DependencyProperty.Register("EndValue", 
            typeof(double), 
            typeof(RangeBase), 
            new FrameworkPropertyMetadata((double) 0, FrameworkPropertyMetadataOptions.AffectsRender));
                
        /// <summary>
        /// Identifies the <see cref="HasDropShadow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HasDropShadowProperty = 
            ToolTipService.HasDropShadowProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
            
        /// <summary>
        /// Identifies the <see cref="ScaleOffset"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleOffsetProperty = 
            TickBase.ScaleOffsetProperty.AddOwner(typeof(RangeBase), 
            new FrameworkPropertyMetadata(Unit.Pixel(0), FrameworkPropertyMetadataOptions.AffectsRender));
            
        /// <summary>
        /// Identifies the <see cref="ScalePlacement"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScalePlacementProperty = 
            TickBase.ScalePlacementProperty.AddOwner(typeof(RangeBase),             
            new FrameworkPropertyMetadata(ScalePlacement.Overlay, FrameworkPropertyMetadataOptions.AffectsRender));
            
        /// <summary>
        /// Identifies the <see cref="StartValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = 
            DependencyProperty.Register("StartValue", 
            typeof(double), 
            typeof(RangeBase), 
            new FrameworkPropertyMetadata((double) 0, FrameworkPropertyMetadataOptions.AffectsRender));
        
        /// <summary>
        /// Gets or sets the brush that is used to fill the range.
        /// </summary>
        /// <returns>The brush used to display the background of the range.</returns>
        public Brush Background {
            get { return (Brush) this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the brush that is used to draw the range boundary.
        /// </summary>
        /// <returns>The brush used to draw a boundary.</returns>
        public Brush BorderBrush {
            get { return (Brush) this.GetValue(BorderBrushProperty); }
            set { this.SetValue(BorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the dash style used to draw the range boundary.
        /// </summary>
        /// <returns>A <see cref="DashStyle">DashStyle</see> value.</returns>
        public DashStyle BorderDashStyle {
            get { return (DashStyle) this.GetValue(BorderDashStyleProperty); }
            set { this.SetValue(BorderDashStyleProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the value that indicates the thickness of the border of the range.
        /// </summary>
        /// <returns>The thickness of the border. The default value is 0.</returns>
        public double BorderWidth {
            get { return (double) this.GetValue(BorderWidthProperty); }
            set { this.SetValue(BorderWidthProperty, value); }
        }
            
        /// <summary>
        /// Gets or sets the end value of the range.
        /// </summary>
        /// <returns>The end value of the range.</returns>
        public double EndValue {
            get { return (double) this.GetValue(EndValueProperty); }
            set { this.SetValue(EndValueProperty, value); }
        }
                
        /// <summary>
        /// Gets or sets a value indicating whether a shadow should be displayed.
        /// </summary>
        /// <returns><c>true</c> if a shadow should be displayed; otherwise, <c>false</c>.</returns>
        public bool HasDropShadow {
            get { return (bool) this.GetValue(HasDropShadowProperty); }
            set { this.SetValue(HasDropShadowProperty, value); }
        }
            
        /// <summary>
        /// Gets a value indicating whether the scale is measured logarithmically rather than with a linear distribution.
        /// </summary>
        /// <value>
        /// <c>true</c> if the measurement is logarithmic; otherwise, <c>false</c>.
        /// </value>
        protected bool IsLogarithmic {
            get { return (bool) this.GetValue(TickSetBase.IsLogarithmicProperty); }
        }

        /// <summary>
        /// Gets a value indicating whether the direction that the scale numbers are incremented is reversed.
        /// </summary>
        /// <value>
        /// <c>true</c> if the direction of the scale is reversed; otherwise, <c>false</c>.
        /// </value>
        protected bool IsReversed {
            get { return (bool) this.GetValue(TickSetBase.IsReversedProperty); }
        }
        
        /// <summary>
        /// Gets the base of the logarithm used for the scale's calculations.
        /// </summary>
        /// <value>
        /// The base of the logarithm.
        /// </value>
        protected double LogarithmicBase {
            get { return (double) this.GetValue(TickSetBase.LogarithmicBaseProperty); }
        }

        /// <summary>
        /// Gets the scale's maximum value.
        /// </summary>
        /// <value>
        /// The maximum value of the scale.
        /// </value>
        protected double Maximum {
            get { return (double) this.GetValue(TickSetBase.MaximumProperty); }
        }
        
        /// <summary>
        /// Gets the scale's minimum value.
        /// </summary>
        /// <value>
        /// The minimum value of the scale.
        /// </value>
        protected double Minimum {
            get { return (double) this.GetValue(TickSetBase.MinimumProperty); }
        }
        

        /// <summary>
        /// Gets or sets the offset of the range from the scale.
        /// </summary>
        /// <value>
        /// The offset of the range from the scale.
        /// </value>
        public Unit ScaleOffset {
            get { return (Unit) this.GetValue(ScaleOffsetProperty); }
            set { this.SetValue(ScaleOffsetProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets a value indicating where this element should be placed in relation to the associated <see cref="Scale"/>.
        /// </summary>
        /// <value>
        /// A value indicating where the element should be placed in relation to its associated <see cref="Scale"/>.
        ///  The default value is <see cref="QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Overlay"/>.
        /// </value>
        public ScalePlacement ScalePlacement {
            get { return (ScalePlacement) this.GetValue(ScalePlacementProperty); }
            set { this.SetValue(ScalePlacementProperty, value); }
        }

        /// <summary>
        /// Gets or sets the start value of the range.
        /// </summary>
        /// <returns>The start value of the range.</returns>
        public double StartValue {
            get { return (double) this.GetValue(StartValueProperty); }
            set { this.SetValue(StartValueProperty, value); }
        }        
    }
}
