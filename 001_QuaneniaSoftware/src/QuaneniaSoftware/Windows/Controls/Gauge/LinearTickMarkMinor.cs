using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Defines a minor <see cref="LinearTickMarkBase" /> for a <see cref="LinearTickSet" />: a shorter mark at each minor interval that is not a major one.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickMarkMinor : QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearTickMarkBase {

		#region Dependency Property Fields
		/// <summary>Identifies the <see cref="EndValue"/> dependency property.</summary>
		public static readonly DependencyProperty EndValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.EndValueProperty.AddOwner(typeof(LinearTickMarkMinor),
			new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="SkipValues"/> dependency property.</summary>
		public static readonly DependencyProperty SkipValuesProperty = LinearTickMarkMajor.SkipValuesProperty.AddOwner(typeof(LinearTickMarkMinor),
			new FrameworkPropertyMetadata((DoubleCollection)null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="StartValue"/> dependency property.</summary>
		public static readonly DependencyProperty StartValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.StartValueProperty.AddOwner(typeof(LinearTickMarkMinor),
			new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Static constructor for the LinearTickMarkMinor class.
		/// </summary>
		static LinearTickMarkMinor() {
			TickMarkAscentProperty.OverrideMetadata(typeof(LinearTickMarkMinor), new FrameworkPropertyMetadata(Unit.Pixel(3), FrameworkPropertyMetadataOptions.AffectsRender));
		}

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
		protected override DoubleCollection GetValues() => GetMinorTickValues(this.StartValue, this.EndValue, this.SkipValues);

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
