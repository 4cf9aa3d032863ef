/*
 * Draws the round hub of a circular gauge pointer. OnRender turns the drawing context about the
 * control's center, builds a square from PointerExtent, and draws by CapType. A circle or gear is
 * drawn as an outer shape plus an inset highlight when the background effect applies; otherwise
 * the cap is a user image or geometry. CanRotate, CapType and IsBackgroundEffectEnabled carry
 * AffectsRender metadata, so setting them redraws the cap. Each transform pushed on the context is
 * popped in a finally block before base.OnRender runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge;

[DesignTimeVisible(false)]
public class CircularPointerCap : CircularPointerBase
{
	/// <summary>
	/// Defaults to false, which keeps the cap at a fixed angle whatever value the pointer shows.
	/// </summary>
	public static readonly DependencyProperty CanRotateProperty = DependencyProperty.Register("CanRotate", typeof(bool), typeof(CircularPointerCap), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Selects the OnRender branch; the default is the concave circle.
	/// </summary>
	public static readonly DependencyProperty CapTypeProperty = DependencyProperty.Register("CapType", typeof(PointerCapType), typeof(CircularPointerCap), new FrameworkPropertyMetadata(PointerCapType.CircleConcave, FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Shared with CircularPointerNeedle through AddOwner; OnRender reads it only for
	/// CapType.CustomGeometry.
	/// </summary>
	public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularPointerCap));

	/// <summary>
	/// Read only for CapType.CustomImage.
	/// </summary>
	public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularPointerCap));

	/// <summary>
	/// Defaults to true here, but OnRender honours it only when Background is a SolidColorBrush.
	/// </summary>
	public static readonly DependencyProperty IsBackgroundEffectEnabledProperty = GaugeBase.IsBackgroundEffectEnabledProperty.AddOwner(typeof(CircularPointerCap), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

	public bool CanRotate
	{
		get
		{
			return (bool)GetValue(CanRotateProperty);
		}
		set
		{
			SetValue(CanRotateProperty, value);
		}
	}

	public PointerCapType CapType
	{
		get
		{
			return (PointerCapType)GetValue(CapTypeProperty);
		}
		set
		{
			SetValue(CapTypeProperty, value);
		}
	}

	public Geometry Geometry
	{
		get
		{
			return (Geometry)GetValue(GeometryProperty);
		}
		set
		{
			SetValue(GeometryProperty, value);
		}
	}

	public ImageSource ImageSource
	{
		get
		{
			return (ImageSource)GetValue(ImageSourceProperty);
		}
		set
		{
			SetValue(ImageSourceProperty, value);
		}
	}

	public bool IsBackgroundEffectEnabled
	{
		get
		{
			return (bool)GetValue(IsBackgroundEffectEnabledProperty);
		}
		set
		{
			SetValue(IsBackgroundEffectEnabledProperty, value);
		}
	}

	/// <summary>
	/// Overrides the inherited PointerExtent default for this type with a 20 pixel Unit that also
	/// affects render.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
	static CircularPointerCap()
	{
		PointerBase.PointerExtentProperty.OverrideMetadata(typeof(CircularPointerCap), new FrameworkPropertyMetadata(Unit.Pixel(20.0), FrameworkPropertyMetadataOptions.AffectsRender));
	}

	/// <summary>
	/// Returning null means the cap exposes no automation peer of its own.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return null;
	}

	[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	protected override void OnRender(DrawingContext drawingContext)
	{
		if (drawingContext == null)
		{
			throw new ArgumentNullException("drawingContext");
		}
		// Zero gives an identity rotation; with CanRotate the angle is ValueAngle plus StartAngle,
		// e.g. StartAngle 135 and ValueAngle 90 give 225 degrees.
		double valueAngle = 0.0;
		if (CanRotate)
		{
			valueAngle = base.ValueAngle + base.StartAngle;
		}
		// The control's center is both the rotation pivot and the center of every shape drawn
		// below.
		Point point = new Point(base.ActualWidth / 2.0, base.ActualHeight / 2.0);
		// Pushed before the try so the outer finally's Pop always balances it, even if a branch
		// throws.
		drawingContext.PushTransform(new RotateTransform(valueAngle, point.X, point.Y));
		try
		{
			// A null pen draws no outline; this happens when BorderBrush is null or BorderWidth is
			// zero.
			Pen pen = null;
			if (BorderBrush != null && BorderWidth != 0.0)
			{
				pen = new Pen
				{
					Brush = BorderBrush,
					DashStyle = BorderDashStyle,
					Thickness = BorderWidth
				};
			}
			// The effect gradients are derived from one color, so they only apply to a solid
			// background; any other brush is drawn unchanged.
			bool isEffectEnabled = false;
			Color color = Colors.Transparent;
			if (Background is SolidColorBrush solidColorBrush)
			{
				isEffectEnabled = IsBackgroundEffectEnabled;
				color = solidColorBrush.Color;
			}
			Unit pointerExtent = PointerExtent;
			// PointerExtent is resolved against Radius; the default 20 pixel Unit yields 20.
			double pixels = pointerExtent.GetPixels(base.Radius);
			double halfExtent = pixels / 2.0;
			// A square centered on the control, e.g. a 200 by 200 control with a 20 pixel extent
			// gives (90, 90, 20, 20).
			Rect rect = new Rect(new Point(point.X - halfExtent, point.Y - halfExtent), new Size(pixels, pixels));
			Geometry geometry;
			Brush brush;
			switch (CapType)
			{
			case PointerCapType.CircleConcave:
			{
				geometry = new EllipseGeometry(rect);
				if (HasDropShadow)
				{
					// The shadow is drawn first so the cap paints over it; valueAngle is passed
					// with the fixed 2, 2 offsets.
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					// Outer disc: a top-to-bottom gradient from the color scaled by 2 down to the
					// color itself, outlined with the pen.
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 2f), color, LinearGradientType.TopToBottom);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					// Negative Inflate shrinks each side, so a 20 pixel rect loses 3 on every side
					// and becomes a centered 14 pixel rect.
					rect.Inflate(rect.Width * -0.15, rect.Height * -0.15);
					geometry = new EllipseGeometry(rect);
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 2f), color, LinearGradientType.Radial);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					// The inner disc has no pen, so the outline only traces the outer edge.
					drawingContext.DrawGeometry(brush, null, geometry);
				}
				else
				{
					// Without the effect the Background brush fills the single shape as given.
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.CircleConvex:
			{
				geometry = new EllipseGeometry(rect);
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					brush = new SolidColorBrush(color);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					// Convex: the outer disc is a flat fill of the color, and the highlight sits
					// on top of it.
					drawingContext.DrawGeometry(brush, pen, geometry);
					// A 5% inset per side: a 20 pixel rect becomes 18 pixels.
					rect.Inflate(rect.Width * -0.05, rect.Height * -0.05);
					geometry = new EllipseGeometry(rect);
					// Center and origin lie toward the upper right of the shape's bounds, so the
					// brightest stop appears there.
					RadialGradientBrush radialGradientBrush = new RadialGradientBrush
					{
						Center = new Point(0.75, 0.25),
						GradientOrigin = new Point(0.75, 0.25),
						RadiusX = 1.0,
						RadiusY = 1.0
					};
					// Three stops: an adjusted color at the highlight, the color scaled by 7 at
					// 0.3, and the plain color at the edge.
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(color, 2.5f), 0.0));
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(color, 7f), 0.3));
					radialGradientBrush.GradientStops.Add(new GradientStop(color, 1.0));
					if (radialGradientBrush.CanFreeze)
					{
						radialGradientBrush.Freeze();
					}
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.CircleFlat:
			{
				geometry = new EllipseGeometry(rect);
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					// Flat: a stronger top-to-bottom gradient (scale 5) outside, then a
					// bottom-right gradient (scale 1) on a 5% inset.
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 5f), color, LinearGradientType.TopToBottom);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.05, rect.Height * -0.05);
					geometry = new EllipseGeometry(rect);
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 1f), color, LinearGradientType.BottomRight);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.CircleShiny:
			{
				geometry = new EllipseGeometry(rect);
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					// Shiny: the outer disc runs from white at the bottom to the color scaled by
					// 5, then gets the same radial highlight as the convex cap on a 10% inset.
					brush = LinearGradientBrushExtension.CreateBrush(Colors.White, ColorHelper.ScaleColor(color, 5f), LinearGradientType.BottomToTop, 1);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.1, rect.Height * -0.1);
					geometry = new EllipseGeometry(rect);
					RadialGradientBrush radialGradientBrush = new RadialGradientBrush
					{
						Center = new Point(0.75, 0.25),
						GradientOrigin = new Point(0.75, 0.25),
						RadiusX = 1.0,
						RadiusY = 1.0
					};
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(color, 2.5f), 0.0));
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(color, 7f), 0.3));
					radialGradientBrush.GradientStops.Add(new GradientStop(color, 1.0));
					if (radialGradientBrush.CanFreeze)
					{
						radialGradientBrush.Freeze();
					}
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.GearConcave:
			{
				// The gear cases mirror the four circle cases, swapping the ellipse for a gear
				// built from the rect, 5% of its width and 20.
				geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 2f), color, LinearGradientType.TopToBottom);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.15, rect.Height * -0.15);
					// The inner gear is rebuilt from the shrunk rect, so its width-derived
					// argument shrinks with it.
					geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 2f), color, LinearGradientType.Radial);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.GearConvex:
			{
				geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					brush = new SolidColorBrush(color);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.05, rect.Height * -0.05);
					geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
					RadialGradientBrush radialGradientBrush = new RadialGradientBrush
					{
						Center = new Point(0.75, 0.25),
						GradientOrigin = new Point(0.75, 0.25),
						RadiusX = 1.0,
						RadiusY = 1.0
					};
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(color, 2.5f), 0.0));
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(color, 7f), 0.3));
					radialGradientBrush.GradientStops.Add(new GradientStop(color, 1.0));
					if (radialGradientBrush.CanFreeze)
					{
						radialGradientBrush.Freeze();
					}
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.GearFlat:
			{
				geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 5f), color, LinearGradientType.TopToBottom);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.05, rect.Height * -0.05);
					geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
					brush = LinearGradientBrushExtension.CreateBrush(ColorHelper.ScaleColor(color, 1f), color, LinearGradientType.BottomRight);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.GearShiny:
			{
				geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
				if (HasDropShadow)
				{
					ShadowHelper.DrawShadow(drawingContext, geometry, 2.0, 2.0, valueAngle);
				}
				if (isEffectEnabled)
				{
					brush = LinearGradientBrushExtension.CreateBrush(Colors.White, ColorHelper.ScaleColor(color, 5f), LinearGradientType.BottomToTop, 1);
					if (brush.CanFreeze)
					{
						brush.Freeze();
					}
					drawingContext.DrawGeometry(brush, pen, geometry);
					rect.Inflate(rect.Width * -0.1, rect.Height * -0.1);
					geometry = GeometryFactory.GetGeometry(new GearGeometry(rect, rect.Width * 0.05, 20));
					RadialGradientBrush radialGradientBrush = new RadialGradientBrush
					{
						Center = new Point(0.75, 0.25),
						GradientOrigin = new Point(0.75, 0.25),
						RadiusX = 1.0,
						RadiusY = 1.0
					};
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustColor(color, 2.5f), 0.0));
					radialGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.ScaleColor(color, 7f), 0.3));
					radialGradientBrush.GradientStops.Add(new GradientStop(color, 1.0));
					if (radialGradientBrush.CanFreeze)
					{
						radialGradientBrush.Freeze();
					}
					drawingContext.DrawGeometry(radialGradientBrush, null, geometry);
				}
				else
				{
					drawingContext.DrawGeometry(Background, pen, geometry);
				}
				break;
			}
			case PointerCapType.CustomImage:
			{
				// A null image draws nothing while the rotation stays balanced by the outer
				// finally.
				ImageSource imageSource = ImageSource;
				if (imageSource == null)
				{
					break;
				}
				// The image keeps its own Width and Height and ignores PointerExtent, e.g. a 32 by
				// 32 image on center (100, 100) fills (84, 84, 32, 32).
				Rect imageRect = new Rect(point.X - imageSource.Width / 2.0, point.Y - imageSource.Height / 2.0, imageSource.Width, imageSource.Height);
				ImageDrawing drawing = new ImageDrawing(imageSource, imageRect);
				drawingContext.DrawDrawing(drawing);
				break;
			}
			case PointerCapType.CustomGeometry:
			{
				// Without a geometry nothing is drawn for this type.
				if (Geometry == null)
				{
					break;
				}
				Rect bounds = Geometry.Bounds;
				// These offsets move the center of the geometry's bounds onto the center of the
				// extent square.
				double translateX = rect.Left + rect.Width / 2.0 - (bounds.Left + bounds.Width / 2.0);
				double translateY = rect.Top + rect.Height / 2.0 - (bounds.Top + bounds.Height / 2.0);
				// Each axis is scaled separately, so the aspect ratio is not kept; bounds of 10 by
				// 5 in a 20 pixel square scale by 2 and 4.
				double scaleX = rect.Width / bounds.Width;
				double scaleY = rect.Height / bounds.Height;
				TransformGroup transformGroup = new TransformGroup();
				// TransformGroup applies its children in order: scaling about the bounds center
				// keeps that center fixed, and the translation then moves it to the cap center.
				transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, bounds.Left + bounds.Width / 2.0, bounds.Top + bounds.Height / 2.0));
				transformGroup.Children.Add(new TranslateTransform(translateX, translateY));
				// This push nests inside the rotation, so the fitted geometry also turns with the
				// pointer when CanRotate is set.
				drawingContext.PushTransform(transformGroup);
				try
				{
					// The custom geometry uses Background directly; the background effect does not
					// apply here.
					if (HasDropShadow)
					{
						ShadowHelper.DrawShadow(drawingContext, Geometry, 2.0, 2.0, valueAngle);
					}
					drawingContext.DrawGeometry(Background, pen, Geometry);
				}
				finally
				{
					// Pops only the fit transform, leaving the rotation for the outer finally.
					drawingContext.Pop();
				}
				break;
			}
			}
		}
		finally
		{
			// Balances the rotation pushed before the try.
			drawingContext.Pop();
		}
		// Runs after the pop, so whatever the base class draws is not rotated.
		base.OnRender(drawingContext);
	}
}
