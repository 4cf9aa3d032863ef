using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Data;
using System.Diagnostics.CodeAnalysis;
#pragma warning disable 1591

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	[DesignTimeVisible(false)]
	public abstract class LinearPointerBase : PointerBase {
		protected static readonly DependencyProperty ValueExtentProperty = System.Windows.DependencyProperty.Register("ValueExtent", typeof(double), typeof(LinearPointerBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueExtentChanged)), new ValidateValueCallback(global::QuaneniaSoftware.Windows.Data.ValidationHelper.ValidateDoubleIsPositive)); 
		private Storyboard storyboard;

		/// <summary>
		/// Called when the value of the <see cref="TickSetBase.IsLogarithmicProperty"/> dependency property changes.
		/// </summary>
		private static void OnIsLogarithmicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateValueExtent();
		}
		
		/// <summary>
		/// Called when the value of the <see cref="TickSetBase.IsReversedProperty"/> dependency property changes.
		/// </summary>
		private static void OnIsReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateValueExtent();
		}

		/// <summary>
		/// Called when the value of the <see cref="TickSetBase.MaximumProperty"/> dependency property changes.
		/// </summary>
		private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateValueExtent();
		}

		/// <summary>
		/// Called when the value of the <see cref="TickSetBase.MinimumProperty"/> dependency property changes.
		/// </summary>
		private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateValueExtent();
		}

		/// <summary>
		/// Called when the value of the <see cref="LinearPointerBase.ValueExtentProperty"/> dependency property changes.
		/// </summary>
		private static void OnValueExtentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateDisplayValue();
		}

		/// <summary>
		/// Called when the value of the <see cref="PointerBase.ValueProperty"/> dependency property changes.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase contextElement = (LinearPointerBase)d;
			contextElement.UpdateValueExtent();
		}
		
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static LinearPointerBase() {
			TickSetBase.IsLogarithmicProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsLogarithmicChanged)));
			TickSetBase.IsReversedProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsReversedChanged)));
			TickSetBase.MaximumProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMaximumChanged)));
			TickSetBase.MinimumProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMinimumChanged)));
			PointerBase.ValueProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnValueChanged)));
		}
		
		/// <summary>
		/// Calculates the point value from the extent.
		/// </summary>
		protected override double CalculateValue(Point point) {
			if (this.Orientation == Orientation.Horizontal) {
				double barStart = this.ActualWidth / 2d - this.ScaleBarExtent / 2d;
				return this.CalculateValue(Math.Max(point.X - barStart, 0));
			}
			else {
				double barStart = this.ActualHeight / 2d + this.ScaleBarExtent / 2d;
				return this.CalculateValue(Math.Max(barStart - point.Y, 0));
			}
		}

		/// <summary>
		/// Calculates the value from the extent.
		/// </summary>
		protected double CalculateValue(double extent) {
			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double barExtent = this.ScaleBarExtent;
			
			// Return the min/max value if no value line can be drawn
			if (minimum == maximum)
				return this.IsReversed ? this.Maximum : this.Minimum;

			bool isLogarithmic = this.IsLogarithmic;
			double logBase = this.LogarithmicBase;
			double factor = (maximum - minimum) / barExtent;
			if (isLogarithmic) {
				// Generate a logarithmic interval within the scale bar
				if (minimum == 0d) {
					factor = System.Math.Log(maximum, logBase) / barExtent;
				}
				else {
					factor = (System.Math.Log(maximum, logBase) - System.Math.Log(minimum, logBase)) / barExtent;
					minimum = System.Math.Log(minimum, logBase);
				}
				maximum = System.Math.Log(maximum, logBase);
			}
			
			double value;
			if (this.IsReversed) {
				value = (barExtent - extent) * factor + minimum;
			}
			else {
				value = (extent * factor) + minimum;
			}

			// Keep the value within the range
			if (value < minimum)
				value = minimum;
			if (value > maximum)
				value = maximum;

			if (isLogarithmic)
				value = System.Math.Pow(logBase, value);
			return value;
		}

		/// <summary>
		/// Calculates the horizontal offset from the value.
		/// </summary>
		protected double CalculateExtent(double value) {
			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double barExtent = this.ScaleBarExtent;
			
			// Return the start/end offset if no value line can be drawn
			if (minimum == maximum)
				return this.IsReversed ? barExtent : 0d;

			// Keep the value within the range
			if (value < minimum)
				value = minimum;
			else if (value > maximum)
				value = maximum;

			double factor = 0d;
			if (this.IsLogarithmic) {
				// Generate a logarithmic interval within the scale bar
				double logBase = this.LogarithmicBase;
				double extent = 0d;
				if (value != 0d) {
					if (minimum != 0d)
						extent = barExtent * (Math.Log(value, logBase) - Math.Log(minimum, logBase)) / (Math.Log(maximum, logBase) - Math.Log(minimum, logBase));
					else
						extent = barExtent * Math.Log(value, logBase) / Math.Log(maximum, logBase);
				}
				
				return this.IsReversed 
					? barExtent - extent
					: extent;
			}
			else {
				factor = barExtent / (maximum - minimum);

				return this.IsReversed 
					? (maximum - value) * factor
					: (value - minimum) * factor;
			}
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			this.UpdateValueExtent();
			base.OnRenderSizeChanged(sizeInfo);
		}

		/// <summary>
		/// Gets the <see cref="Orientation"/> of the <see cref="LinearGauge"/>.
		/// </summary>
		protected Orientation Orientation {
			get {
				return (Orientation)this.GetValue(LinearGauge.OrientationProperty);
			}
		}

		/// <summary>
		/// Gets the ascent of the scale bar at the position of the <see cref="LinearPointerBase"/>.
		/// </summary>
		/// <value>The ascent of the scale bar at the position of the <see cref="LinearPointerBase"/>.</value>
		protected double ScaleBarAscent {
			get {
				Unit barAscent = LinearScale.GetBarAscent(this);
				if (this.Orientation == Orientation.Horizontal) {
					return barAscent.GetPixels(this.ActualHeight);
				}
				else {
					return barAscent.GetPixels(this.ActualWidth);
				}
			}
		}

		/// <summary>
		/// Gets the extent of the scale bar at the position of the <see cref="LinearPointerBase"/>.
		/// </summary>
		/// <value>The extent of the scale bar at the position of the <see cref="LinearPointerBase"/>.</value>
		protected double ScaleBarExtent {
			get {
				Unit barWidth = ScaleBase.GetBarExtent(this);
				if (this.Orientation == Orientation.Horizontal) {
					return barWidth.GetPixels(this.ActualWidth);
				}
				else {
					return barWidth.GetPixels(this.ActualHeight);
				}
			}
		}

		/// <summary>
		/// Updates the <see cref="PointerBase.DisplayValue"/> property for the <see cref="LinearPointerBase"/>.
		/// </summary>
		protected virtual void UpdateDisplayValue() {
			this.DisplayValue = this.CalculateValue(this.ValueExtent);
		}

		/// <summary>
		/// Updates the <see cref="LinearPointerBase.ValueExtent"/> property for the <see cref="LinearPointerBase"/>.
		/// </summary>
		protected virtual void UpdateValueExtent() {
			// Initialize the Storyboard object if this is the first time the extent needs to be animated
			if (this.storyboard == null)
				this.storyboard = new Storyboard();
			else
				this.storyboard.Children.Clear();

			double from = this.ValueExtent;
			double to = this.CalculateExtent(this.ThrottledValue);
			if ((this.IsInitialized) && ((!this.IsDragging) || (this.IsDraggingAnimated))) {
				// Determine the correct animation timespan
				Duration maximumDuration = this.DampeningMaximumDuration;
				double maximumMs = 0d;
				if (maximumDuration.HasTimeSpan)
					maximumMs = maximumDuration.TimeSpan.TotalMilliseconds;

				Duration minimumDuration = this.DampeningMinimumDuration;
				double minimumMs = 0d;
				if (minimumDuration.HasTimeSpan)
					minimumMs = minimumDuration.TimeSpan.TotalMilliseconds;

				if (minimumMs > maximumMs)
					minimumMs = maximumMs;

				double barExtent = this.ScaleBarExtent;
				if ((maximumMs != 0d) && (barExtent != 0d)) {
					double durationMs = minimumMs + (maximumMs - minimumMs) * (Math.Abs(to - from) / barExtent);
					Duration duration = new Duration(TimeSpan.FromMilliseconds(durationMs));

					// Set up the new animation timeline
					DoubleAnimation animation = new DoubleAnimation(from, to, duration, FillBehavior.HoldEnd);
					Storyboard.SetTargetProperty(animation, new PropertyPath(LinearPointerBase.ValueExtentProperty));
					this.storyboard.Children.Add(animation);
				}
			}

			// Only run the Storyboard if there were actually animations added to it
			if (this.storyboard.Children.Count > 0) {
				this.storyboard.Begin(this, HandoffBehavior.SnapshotAndReplace, false);
			}
			else {
				this.BeginAnimation(LinearPointerBase.ValueExtentProperty, null);
				this.ValueExtent = to;
			}
		}
		
		/// <summary>
		/// Gets or sets the extent of the <see cref="PointerBase"/>.
		/// </summary>
		/// <value>A <see cref="Double"/> that defines the offset from the horizontal extent in pixels.</value>
		protected double ValueExtent {
			get {
				return (double)this.GetValue(LinearPointerBase.ValueExtentProperty);
			}
			set {
				this.SetValue(LinearPointerBase.ValueExtentProperty, value);
			}
		}
	}
}
