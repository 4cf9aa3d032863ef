namespace QuaneniaSoftware.Windows.Controls.Views {
	using QuaneniaSoftware.Windows.Controls.Views.Primitives;
	using System;
	using System.Collections.Specialized;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Shows its items as the pages of a book, two at a time, and turns a page when the user drags
	/// one of its corners or when <see cref="TurnToView"/> is called.
	/// </summary>
	/// <remarks>
	/// Spread <c>n</c> shows item <c>2n - 1</c> in the back slot (left, or top) and item <c>2n</c> in
	/// the front slot (right, or bottom).
	/// </remarks>
	public class Book : ItemsControl {

		/// <summary>
		/// The side of the square corner zones that start a drag, as a part of the page's shorter side.
		/// </summary>
		private const double CornerZoneFraction = 0.2;

		/// <summary>
		/// The time a turn takes to complete or fall back once released.
		/// </summary>
		private static readonly Duration TurnDuration = new Duration(TimeSpan.FromSeconds(0.4));

		/// <summary>
		/// Identifies the Orientation dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Book), new FrameworkPropertyMetadata(Orientation.Horizontal, new PropertyChangedCallback(Book.OnOrientationChanged)));

		/// <summary>
		/// Identifies the PageTurnStarted routed event.
		/// </summary>
		public static readonly RoutedEvent PageTurnStartedEvent = EventManager.RegisterRoutedEvent("PageTurnStarted", RoutingStrategy.Bubble, typeof(BookPageRoutedEventHandler), typeof(Book));

		/// <summary>
		/// Identifies the PageTurned routed event.
		/// </summary>
		public static readonly RoutedEvent PageTurnedEvent = EventManager.RegisterRoutedEvent("PageTurned", RoutingStrategy.Bubble, typeof(BookPageRoutedEventHandler), typeof(Book));

		/// <summary>
		/// The point the turning corner is at; animated when a turn completes or falls back.
		/// </summary>
		private static readonly DependencyProperty TurnPointProperty = DependencyProperty.Register("TurnPoint", typeof(Point), typeof(Book), new FrameworkPropertyMetadata(new Point(), new PropertyChangedCallback(Book.OnTurnPointChanged)));

		private BookPageFlipData flip;
		private BookPageTransformData lastTransform;
		private bool isDragging;

		static Book() {
			ItemsPanelTemplate itemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
			itemsPanel.Seal();
			ItemsControl.ItemsPanelProperty.OverrideMetadata(typeof(Book), new FrameworkPropertyMetadata(itemsPanel));
			Control.BackgroundProperty.OverrideMetadata(typeof(Book), new FrameworkPropertyMetadata(Brushes.Transparent));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Book"/> class.
		/// </summary>
		public Book() {
			this.ItemContainerGenerator.StatusChanged += this.OnGeneratorStatusChanged;
		}

		/// <summary>
		/// Occurs when a page starts to turn.
		/// </summary>
		public event BookPageRoutedEventHandler PageTurnStarted {
			add { this.AddHandler(PageTurnStartedEvent, value); }
			remove { this.RemoveHandler(PageTurnStartedEvent, value); }
		}

		/// <summary>
		/// Occurs when a page has turned to the next or previous spread.
		/// </summary>
		public event BookPageRoutedEventHandler PageTurned {
			add { this.AddHandler(PageTurnedEvent, value); }
			remove { this.RemoveHandler(PageTurnedEvent, value); }
		}

		/// <summary>
		/// Gets or sets whether the pages lie side by side (back page left) or one above the other (back page on top).
		/// </summary>
		public Orientation Orientation {
			get { return (Orientation)this.GetValue(OrientationProperty); }
			set { this.SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Gets the index of the spread shown, from 0 to half the item count.
		/// </summary>
		public int ViewIndex { get; private set; }

		/// <summary>
		/// Gets the spread a turn started by <see cref="TurnToView"/> goes to, or null.
		/// </summary>
		internal int? PendingViewIndex { get; private set; }

		/// <summary>
		/// Gets the index of the item shown in the back slot.
		/// </summary>
		internal int SelectedBackIndex => 2 * this.ViewIndex - 1;

		/// <summary>
		/// Gets the index of the item shown in the front slot.
		/// </summary>
		internal int SelectedFrontIndex => 2 * this.ViewIndex;

		/// <summary>
		/// Returns the indexes of the back and front items of a spread.
		/// </summary>
		internal int[] ViewIndexToItemIndexes(int viewIndex) => new[] { 2 * viewIndex - 1, 2 * viewIndex };

		/// <summary>
		/// Returns the page at the specified item index, or null outside the book.
		/// </summary>
		internal BookPage GetPageByIndex(int index) {
			if (index < 0 || index >= this.Items.Count) return null;
			return this.ItemContainerGenerator.ContainerFromIndex(index) as BookPage;
		}

		/// <summary>
		/// Turns the pages, animated, to the specified spread.
		/// </summary>
		/// <param name="viewIndex">The index of the spread to show.</param>
		public void TurnToView(int viewIndex) {
			viewIndex = Math.Max(0, Math.Min(viewIndex, this.Items.Count / 2));
			if (viewIndex == this.ViewIndex || this.flip != null) return;

			this.PendingViewIndex = viewIndex;
			if (!this.StartTurn(viewIndex > this.ViewIndex ? Corner.BottomRight : Corner.TopLeft)) {
				this.ViewIndex = viewIndex;
				this.PendingViewIndex = null;
				this.UpdatePages();
				return;
			}
			this.FinishTurn(true);
		}

		protected override DependencyObject GetContainerForItemOverride() {
			return new BookPage();
		}

		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is BookPage;
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e) {
			base.OnItemsChanged(e);
			this.EndTurn(false);
			this.ViewIndex = Math.Min(this.ViewIndex, this.Items.Count / 2);
			this.UpdatePages();
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			base.OnRenderSizeChanged(sizeInfo);
			this.EndTurn(false);
			this.UpdatePages();
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			if (e.Handled || this.flip != null) return;

			Point position = e.GetPosition(this);
			Corner? corner = this.GetCornerAt(position);
			if (corner == null || !this.StartTurn(corner.Value)) return;

			this.isDragging = true;
			this.CaptureMouse();
			this.SetValue(TurnPointProperty, position);
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (this.isDragging) this.SetValue(TurnPointProperty, e.GetPosition(this));
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			if (this.IsMouseCaptured) this.ReleaseMouseCapture();
		}

		protected override void OnLostMouseCapture(MouseEventArgs e) {
			base.OnLostMouseCapture(e);
			if (!this.isDragging) return;
			this.isDragging = false;

			// Complete when the corner was let go past the spine
			BookPageFlipData data = this.flip;
			Point near = data.NearestEdgePoint;
			Point last = this.lastTransform.ConstrainedMousePosition;
			bool complete = data.IsHorizontal
				? (last.X - data.PageWidth) * (near.X - data.PageWidth) < 0
				: (last.Y - data.PageHeight) * (near.Y - data.PageHeight) < 0;
			this.FinishTurn(complete);
		}

		/// <summary>
		/// Returns the corner whose zone holds the specified point, or null.
		/// </summary>
		private Corner? GetCornerAt(Point point) {
			bool horizontal = this.Orientation == Orientation.Horizontal;
			double pageWidth = horizontal ? this.ActualWidth / 2 : this.ActualWidth;
			double pageHeight = horizontal ? this.ActualHeight : this.ActualHeight / 2;
			double zone = Math.Min(pageWidth, pageHeight) * CornerZoneFraction;

			bool left = point.X <= zone;
			bool right = point.X >= this.ActualWidth - zone;
			bool top = point.Y <= zone;
			bool bottom = point.Y >= this.ActualHeight - zone;

			if (top && left) return Corner.TopLeft;
			if (top && right) return Corner.TopRight;
			if (bottom && left) return Corner.BottomLeft;
			if (bottom && right) return Corner.BottomRight;
			return null;
		}

		/// <summary>
		/// Starts turning the page at the specified corner; false when there is no page to turn there.
		/// </summary>
		private bool StartTurn(Corner corner) {
			if (this.ActualWidth <= 0 || this.ActualHeight <= 0) return false;

			BookPageFlipData data = BookPageFlipData.Create(this, corner);
			if (!data.IsValid) return false;

			this.flip = data;
			data.PrepareTargetState();

			// The reverse page's origin sits on the grabbed corner
			Canvas.SetLeft(data.ReversePage, data.NearestEdgePoint.X - data.ReversePageOrigin.X);
			Canvas.SetTop(data.ReversePage, data.NearestEdgePoint.Y - data.ReversePageOrigin.Y);
			if (data.RevealedPage != null) Panel.SetZIndex(data.RevealedPage, 1);
			Panel.SetZIndex(data.ObversePage, 2);
			Panel.SetZIndex(data.ReversePage, 3);

			this.SetValue(TurnPointProperty, data.NearestEdgePoint);
			this.ApplyTurn(data.NearestEdgePoint);

			this.RaiseEvent(new BookPageRoutedEventArgs(PageTurnStartedEvent, this, data.ActiveCorner, data.ObversePage.Face));
			return true;
		}

		/// <summary>
		/// Clips and moves the pages of the turn for the corner at the specified point.
		/// </summary>
		private void ApplyTurn(Point point) {
			BookPageFlipData data = this.flip;
			if (data == null) return;

			BookPageTransformData transform = BookPageTransformData.Calculate(data, point, false);
			this.lastTransform = transform;

			data.ObversePage.Clip = transform.ObversePageClip.ToPathGeometry();
			if (data.RevealedPage != null) data.RevealedPage.Clip = transform.RevealedPageClip.GetPathGeometry();
			data.ReversePage.Clip = transform.ReversePageClip.GetPathGeometry();
			data.ReversePage.RenderTransform = transform.ReversePageRenderTransform;
		}

		/// <summary>
		/// Moves the corner to the opposite edge (complete) or back to its own edge, then ends the turn.
		/// </summary>
		private void FinishTurn(bool complete) {
			BookPageFlipData data = this.flip;
			PointAnimation animation = new PointAnimation(complete ? data.OppositeEdgePoint : data.NearestEdgePoint, TurnDuration);
			animation.Completed += (sender, e) => {
				if (this.flip == data) this.EndTurn(complete);
			};
			this.BeginAnimation(TurnPointProperty, animation);
		}

		/// <summary>
		/// Ends the running turn, if any, committing the new spread when complete.
		/// </summary>
		private void EndTurn(bool complete) {
			BookPageFlipData data = this.flip;
			if (data == null) return;

			if (complete) this.ViewIndex = this.PendingViewIndex ?? (this.ViewIndex + (data.ObversePage.Face == BookPageFace.Front ? 1 : -1));
			this.PendingViewIndex = null;
			this.isDragging = false;
			this.flip = null;
			this.lastTransform = null;
			this.BeginAnimation(TurnPointProperty, null);
			this.UpdatePages();

			if (complete) this.RaiseEvent(new BookPageRoutedEventArgs(PageTurnedEvent, this, data.ActiveCorner, data.ObversePage.Face));
		}

		/// <summary>
		/// Lays the pages out at rest: the two pages of the spread in their slots, the others hidden.
		/// </summary>
		private void UpdatePages() {
			bool horizontal = this.Orientation == Orientation.Horizontal;
			double pageWidth = horizontal ? this.ActualWidth / 2 : this.ActualWidth;
			double pageHeight = horizontal ? this.ActualHeight : this.ActualHeight / 2;
			int backIndex = this.SelectedBackIndex;
			int frontIndex = this.SelectedFrontIndex;

			for (int index = 0; index < this.Items.Count; index++) {
				BookPage page = this.GetPageByIndex(index);
				if (page == null) continue;

				bool frontSlot = (index % 2 == 0);
				page.Width = pageWidth;
				page.Height = pageHeight;
				Canvas.SetLeft(page, (frontSlot && horizontal) ? pageWidth : 0);
				Canvas.SetTop(page, (frontSlot && !horizontal) ? pageHeight : 0);
				Panel.SetZIndex(page, 0);
				page.Visibility = (index == backIndex || index == frontIndex) ? Visibility.Visible : Visibility.Hidden;
				page.ClearValue(UIElement.ClipProperty);
				page.ClearValue(UIElement.RenderTransformProperty);
			}
		}

		private void OnGeneratorStatusChanged(object sender, EventArgs e) {
			if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated) this.UpdatePages();
		}

		private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Book book = (Book)d;
			book.EndTurn(false);
			book.UpdatePages();
		}

		private static void OnTurnPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((Book)d).ApplyTurn((Point)e.NewValue);
		}
	}
}
