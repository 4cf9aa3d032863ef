using System;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows
{
	/// <summary>
	/// Provides helper methods for visual trees.
	/// </summary>
	public static class VisualTreeHelperExtended
	{
		/// <summary>
		/// Returns the nearest visual ancestor of the specified type.
		/// </summary>
		/// <param name="start">The object whose ancestors are searched; it is not itself a result.</param>
		/// <param name="type">The type of the ancestor.</param>
		/// <returns>The ancestor, or <c>null</c> if none is found.</returns>
		public static DependencyObject GetAncestor(DependencyObject start, Type type)
		{
			if (start == null || type == null) return null;
			DependencyObject current = VisualTreeHelper.GetParent(start);
			while (current != null)
			{
				if (type.IsInstanceOfType(current))
					return current;
				current = VisualTreeHelper.GetParent(current);
			}
			return null;
		}
	}
}
