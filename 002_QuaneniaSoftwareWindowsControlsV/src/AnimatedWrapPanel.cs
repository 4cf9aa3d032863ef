#define CODE_ANALYSIS

namespace QuaneniaSoftware.Windows.Controls.Views {
	using QuaneniaSoftware.Windows.Controls.Views.Primitives;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	
	/// <summary>
	/// Provides support for animated positioning of child elements within a wrapping panel.
	/// </summary>
	public class AnimatedWrapPanel : PanelBase {
		
		/// <summary>
		/// Identifies the IsEmptySpaceEvenlyDistributed dependency property.
		/// </summary>
		public static readonly DependencyProperty IsEmptySpaceEvenlyDistributedProperty = DependencyProperty.Register("IsEmptySpaceEvenlyDistributed", typeof(bool), typeof(AnimatedWrapPanel), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(AnimatedWrapPanel.OnIsEmptySpaceEvenlyDistributedChanged)));
		
		/// <summary>
		/// Identifies the ItemHeight dependency property
		/// </summary>
		public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(AnimatedWrapPanel), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure), QuaneniaSoftware.Windows.Data.ValidationHelper.ValidateDoubleIsPositiveOrNaN);
		
		/// <summary>
		/// Identifies the ItemWidth dependency property
		/// </summary>
		public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(AnimatedWrapPanel), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure), QuaneniaSoftware.Windows.Data.ValidationHelper.ValidateDoubleIsPositiveOrNaN);
		
		/// <summary>
		/// Identifies the Orientation dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AnimatedWrapPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, new PropertyChangedCallback(AnimatedWrapPanel.OnOrientationChanged)));
		
		/// <summary>
		/// Arranges a specific line of elements.
		/// </summary>
		/// <param name="vertical">Whether the elements run horizontally within lines that are stacked vertically.</param>
		/// <param name="evenSpacing">Whether the empty space on the line should be distributed evenly.</param>
		/// <param name="isLayoutUpdatePending">Whether cached animations should not be applied if possible.</param>
		/// <param name="elements">The elements being arranged.</param>
		/// <param name="lineStart">The start, inclusive, index within the elements of the line.</param>
		/// <param name="lineEnd">The end, exclusive, index within the elements of the line.</param>
		/// <param name="vectorStart">The starting coordinate of the line on the secondary axis to arrange.</param>
		/// <param name="lineLength">The thickness of the line on the secondary axis.</param>
		/// <param name="panelLength">The total length of the panel on the primary axis.</param>
		/// <param name="useItemLength">Whether the item length is used instead of the desired size of the elements.</param>
		/// <param name="itemLength">The length to use for child elements on their primary axis.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private void ArrangeLine(bool vertical, bool evenSpacing, bool isLayoutUpdatePending, IList<UIElement> elements, int lineStart, int lineEnd, double vectorStart, double lineLength, double panelLength, bool useItemLength, double itemLength) {
			double vector = 0;
			double spacing = 0;
			
			if (evenSpacing) {
				// Calculate the total length of the items
				double totalLength = 0;
				for (int index = lineStart; index < lineEnd; index++) {
					UIElement element = elements[index];
					if (element == null) continue;
					
					if (useItemLength) totalLength += itemLength;
					else totalLength += (vertical ? element.DesiredSize.Width : element.DesiredSize.Height);
				}
				
				// Distribute the remaining space before, between and after the items
				spacing = (panelLength - totalLength) / (lineEnd - lineStart + 1);
				vector += spacing;
			}
			
			for (int index = lineStart; index < lineEnd; index++) {
				UIElement element = elements[index];
				if (element == null) continue;

				double arrangeLength;
				if (useItemLength) arrangeLength = itemLength;
				else arrangeLength = (vertical ? element.DesiredSize.Width : element.DesiredSize.Height);
				
				ArrangeState arrangeState = new ArrangeState(element, false, isLayoutUpdatePending);
				if (vertical) arrangeState.ArrangeRect = new Rect(vector, vectorStart, arrangeLength, lineLength);
				else arrangeState.ArrangeRect = new Rect(vectorStart, vector, lineLength, arrangeLength);
				
				SetArrangeState(element, arrangeState);
				vector += arrangeLength + spacing;
			}
		}
		
		/// <summary>
		/// Occurs when the <see cref="AnimatedWrapPanel.IsEmptySpaceEvenlyDistributed"/> dependency property changes.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property belongs to.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> object that contains information about this event.</param>
		private static void OnIsEmptySpaceEvenlyDistributedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AnimatedWrapPanel panel = d as AnimatedWrapPanel; if (panel == null) return;
			
			panel.IsLayoutUpdatePending = true;
			panel.InvalidateArrange();
		}
		
		/// <summary>
		/// Occurs when the <see cref="AnimatedWrapPanel.Orientation"/> dependency property changes.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> that the property belongs to.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> object that contains information about this event.</param>
		private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AnimatedWrapPanel panel = d as AnimatedWrapPanel; if (panel == null) return;
			
			panel.IsLayoutUpdatePending = true;
			panel.InvalidateMeasure();
		}
		
		/// <summary>
		/// Arranges all of the elements.
		/// </summary>
		/// <param name="elements">A list of <see cref="UIElement"/> objects to arrange.</param>
		/// <param name="finalSize">The largest allowed <see cref="Size"/>.</param>
		/// <returns>The <see cref="Size"/> that contains all elements.</returns>
		public override Size ArrangeElements(IList<UIElement> elements, Size finalSize) {
			if (elements == null) throw new ArgumentNullException("elements");

			bool vertical = (Orientation == Orientation.Horizontal);
			bool evenSpacing = this.IsEmptySpaceEvenlyDistributed;
			double itemWidth = this.ItemWidth;
			double itemHeight = this.ItemHeight;

			bool isLayoutUpdatePending = this.IsLayoutUpdatePending;
			this.IsLayoutUpdatePending = false;
			
			bool useItemWidth = !double.IsNaN(itemWidth) && !double.IsInfinity(itemWidth);
			bool useItemHeight = !double.IsNaN(itemHeight) && !double.IsInfinity(itemHeight);
			double panelLength = (vertical ? finalSize.Width : finalSize.Height);
			double itemLength = (vertical ? itemWidth : itemHeight);
			bool useItemLength = (vertical ? useItemWidth : useItemHeight);
			
			Size lineSize = new Size();
			double vector = 0;
			int lineStart = 0;
			int count = elements.Count;
			
			for (int index = 0; index < count; index++) {
				UIElement element = elements[index];
				if (element == null) continue;
				
				// Get next element size
				Size nextSize;
				if (vertical) nextSize = new Size(useItemWidth ? itemWidth : element.DesiredSize.Width, useItemHeight ? itemHeight : element.DesiredSize.Height);
				else nextSize = new Size(useItemHeight ? itemHeight : element.DesiredSize.Height, useItemWidth ? itemWidth : element.DesiredSize.Width);
				
				if ((lineSize.Width + nextSize.Width) > panelLength) {
					// Arrange finished line
					this.ArrangeLine(vertical, evenSpacing, isLayoutUpdatePending, elements, lineStart, index, vector, lineSize.Height, panelLength, useItemLength, itemLength);
					
					// Go to next line
					vector += lineSize.Height;
					lineSize = nextSize;
					lineStart = index;
				}
				else {
					// There is room still; add to current line
					lineSize.Width += nextSize.Width;
					lineSize.Height = Math.Max(nextSize.Height, lineSize.Height);
				}
			}
			
			// Arrange remaining elements
			if (lineStart < count) {
				this.ArrangeLine(vertical, evenSpacing, isLayoutUpdatePending, elements, lineStart, count, vector, lineSize.Height, panelLength, useItemLength, itemLength);
			}
			
			return finalSize;
		}
		
		/// <summary>
		/// Gets or sets whether empty space should be distributed among the items evenly.
		/// </summary>
		/// <value><c>true</c> if empty space should be distributed the items evenly; otherwise, <c>false</c>. The default is <c>false</c>. </value>
		public bool IsEmptySpaceEvenlyDistributed {
			get { return (bool) this.GetValue(AnimatedWrapPanel.IsEmptySpaceEvenlyDistributedProperty); }
			set { this.SetValue(AnimatedWrapPanel.IsEmptySpaceEvenlyDistributedProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the height that is applied to all items that are contained within the wrap panel.
		/// </summary>
		/// <value>The height that is applied to all items. The default value is NaN.</value>
		[TypeConverterAttribute(typeof(LengthConverter))]
		public double ItemHeight {
			get { return (double) this.GetValue(ItemHeightProperty); }
			set { this.SetValue(ItemHeightProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the width that is applied to all items that are contained within the wrap panel.
		/// </summary>
		/// <value>The width that is applied to all items. The default value is NaN.</value>
		[TypeConverterAttribute(typeof(LengthConverter))]
		public double ItemWidth {
			get { return (double) this.GetValue(ItemWidthProperty); }
			set { this.SetValue(ItemWidthProperty, value); }
		}
		
		/// <summary>
		/// Overrides .NET default layout behavior to perform a dry run to compute the desired size.
		/// </summary>
		/// <param name="elements">A collection of available elements.</param>
		/// <param name="availableSize">The available space to work with.</param>
		/// <returns>The desired <see cref="Size"/>.</returns>
		public override Size MeasureElements(IList<UIElement> elements, Size availableSize) {
			if (elements == null) throw new ArgumentNullException("elements");

			bool vertical = (Orientation == Orientation.Horizontal);
			double itemWidth = this.ItemWidth;
			double itemHeight = this.ItemHeight;
			
			bool useItemWidth = !double.IsNaN(itemWidth) && !double.IsInfinity(itemWidth);
			bool useItemHeight = !double.IsNaN(itemHeight) && !double.IsInfinity(itemHeight);
			Size measureSize = new Size(useItemWidth ? itemWidth : availableSize.Width, useItemHeight ? itemHeight : availableSize.Height);
			double panelLength = (vertical ? availableSize.Width : availableSize.Height);
			
			Size lineSize = new Size();
			Size panelSize = new Size();
			int count = elements.Count;
			
			for (int index = 0; index < count; index++) {
				UIElement element = elements[index];
				if (element == null) continue;
				
				// Measure next element
				element.Measure(measureSize);
				
				// Get next element size
				Size nextSize;
				if (vertical) nextSize = new Size(useItemWidth ? itemWidth : element.DesiredSize.Width, useItemHeight ? itemHeight : element.DesiredSize.Height);
				else nextSize = new Size(useItemHeight ? itemHeight : element.DesiredSize.Height, useItemWidth ? itemWidth : element.DesiredSize.Width);

				if ((lineSize.Width + nextSize.Width) > panelLength) {
					// Add finished line length to panel size
					panelSize.Width = Math.Max(lineSize.Width, panelSize.Width);
					panelSize.Height += lineSize.Height;
					
					// Go to next line
					lineSize = nextSize;
				}
				else {
					// There is room still; add to current line
					lineSize.Width += nextSize.Width;
					lineSize.Height = Math.Max(nextSize.Height, lineSize.Height);
				}
			}
			
			// Add remaining line
			panelSize.Width = Math.Max(lineSize.Width, panelSize.Width);
			panelSize.Height += lineSize.Height;
			
			if (vertical) return panelSize;
			else return new Size(panelSize.Height, panelSize.Width);
		}
		
		/// <summary>
		/// Gets or sets whether child elements should wrap vertically or horizontally.
		/// </summary>
		/// <value>A strongly typed enumeration value that controls whether child elements should wrap vertically or horizontally. The default is <c>Orientation.Horizontal</c>.</value>
		public Orientation Orientation {
			get { return (Orientation) this.GetValue(AnimatedWrapPanel.OrientationProperty); }
			set { this.SetValue(AnimatedWrapPanel.OrientationProperty, value); }
		}
	}
}
