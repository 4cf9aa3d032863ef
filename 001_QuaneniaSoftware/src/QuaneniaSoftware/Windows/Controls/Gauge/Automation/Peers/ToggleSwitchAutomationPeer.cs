using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {
	/// <summary>Represents the object peer for the <see cref="ToggleSwitch"/> class.
	/// </summary>
	public class ToggleSwitchAutomationPeer : GaugeBaseAutomationPeer, System.Windows.Automation.Provider.IToggleProvider {

		/// <summary>Initializes a new instance of the <see cref="ToggleSwitchAutomationPeer" /> class.</summary>
		/// <param name="owner">The <see cref="ToggleSwitch" /> instance that owns the peer.</param>
		public ToggleSwitchAutomationPeer(ToggleSwitch owner) : base(owner) { }

		/// <summary>Returns an <see cref="ToggleState" /> given a nullable-boolean value.</summary>
		/// <param name="value">The nullable boolean value to convert.</param>
		/// <returns>It returns <see cref="ToggleState.On" /> if true; <see cref="ToggleState.Off" /> if false; <see cref="ToggleState.Indeterminate" /> if null.</returns>
		private static ToggleState GetToggleState(bool? value) {
			if (value == true) return ToggleState.On;
			else if (value == false) return ToggleState.Off;
			else return ToggleState.Indeterminate;
		}

		/// <summary>Raises the <see cref="ToggleSwitch.IsChecked" /> property changed event and issues change/raise notifications to the assistive technology manager.</summary>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
		internal virtual void RaiseToggleStatePropertyChangedEvent(bool? oldValue, bool? newValue) {
			if (oldValue != newValue) RaisePropertyChangedEvent(TogglePatternIdentifiers.ToggleStateProperty, GetToggleState(oldValue), GetToggleState(newValue));
		}

		/// <summary>Gets the object that supports the specified control pattern of the element that is associated with this automation peer.</summary>
		/// <param name="patternInterface">A value of the enumeration that specifies the control pattern to return.</param>
		/// <returns>The current <see cref="ToggleSwitchAutomationPeer"/> instance if <paramref name="patternInterface"/> is <see cref="PatternInterface.Toggle"/>; otherwise, <c>null</c>.</returns>
		public override object GetPattern(PatternInterface patternInterface) {
			if (PatternInterface.Toggle == patternInterface) return this;
			return null;
		}

		#region IToggleProvider Implementation

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void System.Windows.Automation.Provider.IToggleProvider.Toggle() {
			ToggleSwitch owner = (ToggleSwitch)Owner;
			owner.OnToggle();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		ToggleState System.Windows.Automation.Provider.IToggleProvider.ToggleState {
			get {
				ToggleSwitch owner = (ToggleSwitch)Owner;
				return GetToggleState(owner.IsChecked);
			}
		}

		#endregion

	}
}
