namespace QuaneniaSoftware.Windows.Controls.Views {
    using System.Windows;
	using System.Windows.Controls;
    
    /// <summary>
	/// Selects a <see cref="Style"/> for a <see cref="BookPage"/> based on the <see cref="Book"/> state.
    /// </summary>
	public class BookPageStyleSelector : StyleSelector {
		
		private Style backFacingPageStyle;
		private Style firstPageStyle;
		private Style frontFacingPageStyle;
		private Style lastPageStyle;
		
		/// <summary>
		/// Gets the <see cref="Style"/> used when the <see cref="BookPage"/> is facing away from the viewer.
		/// </summary>
		/// <value>The <see cref="Style"/> used when the <see cref="BookPage"/> is facing away from the viewer.</value>
		public Style BackFacingPageStyle {
			get { return backFacingPageStyle; }
			set { backFacingPageStyle = value; }
		}
		
		/// <summary>
		/// Gets the <see cref="Style"/> used when the <see cref="BookPage"/> is the first page or is a <see langword="null"/> reference.
		/// </summary>
		/// <value>The <see cref="Style"/> used when the <see cref="BookPage"/> is the first page or is a <see langword="null"/> reference.</value>
		public Style FirstPageStyle {
			get { return firstPageStyle; }
			set { firstPageStyle = value; }
		}

		/// <summary>
		/// Gets the <see cref="Style"/> used when the <see cref="BookPage"/> is facing towards the viewer.
		/// </summary>
		/// <value>The <see cref="Style"/> used when the <see cref="BookPage"/> is facing towards the viewer.</value>
		public Style FrontFacingPageStyle {
			get { return frontFacingPageStyle; }
			set { frontFacingPageStyle = value; }
		}

		/// <summary>
		/// Gets the <see cref="Style"/> used when the <see cref="BookPage"/> is the last page or is a <see langword="null"/> reference.
		/// </summary>
		/// <value>The <see cref="Style"/> used when the <see cref="BookPage"/> is the last page or is a <see langword="null"/> reference.</value>
		public Style LastPageStyle {
			get { return lastPageStyle; }
			set { lastPageStyle = value; }
		}
		
		/// <summary>
		/// When overridden in a derived class, returns a <see cref="Style"/> based on custom logic.
		/// </summary>
		/// <param name="item">The data object for which to select the style.</param>
		/// <param name="container">The data-bound object.</param>
		/// <returns>Returns a <see cref="Style"/> or <see langword="null"/>. The default value is <see langword="null"/>.</returns>
		public override Style SelectStyle(object item, System.Windows.DependencyObject container) { 
			// Try to get the content presenter
			ContentPresenter contentPresenter = container as ContentPresenter;
			// A page may be the container itself, or it may be reached through the content
			// presenter of its template below.
			BookPage page = container as BookPage;
			
			// If the content presenter was found, its templated parent will be the book page
			if (page == null) 
				if (contentPresenter != null) 
					page = contentPresenter.TemplatedParent as BookPage;
				
			// Return the style
			if (page != null) {
				// Stays null when no first-page or last-page style is set, so that the face-based
				// choice is used as the fallback.
				Style style = null;

				// Handle first, last and outer most pages
				if (page.IsFirstPage) 
					style = FirstPageStyle;
				// A first page with no first-page style may still take the last-page style if it
				// is also the last page, as with a single page.
				if ((style == null) && (page.IsLastPage)) 
					style = LastPageStyle;
				if (style == null)
					style = (page.Face == BookPageFace.Back ? BackFacingPageStyle : FrontFacingPageStyle);
				// This may still be null when the matching face style is unset, and WPF then
				// applies no selected style.
				return style;
			}
			else
				return null;
		}
	
	}

}
