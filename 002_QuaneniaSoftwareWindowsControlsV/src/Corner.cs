namespace QuaneniaSoftware.Windows.Controls.Views {

	/// <summary>
	/// Names a corner of a <see cref="Book"/>. The compass names are the same corners as the
	/// positional ones.
	/// </summary>
	public enum Corner {
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		NorthWest = TopLeft,
		NorthEast = TopRight,
		SouthWest = BottomLeft,
		SouthEast = BottomRight
	}
}
