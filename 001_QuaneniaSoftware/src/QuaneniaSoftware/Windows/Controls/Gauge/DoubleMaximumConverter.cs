using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;


namespace QuaneniaSoftware.Windows.Controls.Gauge
{

	/// <summary>
	/// Provides conversion from a double value to the maximum of the previous double values.
	/// </summary>
	[ValueConversion(typeof(double), typeof(double))]
	public class DoubleMaximumConverter : DependencyObject, IValueConverter
	{

		/// <summary>
		/// Identifies the <see cref="ValueCount"/> dependency property.
		/// </summary>
		/// <value>
		/// The identifier for the <see cref="ValueCount"/> dependency property.
		/// </value>
		public static readonly DependencyProperty ValueCountProperty = DoubleAverageConverter.ValueCountProperty.AddOwner(typeof(DoubleMaximumConverter),
			new FrameworkPropertyMetadata(new PropertyChangedCallback(ValueCountProperty_Changed)));

		// Fields
		private double maximum = double.MinValue;
		private Queue<double> values;

		#region ValueCountProperty_Changed
		/// <summary>
		/// Called when the value of the <see cref="ValueCount"/> property changes.
		/// </summary>
		private static void ValueCountProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			DoubleMaximumConverter converter = (DoubleMaximumConverter)sender;

			// Invalidate the queue or current value
			if (converter.ValueCount == -1)
				converter.values = null;
			else
				converter.maximum = double.MinValue;
		}
		#endregion
		

		#region ValueCount
		/// <summary>
		/// Gets or sets the number of values to keep track of.
		/// </summary>
		/// <value>The number of values to keep track of.</value>
		public int ValueCount {
			get { return (int)GetValue(ValueCountProperty); }
			set { SetValue(ValueCountProperty, value); }
		}
		#endregion


		#region Convert
		/// <summary>
		/// Converts a <see cref="double"/> source type value to the maximum of the <see cref="double"/> source type values specified by the data binding engine.
		/// </summary>
		/// <param name="value">The source data being passed to the target.</param>
		/// <param name="targetType">The <see cref="Type"/> of data expected by the binding target.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value is double) {
				if (-1 == ValueCount)
					return maximum = Math.Max((double)value, maximum);

				// Initialize the queue as necessary
				if (values == null)
					values		= new Queue<double>(ValueCount);

				// Add the new value to the queue
				this.values.Enqueue((double)value);

				// Only keep the last few values
				while (this.values.Count > ValueCount)
					this.values.Dequeue();

				// Check the size of the queue
				if (this.values.Count == 0)
					return 0.0;

				// Calculate the largest value
				double largest = double.MinValue;
				foreach (double thisValue in values) {
					largest = Math.Max(thisValue, largest);
				}

				// Return the largest value
				return largest;
			}
			else
				throw new ArgumentException("The value must be a double.");
		}
		#endregion

		#region ConvertBack
		/// <summary>
		/// Converts a binding target value to the source binding value.
		/// </summary>
		/// <param name="value">The target data being passed to the source.</param>
		/// <param name="targetType">The <see cref="Type"/> of data expected by the binding source.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
		#endregion
		
	}
}
