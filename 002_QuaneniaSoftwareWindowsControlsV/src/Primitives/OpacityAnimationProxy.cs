using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using QuaneniaSoftware.Windows.Data;
namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>Provides a proxy object for opacity animations.</summary>
	public sealed class OpacityAnimationProxy : DependencyObject {
		
		/// <summary>Identifies the <c>Opacity</c> attached property.</summary>
		public static readonly DependencyProperty OpacityProperty = DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(OpacityAnimationProxy), new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(OnOpacityChanged)));
		
		/// <summary>Identifies the  cached <c>Opacity</c>  attached property.</summary>
		private static readonly DependencyProperty cachedOpacityProperty = DependencyProperty.RegisterAttached("CachedOpacity", typeof(double?), typeof(OpacityAnimationProxy), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		
		/// <summary>Occurs when the value of the <c>Opacity</c> property changes for the specified <c>DependencyObject</c>.</summary>
		/// <param name="sender">The object that is changing.</param>
		/// <param name="e">Event data describing the changing attribute.</param>
		private static void OnOpacityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			UIElement element = sender as UIElement;
			if (element == null) return;
			
			double value = GetOpacity(element);
			double? cachedValue = GetCachedOpacity(element);
			
			if (double.IsNaN(value)) {
				if (!cachedValue.HasValue) return;
				element.ClearValue(UIElement.OpacityProperty);
				if (element.Opacity != cachedValue.Value) element.Opacity = cachedValue.Value;
				SetCachedOpacity(element, null);
				return;
			}
			
			if (!cachedValue.HasValue) SetCachedOpacity(element, element.Opacity);
			
			element.Opacity = MathHelper.Range(value, 0, 1);
	}

		/// <summary>Returns the cached opacity for the specified <c>DependencyObject</c>.</summary>
		/// <param name="element">The <c>UIElement</c> to query.</param>
		/// <returns>A <c>double</c> object describing the cached opacity, or null if it has not been cached.</returns>
		private static double? GetCachedOpacity(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			
			return (double?)element.GetValue(cachedOpacityProperty);
	}
		
	/// <summary>Sets the cached opacity for the specified <c>DependencyObject</c>.</summary>
		/// <param name="element">The <c>UIElement</c> to set the cached opacity for.</param>
		/// <param name="value">The new cached opacity value.</param>
		private static void SetCachedOpacity(UIElement element, double? value) {
			if (element == null) throw new ArgumentNullException("element");
			
			element.SetValue(cachedOpacityProperty, value);
	}

		/// <summary>Returns the opacity for the specified <c>DependencyObject</c>.</summary>
		/// <param name="element">The <c>UIElement</c> containing the attribute.</param>
		/// <returns>A <c>double</c> object describing the opacity, or double.NaN if no value has been set.</returns>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static double GetOpacity(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			
			return (double)element.GetValue(OpacityProperty);
	}
		
		/// <summary>Sets the opacity for the specified <c>DependencyObject</c></summary>
		/// <param name="element">The <c>UIElement</c> to set the opacity for.</param>
		/// <param name="value">The new opacity value.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void SetOpacity(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			
			element.SetValue(OpacityProperty, value);
	}

}
}
