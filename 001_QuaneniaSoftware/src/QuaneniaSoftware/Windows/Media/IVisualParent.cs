using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Media
{
	/// <summary>
	/// Represents an object that can be the visual parent of other visuals.
	/// </summary>
	public interface IVisualParent
	{
		/// <summary>
		/// Adds the specified visual as a visual child.
		/// </summary>
		/// <param name="child">The child to add.</param>
		void AddVisualChild(Visual child);

		/// <summary>
		/// Removes the specified visual as a visual child.
		/// </summary>
		/// <param name="child">The child to remove.</param>
		void RemoveVisualChild(Visual child);
	}
}
