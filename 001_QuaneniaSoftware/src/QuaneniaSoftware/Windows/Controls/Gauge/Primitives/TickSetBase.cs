using System;
using System.ComponentModel;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Represents an element that belongs to a <see cref="IGauge"/> that can have custom ticks.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class TickSetBase : GaugeElement{

		// Dependency Properties
		/// <summary>
		/// Identifies the <c>IntervalOrigin</c> attached property.
		/// </summary>
		public static readonly DependencyProperty IntervalOriginProperty = DependencyProperty.RegisterAttached("IntervalOrigin", typeof(IntervalOrigin), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				IntervalOrigin.Minimum,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange
			)
		);

		/// <summary>
		/// Identifies the <c>IsLogarithmic</c> attached property.
		/// </summary>
		public static readonly DependencyProperty IsLogarithmicProperty = DependencyProperty.RegisterAttached("IsLogarithmic", typeof(bool), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				false,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange,
				new PropertyChangedCallback(OnIsLogarithmicChanged)
			)
		);

		/// <summary>
		/// Identifies the <c>IsReversed</c> attached property.
		/// </summary>
		public static readonly DependencyProperty IsReversedProperty = DependencyProperty.RegisterAttached("IsReversed", typeof(bool), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				false,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange
			)
		);

		/// <summary>
		/// Identifies the <c>LogarithmicBase</c> attached property.
		/// </summary>
		public static readonly DependencyProperty LogarithmicBaseProperty = DependencyProperty.RegisterAttached("LogarithmicBase", typeof(double), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				10d,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange
			)
		);
		
		/// <summary>
		/// Identifies the <c>MajorInterval</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MajorIntervalProperty = DependencyProperty.RegisterAttached("MajorInterval", typeof(double), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				10d,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange
			),
			new ValidateValueCallback(ValidationHelper.ValidateDoubleIsPositiveOrNaN)
		);
		
		/// <summary>
		/// Identifies the <c>MajorIntervalType</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MajorIntervalTypeProperty = DependencyProperty.RegisterAttached("MajorIntervalType", typeof(IntervalType), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				IntervalType.Auto,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender
			)
		);
		
		/// <summary>
		/// Identifies the <c>Maximum</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached("Maximum", typeof(double), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				100d,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange,
				null,
				new CoerceValueCallback(OnCoerceMaximum)
			)
		);
		
		/// <summary>
		/// Identifies the <c>Minimum</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached("Minimum", typeof(double), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				0d,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange,
				null,
				new CoerceValueCallback(OnCoerceMinimum)
			)
		);

		/// <summary>
		/// Identifies the <c>MinorInterval</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MinorIntervalProperty = DependencyProperty.RegisterAttached("MinorInterval", typeof(double), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				2d,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender |
				FrameworkPropertyMetadataOptions.AffectsArrange
			),
			new ValidateValueCallback(ValidationHelper.ValidateDoubleIsPositiveOrNaN)
		);
		
		/// <summary>
		/// Identifies the <c>MinorIntervalType</c> attached property.
		/// </summary>
		public static readonly DependencyProperty MinorIntervalTypeProperty = DependencyProperty.RegisterAttached("MinorIntervalType", typeof(IntervalType), typeof(TickSetBase),
			new FrameworkPropertyMetadata(
				IntervalType.Auto,
				FrameworkPropertyMetadataOptions.Inherits |
				FrameworkPropertyMetadataOptions.AffectsRender
			)
		);
		
		/// <summary>
		/// Implements the static constructor.
		/// </summary>
		static TickSetBase() {}

		// Dependency Coercion Handling
		private static object OnCoerceMaximum(DependencyObject sender, object value) {
			return (GetIsLogarithmic(sender) ? Math.Max((double)value, 1) : value);
		}
		
		private static object OnCoerceMinimum(DependencyObject sender, object value) {
			return (GetIsLogarithmic(sender) ? Math.Max((double)value, 0) : value);
		}
		
		private static void OnIsLogarithmicChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			sender.CoerceValue(TickSetBase.MaximumProperty);
			sender.CoerceValue(TickSetBase.MinimumProperty);
		}

		/// <summary>
		/// Gets the value of the <c>IntervalOrigin</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>Whether the interval origin of the ticks within the specified <see cref="IGauge"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static IntervalOrigin GetIntervalOrigin(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (IntervalOrigin)obj.GetValue(IntervalOriginProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>IsLogarithmic</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>Whether the ticks are logarithmic.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static bool GetIsLogarithmic(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (bool)obj.GetValue(IsLogarithmicProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>IsReversed</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>Whether the ticks are reversed.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static bool GetIsReversed(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (bool)obj.GetValue(IsReversedProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>LogarithmicBase</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>The logarithmic base.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static double GetLogarithmicBase(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (double)obj.GetValue(LogarithmicBaseProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>MajorInterval</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>The specific value of the major increment, or <see cref="double.NaN"/> if the value is automatic.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static double GetMajorInterval(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (double)obj.GetValue(MajorIntervalProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>MajorIntervalType</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>How the <see cref="Gauge.MajorInterval"/> is defined.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static IntervalType GetMajorIntervalType(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (IntervalType)obj.GetValue(MajorIntervalTypeProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>Maximum</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>The ending value for the ticks.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static double GetMaximum(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (double)obj.GetValue(MaximumProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>Minimum</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>The starting value for the ticks.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static double GetMinimum(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (double)obj.GetValue(MinimumProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>MinorInterval</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>The specific value of the minor increment, or <see cref="double.NaN"/> if the value is automatic.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static double GetMinorInterval(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (double)obj.GetValue(MinorIntervalProperty);
		}
		
		/// <summary>
		/// Gets the value of the <c>MinorIntervalType</c> attached property for a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> from which the property value is read.</param>
		/// <returns>How the <see cref="Gauge.MinorInterval"/> is defined.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants=true)]
		public static IntervalType GetMinorIntervalType(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (IntervalType)obj.GetValue(MinorIntervalTypeProperty);
		}

		/// <summary>
		/// Gets or sets the interval origin of the ticks.
		/// </summary>
		public IntervalOrigin IntervalOrigin {
			get {
				return (IntervalOrigin)GetValue(IntervalOriginProperty);
			}
			set {
				SetValue(IntervalOriginProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the ticks are logarithmic.
		/// </summary>
		public bool IsLogarithmic {
			get {
				return (bool)GetValue(IsLogarithmicProperty);
			}
			set {
				SetValue(IsLogarithmicProperty, value);
			}
		}
	
		/// <summary>
		/// Gets or sets whether the ticks are reversed.
		/// </summary>
		public bool IsReversed {
			get {
				return (bool)GetValue(IsReversedProperty);
			}
			set {
				SetValue(IsReversedProperty, value);
			}
		}
	
		/// <summary>
		/// Gets or sets the logarithmic base.
		/// </summary>
		public double LogarithmicBase {
			get {
				return (double)GetValue(LogarithmicBaseProperty);
			}
			set {
				SetValue(LogarithmicBaseProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the specific value of the major increment, or <see cref="double.NaN"/> if the value is automatic.
		/// </summary>
		public double MajorInterval {
			get {
				return (double)GetValue(MajorIntervalProperty);
			}
			set {
				SetValue(MajorIntervalProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets how the <see cref="Gauge.MajorInterval"/> is defined.
		/// </summary>
		public IntervalType MajorIntervalType {
			get {
				return (IntervalType)GetValue(MajorIntervalTypeProperty);
			}
			set {
				SetValue(MajorIntervalTypeProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the ending value for the ticks.
		/// </summary>
		public double Maximum {
			get {
				return (double)GetValue(MaximumProperty);
			}
			set {
				SetValue(MaximumProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the starting value for the ticks.
		/// </summary>
		public double Minimum {
			get {
				return (double)GetValue(MinimumProperty);
			}
			set {
				SetValue(MinimumProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the specific value of the minor increment, or <see cref="double.NaN"/> if the value is automatic.
		/// </summary>
		public double MinorInterval {
			get {
				return (double)GetValue(MinorIntervalProperty);
			}
			set {
				SetValue(MinorIntervalProperty, value);
			}
		}
		
		/// <summary>
		/// Gets or sets how the <see cref="Gauge.MinorInterval"/> is defined.
		/// </summary>
		public IntervalType MinorIntervalType {
			get {
				return (IntervalType)GetValue(MinorIntervalTypeProperty);
			}
			set {
				SetValue(MinorIntervalTypeProperty, value);
			}
		}

		/// <summary>
		/// Sets the value of the <c>IntervalOrigin</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">Whether the interval origin of the ticks within the specified <see cref="IGauge"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetIntervalOrigin(DependencyObject obj, IntervalOrigin value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(IntervalOriginProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>IsLogarithmic</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">Whether the ticks are logarithmic.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetIsLogarithmic(DependencyObject obj, bool value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(IsLogarithmicProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>IsReversed</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">Whether the ticks are reversed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetIsReversed(DependencyObject obj, bool value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(IsReversedProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>LogarithmicBase</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">The logarithmic base.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetLogarithmicBase(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(LogarithmicBaseProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>MajorInterval</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">The specific value of the major increment, or <see cref="double.NaN"/> if the value is automatic.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMajorInterval(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MajorIntervalProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>MajorIntervalType</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">How the <see cref="Gauge.MajorInterval"/> is defined.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMajorIntervalType(DependencyObject obj, IntervalType value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MajorIntervalTypeProperty, value);
		}
	
		/// <summary>
		/// Sets the value of the <c>Maximum</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">The ending value for the ticks.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMaximum(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MaximumProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>Minimum</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">The starting value for the ticks.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMinimum(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MinimumProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>MinorInterval</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">The specific value of the minor increment, or <see cref="double.NaN"/> if the value is automatic.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMinorInterval(DependencyObject obj, double value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MinorIntervalProperty, value);
		}
		
		/// <summary>
		/// Sets the value of the <c>MinorIntervalType</c> attached property to a specified <see cref="IGauge"/>.
		/// </summary>
		/// <param name="obj">The <see cref="DependencyObject"/> to which the property value is written.</param>
		/// <param name="value">How the <see cref="Gauge.MinorInterval"/> is defined.</param>
		/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
		public static void SetMinorIntervalType(DependencyObject obj, IntervalType value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(MinorIntervalTypeProperty, value);
		}
	}
}
