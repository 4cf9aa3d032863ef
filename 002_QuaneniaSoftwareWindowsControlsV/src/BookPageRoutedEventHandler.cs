namespace QuaneniaSoftware.Windows.Controls.Views {

	/// <summary>
	/// Represents the method that handles the page events of a <see cref="Book"/>.
	/// </summary>
	/// <param name="sender">The object where the handler is attached.</param>
	/// <param name="e">The event data.</param>
	public delegate void BookPageRoutedEventHandler(object sender, BookPageRoutedEventArgs e);
}
