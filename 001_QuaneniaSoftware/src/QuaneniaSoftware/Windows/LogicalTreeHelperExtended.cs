using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.Windows
{
	/// <summary>
	/// Provides helper methods for logical trees.
	/// </summary>
	public static class LogicalTreeHelperExtended
	{
		/// <summary>
		/// Merges an enumerator of logical children with further children.
		/// </summary>
		/// <param name="first">The first enumerator, which may be <c>null</c>.</param>
		/// <param name="more">Further children: an <see cref="IEnumerable"/> gives its items, another object itself; <c>null</c> is skipped.</param>
		/// <returns>An enumerator over all children.</returns>
		public static IEnumerator Merge(IEnumerator first, params object[] more)
		{
			List<object> children = new List<object>();
			if (first != null)
			{
				while (first.MoveNext())
					children.Add(first.Current);
			}
			if (more != null)
			{
				foreach (object item in more)
				{
					if (item == null) continue;
					IEnumerable items = item as IEnumerable;
					if (items != null)
					{
						foreach (object child in items)
							children.Add(child);
					}
					else
						children.Add(item);
				}
			}
			return children.GetEnumerator();
		}
	}
}
