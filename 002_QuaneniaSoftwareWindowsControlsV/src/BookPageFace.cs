namespace QuaneniaSoftware.Windows.Controls.Views {

	/// <summary>
	/// Names the face of a <see cref="BookPage"/> as seen by the viewer.
	/// </summary>
	public enum BookPageFace {
		Back,
		Front
	}
}
