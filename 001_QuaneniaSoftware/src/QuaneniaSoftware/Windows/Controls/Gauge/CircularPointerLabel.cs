using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Data;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a <see cref="CircularPointerBase"/> that displays a text label.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class CircularPointerLabel : CircularPointerBase {

		// Dependency properties
		public static readonly DependencyProperty FontFamilyProperty;
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty RoundModeProperty;
		public static readonly DependencyProperty TextFormatProperty;
		public static readonly DependencyProperty TextOrientationProperty;
		public static readonly DependencyProperty TextProperty;
		
		/// <summary>
		/// Called when validating a value for <see cref="TextFormat"/>.
		/// </summary>
		/// <param name="value">The value to be validated.</param>
		/// <returns><see langword="true"/> if the value is valid; otherwise, <see langword="false"/>.</returns>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		static private bool IsValidTextFormat(object value) {
			string text = value as string;
			if (text != null) {
				try {
					string.Format(CultureInfo.CurrentCulture, text, 0d);
				}
				catch (FormatException) {
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the font of the text displayed on the pointer.
		/// </summary>
		public FontFamily FontFamily {
			get { return (FontFamily)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font size to apply to the text displayed on the pointer.
		/// </summary>
		public Unit FontSize {
			get { return (Unit)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font style to apply to the text displayed on the pointer.
		/// </summary>
		public FontStyle FontStyle {
			get { return (FontStyle)GetValue(FontStyleProperty); }
			set { SetValue(FontStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the weight of the font to be used in the text displayed on the pointer.
		/// </summary>
		public FontWeight FontWeight {
			get { return (FontWeight)GetValue(FontWeightProperty); }
			set { SetValue(FontWeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets a brush that describes the color to draw the text on the pointer.
		/// </summary>
		public Brush Foreground {
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		/// <summary>
		/// Returns the text that will be displayed for the specified value on the text label.
		/// </summary>
		/// <param name="value">The value to obtain the text for.</param>
		/// <returns>A <see cref="string"/> representing the specified value.</returns>
		protected virtual string GetValueText(double value) {
			value = MathHelper.Round(this.RoundMode, value);
			return String.Format(CultureInfo.CurrentCulture, this.TextFormat, value);
		}

		/// <summary>
		/// Draws the content of a <see cref="UIElement" />.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			// Get a formatted text
			string formattedText = Text;
			if (null == formattedText)
				formattedText = GetValueText(DisplayValue);
			if (String.IsNullOrEmpty(formattedText)) {
				base.OnRender(drawingContext);
				return;
			}

			Point renderCenter = new Point(ActualWidth / 2, ActualHeight / 2);
			FontFamily fontFamily = FontFamily;
			double fontSize = FontSize.GetPixels(Radius);
			FontStyle fontStyle = FontStyle;
			FontWeight fontWeight = FontWeight;
			Brush foreground = Foreground;
			TextOrientation textOrientation = TextOrientation;
			if (fontSize <= 0d)
				return;

			Pen borderPen = null;
			if ((null != this.BorderBrush) && (0d != this.BorderWidth)) {
				borderPen = new Pen();
				borderPen.Brush = this.BorderBrush;
				borderPen.DashStyle = this.BorderDashStyle;
				borderPen.Thickness = this.BorderWidth;
			}
			
			// Create a typeface
			Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);

			// Create the formatted text
			FormattedText formattedWrittenText = new FormattedText(formattedText, CultureInfo.CurrentUICulture, this.FlowDirection, typeface, fontSize, foreground);

			// Calculate the bounding box
			Rect boundingBox = Rect.Empty;

			// Calculate the text center offset
			double textCenterOffsetY = ScaleOffset.GetPixels(Radius);

			ScalePlacement placement = this.ScalePlacement;
			switch (placement) {
				case ScalePlacement.Inside:
					boundingBox = new Rect(renderCenter.X + Radius - ScaleBarExtent - formattedWrittenText.Width / 2 - textCenterOffsetY, renderCenter.Y - formattedWrittenText.Height / 2, formattedWrittenText.Width, formattedWrittenText.Height);
					break;
				case ScalePlacement.Outside:
					boundingBox = new Rect(renderCenter.X + Radius - formattedWrittenText.Width / 2 + textCenterOffsetY, renderCenter.Y - formattedWrittenText.Height / 2, formattedWrittenText.Width, formattedWrittenText.Height);
					break;
				case ScalePlacement.Overlay:
					boundingBox = new Rect(renderCenter.X + Radius - ScaleBarExtent / 2 - formattedWrittenText.Width / 2 + textCenterOffsetY, renderCenter.Y - formattedWrittenText.Height / 2, formattedWrittenText.Width, formattedWrittenText.Height);
					break;
			}

			System.Windows.Point boundingBoxCenter = new Point(boundingBox.Left + boundingBox.Width / 2, boundingBox.Top + boundingBox.Height / 2);

			// Get the pointer angle
			double pointerAngle = ValueAngle + StartAngle;

			// Rotate the origin to the pointer angle
			drawingContext.PushTransform(new RotateTransform(pointerAngle, renderCenter.X, renderCenter.Y));
			try {
				// Create the adjustment transform
				double offsetX = 0d;
				double offsetY = 0d;
				double offsetRotation = 0d;
				TextOrientation orientation = textOrientation;
				
				switch (orientation) {
					case TextOrientation.Normal:
						offsetRotation -= pointerAngle;
						if (ScalePlacement.Overlay != placement) {
							System.Windows.Point fullRotationPoint = AlgorithmHelper.GetPointOnCircle(new Point(), 1d, offsetRotation);
							offsetX = Math.Abs(fullRotationPoint.X) * boundingBox.Width / 2 + Math.Abs(fullRotationPoint.Y) * boundingBox.Height / 2;
							if (ScalePlacement.Inside == placement)
								offsetX *= -1;
						}
						break;

					case TextOrientation.Rotated:
					case TextOrientation.RotatedAdjusted:
						offsetRotation += 90d;
						if ((TextOrientation.RotatedAdjusted == orientation) && (pointerAngle > 0d) && (pointerAngle < 180d)) {
							offsetRotation += 180d;
						}

						// Perform the vertical movement
						switch (placement) {
							case ScalePlacement.Inside:
								offsetX = boundingBox.Height / -2;
								break;
							case ScalePlacement.Outside:
								offsetX = boundingBox.Height / 2;
								break;
						}
						break;
				}

				TransformGroup transformGroup = new TransformGroup();

				if (0d != offsetRotation)
					transformGroup.Children.Add(new RotateTransform(offsetRotation, boundingBoxCenter.X, boundingBoxCenter.Y));

				if ((0d != offsetX) || (0d != offsetY))
					transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));

				drawingContext.PushTransform(transformGroup);
				try {
					Transform transform = null;
					if (FlowDirection.RightToLeft == FlowDirection) {
						transform = new MatrixTransform(-1, 0, 0, 1, boundingBoxCenter.X * 2, 0);
					}

					// Create the text format and draw the text
					Geometry textGeometry = formattedWrittenText.BuildGeometry((FlowDirection.LeftToRight == FlowDirection) ? boundingBox.TopLeft : boundingBox.TopRight);

					// Draw a drop shadow
					if (this.HasDropShadow)
						ShadowHelper.DrawShadow(drawingContext, textGeometry, 2, 2, pointerAngle + offsetRotation, transform);

					if (null != transform)
						drawingContext.PushTransform(transform);
					try {
						drawingContext.DrawGeometry(foreground, borderPen, textGeometry);
					}
					finally {
						if (null != transform)
							drawingContext.Pop();
					}
				}
				finally {
					drawingContext.Pop();
				}
			}
			finally {
				drawingContext.Pop();
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets a value indicating how to round the text value.
		/// </summary>
		public RoundMode RoundMode {
			get { return (RoundMode)GetValue(RoundModeProperty); }
			set { SetValue(RoundModeProperty, value); }
		}
	
		/// <summary>
		/// Gets or sets the text displayed by this pointer.
		/// </summary>
		[System.Windows.Localizability(LocalizationCategory.Title)]
		public string Text {
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets or sets the custom .NET format string to use when rendering the pointer text.
		/// </summary>
		/// <remarks>
		/// <para>A composite format string uses one item, which is the numeric value of this pointer.</para>
		/// <para>For more information, see topic "Standard Numeric Format Strings" in the .NET documentation.</para>
		/// </remarks>
		public string TextFormat {
			get { return (string)GetValue(TextFormatProperty); }
			set { SetValue(TextFormatProperty, value); }
		}

		/// <summary>
		/// Gets or sets the value indicating the text orientation.
		/// </summary>
		public TextOrientation TextOrientation {
			get { return (TextOrientation)GetValue(TextOrientationProperty); }
			set { SetValue(TextOrientationProperty, value); }
		}

		/// <summary>
		/// Initializes static members of the <see cref="CircularPointerLabel"/> class.
		/// </summary>
		static CircularPointerLabel() {
			FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner(typeof(CircularPointerLabel));

			FontSizeProperty = DependencyProperty.RegisterAttached("FontSize", typeof(Unit), typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits),
				new ValidateValueCallback(Unit.ValidateIsPositive));

			FontStyleProperty = TextBlock.FontStyleProperty.AddOwner(typeof(CircularPointerLabel));
			FontWeightProperty = TextBlock.FontWeightProperty.AddOwner(typeof(CircularPointerLabel));

			ForegroundProperty = TextBlock.ForegroundProperty.AddOwner(typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

			RoundModeProperty = DependencyProperty.Register("RoundMode", typeof(RoundMode), typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(RoundMode.Places, FrameworkPropertyMetadataOptions.AffectsRender));
				
			TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata("{0:n0}", FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(CircularPointerLabel.IsValidTextFormat));
				
			TextOrientationProperty = DependencyProperty.Register("TextOrientation", typeof(TextOrientation), typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(TextOrientation.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

			TextProperty = TextBlock.TextProperty.AddOwner(typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata((string)null, FrameworkPropertyMetadataOptions.AffectsRender));
		}
	}
}
