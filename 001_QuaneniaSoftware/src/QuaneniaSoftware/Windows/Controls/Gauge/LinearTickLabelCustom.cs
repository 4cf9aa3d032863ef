using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Defines a custom <see cref="LinearTickLabelBase" /> for a <see cref="LinearTickSet" />.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickLabelCustom : LinearTickLabelBase {

		#region Dependency Property Fields
		/// <summary>Identifies the <see cref="Text"/> dependency property.</summary>
		public static readonly DependencyProperty TextProperty = TextBlock.TextProperty.AddOwner(typeof(LinearTickLabelCustom),
			new FrameworkPropertyMetadata((string)null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the <see cref="Value"/> dependency property.</summary>
		public static readonly DependencyProperty ValueProperty = PointerBase.ValueProperty.AddOwner(typeof(LinearTickLabelCustom),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Static constructor for the LinearTickLabelCustom class.
		/// </summary>
		static LinearTickLabelCustom() {
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the values of the tick.
		/// </summary>
		/// <returns>The values of the tick.</returns>
		protected override DoubleCollection GetValues() {
			DoubleCollection values = new DoubleCollection();
			values.Add(this.Value);
			return values;
		}

		/// <summary>
		/// Returns the value text for a tick value.
		/// </summary>
		/// <param name="value">The value of the text to return.</param>
		/// <returns>A <see cref="System.String" /> representing the value at the specified index.</returns>
		protected override string GetValueText(double value) {
			var text = this.Text;
			if (value == this.Value && text != null) {
				return text;
			}
			return base.GetValueText(value);
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Gets or sets the text of the <see cref="LinearTickLabelCustom" />.
		/// </summary>
		/// <value>The text.</value>
		[Localizability(LocalizationCategory.Title)]
		public string Text {
			get => (string)this.GetValue(TextProperty);
			set => this.SetValue(TextProperty, value);
		}

		/// <summary>
		/// Gets or sets a value for a specific range.
		/// </summary>
		/// <value>A value for a specific range.</value>
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public double Value {
			get => (double)this.GetValue(ValueProperty);
			set => this.SetValue(ValueProperty, value);
		}
		#endregion
		
	}
}
