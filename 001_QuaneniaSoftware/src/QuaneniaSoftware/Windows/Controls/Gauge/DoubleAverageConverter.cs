using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using QuaneniaSoftware.Windows.Data;


namespace QuaneniaSoftware.Windows.Controls.Gauge
{

	/// <summary>
	/// Provides conversion from a <see cref="double"/> value to the average of previous double values.
	/// </summary>
	[ValueConversion(typeof(double), typeof(double))]
	public class DoubleAverageConverter : DependencyObject, IValueConverter
	{
		
		/// <summary>
		/// Identifies the <see cref="ValueCount"/> dependency property.
		/// </summary>
		/// <value>
		/// The identifier for the <see cref="ValueCount"/> dependency property.
		/// </value>
		public static readonly DependencyProperty ValueCountProperty = DependencyProperty.Register("ValueCount", typeof(int), typeof(DoubleAverageConverter),
			new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(ValueCountProperty_Changed)), new ValidateValueCallback(ValueCountProperty_Validate));
		
		// Fields
		private double average;
		private int count;
		private Queue<double> values;

		#region ValueCountProperty_Changed
		/// <summary>
		/// Called when the value of the <see cref="ValueCount"/> property changes.
		/// </summary>
		private static void ValueCountProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			DoubleAverageConverter converter = (DoubleAverageConverter)sender;

			// Invalidate the queue or the current count
			if (converter.ValueCount == -1)
				converter.values = null;
			else {
				converter.average	= 0;
				converter.count		= 0;
			}
		}
		#endregion

		#region ValueCountProperty_Validate
		/// <summary>
		/// Validates a call to <see cref="ValueCountProperty"/>.
		/// </summary>
		/// <param name="value">The property value to validate.</param>
		/// <returns>
		/// <c>true</c> if the value is valid; otherwise <c>false</c>.
		/// </returns>
		private static bool ValueCountProperty_Validate(object value) {
			return ValidationHelper.ValidateInt32IsBetweenInclusive(value, -1, int.MaxValue);
		}
		#endregion
		

		#region ValueCount
		/// <summary>
		/// Gets or sets the number of values to keep track of for the average.
		/// </summary>
		/// <value>The number of values to keep track of for the average.</value>
		public int ValueCount {
			get { return (int)GetValue(ValueCountProperty); }
			set { SetValue(ValueCountProperty, value); }
		}
		#endregion


		#region Convert
		/// <summary>
		/// Converts a <see cref="double"/> source type value to the average of previous double values specified by the data binding engine.
		/// </summary>
		/// <param name="value">The source data being passed to the target.</param>
		/// <param name="targetType">The <see cref="Type"/> of data expected by the binding target.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

			// Make sure the value is a double
			if (value is double) {

				// Check for averaging all values
				if (-1 == ValueCount) {
					this.count++;

					// The first value is the average
					if (this.count == 1)
						average = (double)value;
					else
						average += (((double)value) - average) / this.count;
					return average;
				}

				// Initialize the queue as necessary
				if (values == null)
					values		= new Queue<double>(ValueCount);

				// Add the new value to the queue
				values.Enqueue((double)value);

				// Only average the last few values
				while (values.Count > ValueCount)
					values.Dequeue();

				// Check the size of the queue
				if (values.Count == 0)
					return 0.0;

				// Calculate the sum
				double sum = 0;
				foreach (double thisValue in values)
					sum += thisValue;

				// Return the average
				return sum / values.Count;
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
