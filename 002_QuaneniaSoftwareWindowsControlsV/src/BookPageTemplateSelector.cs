namespace QuaneniaSoftware.Windows.Controls.Views {
    using System.Windows;
	using System.Windows.Controls;
    
    /// <summary>
    /// Selects a <see cref="DataTemplate"/> for a <see cref="System.Windows.Controls.ContentPresenter"/> based on the content type.
    /// </summary>
	public class BookPageTemplateSelector : DataTemplateSelector {
		
		private DataTemplate backFacingPageTemplate;
		private DataTemplate firstPageTemplate;
		private DataTemplate frontFacingPageTemplate;
		private DataTemplate lastPageTemplate;
		
		/// <summary>
		/// Gets the <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is facing away from the viewer.
		/// </summary>
		/// <value>The <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is facing away from the viewer.</value>
		public DataTemplate BackFacingPageTemplate {
			get { return backFacingPageTemplate; }
			set { backFacingPageTemplate = value; }
		}

		/// <summary>
		/// Gets the <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is the first page or is a <see langword="null"/> reference.
		/// </summary>
		/// <value>The <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is the first page or is a <see langword="null"/> reference.</value>
		public DataTemplate FirstPageTemplate {
			get { return firstPageTemplate; }
			set { firstPageTemplate = value; }
		}

		/// <summary>
		/// Gets the <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is facing towards the viewer.
		/// </summary>
		/// <value>The <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is facing towards the viewer.</value>
		public DataTemplate FrontFacingPageTemplate {
			get { return frontFacingPageTemplate; }
			set { frontFacingPageTemplate = value; }
		}

		/// <summary>
		/// Gets the <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is the last page or is a <see langword="null"/> reference.
		/// </summary>
		/// <value>The <see cref="DataTemplate"/> used when the <see cref="BookPage"/> is the last page or is a <see langword="null"/> reference.</value>
		public DataTemplate LastPageTemplate {
			get { return lastPageTemplate; }
			set { lastPageTemplate = value; }
		}
		
		/// <summary>
		/// When overridden in a derived class, returns a <see cref="DataTemplate"/> based on custom logic.
		/// </summary>
		/// <param name="item">The data object for which to select the template.</param>
		/// <param name="container">The data-bound object.</param>
		/// <returns>Returns a <see cref="DataTemplate"/> or <see langword="null"/>. The default value is <see langword="null"/>.</returns>
		public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container) {
			// Try to get the content presenter
			ContentPresenter contentPresenter = container as ContentPresenter;
			BookPage page = container as BookPage;
			
			// If the content presenter was found, its templated parent will be the book page
			if (page == null) 
				if (contentPresenter != null) 
					page = contentPresenter.TemplatedParent as BookPage;
				
			// Return the template
			if (page != null) {
				// Stays null until a set template is found; an unset first or last template falls
				// through to the next check instead of ending the search.
				DataTemplate template = null;

				// If the page is the first or last...
				if (page.IsFirstPage) 
					template = FirstPageTemplate;
				// Only reached when the first-page template is missing or the page is not first,
				// so a page that is both first and last prefers the first-page template.
				if ((template == null) && (page.IsLastPage)) 
					template = LastPageTemplate;
				if (template == null)
					template = (page.Face == BookPageFace.Back ? BackFacingPageTemplate : FrontFacingPageTemplate);
				// May be null when no matching template is set, leaving the content presenter to
				// fall back on its default presentation of the content.
				return template;
			}
			else
				return null;
		}
	
	}

}
