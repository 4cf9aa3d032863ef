using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Defines a major <see cref="LinearTickMarkBase" /> for a <see cref="LinearTickSet" />.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickMarkMajor : QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearTickMarkBase {

		#region Dependency Property Fields
		/// <summary>Identifies the <see cref="EndValue"/> dependency property.</summary>
		public static readonly DependencyProperty EndValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.EndValueProperty.AddOwner(typeof(LinearTickMarkMajor),
			new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="MaximumTickVisibility"/> dependency property.</summary>
		public static readonly DependencyProperty MaximumTickVisibilityProperty = DependencyProperty.Register(nameof(MaximumTickVisibility), typeof(TickVisibility), typeof(LinearTickMarkMajor),
			new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="MinimumTickVisibility"/> dependency property.</summary>
		public static readonly DependencyProperty MinimumTickVisibilityProperty = DependencyProperty.Register(nameof(MinimumTickVisibility), typeof(TickVisibility), typeof(LinearTickMarkMajor),
			new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="SkipValues"/> dependency property.</summary>
		public static readonly DependencyProperty SkipValuesProperty = DependencyProperty.Register(nameof(SkipValues), typeof(DoubleCollection), typeof(LinearTickMarkMajor),
			new FrameworkPropertyMetadata((DoubleCollection)null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="StartValue"/> dependency property.</summary>
		public static readonly DependencyProperty StartValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.StartValueProperty.AddOwner(typeof(LinearTickMarkMajor),
			new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion

		#region Properties
		
		/// <summary>
		/// Gets or sets the end value.
		/// </summary>
		/// <value>The end value.</value>
		public double EndValue {
			get => (double)this.GetValue(EndValueProperty);
			set => this.SetValue(EndValueProperty, value);
		}

		/// <summary>
		/// Returns the values of the tick.
		/// </summary>
		/// <returns>The values of the tick.</returns>
		protected override DoubleCollection GetValues() => GetMajorTickValues(this.StartValue, this.EndValue, this.SkipValues, this.MaximumTickVisibility, this.MinimumTickVisibility);

		/// <summary>
		/// Gets or sets the maximum tick visibility.
		/// </summary>
		/// <value>The maximum tick visibility.</value>
		public TickVisibility MaximumTickVisibility {
			get => (TickVisibility)this.GetValue(MaximumTickVisibilityProperty);
			set => this.SetValue(MaximumTickVisibilityProperty, value);
		}

		/// <summary>
		/// Gets or sets the minimum tick visibility.
		/// </summary>
		/// <value>The minimum tick visibility.</value>
		public TickVisibility MinimumTickVisibility {
			get => (TickVisibility)this.GetValue(MinimumTickVisibilityProperty);
			set => this.SetValue(MinimumTickVisibilityProperty, value);
		}

		/// <summary>
		/// Gets or sets the skip values.
		/// </summary>
		/// <value>The skip values.</value>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public DoubleCollection SkipValues {
			get => (DoubleCollection)this.GetValue(SkipValuesProperty);
			set => this.SetValue(SkipValuesProperty, value);
		}

		/// <summary>
		/// Gets or sets the start value.
		/// </summary>
		/// <value>The start value.</value>
		public double StartValue {
			get => (double)this.GetValue(StartValueProperty);
			set => this.SetValue(StartValueProperty, value);
		}

		#endregion

	}
	
}
