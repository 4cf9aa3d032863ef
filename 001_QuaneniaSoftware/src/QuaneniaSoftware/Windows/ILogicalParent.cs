namespace QuaneniaSoftware.Windows
{
	/// <summary>
	/// Represents an object that can be the logical parent of other objects.
	/// </summary>
	public interface ILogicalParent
	{
		/// <summary>
		/// Adds the specified object as a logical child.
		/// </summary>
		/// <param name="child">The child to add.</param>
		void AddLogicalChild(object child);

		/// <summary>
		/// Removes the specified object as a logical child.
		/// </summary>
		/// <param name="child">The child to remove.</param>
		void RemoveLogicalChild(object child);
	}
}
