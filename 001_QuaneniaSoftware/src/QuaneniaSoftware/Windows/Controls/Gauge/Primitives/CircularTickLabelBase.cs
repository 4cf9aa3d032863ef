#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Acts as the base class for a labeled tick that is part of a circular zone.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class CircularTickLabelBase : CircularTickBase
	{
		public static readonly DependencyProperty FontFamilyProperty;
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty RoundModeProperty;
		public static readonly DependencyProperty TextFormatProperty;
		public static readonly DependencyProperty TextOrientationProperty;
		
		/// <summary>
		/// Gets or sets the preferred font family.
		/// </summary>
		public FontFamily FontFamily
		{
			get { return (FontFamily) this.GetValue(FontFamilyProperty); }
			set { this.SetValue(FontFamilyProperty, value); }
		}

		/// <summary>
		/// Gets or sets the preferred font size.
		/// </summary>
		public Unit FontSize
		{
			get { return (Unit)this.GetValue(FontSizeProperty); }
			set { this.SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the preferred font style.
		/// </summary>
		public FontStyle FontStyle
		{
			get { return (FontStyle) this.GetValue(FontStyleProperty); }
			set { this.SetValue(FontStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the preferred weight of the font.
		/// </summary>
		public FontWeight FontWeight
		{
			get { return (FontWeight) this.GetValue(FontWeightProperty); }
			set { this.SetValue(FontWeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets a brush that describes the foreground color.
		/// </summary>
		public Brush Foreground
		{
			get { return (Brush) this.GetValue(ForegroundProperty); }
			set { this.SetValue(ForegroundProperty, value); }
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		private static bool IsValidTextFormat(Object value)
		{
			String text = value as String;
			if (text == null)
				return false; // Not a valid value
			try
			{
				#region Not Silverlight
#if !SILVERLIGHT
				String.Format(CultureInfo.CurrentCulture, text, 0.0);
#endif
				#endregion
			}
			catch (FormatException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the collection of tick values.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
		/// Gets the text representation of the specified value.
		/// </summary>
		/// <param name="value">The value to use.</param>
		/// <returns>A <see cref="String"/> containing the text representation of the specified value.</returns>
		protected virtual String GetValueText(Double value)
		{
			value = Data.MathHelper.Round(this.RoundMode, value);
			return String.Format(CultureInfo.CurrentCulture, this.TextFormat, value);
		}

		/// <summary>
		/// Occurs when this object is re-rendered.
		/// </summary>
		/// <remarks>We use DrawingContext directly in this method.</remarks>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			var fontFamily = this.FontFamily;
			var fontSize = this.FontSize.GetPixels(this.Radius);
			var fontStyle = this.FontStyle;
			var fontWeight = this.FontWeight;
			var foreground = this.Foreground;
			Pen pen;
			var textOrientation = this.TextOrientation;
			if (fontSize <= 0)
				return;

			var values = this.GetValues();
			if (values != null)
			{
				if (this.BorderBrush != null && this.BorderWidth != 0)
				{
					pen = new Pen();
					pen.Brush = this.BorderBrush;
					pen.DashStyle = this.BorderDashStyle;
					pen.Thickness = this.BorderWidth;
				}
				else
					pen = null;

				// Process each value
				using (var enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var value = enumerator.Current;
						var text = this.GetValueText(value);
						if (!String.IsNullOrEmpty(text))
						{
							var typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
							var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, this.FlowDirection,
								typeface, fontSize, foreground);
							Rect rect = Rect.Empty;
							var scaleOffset = this.ScaleOffset.GetPixels(this.Radius);
							switch (this.ScalePlacement)
							{
								case ScalePlacement.Inside:
									rect = new Rect(
										center.X + this.Radius - this.ScaleBarExtent - (formattedText.Width / 2) - scaleOffset,
										center.Y - (formattedText.Height / 2),
										formattedText.Width,
										formattedText.Height);
									break;
								case ScalePlacement.Outside:
									rect = new Rect(
										center.X + this.Radius - (formattedText.Width / 2) + scaleOffset,
										center.Y - (formattedText.Height / 2),
										formattedText.Width,
										formattedText.Height);
									break;
								case ScalePlacement.Overlay:
									rect = new Rect(
										center.X + this.Radius - (this.ScaleBarExtent / 2) - (formattedText.Width / 2) + scaleOffset,
										center.Y - (formattedText.Height / 2),
										formattedText.Width,
										formattedText.Height);
									break;
							}

							var valueCenter = new Point(rect.Left + (rect.Width / 2), rect.Top + (rect.Height / 2));
							var angle = this.CalculateAngle(value);
							drawingContext.PushTransform(new RotateTransform(angle, center.X, center.Y));
							try
							{
								double offsetX = 0, offsetY = 0;
								var tickAngle = this.Angle;

								switch (textOrientation)
								{
									case TextOrientation.Normal:
										tickAngle -= angle;

										// Calculate movement distance to keep it inside the scale
										if (this.ScalePlacement != ScalePlacement.Overlay)
										{
											var point = AlgorithmHelper.GetPointOnCircle(new Point(), 1, tickAngle);
											offsetX = (Math.Abs(point.X) * rect.Width / 2) + (Math.Abs(point.Y) * rect.Height / 2);
											if (this.ScalePlacement == ScalePlacement.Inside)
												offsetX *= -1;
										}
										break;
									case TextOrientation.Rotated:
										tickAngle += 90;
										if (this.ScalePlacement == ScalePlacement.Inside)
											offsetX = rect.Height / -2;
										else if (this.ScalePlacement == ScalePlacement.Outside)
											offsetX = rect.Height / 2;
										break;
									case TextOrientation.RotatedAdjusted:
										tickAngle += 90;

										// Flip the text so it is not drawn upside down
										if (angle > 0 && angle < 180)
											tickAngle += 180;

										if (this.ScalePlacement == ScalePlacement.Inside)
											offsetX = rect.Height / -2;
										else if (this.ScalePlacement == ScalePlacement.Outside)
											offsetX = rect.Height / 2;
										break;
								}

								var transformGroup = new TransformGroup();
								if (0 != tickAngle)
									transformGroup.Children.Add(new RotateTransform(tickAngle, valueCenter.X, valueCenter.Y));
								if (0 != offsetX || 0 != offsetY)
									transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));

								drawingContext.PushTransform(transformGroup);
								try
                                {
                                    Geometry geometry;
                                    MatrixTransform matrixTransform = null;
									if (FlowDirection.RightToLeft == FlowDirection)
										matrixTransform = new MatrixTransform(-1, 0, 0, 1, valueCenter.X * 2, 0);

                                    geometry = formattedText.BuildGeometry(FlowDirection == FlowDirection.LeftToRight ? rect.TopLeft : rect.TopRight);
                                    if (this.HasDropShadow)
                                        ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2, angle + tickAngle, matrixTransform);

                                    if (matrixTransform != null)
                                        drawingContext.PushTransform(matrixTransform);

                                    try
									{
                                        drawingContext.DrawGeometry(foreground, pen, geometry);
                                    }
                                    finally
                                    {
                                        if (matrixTransform != null)
                                            drawingContext.Pop();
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
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the rounding mode used when displaying values.
		/// </summary>
		public RoundMode RoundMode
		{
			get { return (RoundMode)this.GetValue(RoundModeProperty); }
			set { this.SetValue(RoundModeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the composite format string used with <see cref="M:System.String.Format(IFormatProvider, String, Object[])" /> in order to display each value.
		/// </summary>
		public string TextFormat
		{
			get { return (String)this.GetValue(TextFormatProperty); }
			set { this.SetValue(TextFormatProperty, value); }
		}

		/// <summary>
		/// Gets or sets the <see cref="TextOrientation"/> for this object.
		/// </summary>
		public TextOrientation TextOrientation
		{
			get { return (TextOrientation)this.GetValue(TextOrientationProperty); }
			set { this.SetValue(TextOrientationProperty, value); }
		}

		/// <summary>
		/// Initializes static members of the <see cref="CircularTickLabelBase"/> class.
		/// </summary>
		static CircularTickLabelBase()
		{
			#region FontFamilyProperty

			/// <summary>
			/// Identifies the <see cref="FontFamily"/> dependency property.
			/// </summary>
			FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner(typeof(CircularTickLabelBase));

			#endregion

			#region FontSizeProperty

			/// <summary>
			/// Identifies the <see cref="FontSize"/> dependency property.
			/// </summary>
			FontSizeProperty = DependencyProperty.RegisterAttached(
				nameof(FontSize),
				typeof(Unit),
				typeof(CircularTickLabelBase),
				new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits),
				Unit.ValidateIsPositive);

			#endregion

			#region FontStyleProperty

			/// <summary>
			/// Identifies the <see cref="FontStyle"/> dependency property.
			/// </summary>
			FontStyleProperty = TextBlock.FontStyleProperty.AddOwner(typeof(CircularTickLabelBase));

			#endregion

			#region FontWeightProperty

			/// <summary>
			/// Identifies the <see cref="FontWeight"/> dependency property.
			/// </summary>
			FontWeightProperty = TextBlock.FontWeightProperty.AddOwner(typeof(CircularTickLabelBase));

			#endregion

			#region ForegroundProperty

			/// <summary>
			/// Identifies the <see cref="Foreground"/> dependency property.
			/// </summary>
			ForegroundProperty = TextBlock.ForegroundProperty.AddOwner(typeof(CircularTickLabelBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

			#endregion

			#region RoundModeProperty

			/// <summary>
			/// Identifies the <see cref="RoundMode"/> dependency property.
			/// </summary>
			RoundModeProperty = DependencyProperty.Register(
				nameof(RoundMode),
				typeof(RoundMode),
				typeof(CircularTickLabelBase),
				new FrameworkPropertyMetadata(QuaneniaSoftware.Windows.Data.RoundMode.Scale, FrameworkPropertyMetadataOptions.AffectsRender));

			#endregion

			#region TextFormatProperty

			/// <summary>
			/// Identifies the <see cref="TextFormat"/> dependency property.
			/// </summary>
			TextFormatProperty = DependencyProperty.Register(
				nameof(TextFormat),
				typeof(String),
				typeof(CircularTickLabelBase),
				new FrameworkPropertyMetadata("{0:n}", FrameworkPropertyMetadataOptions.AffectsRender), IsValidTextFormat);

			#endregion

			#region TextOrientationProperty

			/// <summary>
			/// Identifies the <see cref="TextOrientation"/> dependency property.
			/// </summary>
			TextOrientationProperty = DependencyProperty.Register(
				nameof(TextOrientation),
				typeof(TextOrientation),
				typeof(CircularTickLabelBase),
				new FrameworkPropertyMetadata(QuaneniaSoftware.Windows.Controls.Gauge.TextOrientation.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

			#endregion
		}
	}
}
