using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media;
namespace QuaneniaSoftware.Windows.Controls.Gauge
{
    /// <summary>
    /// Represents a digital gauge element.
    /// </summary>
    public class DigitalGauge : RectangularGaugeBase
    {
        private DigitalLabelBase digitalLabel;

        #region Public Dependency Properties

        public static readonly DependencyProperty BlinkIntervalProperty;
        public static readonly DependencyProperty CharacterCasingProperty;
        public static readonly DependencyProperty CharacterCountProperty;
        public static readonly DependencyProperty CharacterHeightProperty;
        public static readonly DependencyProperty CharacterPaddingProperty;
        public static readonly DependencyProperty CharacterOverflowAlignmentProperty;
        public static readonly DependencyProperty CharacterSpacingProperty;
        public static readonly DependencyProperty CharacterTypeProperty;
        public static readonly DependencyProperty CharacterWidthRatioProperty;
        public static readonly DependencyProperty DimmedBrushProperty;
        public static readonly DependencyProperty ForegroundProperty;
        public static readonly DependencyProperty LedOffOpacityProperty;
        public static readonly DependencyProperty LedOnOpacityProperty;
        public static readonly DependencyProperty LedStateProperty;
        public static readonly DependencyProperty RefreshRateProperty;
        public static readonly DependencyProperty ScrollIntervalProperty;
        public static readonly DependencyProperty ScrollStateProperty;
        public static readonly DependencyProperty SkewAngleXProperty;
        public static readonly DependencyProperty SkewAngleYProperty;
        public static readonly DependencyProperty ValueProperty;
        #endregion

        #region Static Constructor

        /// <summary>
        /// Initializes the <see cref="DigitalGauge"/> class.
        /// </summary>
        static DigitalGauge()
        {
            DigitalGauge.BlinkIntervalProperty = DigitalLabelBase.BlinkIntervalProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.CharacterCasingProperty = DigitalLabelBase.CharacterCasingProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.CharacterCountProperty = DigitalLabelBase.CharacterCountProperty.AddOwner(typeof(DigitalGauge));
            
            DigitalGauge.CharacterHeightProperty = DigitalLabelBase.CharacterHeightProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.CharacterPaddingProperty = DependencyProperty.Register(
                "CharacterPadding",
                typeof(Thickness),
                typeof(DigitalGauge),
                new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
            DigitalGauge.CharacterOverflowAlignmentProperty = DigitalLabelBase.CharacterOverflowAlignmentProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.CharacterSpacingProperty = DigitalLabelBase.CharacterSpacingProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.CharacterTypeProperty = DependencyProperty.Register(
                "CharacterType",
                typeof(DigitalCharacterType),
                typeof(DigitalGauge),
                new FrameworkPropertyMetadata(DigitalCharacterType.Segment14Normal, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(DigitalGauge.OnCharacterTypePropertyChanged)));
            DigitalGauge.CharacterWidthRatioProperty = DigitalLabelBase.CharacterWidthRatioProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.DimmedBrushProperty = DigitalLabelBase.DimmedBrushProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.ForegroundProperty = DigitalLabelBase.ForegroundProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.LedOffOpacityProperty = DigitalLabelBase.LedOffOpacityProperty.AddOwner(typeof(DigitalGauge), new FrameworkPropertyMetadata(0.0));
            DigitalGauge.LedOnOpacityProperty = DigitalLabelBase.LedOnOpacityProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.LedStateProperty = DigitalLabelBase.LedStateProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.RefreshRateProperty = DigitalLabelBase.RefreshRateProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.ScrollIntervalProperty = DigitalLabelBase.ScrollIntervalProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.ScrollStateProperty = DigitalLabelBase.ScrollStateProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.SkewAngleXProperty = DigitalLabelBase.SkewAngleXProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.SkewAngleYProperty = DigitalLabelBase.SkewAngleYProperty.AddOwner(typeof(DigitalGauge));
            DigitalGauge.ValueProperty = DigitalLabelBase.ValueProperty.AddOwner(typeof(DigitalGauge));
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalGauge"/> class.
        /// </summary>
        public DigitalGauge()
        {
            this.UpdateDigitalLabel();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> <see cref="Duration"/> of the blink animation.
        /// </summary>
        public Duration BlinkInterval
        {
            get
            {
                return (Duration)this.GetValue(DigitalGauge.BlinkIntervalProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.BlinkIntervalProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> mode of individual character casing.
        /// </summary>
        public CharacterCasing CharacterCasing
        {
            get
            {
                return (CharacterCasing)this.GetValue(DigitalGauge.CharacterCasingProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterCasingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of characters to display.
        /// </summary>
        public int CharacterCount
        {
            get
            {
                return (int)this.GetValue(DigitalGauge.CharacterCountProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> height of each character.
        /// </summary>
        public double CharacterHeight
        {
            get
            {
                return (double)this.GetValue(DigitalGauge.CharacterHeightProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Thickness"/> of the character edge padding.
        /// </summary>
        /// <remarks>Values are specified in the order left, top, right, and bottom.</remarks>
        public Thickness CharacterPadding
        {
            get 
            { 
                return (Thickness)this.GetValue(CharacterPaddingProperty); 
            }
            set 
            { 
                this.SetValue(CharacterPaddingProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> alignment of character overflow drawn outside the gauge.
        /// </summary>
        public DigitalCharacterOverflowAlignment CharacterOverflowAlignment
        {
            get 
            {
                return (DigitalCharacterOverflowAlignment)this.GetValue(DigitalGauge.CharacterOverflowAlignmentProperty); 
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterOverflowAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> height of the blank space between characters.
        /// </summary>
        public double CharacterSpacing
        {
            get
            {
                return (double)this.GetValue(DigitalGauge.CharacterSpacingProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterSpacingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DigitalCharacterType"/> value identifying how individual characters should be rendered.
        /// </summary>
        public DigitalCharacterType CharacterType
        {
            get 
            { 
                return (DigitalCharacterType)this.GetValue(CharacterTypeProperty); 
            }
            set
            {
                this.SetValue(CharacterTypeProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> ratio of width to height for drawn characters.
        /// </summary>
        public double CharacterWidthRatio
        {
            get 
            {
                return (double)this.GetValue(DigitalGauge.CharacterWidthRatioProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.CharacterWidthRatioProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to draw off segments and dots of characters.
        /// </summary>
        public Brush DimmedBrush
        {
            get 
            { 
                return (Brush)this.GetValue(DigitalLabelBase.DimmedBrushProperty); 
            }
            set 
            { 
                this.SetValue(DigitalLabelBase.DimmedBrushProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets the foreground <see cref="Brush"/>.
        /// </summary>
        /// <remarks>Also represents the brush of "on" digital segments.</remarks>
        public Brush Foreground
        {
            get
            {
                return (Brush)this.GetValue(DigitalGauge.ForegroundProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.ForegroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the LED off state opacity, which controls how "dim" an LED is when it's off.
        /// </summary>
        public double LedOffOpacity
        {
            get 
            { 
                return (double)this.GetValue(DigitalGauge.LedOffOpacityProperty); 
            }
            set
            {
                this.SetValue(DigitalGauge.LedOffOpacityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the LED on state opacity, which controls how "brightly" an LED is lit when it's on.
        /// </summary>
        public double LedOnOpacity
        {
            get
            {
                return (double)this.GetValue(DigitalGauge.LedOnOpacityProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.LedOnOpacityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the current <see cref="LedState"/>.
        /// </summary>
        public LedState LedState
        {
            get
            {
                return (LedState)this.GetValue(DigitalGauge.LedStateProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.LedStateProperty, value);
            }
        }

        /// <summary>
        /// Returns an enumerator that can be used to iterate through the logical children.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get 
            {
                return QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.digitalLabel);
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="Duration"/> between display refreshes.
        /// </summary>
        public Duration RefreshRate
        {
            get
            {
                return (Duration)this.GetValue(DigitalGauge.RefreshRateProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.RefreshRateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> <see cref="Duration"/> of the scroll animation.
        /// </summary>
        public Duration ScrollInterval
        {
            get
            {
                return (Duration)this.GetValue(DigitalGauge.ScrollIntervalProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.ScrollIntervalProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DigitalCharacterScrollState"/> value describing how characters should scroll into and out of the digital gauge.
        /// </summary>
        public DigitalCharacterScrollState ScrollState
        {
            get 
            {
                return (DigitalCharacterScrollState)this.GetValue(DigitalGauge.ScrollStateProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.ScrollStateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> skew angle to apply to the x-axis.
        /// </summary>
        public double SkewAngleX
        {
            get 
            {
                return (double)this.GetValue(DigitalGauge.SkewAngleXProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.SkewAngleXProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> skew angle to apply to the y-axis.
        /// </summary>
        public double SkewAngleY
        {
            get 
            {
                return (double)this.GetValue(DigitalGauge.SkewAngleYProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.SkewAngleYProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DigitalGauge"/> value to display.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public object Value
        {
            get
            {
                return this.GetValue(DigitalGauge.ValueProperty);
            }
            set
            {
                this.SetValue(DigitalGauge.ValueProperty, value);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called when the value of the <see cref="DigitalGauge.CharacterTypeProperty"/> is changed.
        /// </summary>
        /// <param name="d">A <see cref="DependencyObject"/> representing the instance that changed.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnCharacterTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DigitalGauge digitalGauge = d as DigitalGauge;
            if (digitalGauge != null)
                digitalGauge.UpdateDigitalLabel();
        }

        /// <summary>
        /// Updates the <see cref="DigitalLabelBase"/>.
        /// </summary>
        private void UpdateDigitalLabel()
        {
            if (this.digitalLabel != null)
            {
                ((IVisualParent)this).RemoveVisualChild(this.digitalLabel);
                ((ILogicalParent)this).RemoveLogicalChild(this.digitalLabel);
                this.digitalLabel = null;
            }

            switch (this.CharacterType)
            {
                case DigitalCharacterType.DotMatrix5By7Ellipse:
                    this.digitalLabel = new DigitalLabelDotMatrix5by7(DotMatrixShapeType.Ellipse);
                    break;
                case DigitalCharacterType.DotMatrix5By7Rectangle:
                    this.digitalLabel = new DigitalLabelDotMatrix5by7(DotMatrixShapeType.Rectangle);
                    break;
                case DigitalCharacterType.Segment14Normal:
                    this.digitalLabel = new DigitalLabelSegment14Normal();
                    break;
                case DigitalCharacterType.Segment7Normal:
                    this.digitalLabel = new DigitalLabelSegment7Normal();
                    break;
                case DigitalCharacterType.Segment7Trapezoid:
                    this.digitalLabel = new DigitalLabelSegment7Trapezoid();
                    break;
            }

            if (this.digitalLabel == null)
                return;

            // Expose the individual properties
            this.digitalLabel.SetBinding(DigitalLabelBase.BlinkIntervalProperty, new Binding("BlinkInterval") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterCasingProperty, new Binding("CharacterCasing") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterCountProperty, new Binding("CharacterCount") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterHeightProperty, new Binding("CharacterHeight") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterOverflowAlignmentProperty, new Binding("CharacterOverflowAlignment") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterSpacingProperty, new Binding("CharacterSpacing") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.CharacterWidthRatioProperty, new Binding("CharacterWidthRatio") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.DimmedBrushProperty, new Binding("DimmedBrush") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.ForegroundProperty, new Binding("Foreground") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.LedOffOpacityProperty, new Binding("LedOffOpacity") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.LedOnOpacityProperty, new Binding("LedOnOpacity") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.LedStateProperty, new Binding("LedState") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.RefreshRateProperty, new Binding("RefreshRate") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.ScrollIntervalProperty, new Binding("ScrollInterval") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.ScrollStateProperty, new Binding("ScrollState") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.SkewAngleXProperty, new Binding("SkewAngleX") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.SkewAngleYProperty, new Binding("SkewAngleY") { Source = this });
            this.digitalLabel.SetBinding(DigitalLabelBase.ValueProperty, new Binding("Value") { Source = this });

            ((ILogicalParent)this).AddLogicalChild(this.digitalLabel);
            ((IVisualParent)this).AddVisualChild(this.digitalLabel);
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Measures the child element of a <see cref="Decorator"/> and returns the size it needs in order to display children.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        /// <returns>The size that the <see cref="Decorator"/> determines it needs during layout, based on its calculations of children element sizes.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (this.digitalLabel != null)
            {
                Thickness padding = this.CharacterPadding;

                Size labelSize = availableSize;
                labelSize.Width = Math.Max(0d, labelSize.Width - (padding.Left + padding.Right));
                labelSize.Height = Math.Max(0d, labelSize.Height - (padding.Top + padding.Bottom));

                this.digitalLabel.Measure(labelSize);
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Arranges the content of a <see cref="T:System.Windows.Controls.Decorator"/> element.
        /// </summary>
        /// <param name="finalSize">The size that this <see cref="T:System.Windows.Controls.Decorator"/> should use to arrange its child element.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.digitalLabel != null)
            {
                Thickness padding = this.CharacterPadding;
                double left = (finalSize.Width + padding.Left - padding.Right) / 2d - this.digitalLabel.DesiredSize.Width / 2d;
                double top = (finalSize.Height + padding.Top - padding.Bottom) / 2d - this.digitalLabel.DesiredSize.Height / 2d;
                this.digitalLabel.Arrange(new Rect(new Point(left, top), this.digitalLabel.DesiredSize));
            }

            return base.ArrangeOverride(finalSize);
        }
        #endregion
    }
}
