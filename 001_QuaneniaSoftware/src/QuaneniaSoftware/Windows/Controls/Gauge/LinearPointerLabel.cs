using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a text label on a linear pointer.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class LinearPointerLabel : LinearPointerBase {

		/// <summary>
		/// Identifies the <see cref="Angle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="FontFamily"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner(typeof(LinearPointerLabel));

		/// <summary>
		/// Identifies the <see cref="FontSize"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontSizeProperty = DependencyProperty.RegisterAttached("FontSize", typeof(QuaneniaSoftware.Windows.Unit), typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata(QuaneniaSoftware.Windows.Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits),
			new ValidateValueCallback(Unit.ValidateIsPositive));

		/// <summary>
		/// Identifies the <see cref="FontStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontStyleProperty = TextBlock.FontStyleProperty.AddOwner(typeof(LinearPointerLabel));

		/// <summary>
		/// Identifies the <see cref="FontWeight"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontWeightProperty = TextBlock.FontWeightProperty.AddOwner(typeof(LinearPointerLabel));

		/// <summary>
		/// Identifies the <see cref="Foreground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty = TextBlock.ForegroundProperty.AddOwner(typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="RoundMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RoundModeProperty = DependencyProperty.Register("RoundMode", typeof(RoundMode), typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata(RoundMode.Round, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="TextFormat"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata("{0}", FrameworkPropertyMetadataOptions.AffectsRender),
			new ValidateValueCallback(IsValidTextFormat));

		/// <summary>
		/// Identifies the <see cref="Text"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextProperty = TextBlock.TextProperty.AddOwner(typeof(LinearPointerLabel),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));


		/// <summary>
		/// Determines whether the specified value is a valid text format.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns><c>true</c> if the value is a valid format string; otherwise, <c>false</c>.</returns>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		private static bool IsValidTextFormat(object value) {
			string format = value as string;
			if (format == null)
				return false;

			try {
				String.Format(CultureInfo.CurrentCulture, format, 0.0);
			}
			catch (FormatException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets or sets the angle at which to render the text.
		/// </summary>
		/// <value>
		/// The angle at which to render the text.
		/// </value>
		public double Angle {
			get { return (double)this.GetValue(AngleProperty); }
			set { this.SetValue(AngleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font family override.
		/// </summary>
		/// <value>
		/// The font family.
		/// </value>
		public FontFamily FontFamily {
			get { return (FontFamily)this.GetValue(FontFamilyProperty); }
			set { this.SetValue(FontFamilyProperty, value); }
		}

		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>
		/// The size of the font.
		/// </value>
		public Unit FontSize {
			get { return (Unit)this.GetValue(FontSizeProperty); }
			set { this.SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font style override.
		/// </summary>
		/// <value>
		/// The font style.
		/// </value>
		public FontStyle FontStyle {
			get { return (FontStyle)this.GetValue(FontStyleProperty); }
			set { this.SetValue(FontStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font weight override.
		/// </summary>
		/// <value>
		/// The font weight.
		/// </value>
		public FontWeight FontWeight {
			get { return (FontWeight)this.GetValue(FontWeightProperty); }
			set { this.SetValue(FontWeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets the foreground.
		/// </summary>
		/// <value>
		/// The foreground.
		/// </value>
		public Brush Foreground {
			get { return (Brush)this.GetValue(ForegroundProperty); }
			set { this.SetValue(ForegroundProperty, value); }
		}

		/// <summary>
		/// Gets the text value.
		/// </summary>
		/// <param name="value">The value to represent as text.</param>
		/// <returns>The text value.</returns>
		protected virtual string GetValueText(double value) {
			value = MathHelper.Round(this.RoundMode, value);
			return String.Format(CultureInfo.CurrentCulture, this.TextFormat, value);
		}


		/// <summary>
		/// Called when the contents of the gauge should be rendered.
		/// </summary>
		/// <param name="drawingContext">A drawing context used to render the gauge.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			String text = this.Text;
			if (text == null)
				text = this.GetValueText(this.DisplayValue);

			if (String.IsNullOrEmpty(text)) {
				base.OnRender(drawingContext);
				return;
			}

			Point centerPoint = new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
			double angle = this.Angle;

			FontFamily fontFamily = this.FontFamily;
			double fontSize = this.FontSize.GetPixels((this.Orientation == Orientation.Horizontal) ? this.ActualHeight : this.ActualWidth);
			FontStyle fontStyle = this.FontStyle;
			FontWeight fontWeight = this.FontWeight;

			Brush foreground = this.Foreground;

			if (fontSize <= 0.0)
				return;

			Pen pen;
			if ((this.BorderWidth != 0) && (this.BorderBrush != null))
				pen = new Pen(this.BorderBrush, this.BorderWidth) { DashStyle = this.BorderDashStyle };
			else
				pen = null;

			Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
			FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, this.FlowDirection, typeface, fontSize, foreground);

			Rect textRect;
			if (this.Orientation == Orientation.Horizontal) {
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualHeight); // Use Height when Horizontal

				double x = centerPoint.X - this.ScaleBarExtent / 2.0 - formattedText.Width / 2.0;

				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						textRect = new Rect(x, centerPoint.Y + this.ScaleBarAscent / 2.0 + scaleOffset, formattedText.Width, formattedText.Height);
						break;
					case ScalePlacement.Outside:
						textRect = new Rect(x, centerPoint.Y - this.ScaleBarAscent / 2.0 - formattedText.Height - scaleOffset, formattedText.Width, formattedText.Height);
						break;
					case ScalePlacement.Overlay:
						textRect = new Rect(x, centerPoint.Y - formattedText.Height / 2.0 - scaleOffset, formattedText.Width, formattedText.Height);
						break;
					default:
						textRect = Rect.Empty;
						break;
				}
			}
			else {
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualWidth); // Use Width when Vertical
				double y = centerPoint.Y + this.ScaleBarExtent / 2.0 - formattedText.Height / 2.0;

				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						textRect = new Rect(centerPoint.X - this.ScaleBarAscent / 2.0 - formattedText.Width - scaleOffset, y, formattedText.Width, formattedText.Height);
						break;
					case ScalePlacement.Outside:
						textRect = new Rect(centerPoint.X + this.ScaleBarAscent / 2.0 + scaleOffset, y, formattedText.Width, formattedText.Height);
						break;
					case ScalePlacement.Overlay:
						textRect = new Rect(centerPoint.X - formattedText.Width / 2.0 + scaleOffset, y, formattedText.Width, formattedText.Height);
						break;
					default:
						textRect = Rect.Empty;
						break;
				}
			}

			Point rotateCenter = new Point(textRect.Left + textRect.Width / 2.0, textRect.Top + textRect.Height / 2.0);
			double valueExtent = this.ValueExtent;

			// Start Orientation logic
			if (this.Orientation == Orientation.Horizontal) {
				drawingContext.PushTransform(new TranslateTransform(valueExtent, 0));
			}
			else {
				drawingContext.PushTransform(new TranslateTransform(0, -valueExtent));
			}
			// End Orientation logic

			try {
				drawingContext.PushTransform(new RotateTransform(angle, rotateCenter.X, rotateCenter.Y));
				try {
					MatrixTransform matrixTransform;
					if (System.Windows.FlowDirection.RightToLeft == this.FlowDirection)
						matrixTransform = new MatrixTransform(-1.0, 0.0, 0.0, 1.0, rotateCenter.X * 2.0, 0.0);
					else
						matrixTransform = null;

					Point origin = (System.Windows.FlowDirection.LeftToRight == this.FlowDirection) ? textRect.TopLeft : textRect.TopRight;
					Geometry geo = formattedText.BuildGeometry(origin);
					if (this.HasDropShadow)
						ShadowHelper.DrawShadow(drawingContext, geo, 2, 2, angle, matrixTransform);

					if (matrixTransform != null)
						drawingContext.PushTransform(matrixTransform);
					try {
						drawingContext.DrawGeometry(foreground, pen, geo);
					}
					finally {
						if (matrixTransform != null)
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
		/// Gets or sets the round mode.
		/// </summary>
		/// <value>The round mode.</value>
		public RoundMode RoundMode {
			get { return (RoundMode)this.GetValue(RoundModeProperty); }
			set { this.SetValue(RoundModeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text to display.
		/// </value>
		[System.Windows.Localizability(LocalizationCategory.Title)]
		public string Text {
			get { return (string)this.GetValue(TextProperty); }
			set { this.SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets or sets the format used to display the <see cref="Value"/> as <see cref="Text"/> when no explicit text has been specified.
		/// </summary>
		/// <value>The format that is used to display the <see cref="Value"/> as <see cref="Text"/>.</value>
		public string TextFormat {
			get { return (string)this.GetValue(TextFormatProperty); }
			set { this.SetValue(TextFormatProperty, value); }
		}
	}
}
