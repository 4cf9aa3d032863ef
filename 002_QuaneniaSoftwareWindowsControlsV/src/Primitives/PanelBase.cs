namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Provides the base class of the animated panels: the derived panel computes a target rectangle
	/// for each child, and the base moves each child from its old rectangle to its new one.
	/// </summary>
	public abstract class PanelBase : Panel {

		/// <summary>
		/// The time a child takes to move to a new target rectangle.
		/// </summary>
		private static readonly Duration AnimationDuration = new Duration(TimeSpan.FromSeconds(0.3));

		private static readonly DependencyProperty ArrangeXAnimatedProperty = DependencyProperty.RegisterAttached("ArrangeXAnimated", typeof(double), typeof(PanelBase), new FrameworkPropertyMetadata(0d, OnArrangeAnimatedChanged));

		private static readonly DependencyProperty ArrangeYAnimatedProperty = DependencyProperty.RegisterAttached("ArrangeYAnimated", typeof(double), typeof(PanelBase), new FrameworkPropertyMetadata(0d, OnArrangeAnimatedChanged));

		private static readonly DependencyProperty ArrangeWidthAnimatedProperty = DependencyProperty.RegisterAttached("ArrangeWidthAnimated", typeof(double), typeof(PanelBase), new FrameworkPropertyMetadata(0d, OnArrangeAnimatedChanged));

		private static readonly DependencyProperty ArrangeHeightAnimatedProperty = DependencyProperty.RegisterAttached("ArrangeHeightAnimated", typeof(double), typeof(PanelBase), new FrameworkPropertyMetadata(0d, OnArrangeAnimatedChanged));

		private static readonly DependencyProperty ArrangeStateProperty = DependencyProperty.RegisterAttached("ArrangeState", typeof(ArrangeState), typeof(PanelBase), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		private static readonly DependencyProperty LastArrangeRectProperty = DependencyProperty.RegisterAttached("LastArrangeRect", typeof(Rect?), typeof(PanelBase), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

		/// <summary>
		/// Gets or sets whether a global layout property changed, so that the next arrange moves the
		/// children without animation.
		/// </summary>
		protected bool IsLayoutUpdatePending { get; set; }

		/// <summary>
		/// Measures the specified elements.
		/// </summary>
		/// <param name="elements">The elements to measure.</param>
		/// <param name="availableSize">The available space.</param>
		/// <returns>The desired <see cref="Size"/>.</returns>
		public abstract Size MeasureElements(IList<UIElement> elements, Size availableSize);

		/// <summary>
		/// Computes the target rectangle of each element and stores it with <see cref="SetArrangeState"/>.
		/// </summary>
		/// <param name="elements">The elements to arrange.</param>
		/// <param name="finalSize">The final size of the panel.</param>
		/// <returns>The arranged <see cref="Size"/>.</returns>
		public abstract Size ArrangeElements(IList<UIElement> elements, Size finalSize);

		/// <summary>
		/// Measures the children through <see cref="MeasureElements"/>.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			return this.MeasureElements(new UIElementCollectionWrapper(this.InternalChildren), availableSize);
		}

		/// <summary>
		/// Arranges the children at their current animated rectangles, starting an animation for each
		/// child whose target rectangle changed.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			Size result = this.ArrangeElements(new UIElementCollectionWrapper(this.InternalChildren), finalSize);

			foreach (UIElement child in this.InternalChildren) {
				if (child == null) continue;

				ArrangeState state = GetArrangeState(child);
				if (state == null) {
					child.Arrange(new Rect(finalSize));
					continue;
				}

				Rect target = state.ArrangeRect;
				Rect? last = (Rect?)child.GetValue(LastArrangeRectProperty);
				if ((last == null) || state.IsLayoutUpdatePending) {
					child.SetValue(LastArrangeRectProperty, target);
					MoveTo(child, ArrangeXAnimatedProperty, target.X, false);
					MoveTo(child, ArrangeYAnimatedProperty, target.Y, false);
					MoveTo(child, ArrangeWidthAnimatedProperty, target.Width, false);
					MoveTo(child, ArrangeHeightAnimatedProperty, target.Height, false);
				}
				else if (last.Value != target) {
					child.SetValue(LastArrangeRectProperty, target);
					MoveTo(child, ArrangeXAnimatedProperty, target.X, true);
					MoveTo(child, ArrangeYAnimatedProperty, target.Y, true);
					MoveTo(child, ArrangeWidthAnimatedProperty, target.Width, true);
					MoveTo(child, ArrangeHeightAnimatedProperty, target.Height, true);
				}

				child.Arrange(new Rect(
					(double)child.GetValue(ArrangeXAnimatedProperty),
					(double)child.GetValue(ArrangeYAnimatedProperty),
					Math.Max(0, GetArrangeWidthAnimated(child)),
					Math.Max(0, GetArrangeHeightAnimated(child))));
			}

			return result;
		}

		/// <summary>
		/// Moves an animated value to its target, either at once or with an animation from the current value.
		/// </summary>
		private static void MoveTo(UIElement element, DependencyProperty property, double value, bool animate) {
			if (animate) {
				element.BeginAnimation(property, new DoubleAnimation(value, AnimationDuration));
			}
			else {
				element.BeginAnimation(property, null);
				element.SetValue(property, value);
			}
		}

		/// <summary>
		/// Lays the child out again on each frame of its animation.
		/// </summary>
		private static void OnArrangeAnimatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(VisualTreeHelper.GetParent(d) as PanelBase)?.InvalidateArrange();
		}

		/// <summary>
		/// Returns the arrange state of the specified element, or null when none is set.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The <see cref="ArrangeState"/> of the element.</returns>
		public static ArrangeState GetArrangeState(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (ArrangeState)element.GetValue(ArrangeStateProperty);
		}

		/// <summary>
		/// Sets the arrange state of the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The <see cref="ArrangeState"/> of the element.</param>
		public static void SetArrangeState(UIElement element, ArrangeState value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(ArrangeStateProperty, value);
		}

		/// <summary>
		/// Returns the current animated width of the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The animated width.</returns>
		public static double GetArrangeWidthAnimated(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(ArrangeWidthAnimatedProperty);
		}

		/// <summary>
		/// Returns the current animated height of the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The animated height.</returns>
		public static double GetArrangeHeightAnimated(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(ArrangeHeightAnimatedProperty);
		}
	}
}
