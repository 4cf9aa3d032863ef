namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
	using System.Windows;

	/// <summary>
	/// Holds the arrangement a <see cref="PanelBase"/> computed for one of its child elements.
	/// </summary>
	public class ArrangeState {

		/// <summary>
		/// Initializes a new instance of the <see cref="ArrangeState"/> class.
		/// </summary>
		/// <param name="element">The element being arranged.</param>
		/// <param name="isHidden">Whether the element is hidden.</param>
		/// <param name="isLayoutUpdatePending">Whether cached animations should not be applied if possible.</param>
		public ArrangeState(UIElement element, bool isHidden, bool isLayoutUpdatePending) {
			this.Element = element;
			this.IsHidden = isHidden;
			this.IsLayoutUpdatePending = isLayoutUpdatePending;
		}

		/// <summary>
		/// Gets or sets the target rectangle of the element.
		/// </summary>
		public Rect ArrangeRect { get; set; }

		/// <summary>
		/// Gets the element being arranged.
		/// </summary>
		public UIElement Element { get; }

		/// <summary>
		/// Gets whether the element is hidden.
		/// </summary>
		public bool IsHidden { get; }

		/// <summary>
		/// Gets whether the element moves to its target without animation.
		/// </summary>
		public bool IsLayoutUpdatePending { get; }
	}
}
