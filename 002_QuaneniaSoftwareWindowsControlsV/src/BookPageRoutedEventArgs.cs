namespace QuaneniaSoftware.Windows.Controls.Views {
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
    
    /// <summary>
	/// Represents routed event arguments that contain information about a <see cref="BookPage"/> animation event that is occurring.
	/// </summary>
    public class BookPageRoutedEventArgs : RoutedEventArgs {
		
		/// <summary>
		/// Set once by the constructor, since the property setter is private, so handlers all read
		/// the same corner.
		/// </summary>
		private Corner corner;
		/// <summary>
		/// Like the corner, this is fixed at construction and cannot be changed by a handler
		/// further along the route.
		/// </summary>
		private BookPageFace face;

        /// <summary>
		/// Initializes a new instance of the <see cref="BookPageRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The routed event identifier for this instance of the BookPageRoutedEventArgs class.</param>
        /// <param name="source">The object where the event handler is attached.</param>
		/// <param name="corner">The corner that is being animated.</param>
		/// <param name="face">The face of the page (while viewing the <see cref="Book"/>) where the animation is occurring.</param>
		public BookPageRoutedEventArgs(RoutedEvent routedEvent, object source, Corner corner, BookPageFace face)
            : base(routedEvent, source) {
			// Goes through the private setters rather than the fields, so any logic later added to
			// a setter also runs here.
			this.Corner = corner;
			this.Face = face;
		}

		/// <summary>
		/// Gets the corner that is being animated.
		/// </summary>
		/// <value>The corner that is being animated.</value>
		public Corner Corner {
			get { return corner; }
			private set { corner = value; }
		}

		/// <summary>
		/// Gets the face of the page (while viewing the <see cref="Book"/>) where the animation is occurring.
		/// </summary>
		/// <value>The face of the page (while viewing the <see cref="Book"/>) where the animation is occurring.</value>
		public BookPageFace Face {
			get { return face; }
			private set { face = value; }
		}
	}

}
