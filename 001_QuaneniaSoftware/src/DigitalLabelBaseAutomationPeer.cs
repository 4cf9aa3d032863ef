using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

internal class DigitalLabelBaseAutomationPeer : FrameworkElementAutomationPeer, IValueProvider {
	#region Constructor
	
	/// <summary>
	/// Initializes a new instance of a <see cref="DigitalLabelBaseAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The host <see cref="DigitalLabelBase"/> control.</param>
	public DigitalLabelBaseAutomationPeer(DigitalLabelBase owner) : base(owner) {
	}

	#endregion

	#region Event Raisers

	/// <summary>
	/// Raises a value property changed event.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	internal void RaiseValueChanged(string oldValue, string newValue) {
		if (oldValue != newValue)
			RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
	}

	#endregion

	#region GetAutomationControlTypeCore
	/// <summary>
	/// Gets the control type for the element that is associated with the UI Automation peer.
	/// </summary>
	protected override AutomationControlType GetAutomationControlTypeCore() {
		return AutomationControlType.Custom;
	}

	#endregion

	#region GetClassNameCore

	/// <summary>
	/// Gets the name of the class that this <see cref="UIElement"/> object is associated with.
	/// </summary>
	protected override string GetClassNameCore() {
		return Owner.GetType().Name;
	}

	#endregion

	#region GetPattern

	/// <summary>
	/// Returns the object that supports the specified pattern.
	/// </summary>
	/// <param name="patternInterface">An enumeration value that specifies the pattern provided by the peer.</param>
	/// <returns>An object that implements the requested interface.</returns>
	public override object GetPattern(PatternInterface patternInterface) {
		if (patternInterface == PatternInterface.Value)
			return this;

		return null;
	}

	#endregion

	#region IValueProvider Members

	bool IValueProvider.IsReadOnly => true;

	#pragma warning disable 1591

	[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
	void IValueProvider.SetValue(string value) {
		// Intentionally empty
	}

	#pragma warning restore 1591

	string IValueProvider.Value {
		get {
			DigitalLabelBase owner = (DigitalLabelBase)base.Owner;
			return owner.Text;
		}
	}

	#endregion
}
