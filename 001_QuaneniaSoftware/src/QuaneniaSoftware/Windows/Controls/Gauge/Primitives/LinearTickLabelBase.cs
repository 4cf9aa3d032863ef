namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using QuaneniaSoftware.Windows.Data;

	/// <summary>
	/// Represents a ruler tick with a text label.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearTickLabelBase : LinearTickBase
	{
		/// <summary>
		/// Identifies the <see cref="FontFamily"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontFamilyProperty = CircularTickLabelBase.FontFamilyProperty.AddOwner(typeof(LinearTickLabelBase));

		/// <summary>
		/// Identifies the <see cref="FontSize"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontSizeProperty = CircularTickLabelBase.FontSizeProperty.AddOwner(typeof(LinearTickLabelBase), new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Identifies the <see cref="FontStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontStyleProperty = CircularTickLabelBase.FontStyleProperty.AddOwner(typeof(LinearTickLabelBase));

		/// <summary>
		/// Identifies the <see cref="FontWeight"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontWeightProperty = CircularTickLabelBase.FontWeightProperty.AddOwner(typeof(LinearTickLabelBase));

		/// <summary>
		/// Identifies the <see cref="Foreground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty = CircularTickLabelBase.ForegroundProperty.AddOwner(typeof(LinearTickLabelBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="RoundMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RoundModeProperty = CircularTickLabelBase.RoundModeProperty.AddOwner(typeof(LinearTickLabelBase), new FrameworkPropertyMetadata(RoundMode.Auto, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="TextFormat"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextFormatProperty = CircularTickLabelBase.TextFormatProperty.AddOwner(typeof(LinearTickLabelBase), new FrameworkPropertyMetadata("{0:G}", FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets the values to render in this <see cref="LinearTickBase"/>.
		/// </summary>
		/// <returns>A <see cref="DoubleCollection"/> of values.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
		/// Gets or sets the font family of the text.
		/// </summary>
		/// <value>
		/// The <see cref="FontFamily"/> that applies to the text content.  The default is <see cref="SystemFonts.MessageFontFamily"/>.
		/// </value>
		public FontFamily FontFamily
		{
			get
			{
				return (FontFamily)this.GetValue(FontFamilyProperty);
			}
			set
			{
				this.SetValue(FontFamilyProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the font size of the text in measurement units.
		/// </summary>
		/// <value>
		/// A <see cref="Unit"/> that represents the font size of the text.  The default is <see cref="SystemFonts.MessageFontSize"/>.
		/// </value>
		public Unit FontSize
		{
			get
			{
				return (Unit)this.GetValue(FontSizeProperty);
			}
			set
			{
				this.SetValue(FontSizeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the slope style of the text.
		/// </summary>
		/// <value>
		/// The <see cref="FontStyle"/> that applies to the text content.  The default is <see cref="SystemFonts.MessageFontStyle"/>.
		/// </value>
		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle)this.GetValue(FontStyleProperty);
			}
			set
			{
				this.SetValue(FontStyleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the weight or thickness of the specified font.
		/// </summary>
		/// <value>
		/// The <see cref="FontWeight"/> that applies to the text content.  The default is <see cref="SystemFonts.MessageFontWeight"/>.
		/// </value>
		public FontWeight FontWeight
		{
			get
			{
				return (FontWeight)this.GetValue(FontWeightProperty);
			}
			set
			{
				this.SetValue(FontWeightProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a brush that describes the fill appearance of text.
		/// </summary>
		/// <value>
		/// An object that describes the fill of text.
		/// </value>
		public Brush Foreground
		{
			get
			{
				return (Brush)this.GetValue(ForegroundProperty);
			}
			set
			{
				this.SetValue(ForegroundProperty, value);
			}
		}

		/// <summary>
		/// Gets the text for the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The text for the specified value.</returns>
		protected virtual string GetValueText(double value)
		{
			value = MathHelper.Round(this.RoundMode, value);
			return String.Format(CultureInfo.CurrentCulture, this.TextFormat, value);
		}

		/// <summary>
		/// On a derived class, is called when a new layout system is available.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.  This context is provided to the layout system.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			Point pt = new Point(ActualWidth / 2, ActualHeight / 2);
			double angle = this.Angle;

			// Get font properties
			FontFamily fontFamily = this.FontFamily;
			double fontSize = this.FontSize.GetPixels(this.Orientation == Orientation.Horizontal ? this.ActualHeight : this.ActualWidth);
			FontStyle fontStyle = this.FontStyle;
			FontWeight fontWeight = this.FontWeight;
			Brush foregroundBrush = this.Foreground;
			if (fontSize <= 0)
				return;

			// Render tick labels
			DoubleCollection values = this.GetValues();
			if ((values != null))
			{
				// Create border pen, if a border is supplied
				Pen borderPen = null;
				if ((this.BorderBrush != null) && (this.BorderWidth != 0))
				{
					borderPen = new Pen();
					borderPen.Brush = this.BorderBrush;
					borderPen.DashStyle = this.BorderDashStyle;
					borderPen.Thickness = this.BorderWidth;
				}

				// Calculate scale bar extent within which the ticks reside
				double scaleBarExtent = this.ScaleBarExtent;
				double scaleBarAscent = this.ScaleBarAscent;

				// Iterate through the values
				foreach (double val in values)
				{
					string text = this.GetValueText(val);
					if (String.IsNullOrEmpty(text))
						continue;

					// Create formatted text
					Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
					FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, this.FlowDirection, typeface, fontSize, foregroundBrush);
					Rect textBounds = Rect.Empty;

					if (this.Orientation == Orientation.Horizontal)
					{
						double x = (pt.X - scaleBarExtent / 2 - formattedText.Width / 2);
						switch (this.ScalePlacement)
						{
							case ScalePlacement.Inside:
								textBounds = new Rect(x, pt.Y + scaleBarAscent / 2 + this.ScaleOffset.GetPixels(this.ActualHeight), formattedText.Width, formattedText.Height);
								break;
							case ScalePlacement.Outside:
								textBounds = new Rect(x, pt.Y - scaleBarAscent / 2 - formattedText.Height - this.ScaleOffset.GetPixels(this.ActualHeight), formattedText.Width, formattedText.Height);
								break;
							case ScalePlacement.Overlay:
								textBounds = new Rect(x, pt.Y - formattedText.Height / 2 - this.ScaleOffset.GetPixels(this.ActualHeight), formattedText.Width, formattedText.Height);
								break;
						}
					}
					else
					{
						double x = (pt.X - scaleBarAscent / 2 - formattedText.Width - this.ScaleOffset.GetPixels(this.ActualWidth));
						double y = (pt.Y + scaleBarExtent / 2 - formattedText.Height / 2);
						switch (this.ScalePlacement)
						{
							case ScalePlacement.Inside:
								textBounds = new Rect(x, y, formattedText.Width, formattedText.Height);
								break;
							case ScalePlacement.Outside:
								textBounds = new Rect(pt.X + scaleBarAscent / 2 + this.ScaleOffset.GetPixels(this.ActualWidth), y, formattedText.Width, formattedText.Height);
								break;
							case ScalePlacement.Overlay:
								textBounds = new Rect(pt.X - formattedText.Width / 2 + this.ScaleOffset.GetPixels(this.ActualWidth), y, formattedText.Width, formattedText.Height);
								break;
						}
					}

					// Move the text to its value and rotate it
					Point textBoundsCenter = new Point(textBounds.Left + textBounds.Width / 2, textBounds.Top + textBounds.Height / 2);
					double midExtentValue = this.CalculateExtent(val);
					if (this.Orientation == Orientation.Horizontal)
						drawingContext.PushTransform(new TranslateTransform(midExtentValue, 0));
					else
						drawingContext.PushTransform(new TranslateTransform(0, -midExtentValue));
					try
					{
						drawingContext.PushTransform(new RotateTransform(angle, textBoundsCenter.X, textBoundsCenter.Y));
						try
						{
							// Mirror the text, if needed
							MatrixTransform reverseTransform = null;
							if (FlowDirection.RightToLeft == this.FlowDirection)
							{
								reverseTransform = new MatrixTransform(-1, 0, 0, 1, textBoundsCenter.X * 2, 0);
							}
							Geometry geometry = formattedText.BuildGeometry(this.FlowDirection != FlowDirection.LeftToRight ? textBounds.TopRight : textBounds.TopLeft);
							if (this.HasDropShadow)
							{
								ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2, angle, reverseTransform);
							}

							if (reverseTransform != null)
							{
								drawingContext.PushTransform(reverseTransform);
							}
							try
							{
								drawingContext.DrawGeometry(foregroundBrush, borderPen, geometry);
							}
							finally
							{
								if (reverseTransform != null)
								{
									drawingContext.Pop();
								}
							}
						}
						finally
						{
							drawingContext.Pop();
						}
					}
					finally
					{
						drawingContext.Pop();
					}
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the mode of rounding for the value displayed by the tick label.
		/// </summary>
		/// <value>
		/// A <see cref="RoundMode"/> value.  The default is <see cref="RoundMode.Auto"/>.
		/// </value>
		public RoundMode RoundMode
		{
			get
			{
				return (RoundMode)this.GetValue(RoundModeProperty);
			}
			set
			{
				this.SetValue(RoundModeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the string format to use for the tick value.
		/// </summary>
		/// <value>
		/// A string that is formatted appropriately for value formatting using <see cref="String.Format(IFormatProvider, String, Object[])"/>.  The default value is "{0:G}".
		/// </value>
		public string TextFormat
		{
			get
			{
				return (string)this.GetValue(TextFormatProperty);
			}
			set
			{
				this.SetValue(TextFormatProperty, value);
			}
		}
	}
}
