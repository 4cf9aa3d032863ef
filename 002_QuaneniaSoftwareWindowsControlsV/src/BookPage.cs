namespace QuaneniaSoftware.Windows.Controls.Views {
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Represents a page of a <see cref="Book"/>. Its role (first, last, face) follows from its
	/// index in the book, read each time, so that it is known when the style selector runs.
	/// </summary>
	public class BookPage : ContentControl {

		/// <summary>
		/// Gets whether the page is the first page of its book.
		/// </summary>
		public bool IsFirstPage {
			get { return this.GetIndex(out _) == 0; }
		}

		/// <summary>
		/// Gets whether the page is the last page of its book.
		/// </summary>
		public bool IsLastPage {
			get {
				int index = this.GetIndex(out ItemsControl owner);
				return (owner != null) && (index >= 0) && (index == owner.Items.Count - 1);
			}
		}

		/// <summary>
		/// Gets the face of the page: pages at even indexes face the viewer.
		/// </summary>
		public BookPageFace Face {
			get {
				int index = this.GetIndex(out _);
				return (index >= 0 && index % 2 == 0) ? BookPageFace.Front : BookPageFace.Back;
			}
		}

		/// <summary>
		/// Returns the index of the page in its owning book, or -1 when it has none.
		/// </summary>
		private int GetIndex(out ItemsControl owner) {
			owner = ItemsControl.ItemsControlFromItemContainer(this);
			return (owner == null) ? -1 : owner.ItemContainerGenerator.IndexFromContainer(this);
		}

		/// <summary>
		/// Shows the page whole, without clip or transform, ready for a turn.
		/// </summary>
		internal void PrepareTargetState() {
			this.Visibility = Visibility.Visible;
			this.ClearValue(UIElement.ClipProperty);
			this.ClearValue(UIElement.RenderTransformProperty);
		}
	}
}
