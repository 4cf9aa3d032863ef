using System;
using System.Windows;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a value converter that converts a boolean value to a <see cref="LedState"/> and vice versa.</summary>
	public class BooleanToLedStateConverter : IValueConverter {

		/// <summary>Converts a value.</summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			bool isTrue = false;
			if (value is bool) isTrue = (bool)value;
			else if (value is bool?) {
				bool? nullableValue = (bool?)value;
				isTrue = nullableValue.HasValue ? nullableValue.Value : false;
			}
			return isTrue ? TrueState : FalseState;
		}

		/// <summary>Converts a value.</summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			return (value is LedState ? TrueState == (LedState)value : false);
		}

		/// <summary>Gets or sets the <see cref="LedState"/> to use when the boolean value converts to <c>false</c>.</summary>
		/// <value>The <see cref="LedState"/> to use when the boolean value converts to <c>false</c>.</value>
		public LedState FalseState { get; set; }

		/// <summary>Gets or sets the <see cref="LedState"/> to use when the boolean value converts to <c>true</c>.</summary>
		/// <value>The <see cref="LedState"/> to use when the boolean value converts to <c>true</c>.</value>
		public LedState TrueState { get; set; } = LedState.On;

	}
}
