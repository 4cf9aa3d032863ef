namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;
    
    /// <summary>
    /// Provides the base class for circular pointers.
    /// </summary>
    [DesignTimeVisible(false)]
    public abstract class CircularPointerBase : PointerBase {
        private Storyboard storyboard;
        /// <summary>
        /// Identifies the <see cref="PointerDirection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PointerDirectionProperty = 
            DependencyProperty.Register("PointerDirection", 
            typeof(CircularPointerDirection), 
            typeof(CircularPointerBase), 
                new FrameworkPropertyMetadata(CircularPointerDirection.Normal, FrameworkPropertyMetadataOptions.AffectsRender));
                
        /// <summary>
        /// Identifies the <see cref="ValueAngle"/> dependency property.
        /// </summary>
        protected static readonly DependencyProperty ValueAngleProperty = 
            DependencyProperty.Register("ValueAngle", 
            typeof(double), 
            typeof(CircularPointerBase), 
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(CircularPointerBase.OnValueAnglePropertyValueChanged), 
            new CoerceValueCallback(CircularPointerBase.CoerceValueAngle)));

        /// <summary>
        /// Initializes the <see cref="CircularPointerBase"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static CircularPointerBase() {
            // Override metadata
            TickSetBase.IsLogarithmicProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnIsLogarithmicPropertyValueChanged)));
            TickSetBase.IsReversedProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnIsReversedPropertyValueChanged)));
            TickSetBase.MaximumProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnMaximumPropertyValueChanged)));
            TickSetBase.MinimumProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnMinimumPropertyValueChanged)));
            CircularScale.StartAngleProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnStartAnglePropertyValueChanged)));
            CircularScale.SweepAngleProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnSweepAnglePropertyValueChanged)));
            PointerBase.ValueProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(CircularPointerBase.OnValuePropertyValueChanged)));
        }
        
        private static object CoerceValueAngle(DependencyObject obj, object value) {
            double angle;
            angle = (double) value;

            // Coerce the value to be within the proper range
            while (angle > 360.0)
                angle -= 360.0;
            while (angle < 0.0)
                angle += 360.0;

            return angle;
        }

        private static void OnIsLogarithmicPropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnIsReversedPropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnMaximumPropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnMinimumPropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnStartAnglePropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnSweepAnglePropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
		
        private static void OnValueAnglePropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateDisplayValue();
        }
        
        private static void OnValuePropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CircularPointerBase pointer;
            pointer = (CircularPointerBase) obj;
            // Update converted properties
            pointer.UpdateValueAngle();
        }
        
        /// <summary>
        /// Returns the specified value clockwise angle position within the gauge.
        /// </summary>
        /// <param name="value">The value to calculate.</param>
        protected double CalculateAngle(double value) {
            double minimum = this.Minimum;
            double maximum = this.Maximum;
            double sweepAngle = this.SweepAngle;

            if (minimum == maximum) {
                if (this.IsReversed)
                    return AlgorithmHelper.NormalizeAngle(sweepAngle);
                return 0.0;
            }

            // Clamp the value to the scale range
            if (value < minimum)
                value = minimum;
            else if (value > maximum)
                value = maximum;

            if (this.IsLogarithmic) {
                double logarithmicBase = this.LogarithmicBase;
                double angle = 0.0;
                if (0.0 != value) {
                    if (0.0 != minimum)
                        angle = sweepAngle * (System.Math.Log(value, logarithmicBase) - System.Math.Log(minimum, logarithmicBase)) / (System.Math.Log(maximum, logarithmicBase) - System.Math.Log(minimum, logarithmicBase));
                    else
                        angle = sweepAngle * System.Math.Log(value, logarithmicBase) / System.Math.Log(maximum, logarithmicBase);
                }
                if (this.IsReversed)
                    return sweepAngle - angle;
                return angle;
            }

            double ratio = sweepAngle / (maximum - minimum);
            if (this.IsReversed)
                return (maximum - value) * ratio;
            return (value - minimum) * ratio;
        }
        
        
        /// <summary>
        /// Calculates a new value from the current mouse position.
        /// </summary>
        /// <param name="point">The <see cref="Point"/> to use for the current mouse position.</param>
        /// <returns>
        /// A value that corresponds to the mouse position.
        /// </returns>
        protected override double CalculateValue(Point point) {
            Point center;
            center = new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
            double angle;
            angle = AlgorithmHelper.GetVectorAngle(center, point);
            return this.CalculateValue(angle);
        }
        
        /// <summary>
        /// Calculates a value given an angle on the circular scale's arc.
        /// </summary>
        /// <param name="angle">An angle of the gauge.</param>
        /// <returns>
        /// A double that is the value within the associated scale that corresponds with the given angle.
        /// </returns>
        protected double CalculateValue(double angle) {
            double minimum = this.Minimum;
            double maximum = this.Maximum;

            if (minimum == maximum)
                return this.IsReversed ? maximum : minimum;

            double startAngle = this.StartAngle;
            if (angle == startAngle)
                return this.IsReversed ? maximum : minimum;

            double sweepAngle = this.SweepAngle;
            if (angle == AlgorithmHelper.NormalizeAngle(startAngle + sweepAngle))
                return this.IsReversed ? minimum : maximum;

            double offsetAngle = AlgorithmHelper.GetSweepAngle(startAngle, angle);
            if (offsetAngle > sweepAngle) {
                // The angle lies outside the sweep, so snap to the nearest end
                if (offsetAngle - sweepAngle <= (360.0 - sweepAngle) / 2.0)
                    return this.IsReversed ? minimum : maximum;
                return this.IsReversed ? maximum : minimum;
            }

            double value = 0.0;
            if (this.IsLogarithmic) {
                double logarithmicBase = this.LogarithmicBase;
                if (minimum < 1.0)
                    minimum = 1.0;
                double ratio = (System.Math.Log(maximum, logarithmicBase) - System.Math.Log(minimum, logarithmicBase)) / sweepAngle;
                if (this.IsReversed)
                    value = System.Math.Log(maximum, logarithmicBase) - offsetAngle * ratio;
                else
                    value = offsetAngle * ratio + System.Math.Log(minimum, logarithmicBase);
                value = System.Math.Pow(logarithmicBase, value);
            }
            else {
                double ratio = (maximum - minimum) / sweepAngle;
                if (this.IsReversed)
                    value = maximum - offsetAngle * ratio;
                else
                    value = offsetAngle * ratio + minimum;
            }

            // Clamp the value to the scale range
            if (value < minimum)
                value = minimum;
            else if (value > maximum)
                value = maximum;

            return value;
        }

        /// <summary>
        /// Gets or sets the direction of rotation of the pointer.
        /// </summary>
        /// <remarks>Use this property to specify whether the direction of movement of the pointer is <see cref="CircularPointerDirection.Normal">Normal</see>, or the <see cref="CircularPointerDirection.Clockwise">Clockwise</see> direction, or the <see cref="CircularPointerDirection.CounterClockwise">counterclockwise</see> direction, or the <see cref="CircularPointerDirection.ShortestDistance">shortest</see> distance of movement.</remarks>
        public CircularPointerDirection PointerDirection {
            get { return (CircularPointerDirection) this.GetValue(PointerDirectionProperty); }
            set { this.SetValue(PointerDirectionProperty, value); }
        }
        
        /// <summary>
        /// Gets the gauge's radius in pixels.
        /// </summary>
        /// <returns>The gauge's radius in pixels.</returns>
        /// <since>3.3</since>
        /// <preliminary />
        protected double Radius {
            get {
                return ((Unit) this.GetValue(CircularScale.RadiusProperty)).GetPixels(System.Math.Min(this.ActualWidth / 2.0, this.ActualHeight / 2.0));
            }
        }
        
        
        protected double ScaleBarExtent {
            get { return ScaleBase.GetBarExtent(this).GetPixels(this.Radius); }
        }
        
        /// <summary>
        /// Gets the scale's start angle.
        /// </summary>
        /// <returns>The angle that the scale starts.</returns>
        /// <since>3.3</since>
        /// <preliminary />
        protected double StartAngle {
            get { return (double) this.GetValue(CircularScale.StartAngleProperty); }
        }
        
        /// <summary>
        /// Gets the scale's sweep angle.
        /// </summary>
        /// <returns>The angle that the scale sweeps.</returns>
        /// <since>3.3</since>
        /// <preliminary />
        protected double SweepAngle {
            get { return (double) this.GetValue(CircularScale.SweepAngleProperty); }
        }
        
        protected virtual void UpdateDisplayValue() { this.DisplayValue = this.CalculateValue(this.StartAngle + this.ValueAngle); }
        
        protected virtual void UpdateValueAngle() {
            if (this.storyboard != null)
                this.storyboard.Children.Clear();
            else
                this.storyboard = new Storyboard();

            double fromAngle = this.ValueAngle;
            double toAngle = this.CalculateAngle(this.ThrottledValue);

            if (this.IsInitialized && (!this.IsDragging || this.IsDraggingAnimated)) {
                Duration maximumDuration = this.DampeningMaximumDuration;
                double maximumMilliseconds = 0.0;
                if (maximumDuration.HasTimeSpan)
                    maximumMilliseconds = maximumDuration.TimeSpan.TotalMilliseconds;

                Duration minimumDuration = this.DampeningMinimumDuration;
                double minimumMilliseconds = 0.0;
                if (minimumDuration.HasTimeSpan)
                    minimumMilliseconds = minimumDuration.TimeSpan.TotalMilliseconds;

                if (minimumMilliseconds > maximumMilliseconds)
                    minimumMilliseconds = maximumMilliseconds;

                double sweepAngle = this.SweepAngle;
                if (0.0 != maximumMilliseconds && 0.0 != sweepAngle) {
                    if (360.0 == sweepAngle) {
                        // Adjust the target angle so the pointer moves in the requested direction
                        if (CircularPointerDirection.Clockwise == this.PointerDirection) {
                            if (toAngle < fromAngle)
                                toAngle += 360.0;
                        }
                        else if (CircularPointerDirection.CounterClockwise == this.PointerDirection) {
                            if (fromAngle < toAngle)
                                toAngle -= 360.0;
                        }
                        else if (CircularPointerDirection.ShortestDistance == this.PointerDirection) {
                            if (System.Math.Abs(fromAngle - toAngle) > System.Math.Abs(fromAngle - (toAngle + 360.0)))
                                toAngle += 360.0;
                            else if (System.Math.Abs(fromAngle - toAngle) > System.Math.Abs(fromAngle - (toAngle - 360.0)))
                                toAngle -= 360.0;
                        }
                    }

                    double milliseconds = minimumMilliseconds + (maximumMilliseconds - minimumMilliseconds) * (System.Math.Abs(toAngle - fromAngle) / sweepAngle);
                    Duration duration = new Duration(TimeSpan.FromMilliseconds(milliseconds));
                    DoubleAnimation animation = new DoubleAnimation(fromAngle, toAngle, duration, FillBehavior.HoldEnd);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(ValueAngleProperty));
                    this.storyboard.Children.Add(animation);
                }
            }

            if (this.storyboard.Children.Count == 0) {
                this.BeginAnimation(ValueAngleProperty, null);
                this.ValueAngle = toAngle;
            }
            else
                this.storyboard.Begin(this, HandoffBehavior.SnapshotAndReplace, false);
        }
        
        /// <summary>
        /// Gets or sets the pointer's value angle.
        /// </summary>
        /// <remarks>The ValueAngle property is an internal DependencyProperty that is animated to provide the moving pointer to the user.</remarks>
        /// <since>3.3</since>
        /// <preliminary />
        protected double ValueAngle {
            get { return (double) this.GetValue(ValueAngleProperty); }
            set { this.SetValue(ValueAngleProperty, value); }
        }
    }
}
