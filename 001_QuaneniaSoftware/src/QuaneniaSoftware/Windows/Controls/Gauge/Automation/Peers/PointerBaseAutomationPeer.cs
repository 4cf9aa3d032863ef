using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {
	/// <summary>Represents the object peer for the <see cref="PointerBase"/> class.
	/// </summary>
	public class PointerBaseAutomationPeer : FrameworkElementAutomationPeer, System.Windows.Automation.Provider.IRangeValueProvider {

		/// <summary>Initializes a new instance of the <see cref="PointerBaseAutomationPeer" /> class.</summary>
		/// <param name="owner">The <see cref="PointerBase" /> instance that owns the peer.</param>
		public PointerBaseAutomationPeer(PointerBase owner) : base(owner) { }

		/// <summary>Raises the <see cref="PointerBase.Maximum"/> property changed event and issues change/raise notifications to the assistive technology manager.</summary>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
		internal void RaiseMaximumPropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue) RaisePropertyChangedEvent(RangeValuePatternIdentifiers.MaximumProperty, oldValue, newValue);
		}

		/// <summary>Raises the <see cref="PointerBase.Minimum"/> property changed event and issues change/raise notifications to the assistive technology manager.</summary>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
		internal void RaiseMinimumPropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue) RaisePropertyChangedEvent(RangeValuePatternIdentifiers.MinimumProperty, oldValue, newValue);
		}

		/// <summary>Raises the <see cref="PointerBase.Value"/> property changed event and issues change/raise notifications to the assistive technology manager.</summary>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
		internal void RaiseValuePropertyChanged(double oldValue, double newValue) {
			if (oldValue != newValue) RaisePropertyChangedEvent(RangeValuePatternIdentifiers.ValueProperty, oldValue, newValue);
		}

		/// <summary>Gets the control type for the element that is associated with the automation peer.</summary>
		/// <returns>The <see cref="AutomationControlType.Custom" /> enumeration value.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore() { return AutomationControlType.Custom; }

		/// <summary>Gets the name of the class that is associated with the automation peer.</summary>
		/// <returns>The name of the <see cref="PointerBase" /> class.</returns>
		protected override string GetClassNameCore() {
			return Owner.GetType().Name;
		}

		/// <summary>Gets the object that supports the specified control pattern of the element that is associated with this automation peer.</summary>
		/// <param name="patternInterface">A value of the enumeration that specifies the control pattern to return.</param>
		/// <returns>The current <see cref="PointerBaseAutomationPeer"/> instance if <paramref name="patternInterface"/> is <see cref="PatternInterface.RangeValue"/>; otherwise, <c>null</c>.</returns>
		public override object GetPattern(PatternInterface patternInterface) {
			if (PatternInterface.RangeValue == patternInterface) return this;
			return null;
		}

		#region IRangeValueProvider Implementation

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool System.Windows.Automation.Provider.IRangeValueProvider.IsReadOnly {
			get {
				return true;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double System.Windows.Automation.Provider.IRangeValueProvider.LargeChange {
			get {
				return double.NaN;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double System.Windows.Automation.Provider.IRangeValueProvider.Maximum {
			get {
				PointerBase owner = ((PointerBase)Owner);
				return owner.Maximum;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double System.Windows.Automation.Provider.IRangeValueProvider.Minimum {
			get {
				PointerBase owner = ((PointerBase)Owner);
				return owner.Minimum;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void System.Windows.Automation.Provider.IRangeValueProvider.SetValue(double value) {
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double System.Windows.Automation.Provider.IRangeValueProvider.SmallChange {
			get {
				return double.NaN;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		double System.Windows.Automation.Provider.IRangeValueProvider.Value {
			get {
				PointerBase owner = ((PointerBase)Owner);
				return owner.Value;
			}
		}

		#endregion

	}
}
