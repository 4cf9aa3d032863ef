namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents a proxy class that allows a render transform to be animated with storyboards.
    /// </summary>
    /// <remarks>Changing the value properties (i.e. Angle, TranslateX, etc.) will re-apply attached render transform on the target object, if it is valid.</remarks>
    public sealed class RenderTransformAnimationProxy : DependencyObject {
        
        /// <summary>
        /// Identifies the <c>TranslateY</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty TranslateYProperty;

        /// <summary>
        /// Identifies the <c>TranslateX</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty TranslateXProperty;

        /// <summary>
        /// Identifies the <c>UniformScale</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty UniformScaleProperty;

        /// <summary>
        /// Identifies the <c>ScaleX</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty;

        /// <summary>
        /// Identifies the <c>ScaleY</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleYProperty;

        /// <summary>
        /// Identifies the <c>Angle</c> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty AngleProperty;

        private static readonly DependencyProperty OriginalRenderTransformProperty = DependencyProperty.RegisterAttached("OriginalRenderTransform", typeof(Settable<Transform>), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		private static readonly DependencyProperty InnerRenderTransformProperty = DependencyProperty.RegisterAttached("InnerRenderTransform", typeof(TransformGroup), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		
        /// <summary>
        /// Occurs after a value property has changed.
        /// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			UIElement uiElement = sender as UIElement;
			if (uiElement == null) return;
			
			// Get the property values
			double angle = GetAngle(uiElement);
			double scaleX = GetScaleX(uiElement);
			double scaleY = GetScaleY(uiElement);
			double uniformScale = GetUniformScale(uiElement);
			double translateX = GetTranslateX(uiElement);
			double translateY = GetTranslateY(uiElement);
			
			// Determine if there are any values to set
			if (
                double.IsNaN(angle)        && 
                double.IsNaN(scaleX)       && 
                double.IsNaN(scaleY)       && 
                double.IsNaN(uniformScale) && 
                double.IsNaN(translateX)   && 
                double.IsNaN(translateY)) {

				// Get the original transform
				Settable<Transform> originalTransform = GetOriginalRenderTransform(uiElement);
				if (originalTransform != null) {
					
					// Restore the original transform
					uiElement.ClearValue(UIElement.RenderTransformProperty);
					if (uiElement.RenderTransform != originalTransform.Value) uiElement.RenderTransform = originalTransform.Value;
					SetOriginalRenderTransform(uiElement, null);
					SetInnerRenderTransform(uiElement, null);
				}

			}
			else {
				
				// Get the original transform
				Settable<Transform> originalTransform = GetOriginalRenderTransform(uiElement);
				if (originalTransform == null) {
					SetOriginalRenderTransform(uiElement, new Settable<Transform>(uiElement.RenderTransform));
				}
				
				// Get the transform group
				TransformGroup transformGroup = GetInnerRenderTransform(uiElement);
				RotateTransform rotateTransform = null;
				ScaleTransform scaleTransform = null;
				TranslateTransform translateTransform = null;
				if (transformGroup == null) {
					
					// Create the group and its individual transforms
					rotateTransform = new RotateTransform();
					scaleTransform = new ScaleTransform();
					translateTransform = new TranslateTransform();
					transformGroup = new TransformGroup();
					if (uiElement.RenderTransform != null) transformGroup.Children.Add(uiElement.RenderTransform);
					transformGroup.Children.Add(rotateTransform);
					transformGroup.Children.Add(scaleTransform);
					transformGroup.Children.Add(translateTransform);
					SetInnerRenderTransform(uiElement, transformGroup);
				}
				else {
					if (4 == transformGroup.Children.Count) {
						// There is an original transform
						rotateTransform = transformGroup.Children[1] as RotateTransform;
						scaleTransform = transformGroup.Children[2] as ScaleTransform;
						translateTransform = transformGroup.Children[3] as TranslateTransform;
					}
					else if (3 == transformGroup.Children.Count) {
						// There is no original transform
						rotateTransform = transformGroup.Children[0] as RotateTransform;
						scaleTransform = transformGroup.Children[1] as ScaleTransform;
						translateTransform = transformGroup.Children[2] as TranslateTransform;
					}
				}
				
				// Apply the change
				if (rotateTransform != null) {
					rotateTransform.Angle = (double.IsNaN(angle)) ? 0d : angle;

					// Define the center
					FrameworkElement frameworkElement = uiElement as FrameworkElement;
					if (frameworkElement != null) {
						double width = frameworkElement.ActualWidth;
						double height = frameworkElement.ActualHeight;

						if ((width == 0d) || (height == 0d)) {
							ArrangeState arrangeState = PanelBase.GetArrangeState(uiElement);
							if (arrangeState != null) {
								if (width == 0d) width = arrangeState.ArrangeRect.Width - (frameworkElement.Margin.Left + frameworkElement.Margin.Right);
								if (height == 0d) height = arrangeState.ArrangeRect.Height - (frameworkElement.Margin.Top + frameworkElement.Margin.Bottom);
							}
							else {
								if (width == 0d) width = PanelBase.GetArrangeWidthAnimated(uiElement);
								if (height == 0d) height = PanelBase.GetArrangeHeightAnimated(uiElement);
							}
						}

						rotateTransform.CenterX = width / 2;
						rotateTransform.CenterY = height / 2;
					}
				}
				if (scaleTransform != null) {

					// Check the uniform scale value
					if (!double.IsNaN(uniformScale)) {
						scaleX = uniformScale * ((double.IsNaN(scaleX)) ? 1d : scaleX);
						scaleY = uniformScale * ((double.IsNaN(scaleY)) ? 1d : scaleY);
					}

					// Reset any NaN values
					if (double.IsNaN(scaleX)) scaleX = 1d;
					if (double.IsNaN(scaleY)) scaleY = 1d;

					scaleTransform.ScaleX = scaleX;
					scaleTransform.ScaleY = scaleY;

					// Define the center
					FrameworkElement frameworkElement = uiElement as FrameworkElement;
					if (frameworkElement != null) {
						scaleTransform.CenterX = frameworkElement.ActualWidth / 2;
						scaleTransform.CenterY = frameworkElement.ActualHeight / 2;
					}

				}
				if (translateTransform != null) {
					translateTransform.X = (double.IsNaN(translateX)) ? 0d : translateX;
					translateTransform.Y = (double.IsNaN(translateY)) ? 0d : translateY;
				}
				
				// Re-apply the render transform in case it was overridden
				uiElement.RenderTransform = transformGroup;
			}
		}
		
        /// <summary>
        /// Returns the value of the <see cref="OriginalRenderTransformProperty"/> dependency property.
        /// </summary>
        /// <param name="element">The element on which the property value is set.</param>
        /// <returns>The original render transform of the element.</returns>
        private static Settable<Transform> GetOriginalRenderTransform(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (Settable<Transform>)element.GetValue(OriginalRenderTransformProperty);
		}

        /// <summary>
        /// Sets the value of the <see cref="OriginalRenderTransformProperty"/> dependency property.
        /// </summary>
        /// <param name="element">The element on which the property value is set.</param>
        /// <param name="value">The original render transform of the element.</param>
        private static void SetOriginalRenderTransform(UIElement element, Settable<Transform> value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(OriginalRenderTransformProperty, value);
		}

        /// <summary>
        /// Returns the value of the <see cref="InnerRenderTransformProperty"/> dependency property.
        /// </summary>
        /// <param name="element">The element on which the property value is set.</param>
        /// <returns>The inner <see cref="TransformGroup"/>.</returns>
        private static TransformGroup GetInnerRenderTransform(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (TransformGroup)element.GetValue(InnerRenderTransformProperty);
		}

        /// <summary>
        /// Sets the value of the <see cref="InnerRenderTransformProperty"/> dependency property.
        /// </summary>
        /// <param name="element">The element on which the property value is set.</param>
        /// <param name="value">The inner <see cref="TransformGroup"/>.</param>
        private static void SetInnerRenderTransform(UIElement element, TransformGroup value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(InnerRenderTransformProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the angle value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The Angle value for the specified element.</returns>
		public static double GetAngle(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(AngleProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the angle value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetAngle(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(AngleProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the scale X value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The ScaleX value for the specified element.</returns>
		public static double GetScaleX(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(ScaleXProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the scale X value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetScaleX(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(ScaleXProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the scale Y value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The ScaleY value for the specified element.</returns>
		public static double GetScaleY(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(ScaleYProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the scale Y value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetScaleY(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(ScaleYProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the translate X value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The TranslateX value for the specified element.</returns>
		public static double GetTranslateX(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(TranslateXProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the translate X value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetTranslateX(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(TranslateXProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the translate Y value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The TranslateY value for the specified element.</returns>
		public static double GetTranslateY(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(TranslateYProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the translate Y value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetTranslateY(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(TranslateYProperty, value);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Returns the uniform scale value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The UniformScale value for the specified element.</returns>
		public static double GetUniformScale(UIElement element) {
			if (element == null) throw new ArgumentNullException("element");
			return (double)element.GetValue(UniformScaleProperty);
		}
		
#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#endif
        /// <summary>
		/// Sets the uniform scale value for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="value">The value to set.</param>
		public static void SetUniformScale(UIElement element, double value) {
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(UniformScaleProperty, value);
		}
		

        public RenderTransformAnimationProxy() {}

        static RenderTransformAnimationProxy() {
			
            AngleProperty = DependencyProperty.RegisterAttached("Angle", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));
            ScaleXProperty = DependencyProperty.RegisterAttached("ScaleX", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));
            ScaleYProperty = DependencyProperty.RegisterAttached("ScaleY", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));
            TranslateXProperty = DependencyProperty.RegisterAttached("TranslateX", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));
            TranslateYProperty = DependencyProperty.RegisterAttached("TranslateY", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));
            UniformScaleProperty = DependencyProperty.RegisterAttached("UniformScale", typeof(double), typeof(RenderTransformAnimationProxy), new FrameworkPropertyMetadata(double.NaN, OnPropertyChanged));

		}

	}
}
