namespace QuaneniaSoftware.Windows.Controls.Gauge;

using System;
using System.Windows.Media;

internal static class DoubleHelper
{
	/// <summary>
	/// Determines whether two <see cref="Double"/> values are approximately equal.
	/// </summary>
	/// <param name="first">The first value.</param>
	/// <param name="second">The second value.</param>
	/// <returns>
	/// <c>true</c> if the two <see cref="Double"/> values are approximately equal; otherwise, <c>false</c>.
	/// </returns>
	public static bool AreNearlyEqual(double first, double second)
	{
		// Exact equality is checked first, so identical infinities match; their difference would
		// be NaN and fail the range test.
		if (first == second)
			return true;

		// The tolerance grows with the magnitude of the inputs: the summed absolute values plus
		// 10, times double epsilon. Two values near zero may therefore differ by about 2.2e-15 and
		// still count as equal.
		double tolerance = ((Math.Abs(first) + Math.Abs(second)) + 10.0) * 2.2204460492503131E-16;
		double difference = first - second;
		return ((-tolerance < difference) && (tolerance > difference));
	}

	/// <summary>
	/// Determines whether a double collection contains a specific value.
	/// </summary>
	public static bool ContainsValue(DoubleCollection? collection, double value)
	{
		// A null collection is treated as empty, so this returns false.
		if (collection is not null)
		{
			foreach (double val in collection)
			{
				if (DoubleHelper.AreNearlyEqual(val, value))
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Removes the all the elements from a double collection that occur in another double collection.
	/// </summary>
	/// <param name="collection">The double collection to remove values from.</param>
	/// <param name="valuesCollection">The double collection that contains the values to remove.</param>
	/// <returns>
	/// <c>true</c> if any values were removed from <paramref name="collection"/>; otherwise, <c>false</c>.
	/// </returns>
	public static bool RemoveMatchingValues(DoubleCollection collection, DoubleCollection? valuesCollection)
	{
		var result = false;

		// A null or empty list of values, or a null target, leaves the target untouched and
		// returns false.
		if (valuesCollection is not null &&
			valuesCollection.Count > 0 &&
			collection is not null)
		{
			// Iterate over the collection in reverse because elements are being removed
			var i = collection.Count - 1;
			while (i >= 0)
			{
				if (DoubleHelper.ContainsValue(valuesCollection, collection[i]))
				{
					// Every element near any listed value is removed, including duplicates,
					// because the scan continues after each match.
					collection.RemoveAt(i);
					result = true;
				}

				i--;
			}
		}

		return result;
	}
}
