using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;


namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents a primitive gauge-related element that can serve as a visual parent to other visuals.
	/// </summary>
	/// <remarks>This element does not layout its children, nor can it live outside of another gauge control.  This type is for internal use only.</remarks>
	[DesignTimeVisible(false)]
	public abstract class GaugeElement : FrameworkElement, ILogicalParent, IVisualParent
	{
		
		// Fields
		private System.Windows.Media.VisualCollection visualChildren;
		
		/// <summary>
		/// Identifies the ZIndex dependency property.
		/// </summary>
		public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(Int32), typeof(GaugeElement), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnZIndexPropertyChanged)));

		/// <summary>
		/// Initializes a new instance of the GaugeElement class.
		/// </summary>
		protected GaugeElement() {
			this.visualChildren = new System.Windows.Media.VisualCollection(this);
		}
		
		private static void OnZIndexPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e) {
			if ((int)e.OldValue == (int)e.NewValue) return;

			UIElement uiElement = element as UIElement;
			if (uiElement != null) {
				GaugeElement parent = VisualTreeHelper.GetParent(uiElement) as GaugeElement;
				if (parent != null) {
					parent.ResortVisual(uiElement);
				}
			}
		}
		
		private void InvalidateArrangeMeasureVisualAndUpdateLayout() {
			this.InvalidateArrange();
			this.InvalidateMeasure();
			this.InvalidateVisual();
			this.UpdateLayout();
		}
		
    private void ResortVisual(System.Windows.Media.Visual child) {
			if (child == null) return;

			// Remove and add to resort
			((IVisualParent)this).RemoveVisualChild(child);
			((IVisualParent)this).AddVisualChild(child);
		}
		
		#region ILogicalParent Interface Implementations

		void ILogicalParent.AddLogicalChild(object child) {
			this.AddLogicalChild(child);
		}

		void ILogicalParent.RemoveLogicalChild(object child) {
			this.RemoveLogicalChild(child);
		}

		#endregion

		#region IVisualParent Interface Implementations

		void IVisualParent.AddVisualChild(System.Windows.Media.Visual child) {
			// Add the child and tell ourself we need to layout and render
			int newChildZIndex = 0;
			UIElement uiElement = child as UIElement;
			if (uiElement != null) {
				newChildZIndex = GaugeElement.GetZIndex(uiElement);
			}

			int newIndex = -1;
			for (int i = 0; i < this.VisualChildren.Count; i++) {
				int existingChildZIndex = 0;
				UIElement childElement = this.VisualChildren[i] as UIElement;
				if (childElement != null) {
					existingChildZIndex = GaugeElement.GetZIndex(childElement);
				}
				if (newChildZIndex < existingChildZIndex) {
					newIndex = i;
					break;
				}
			}
			
			if (newIndex >= 0) this.VisualChildren.Insert(newIndex, child);
			else this.VisualChildren.Add(child);

			this.InvalidateArrangeMeasureVisualAndUpdateLayout();
		}

		void IVisualParent.RemoveVisualChild(System.Windows.Media.Visual child) {
			// Remove the child and tell ourself we need to layout and render
			this.VisualChildren.Remove(child);
			this.InvalidateArrangeMeasureVisualAndUpdateLayout();
		}

		#endregion
		
		/// <summary>
		/// Overridden.  Gets the child Visual object at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the child item.</param>
		/// <returns>The child Visual at the specified index.</returns>
		protected override System.Windows.Media.Visual GetVisualChild(int index) {
			if (index < 0) {
				throw new ArgumentOutOfRangeException("index");
			}
			else if (index >= this.VisualChildren.Count) {
				throw new ArgumentOutOfRangeException("index");
			}
			else {
				return VisualChildren[index];
			}
		}
		
		/// <summary>
		/// Gets the value of the <see cref="ZIndexProperty"/> for the specified element.
		/// </summary>
		/// <param name="element">The <see cref="UIElement"/> from which the property value is read.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static Int32 GetZIndex(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (Int32)element.GetValue(ZIndexProperty);
		}
		
		/// <summary>
		/// Sets the value of the <see cref="ZIndexProperty"/> for the specified element.
		/// </summary>
		/// <param name="element">The <see cref="UIElement"/> on which to set the attached property.</param>
		/// <param name="value">The property value to set.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void SetZIndex(UIElement element, Int32 value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(ZIndexProperty, value);
		}
		
		/// <summary>
		/// Gets a <see cref="System.Windows.Media.VisualCollection"/> of all children visual elements.
		/// </summary>
		protected virtual System.Windows.Media.VisualCollection VisualChildren {
			get {
				return this.visualChildren;
			}
		}
		
		/// <summary>
		/// Overridden.  Gets the number of child visual elements.
		/// </summary>
		protected override Int32 VisualChildrenCount {
			get {
				return this.VisualChildren.Count;
			}
		}
		
		/// <summary>
		/// Gets/sets the value of the drawing z-index of the element relative to sibling elements.  
		/// Elements with a lower z-index value will be drawn underneath those with a higher value.  
		/// By default, elements have a z-index of 0.
		/// </summary>
		public Int32 ZIndex {
			get {
				return (Int32)this.GetValue(ZIndexProperty);
			}
			set {
				this.SetValue(ZIndexProperty, value);
			}
		}
	}
}
