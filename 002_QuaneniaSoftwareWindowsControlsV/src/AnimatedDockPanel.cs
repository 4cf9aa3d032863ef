#define CODE_ANALYSIS

namespace QuaneniaSoftware.Windows.Controls.Views {
	using QuaneniaSoftware.Windows.Controls.Views.Primitives;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	
	/// <summary>
	/// Lays out the child elements that surround the panel.
	/// </summary>
	public class AnimatedDockPanel : PanelBase {
		
		/// <summary>
		/// Identifies the Dock dependency property.
		/// </summary>
		public static readonly DependencyProperty DockProperty = DependencyProperty.RegisterAttached("Dock", typeof(Dock), typeof(AnimatedDockPanel), new FrameworkPropertyMetadata(Dock.Left, new PropertyChangedCallback(AnimatedDockPanel.OnDockChanged)));
		
		/// <summary>
		/// Identifies the LastChildFill dependency property.
		/// </summary>
		public static readonly DependencyProperty LastChildFillProperty = DependencyProperty.Register("LastChildFill", typeof(bool), typeof(AnimatedDockPanel), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(AnimatedDockPanel.OnLastChildFillChanged)));
		
		/// <summary>
		/// Occurs when the <see cref="AnimatedDockPanel.GetDock(UIElement)"/> or <see cref="AnimatedDockPanel.SetDock(UIElement,Dock)"/> dependency property changes.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property belongs to.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> object that contains information about this event.</param>
		private static void OnDockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			UIElement element = d as UIElement; if (element == null) return;
			
			PanelBase panel = VisualTreeHelper.GetParent(element) as PanelBase;
			if (panel == null) return;
			
			panel.InvalidateMeasure();
		}
		
		/// <summary>
		/// Occurs when the <see cref="AnimatedDockPanel.LastChildFill"/> dependency property changes.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property belongs to.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> object that contains information about this event.</param>
		private static void OnLastChildFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AnimatedDockPanel panel = d as AnimatedDockPanel; if (panel == null) return;
			
			panel.IsLayoutUpdatePending = true;
			panel.InvalidateArrange();
		}
		
		/// <summary>
		/// Arranges all of the elements.
		/// </summary>
		/// <param name="elements">A list of <see cref="UIElement"/> objects to arrange.</param>
		/// <param name="finalSize">The largest allowed <see cref="Size"/>.</param>
		/// <returns>The <see cref="Size"/> that contains all elements.</returns>
		public override Size ArrangeElements(System.Collections.Generic.IList<UIElement> elements, Size finalSize) {
			if (elements == null) throw new ArgumentNullException("elements");

			bool lastChildFill = this.LastChildFill;

			bool isLayoutUpdatePending = this.IsLayoutUpdatePending;
			this.IsLayoutUpdatePending = false;

			int count = elements.Count;
			double left = 0;
			double top = 0;
			double right = 0;
			double bottom = 0;
			
			for (int index = 0; index < count; index++) {
				UIElement element = elements[index];
				if (element == null) continue;
				
				Rect arrangeRect = new Rect(left, top, Math.Max(0, finalSize.Width - (left + right)), Math.Max(0, finalSize.Height - (top + bottom)));
				
				if (!((index == (count - 1)) && (lastChildFill))) {
					switch (AnimatedDockPanel.GetDock(element)) {
						
						case Dock.Left:
							arrangeRect.Width = element.DesiredSize.Width;
							left += arrangeRect.Width;
							break;
						
						case Dock.Top:
							arrangeRect.Height = element.DesiredSize.Height;
							top += arrangeRect.Height;
							break;
						
						case Dock.Right:
							arrangeRect.Width = element.DesiredSize.Width;
							right += arrangeRect.Width;
							arrangeRect.X = Math.Max(0, finalSize.Width - right);
							break;
						
						case Dock.Bottom:
							arrangeRect.Height = element.DesiredSize.Height;
							bottom += arrangeRect.Height;
							arrangeRect.Y = Math.Max(0, finalSize.Height - bottom);
							break;
					}
				}
				
				ArrangeState arrangeState = new ArrangeState(element, false, isLayoutUpdatePending) {
					ArrangeRect = arrangeRect
				};
				
				SetArrangeState(element, arrangeState);
			}
			return finalSize;
		}
		
		/// <summary>
		/// Gets the current dock setting for a specified element.
		/// </summary>
		/// <param name="element">The element that the <see cref="AnimatedDockPanel.DockProperty"/> value should  be read from.</param>
		/// <returns>A <see cref="Dock"/>  value, defining the docking that is applied to the specified  element.</returns>
		[AttachedPropertyBrowsableForChildren()]
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static Dock GetDock(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			
			return (Dock) element.GetValue(AnimatedDockPanel.DockProperty);
		}
		
		/// <summary>
		/// Sets the <see cref="Dock"/> property value for a specified child element. Indicates which edge of an  containing <see cref="AnimatedDockPanel"/> that a child element should dock to.
		/// </summary>
		/// <param name="element">The element that the <see cref="AnimatedDockPanel.DockProperty"/> value  should be written to.</param>
		/// <param name="value">Indicates which side  a child element should dock to. This changes the element context.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void SetDock(UIElement element, Dock value) {
			if (element == null) throw new ArgumentNullException("element");
			
			element.SetValue(AnimatedDockPanel.DockProperty, value);
		}
		
		/// <summary>
		/// Gets or sets the a value that indicates whether the AnimatedDockPanel resizes the last child element to fill the <see cref="Dock"/> of <see cref="UIElement"/> specified in the <see cref="AnimatedDockPanel.DockProperty" /> attached property for that last element.
		/// </summary>
		/// <value><c>true</c> if the panel does not maintain <see cref="Dock"/> edges for the last child <see cref="UIElement"/>; <c>false</c> if the panel maintains <see cref="Dock"/> edges for the last child <see cref="UIElement"/>. The default is <c>true</c>.</value>
		public bool LastChildFill {
			get { return (bool) this.GetValue(AnimatedDockPanel.LastChildFillProperty); }
			set { this.SetValue(AnimatedDockPanel.LastChildFillProperty, value); }
		}
		
		/// <summary>
		/// Overrides .NET default layout behavior to perform a dry run to compute the desired size.
		/// </summary>
		/// <param name="elements">A collection of available elements.</param>
		/// <param name="availableSize">The available space to work with.</param>
		/// <returns>The desired <see cref="Size"/>.</returns>
		public override Size MeasureElements(System.Collections.Generic.IList<UIElement> elements, Size availableSize) {
			if (elements == null) throw new ArgumentNullException("elements");

			double width = 0;
			double height = 0;
			double leftRightWidth = 0; // Width of the left and right sides added together
			double topBottomHeight = 0; // Height of the top and bottom sides added together
			int count = elements.Count;
			
			for (int index = 0; index < count; index++) {
				UIElement element = elements[index];
				if (element == null) continue;
				
				element.Measure(new Size(Math.Max(0, availableSize.Width - leftRightWidth), Math.Max(0, availableSize.Height - topBottomHeight)));
				Size childDesiredSize = element.DesiredSize;
				Dock dock = AnimatedDockPanel.GetDock(element);
				
				switch (dock) {
					
					case Dock.Left:
					case Dock.Right:
						height = Math.Max(height, topBottomHeight + childDesiredSize.Height);
						leftRightWidth += childDesiredSize.Width;
						break;
					
					case Dock.Top:
					case Dock.Bottom:
						width = Math.Max(width, leftRightWidth + childDesiredSize.Width);
						topBottomHeight += childDesiredSize.Height;
						break;
				}
			}
			
			return new Size(Math.Max(width, leftRightWidth), Math.Max(height, topBottomHeight));
		}
	}
}
