using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {
	/// <summary>Represents the object peer for the <see cref="Led"/> class: its value is the name of the LED state.
	/// </summary>
	public class LedAutomationPeer : GaugeBaseAutomationPeer, IValueProvider {

		/// <summary>Initializes a new instance of the <see cref="LedAutomationPeer" /> class.</summary>
		/// <param name="owner">The <see cref="Led" /> instance that owns the peer.</param>
		public LedAutomationPeer(Led owner) : base(owner) { }

		/// <summary>Raises the value property changed event for a change of the LED state.</summary>
		/// <param name="oldValue">The old state.</param>
		/// <param name="newValue">The new state.</param>
		internal void RaiseLedStateChangeEvent(LedState oldValue, LedState newValue) {
			if (oldValue != newValue) RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue.ToString(), newValue.ToString());
		}

		/// <summary>Gets the object that supports the specified control pattern.</summary>
		/// <param name="patternInterface">The control pattern.</param>
		/// <returns>This peer for <see cref="PatternInterface.Value"/>; otherwise the base result.</returns>
		public override object GetPattern(PatternInterface patternInterface) {
			if (PatternInterface.Value == patternInterface) return this;
			return base.GetPattern(patternInterface);
		}

		#region IValueProvider Implementation

		bool IValueProvider.IsReadOnly {
			get { return true; }
		}

		string IValueProvider.Value {
			get { return ((Led)Owner).LedState.ToString(); }
		}

		void IValueProvider.SetValue(string value) {
			throw new ElementNotEnabledException();
		}

		#endregion

	}
}
