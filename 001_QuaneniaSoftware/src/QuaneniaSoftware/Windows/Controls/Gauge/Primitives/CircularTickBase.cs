using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
  /// <summary>
  /// Represents a base class for circular tick presenters.
  /// </summary>
  [DesignTimeVisible(false)]
  public abstract class CircularTickBase : TickBase {

    /// <summary>
    /// Calculates the major tick values.
    /// </summary>
    /// <param name="start">The start of the interval.</param>
    /// <param name="end">The end of the interval.</param>
    /// <param name="fullList">A full list of values.</param>
    /// <param name="maximumVisibility">The visibility of the tick at the maximum value.</param>
    /// <param name="minimumVisibility">The visibility of the tick at the minimum value.</param>
    /// <returns>The calculated interval values.</returns>
    internal DoubleCollection GetMajorTickValues(double start, double end, DoubleCollection fullList, TickVisibility maximumVisibility, TickVisibility minimumVisibility) {
      return CalculateIntervals(
        MajorInterval,
        MajorIntervalType,
        start, 
        end, 
        fullList,
        maximumVisibility,
        minimumVisibility
        );
    }

    /// <summary>
    /// Calculates the minor tick values that do not match a major tick value.
    /// </summary>
    /// <param name="start">The start of the interval.</param>
    /// <param name="end">The end of the interval.</param>
    /// <param name="fullList">A full list of values.</param>
    /// <returns>The calculated interval values.</returns>
    internal DoubleCollection GetAllTickValues(double start, double end, DoubleCollection fullList) {
      // The majors are computed with both end ticks suppressed. They serve only as the set of
      // values the minors must avoid.
      DoubleCollection majorValues = GetMajorTickValues(
        start, 
        end, 
        fullList, 
        TickVisibility.Never, 
        TickVisibility.Never
        );
      DoubleCollection minorIntervals = CalculateIntervals(
        MinorInterval,
        MinorIntervalType,
        start, 
        end, 
        fullList,
        TickVisibility.Never,
        TickVisibility.Never
        );

      // Minor values that coincide with a major value are dropped, so each position gets only one
      // tick.
      DoubleHelper.RemoveMatchingValues(minorIntervals, majorValues);
      return minorIntervals;
    }

    /// <summary>
    /// Calculates the interval values.
    /// </summary>
    /// <param name="interval">The interval to use.</param>
    /// <param name="intervalType">The type of interval.</param>
    /// <param name="start">The start of the interval.</param>
    /// <param name="end">The end of the interval.</param>
    /// <param name="fullList">A full list of values.</param>
    /// <param name="maximumVisibility">The visibility of the tick at the maximum value.</param>
    /// <param name="minimumVisibility">The visibility of the tick at the minimum value.</param>
    /// <returns>The calculated interval values.</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private DoubleCollection CalculateIntervals(double interval, IntervalType intervalType, double start, double end, DoubleCollection fullList, TickVisibility maximumVisibility, TickVisibility minimumVisibility) {
      // A zero interval would never move the value, so the stepping loops could not end.
      if (0d == interval)
        return null;
      bool isLogarithmic = (IntervalType.Logarithmic == intervalType) || ((IntervalType.Auto == intervalType) && IsLogarithmic);
      // With a logarithmic interval of 1, every power of the interval is 1, so the loops below
      // would never advance. No values are produced.
      if (isLogarithmic && (1d == interval))
        return null;
      if (double.IsNaN(interval)) {
        if (!isLogarithmic)
          return null;
        // A NaN interval is only meaningful on a logarithmic scale. There it means stepping by
        // powers of the scale's logarithmic base.
        interval = LogarithmicBase;
      }

      IntervalOrigin intervalOrigin = this.IntervalOrigin;
      double max = Maximum;
      double min = Minimum;

      double sweep = AlgorithmHelper.NormalizeAngle(SweepAngle);

      // A NaN bound means the values are unbounded on that side.
      if (double.IsNaN(start))
        start = double.NegativeInfinity;
      if (double.IsNaN(end))
        end = double.PositiveInfinity;
      // Reversed bounds are swapped, so start <= end below.
      if (start > end) {
        double temp = start;
        start = end;
        end = temp;
      }

      // Hide end ticks that are already present in the full list
      if (fullList != null) {
        // An end tick already present in the full list is hidden, so it is not drawn twice.
        if ((TickVisibility.Never != maximumVisibility) && fullList.Contains(max))
          maximumVisibility = TickVisibility.Never;
        if ((TickVisibility.Never != minimumVisibility) && fullList.Contains(min))
          minimumVisibility = TickVisibility.Never;
      }

      DoubleCollection list = new DoubleCollection();
      int count = 0;
      double value;

      if (IntervalOrigin.Minimum == intervalOrigin) {
        if (TickVisibility.Always == maximumVisibility)
          list.Add(max);
        // The minimum tick is added only when the normalized sweep is not zero.
        if ((TickVisibility.Never != minimumVisibility) && (0d != sweep))
          list.Add(min);

        // Step up from the minimum
        value = min;
        // Logarithmic steps are offsets of interval^count from the minimum. The first is
        // interval^0 = 1. For example, with min 0 and interval 10, the values are 1, 10, 100, and
        // so on.
        if (isLogarithmic)
          value += Math.Pow(interval, count++);
        do {
          // The ends are added, or not, by the visibility checks above. So only values strictly
          // inside the range are taken, plus the maximum when it is reached by stepping and the
          // visibility is OnInterval.
          if (((value > min) && (value < max)) || ((TickVisibility.OnInterval == maximumVisibility) && DoubleHelper.AreNearlyEqual(value, max))) {
            // Values outside [start, end] or already in the full list are skipped. This keeps the
            // caller's full list free of repeats.
            if ((value >= start) && (value <= end) && !DoubleHelper.ContainsValue(fullList, value))
              list.Add(value);
          }
          if (isLogarithmic)
            value = min + Math.Pow(interval, count++);
          else
            value += interval;
        } while (value <= max);
      }
      else if (IntervalOrigin.Maximum == intervalOrigin) {
        if (TickVisibility.Never != maximumVisibility)
          list.Add(max);
        if ((TickVisibility.Always == minimumVisibility) && (0d != sweep))
          list.Add(min);

        // Step down from the maximum
        value = max;
        if (isLogarithmic)
          value -= Math.Pow(interval, count++);
        do {
          if (((value > min) && (value < max)) || ((TickVisibility.OnInterval == minimumVisibility) && DoubleHelper.AreNearlyEqual(value, min) && (0d != sweep))) {
            if ((value >= start) && (value <= end) && !DoubleHelper.ContainsValue(fullList, value))
              list.Add(value);
          }
          if (isLogarithmic)
            value = max - Math.Pow(interval, count++);
          else
            value -= interval;
        } while (value >= min);
      }
      else if (IntervalOrigin.Zero == intervalOrigin) {
        if (TickVisibility.Always == maximumVisibility)
          list.Add(max);
        if ((TickVisibility.Always == minimumVisibility) && (0d != sweep))
          list.Add(min);

        // Step down from zero
        value = 0d;
        if (min <= 0d) {
          do {
            if (((value > min) && (value < max)) 
              || ((TickVisibility.OnInterval == maximumVisibility) && DoubleHelper.AreNearlyEqual(value, max)) 
              || ((TickVisibility.OnInterval == minimumVisibility) && DoubleHelper.AreNearlyEqual(value, min) && (0d != sweep))) {
              if ((value >= start) && (value <= end) && !DoubleHelper.ContainsValue(fullList, value))
                list.Add(value);
            }
            if (isLogarithmic)
              value = -Math.Pow(interval, count++);
            else
              value -= interval;
          } while (value >= min);
        }

        // Step up from zero
        if (max > 0d) {
          value = 0d;
          // The power counter restarts so the upward pass begins at interval^0 = 1 again.
          count = 0;
          do {
            // Zero was already visited by the downward loop when min <= 0. Skipping it here avoids
            // a duplicate and, for a logarithmic scale, avoids treating 0 as a power.
            if (0d != value) {
              if (((value > min) && (value < max)) 
                || ((TickVisibility.OnInterval == maximumVisibility) && DoubleHelper.AreNearlyEqual(value, max)) 
                || ((TickVisibility.OnInterval == minimumVisibility) && DoubleHelper.AreNearlyEqual(value, min) && (0d != sweep))) {
                if ((value >= start) && (value <= end) && !DoubleHelper.ContainsValue(fullList, value))
                  list.Add(value);
              }
            }
            if (isLogarithmic)
              value = Math.Pow(interval, count++);
            else
              value += interval;
          } while (value <= max);
        }
      }

      return list;
    }

    /// <summary>
    /// Calculates the angle of the specified value.
    /// </summary>
    /// <param name="value">The position from which to calculate angle.</param>
    /// <returns>The angle at which a specified value falls.</returns>
    protected double CalculateAngle(double value) {
      double min = Minimum;
      double max = Maximum;
      double start = StartAngle;
      double sweep = SweepAngle;
      // An empty range would divide by zero below. All values map to the start of the arc, or to
      // its end when reversed.
      if (min == max) {
        if (IsReversed)
          return AlgorithmHelper.NormalizeAngle(start + sweep);
        return AlgorithmHelper.NormalizeAngle(start);
      }

      // Values outside the range are clamped, so the angle never leaves the arc.
      if (value < min)
        value = min;
      else if (value > max)
        value = max;

      if (IsLogarithmic) {
        double logarithmicBase = LogarithmicBase;
        double result = 0d;
        // A value of 0 has no logarithm, so it maps to offset 0.
        if (0d != value) {
          // A minimum of 0 also has no logarithm, so the offset is scaled by log(max) alone. For
          // example, with min 1, max 1000, base 10, sweep 270 and value 10, the offset is 270 * (1
          // - 0) / (3 - 0) = 90.
          if (0d == min)
            result = sweep * Math.Log(value, logarithmicBase) / Math.Log(max, logarithmicBase);
          else
            result = sweep * (Math.Log(value, logarithmicBase) - Math.Log(min, logarithmicBase)) / (Math.Log(max, logarithmicBase) - Math.Log(min, logarithmicBase));
        }

        if (IsReversed)
          return AlgorithmHelper.NormalizeAngle(start + sweep - result);
        return AlgorithmHelper.NormalizeAngle(start + result);
      }

      // Degrees per unit of value. For example, with min 0, max 100 and sweep 270, the step is
      // 2.7, so a value of 25 sits 67.5 degrees from the start.
      double step = sweep / (max - min);
      if (IsReversed)
        return AlgorithmHelper.NormalizeAngle(start + ((max - value) * step));
      return AlgorithmHelper.NormalizeAngle(start + ((value - min) * step));
    }

    /// <summary>
    /// Gets the radius of the scale.
    /// </summary>
    protected double Radius {
      get {
        // The radius unit is resolved against half of the smaller of the actual width and height.
        return ((QuaneniaSoftware.Windows.Unit)GetValue(CircularScale.RadiusProperty)).GetPixels(Math.Min(ActualWidth / 2, ActualHeight / 2));
      }
    }

    /// <summary>
    /// Gets the extent to render the bar.
    /// </summary>
    protected double ScaleBarExtent {
      // The bar extent unit is resolved relative to the scale radius.
      get { return ScaleBase.GetBarExtent(this).GetPixels(Radius); }
    }

    /// <summary>
    /// Gets the start angle.
    /// </summary>
    protected double StartAngle {
      get { return (double)GetValue(CircularScale.StartAngleProperty); }
    }

    /// <summary>
    /// Gets the sweep angle.
    /// </summary>
    protected double SweepAngle {
      get { return (double)GetValue(CircularScale.SweepAngleProperty); }
    }
  }
}
