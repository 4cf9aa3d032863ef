using System;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Automation.Peers;
using QuaneniaSoftware.Products;
using System.Collections;
using QuaneniaSoftware.Products.Gauge;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Windows.Markup;
using System.Collections.Generic;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents the base for a gauge.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	[DesignTimeVisible(false)]
	[ContentProperty("Items")]
	public abstract class GaugeBase : GaugeElement
	{
		private QuaneniaLicenseToken			_licenseToken;
		private LogicalChildrenCollection<UIElement> _gaugeItems;

		private static readonly DependencyPropertyKey UnitBaseXPropertyKey;
		private static readonly DependencyPropertyKey UnitBaseYPropertyKey;
		
		/// <summary>
		/// Identifies the <see cref="UnitBaseX"/> dependency property.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This is a read-only dependency property.
		/// </para>
		/// </remarks>
		public static readonly DependencyProperty UnitBaseXProperty;
		
		/// <summary>
		/// Identifies the <see cref="UnitBaseY"/> dependency property.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This is a read-only dependency property.
		/// </para>
		/// </remarks>
		public static readonly DependencyProperty UnitBaseYProperty;

		/// <summary>
		/// Identifies the <see cref="Background"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty;

		/// <summary>
		/// Identifies the <see cref="Origin"/> attached dependency property.
		/// </summary>
		public static readonly DependencyProperty OriginProperty;

		/// <summary>
		/// Identifies the <see cref="X"/> attached dependency property.
		/// </summary>
		public static readonly DependencyProperty XProperty;

		/// <summary>
		/// Identifies the <see cref="Y"/> attached dependency property.
		/// </summary>
		public static readonly DependencyProperty YProperty;

		/// <summary>
		/// Identifies the <see cref="IsBackgroundEffectEnabled"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsBackgroundEffectEnabledProperty;

		/// <summary>
		/// Identifies the <see cref="IsRimEffectEnabled"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsRimEffectEnabledProperty;

		/// <summary>
		/// Identifies the <see cref="RimBrush"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RimBrushProperty;

		/// <summary>
		/// Initializes static members of the <see cref="GaugeBase"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static GaugeBase()
		{
			UnitBaseXPropertyKey = DependencyProperty.RegisterReadOnly("UnitBaseX", typeof(double), typeof(GaugeBase), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
			UnitBaseYPropertyKey = DependencyProperty.RegisterReadOnly("UnitBaseY", typeof(double), typeof(GaugeBase), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
			UnitBaseXProperty = UnitBaseXPropertyKey.DependencyProperty;
			UnitBaseYProperty = UnitBaseYPropertyKey.DependencyProperty;
			BackgroundProperty = Control.BackgroundProperty.AddOwner(typeof(GaugeBase), new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));
			OriginProperty = DependencyProperty.RegisterAttached("Origin", typeof(CoordinateOrigin), typeof(GaugeBase), new FrameworkPropertyMetadata(CoordinateOrigin.Center, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OriginProperty_Changed)));
			XProperty = DependencyProperty.RegisterAttached("X", typeof(Unit), typeof(GaugeBase), new FrameworkPropertyMetadata(Unit.Pixel(0), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(XProperty_Changed)));
			YProperty = DependencyProperty.RegisterAttached("Y", typeof(Unit), typeof(GaugeBase), new FrameworkPropertyMetadata(Unit.Pixel(0), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(YProperty_Changed)));
			IsBackgroundEffectEnabledProperty = DependencyProperty.Register("IsBackgroundEffectEnabled", typeof(bool), typeof(GaugeBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
			IsRimEffectEnabledProperty = DependencyProperty.Register("IsRimEffectEnabled", typeof(bool), typeof(GaugeBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
			RimBrushProperty = DependencyProperty.Register("RimBrush", typeof(Brush), typeof(GaugeBase), new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender));

			// Force clipping
			ClipToBoundsProperty.OverrideMetadata(typeof(GaugeBase), new FrameworkPropertyMetadata(true));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GaugeBase"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected GaugeBase() : base()
		{
			_gaugeItems = new LogicalChildrenCollection<UIElement>(this, true);

			AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(this.OnLoaded));
			AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(this.OnUnloaded));
		}

		/// <summary>
		/// Called when the instance is loaded.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			_licenseToken = new GaugeLicenseToken(this);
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

		public bool IsRimEffectEnabled
		{
			get
			{
				return (bool)GetValue(IsRimEffectEnabledProperty);
			}

			set
			{
				SetValue(IsRimEffectEnabledProperty, value);
			}
		} 

		private static void OriginProperty_Changed(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = (UIElement)dependencyObject;
			if (element == null)
				return;

			GaugeBase gauge = VisualTreeHelperExtended.GetAncestor(element, typeof(GaugeBase)) as GaugeBase;
			if (gauge == null)
				return;

			gauge.InvalidateMeasure();
		}

		private static void XProperty_Changed(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = (UIElement)dependencyObject;
			if (element == null)
				return;

			GaugeBase gauge = VisualTreeHelperExtended.GetAncestor(element, typeof(GaugeBase)) as GaugeBase;
			if (gauge == null)
				return;

			gauge.InvalidateMeasure();
		}

		private static void YProperty_Changed(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = (UIElement)dependencyObject;
			if (element == null)
				return;

			GaugeBase gauge = VisualTreeHelperExtended.GetAncestor(element, typeof(GaugeBase)) as GaugeBase;
			if (gauge == null)
				return;

			gauge.InvalidateMeasure();
		}

		/// <summary>
		/// Called when the instance is unloaded.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (_licenseToken != null)
			{
				_licenseToken.Dispose();
				_licenseToken = null;
			}
		}

		/// <summary>
		/// Overrides the <see cref="FrameworkElement.ArrangeOverride"/> method to perform custom positioning of child elements and determine the final size of the control.
		/// </summary>
		/// <param name="finalSize">The final <see cref="Size"/> allocated to this <see cref="GaugeBase"/>.</param>
		/// <returns>The actual <see cref="Size"/> used after the instance is arranged.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (UIElement item in Items)
			{
				if (item == null) { continue; }

				item.Arrange(new Rect(GetLocation(item, finalSize), item.DesiredSize));
			}

			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// Gets or sets a brush that describes the background. This is a dependency property.
		/// </summary>
		public Brush Background
		{
			get
			{
				return (Brush)GetValue(BackgroundProperty);
			}

			set
			{
				SetValue(BackgroundProperty, value);
			}
		}

		/// <summary>
		/// Gets the location of the specified child element.
		/// </summary>
		/// <param name="element">The child element.</param>
		/// <param name="size">The size of the parent container.</param>
		/// <returns>A <see cref="Point"/> that represents the location of the child element.</returns>
		protected virtual Point GetLocation(UIElement element, Size size)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			double offsetX = 0;
			double offsetY = 0;

			double left = 0;
			double top = 0;
			double width = 0;
			double height = 0;

			CoordinateOrigin coordinateOrigin = GetOrigin(element);
			switch (coordinateOrigin)
			{
				case CoordinateOrigin.TopLeft:
					break;

				case CoordinateOrigin.TopRight:
					left = size.Width;
					break;

				case CoordinateOrigin.BottomLeft:
					top = size.Height;
					break;

				case CoordinateOrigin.BottomRight:
					left = size.Width;
					top = size.Height;
					break;

				case CoordinateOrigin.CenterTop:
					left = size.Width / 2;
					break;

				case CoordinateOrigin.CenterBottom:
					left = size.Width / 2;
					top = size.Height;
					break;

				case CoordinateOrigin.MiddleLeft:
					top = size.Height / 2;
					break;

				case CoordinateOrigin.MiddleRight:
					left = size.Width;
					top = size.Height / 2;
					break;

				default:
					left = size.Width / 2;
					top = size.Height / 2;
					break;
			}

			FrameworkElement objFrameworkElement = element as FrameworkElement;
			HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
			VerticalAlignment verticalAlignment = VerticalAlignment.Center;
			if (objFrameworkElement != null)
			{
				horizontalAlignment = objFrameworkElement.HorizontalAlignment;
				verticalAlignment = objFrameworkElement.VerticalAlignment;
			}

			if (element.DesiredSize.Width != 0)
				width = element.DesiredSize.Width;
			else
				width = size.Width;

			if (element.DesiredSize.Height != 0)
				height = element.DesiredSize.Height;
			else
				height = size.Height;

			Unit objX = GetX(element);
			offsetX = objX.GetPixels(UnitBaseX);
			if (horizontalAlignment == HorizontalAlignment.Left)
			{
				offsetX = left + offsetX;
			}
			else if (horizontalAlignment == HorizontalAlignment.Right)
			{
				offsetX = left + offsetX - width;
			}
			else
			{
				offsetX = left + offsetX - width / 2;
			}

			Unit objY = GetY(element);
			offsetY = objY.GetPixels(UnitBaseY);
			if (verticalAlignment == VerticalAlignment.Top)
			{
				offsetY = top + offsetY;
			}
			else if (verticalAlignment == VerticalAlignment.Bottom)
			{
				offsetY = top + offsetY - height;
			}
			else
			{
				offsetY = top + offsetY - height / 2;
			}

			return new Point(offsetX, offsetY);
		}

		/// <summary>
		/// Gets the value of the <see cref="Origin"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object from which the property value is read.</param>
		/// <returns>The value of the <see cref="Origin"/> attached property for the specified dependency object.</returns>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static CoordinateOrigin GetOrigin(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			return (CoordinateOrigin)obj.GetValue(OriginProperty);
		}

		/// <summary>
		/// Gets the value of the <see cref="X"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object from which the property value is read.</param>
		/// <returns>The value of the <see cref="X"/> attached property for the specified dependency object.</returns>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetX(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			return (Unit)obj.GetValue(XProperty);
		}

		/// <summary>
		/// Gets the value of the <see cref="Y"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object from which the property value is read.</param>
		/// <returns>The value of the <see cref="Y"/> attached property for the specified dependency object.</returns>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetY(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			return (Unit)obj.GetValue(YProperty);
		}

		/// <summary>
		/// Gets the logical child elements.
		/// </summary>
		/// <value>An <see cref="IEnumerator"/> that enumerates the logical child elements of the gauge.</value>
		protected override IEnumerator LogicalChildren
		{
			get
			{
				return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.Items);
			}
		}

		/// <summary>
		/// Provides the behavior for the Measure pass of layout.
		/// </summary>
		/// <param name="availableSize">The available <see cref="Size"/> that parent elements can give to the child elements.</param>
		/// <returns>The <see cref="Size"/> desired by the instance within the given available size.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
			foreach (UIElement item in Items)
			{
				if (item == null) { continue; }

				item.Measure(infiniteSize);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Creates an <see cref="QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers.GaugeBaseAutomationPeer"/> for the current instance, if automation is enabled.
		/// </summary>
		/// <returns>An <see cref="QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers.GaugeBaseAutomationPeer"/>.</returns>
		protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
		{
			return new GaugeBaseAutomationPeer(this);
		}

		/// <summary>
		/// Called when the <see cref="UIElement.RenderSize"/> has changed.
		/// </summary>
		/// <param name="sizeInfo">A <see cref="SizeChangedInfo"/> instance that contains information about the control's old size and new size.</param>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			this.UpdateUnitBases();

			base.OnRenderSizeChanged(sizeInfo);
		}

		/// <summary>
		/// Gets or sets a <see cref="CoordinateOrigin"/> that sets the axis orientation of the child coordinates. This is an attached dependency property.
		/// </summary>
		public CoordinateOrigin Origin
		{
			get
			{
				return (CoordinateOrigin)GetValue(OriginProperty);
			}

			set
			{
				SetValue(OriginProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a brush that describes the rim color of the gauge. This is a dependency property.
		/// </summary>
		public Brush RimBrush
		{
			get
			{
				return (Brush)GetValue(RimBrushProperty);
			}

			set
			{
				SetValue(RimBrushProperty, value);
			}
		}

		/// <summary>
		/// Sets the value of the <see cref="Origin"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object to which the property value is written.</param>
		/// <param name="value">The value of the <see cref="Origin"/> attached property to specified dependency object.</param>
		public static void SetOrigin(DependencyObject obj, CoordinateOrigin value)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			obj.SetValue(OriginProperty, value);
		}

		/// <summary>
		/// Sets the value of the <see cref="X"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object to which the property value is written.</param>
		/// <param name="value">The value of the <see cref="X"/> attached property to specified dependency object.</param>
		public static void SetX(DependencyObject obj, Unit value)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			obj.SetValue(XProperty, value);
		}

		/// <summary>
		/// Sets the value of the <see cref="Y"/> attached property for the specified dependency object.
		/// </summary>
		/// <param name="obj">The object to which the property value is written.</param>
		/// <param name="value">The value of the <see cref="Y"/> attached property to specified dependency object.</param>
		public static void SetY(DependencyObject obj, Unit value)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			obj.SetValue(YProperty, value);
		}

		/// <summary>
		/// Shows the about window.
		/// </summary>
		public void ShowAboutWindow()
		{
			if (_licenseToken != null)
				_licenseToken.ShowAboutWindow();
		}

		/// <summary>
		/// Returns a bitmap representation of this element.
		/// </summary>
		/// <param name="dpiX">The horizontal resolution, in dpi, of the bitmap.</param>
		/// <param name="dpiY">The vertical resolution, in dpi, of the bitmap.</param>
		/// <returns>The <see cref="BitmapSource"/>.</returns>
		public BitmapSource ToBitmap(double dpiX, double dpiY)
		{
			if ((this.ActualWidth == 0) || (this.ActualHeight == 0))
				return null;

			RenderTargetBitmap bmp = new RenderTargetBitmap((Int32)(this.ActualWidth * dpiX / 96), (Int32)(this.ActualHeight * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32);

			UIElement parentElement = VisualTreeHelperExtended.GetAncestor(this, typeof(UIElement)) as UIElement;
			if (parentElement == null)
			{
				bmp.Render(this);
			}
			else
			{

				DrawingVisual dv = new DrawingVisual();
				using (DrawingContext ctx = dv.RenderOpen())
				{
					VisualBrush vb = new VisualBrush(this);
					if (vb.CanFreeze) { vb.Freeze(); }
					ctx.DrawRectangle(vb, null, new Rect(new Point(), this.RenderSize));
				}
				bmp.Render(dv);
			}

			return bmp;
		}

		/// <summary>
		/// Gets or sets the internal width reference value to be used for calculating <see cref="Unit"/> objects.
		/// </summary>
		public double UnitBaseX
		{
			get
			{
				return (Double)GetValue(UnitBaseXProperty);
			}

			protected set
			{
				SetValue(UnitBaseXPropertyKey, value);
			}
		}

		/// <summary>
		/// Gets or sets the internal height reference value to be used for calculating <see cref="Unit"/> objects.
		/// </summary>
		public double UnitBaseY
		{
			get
			{
				return (Double)GetValue(UnitBaseYProperty);
			}

			protected set
			{
				SetValue(UnitBaseYPropertyKey, value);
			}
		}

		/// <summary>
		/// Updates the unit base values.
		/// </summary>
		protected virtual void UpdateUnitBases()
		{
			this.UnitBaseX = this.ActualWidth;
			this.UnitBaseY = this.ActualHeight;
		}

		/// <summary>
		/// Gets a collection of items contained within the <see cref="GaugeBase"/>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LogicalChildrenCollection<UIElement> Items
		{
			get
			{
				return _gaugeItems;
			}
		}

		/// <summary>
		/// Gets or sets the X-axis member of the value.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "X")]
		public Unit X
		{
			get
			{
				return (Unit)GetValue(XProperty);
			}

			set
			{
				SetValue(XProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the Y-axis member of the value.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Y")]
		public Unit Y
		{
			get
			{
				return (Unit)GetValue(YProperty);
			}

			set
			{
				SetValue(YProperty, value);
			}
		}
	}
}
