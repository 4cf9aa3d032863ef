using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents the base for all linear tick-related Quanenia Gauge elements.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public abstract class LinearTickBase : TickBase
	{

		/// <summary>
		/// Calculates major ticks.
		/// </summary>
		/// <param name="minimum">The minimum.</param>
		/// <param name="maximum">The maximum.</param>
		/// <param name="ticks">A collection of other ticks, all of which are to be excluded from this new set of ticks.</param>
		/// <param name="maximumTickVisibility">The visibility of the tick that represents the maximum.</param>
		/// <param name="minimumTickVisibility">The visibility of the tick that represents the minimum.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal DoubleCollection GetMajorTickValues(double minimum, double maximum, DoubleCollection ticks, TickVisibility maximumTickVisibility, TickVisibility minimumTickVisibility) {
			// Only major ticks pass on the caller's end-tick visibilities. Minor ticks never draw
			// the ends.
			return this.CalculateTicks(
				this.MajorInterval,
				this.MajorIntervalType,
				minimum,
				maximum,
				ticks,
				maximumTickVisibility,
				minimumTickVisibility
			);
		}

		/// <summary>
		/// Calculates minor ticks.
		/// </summary>
		/// <param name="minimum">The minimum.</param>
		/// <param name="maximum">The maximum.</param>
		/// <param name="ticks">A collection of other ticks, all of which are to be excluded from this new set of ticks.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal DoubleCollection GetMinorTickValues(double minimum, double maximum, DoubleCollection ticks) {

			// Get major tick values so that they can be excluded from the minor ticks collection
			var majorTicks = this.GetMajorTickValues(
				minimum,
				maximum,
				ticks,
				TickVisibility.Never,
				TickVisibility.Never
			);

			// Calculate the actual minor ticks
			var result = this.CalculateTicks(
				this.MinorInterval,
				this.MinorIntervalType,
				minimum,
				maximum,
				ticks,
				TickVisibility.Never,
				TickVisibility.Never
			);

			// Exclude major ticks from the minor ticks collection
			DoubleHelper.RemoveMatchingValues(result, majorTicks);

			// Minor ticks that fall on a major tick position have been removed, so each position
			// gets a single tick.
			return result;

		}

		/// <summary>
		/// Calculates the tick values for the specified interval.
		/// </summary>
		/// <param name="interval">The interval between ticks.</param>
		/// <param name="intervalType">The type of the interval.</param>
		/// <param name="rangeMinimum">The lowest value that may be returned.</param>
		/// <param name="rangeMaximum">The highest value that may be returned.</param>
		/// <param name="excludedTicks">A collection of other ticks, all of which are to be excluded from this new set of ticks.</param>
		/// <param name="maximumTickVisibility">The visibility of the tick that represents the maximum.</param>
		/// <param name="minimumTickVisibility">The visibility of the tick that represents the minimum.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private DoubleCollection CalculateTicks(double interval, IntervalType intervalType, double rangeMinimum, double rangeMaximum, DoubleCollection excludedTicks, TickVisibility maximumTickVisibility, TickVisibility minimumTickVisibility) {

			// A zero step would never move the value, so the loops below could not end; no ticks
			// are produced instead.
			if (interval == 0)
				return null;

			// Handle logarithmic
			bool isLogarithmic = false;
			if (((intervalType == IntervalType.Auto) && (this.IsLogarithmic)) || (intervalType == IntervalType.Logarithmic)) {
				isLogarithmic = true;
				// With base 1 every power is 1, so logarithmic stepping would never advance; no
				// ticks are produced.
				if (interval == 1)
					return null;
			}

			// An unset interval is only meaningful for logarithmic spacing, where it falls back to
			// the gauge's own logarithmic base. Linear spacing yields no ticks.
			if (double.IsNaN(interval)) {
				if (!isLogarithmic)
					return null;
				interval = this.LogarithmicBase;
			}

			IntervalOrigin origin = this.IntervalOrigin;
			double maximum = this.Maximum;
			double minimum = this.Minimum;

			// An unset range bound means no limit on that side, and reversed bounds are swapped so
			// the range check below still holds.
			if (double.IsNaN(rangeMinimum))
				rangeMinimum = double.NegativeInfinity;
			if (double.IsNaN(rangeMaximum))
				rangeMaximum = double.PositiveInfinity;
			if (rangeMinimum > rangeMaximum) {
				double temp = rangeMinimum;
				rangeMinimum = rangeMaximum;
				rangeMaximum = temp;
			}

			// If a neighbouring tick set already holds the minimum or maximum, the end tick is
			// dropped here so the same value is not drawn twice.
			if (excludedTicks != null) {
				if ((maximumTickVisibility != TickVisibility.Never) && (excludedTicks.Contains(maximum)))
					maximumTickVisibility = TickVisibility.Never;
				if ((minimumTickVisibility != TickVisibility.Never) && (excludedTicks.Contains(minimum)))
					minimumTickVisibility = TickVisibility.Never;
			}

			DoubleCollection ticks = new DoubleCollection();
			int power = 0;

			// End ticks are added before the interval ticks, so the result is not in ascending
			// order.
			if (origin == IntervalOrigin.Minimum) {
				if (maximumTickVisibility == TickVisibility.Always)
					ticks.Add(maximum);
				if (minimumTickVisibility != TickVisibility.Never)
					ticks.Add(minimum);

				double value = minimum;
				// Logarithmic ticks are offsets from the origin, not products of it. With minimum
				// 5 and base 10 they fall at 5+1, 5+10, 5+100 and so on.
				if (isLogarithmic)
					value += Math.Pow(interval, power++);

				// The loop body always runs at least once, even when the first value already lies
				// past the far end. Only values strictly inside the scale, or a far end that the
				// interval lands on, are kept.
				do {
					if (((value > minimum) && (value < maximum)) ||
						((maximumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, maximum)))) {
						if ((value >= rangeMinimum) && (value <= rangeMaximum) && (!DoubleHelper.ContainsValue(excludedTicks, value)))
							ticks.Add(value);
					}

					if (isLogarithmic)
						value = minimum + Math.Pow(interval, power++);
					else
						value += interval;
				}
				while (!(value > maximum));
			}
			else if (origin == IntervalOrigin.Maximum) {
				if (maximumTickVisibility != TickVisibility.Never)
					ticks.Add(maximum);
				if (minimumTickVisibility == TickVisibility.Always)
					ticks.Add(minimum);

				// This mirrors the minimum-origin case, stepping down from the maximum.
				// Logarithmic offsets are subtracted, giving maximum-1, maximum-base, and so on.
				double value = maximum;
				if (isLogarithmic)
					value -= Math.Pow(interval, power++);

				do {
					if (((value > minimum) && (value < maximum)) ||
						((minimumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, minimum)))) {
						if ((value >= rangeMinimum) && (value <= rangeMaximum) && (!DoubleHelper.ContainsValue(excludedTicks, value)))
							ticks.Add(value);
					}

					if (isLogarithmic)
						value = maximum - Math.Pow(interval, power++);
					else
						value -= interval;
				}
				while (!(value < minimum));
			}
			else if (origin == IntervalOrigin.Zero) {
				if (maximumTickVisibility == TickVisibility.Always)
					ticks.Add(maximum);
				if (minimumTickVisibility == TickVisibility.Always)
					ticks.Add(minimum);

				// Ticks at and below zero
				double value = 0;
				// This pass tests zero itself first. For logarithmic spacing it then goes to -1,
				// -base, -base², and so on.
				if (minimum <= 0) {
					do {
						if (((value > minimum) && (value < maximum)) ||
							((maximumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, maximum))) ||
							((minimumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, minimum)))) {
							if ((value >= rangeMinimum) && (value <= rangeMaximum) && (!DoubleHelper.ContainsValue(excludedTicks, value)))
								ticks.Add(value);
						}

						if (isLogarithmic)
							value = -Math.Pow(interval, power++);
						else
							value -= interval;
					}
					while (!(value < minimum));
				}

				// Ticks above zero
				if (maximum > 0) {
					// Power is reset so the upward pass also starts from base⁰.
					value = 0;
					power = 0;
					do {
						// Zero was already handled by the downward pass whenever minimum ≤ 0, so
						// it is skipped here to avoid a duplicate.
						if (value != 0) {
							if (((value > minimum) && (value < maximum)) ||
								((maximumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, maximum))) ||
								((minimumTickVisibility == TickVisibility.OnInterval) && (DoubleHelper.AreNearlyEqual(value, minimum)))) {
								if ((value >= rangeMinimum) && (value <= rangeMaximum) && (!DoubleHelper.ContainsValue(excludedTicks, value)))
									ticks.Add(value);
							}
						}

						if (isLogarithmic)
							value = Math.Pow(interval, power++);
						else
							value += interval;
					}
					while (!(value > maximum));
				}
			}

			return ticks;
		}

		/// <summary>
		/// Calculates the Quanenia Gauge scale bar ascent based on the gauge's Orientation and ActualHeight or ActualWidth.
		/// </summary>

		protected double ScaleBarAscent {
			get {
				// Ascent runs across the bar, so it is resolved against height for a horizontal
				// gauge and width for a vertical one.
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
		/// Calculates the Quanenia Gauge scale bar extent based on the gauge's Orientation and ActualWidth or ActualHeight.
		/// </summary>
		protected double ScaleBarExtent {
			get {
				// Extent runs along the bar, so it is resolved against width for a horizontal
				// gauge and height for a vertical one.
				Unit barExtent = ScaleBase.GetBarExtent(this);
				if (this.Orientation == Orientation.Horizontal) {
					return barExtent.GetPixels(this.ActualWidth);
				}
				else {
					return barExtent.GetPixels(this.ActualHeight);
				}
			}
		}

		/// <summary>
		/// Returns the extent position of the specified value along the axis line.
		/// </summary>
		/// <param name="value">The value whose position to return.</param>
		protected double CalculateExtent(double value) {

			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double scaleBarExtent = this.ScaleBarExtent;

			// A zero-width scale would divide by zero, so every value is placed at the start end,
			// which is the far end when reversed.
			if (minimum == maximum) {
				if (this.IsReversed)
					return scaleBarExtent;
				else
					return 0;
			}

			// Readings outside the scale are pinned to the nearest end.
			if (value < minimum) value = minimum;
			else if (value > maximum) value = maximum;

			if (this.IsLogarithmic) {
				double logarithmicBase = this.LogarithmicBase;
				double logResult = 0;
				// A log of zero is undefined, so a zero reading stays at offset 0. When the
				// minimum is 0, distances are measured from log 1 = 0. With base 10, maximum 1000
				// and value 10, that gives extent × 1/3.
				if (value != 0) {
					if (minimum == 0)
						logResult = scaleBarExtent * Math.Log(value, logarithmicBase) / Math.Log(maximum, logarithmicBase);
					else
						logResult = scaleBarExtent * (Math.Log(value, logarithmicBase) - Math.Log(minimum, logarithmicBase)) / (Math.Log(maximum, logarithmicBase) - Math.Log(minimum, logarithmicBase));
				}
				if (this.IsReversed) {
					return scaleBarExtent - logResult;
				}
				else {
					return logResult;
				}
			}
			else {
				// With minimum 0, maximum 50 and an extent of 200, each unit is 4 pixels. A value
				// of 10 then sits at 40, or at 160 when reversed.
				double propToExtent = scaleBarExtent / (maximum - minimum);
				if (this.IsReversed) {
					return (maximum - value) * propToExtent;
				}
				else {
					return (value - minimum) * propToExtent;
				}
			}
		}

		protected Orientation Orientation {
			get { return (Orientation)GetValue(LinearGauge.OrientationProperty); }
		}
	}
}
