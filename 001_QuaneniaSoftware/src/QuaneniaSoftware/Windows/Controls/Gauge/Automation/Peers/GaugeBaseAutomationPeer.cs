using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {
	/// <summary>Represents the object peer for the <see cref="GaugeBase"/> class.
	/// </summary>
	public class GaugeBaseAutomationPeer : FrameworkElementAutomationPeer {

		/// <summary>Initializes a new instance of the <see cref="GaugeBaseAutomationPeer" /> class.</summary>
		/// <param name="owner">The <see cref="GaugeBase" /> instance that owns the peer.</param>
		public GaugeBaseAutomationPeer(GaugeBase owner) : base(owner) { }

		/// <summary>Gets the control type for the element that is associated with the automation peer.</summary>
		/// <returns>The <see cref="AutomationControlType.Custom" /> enumeration value.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore() { return AutomationControlType.Custom; }

		/// <summary>Gets the name of the class that is associated with the automation peer.</summary>
		/// <returns>The name of the owner's class.</returns>
		protected override string GetClassNameCore() {
			return Owner.GetType().Name;
		}

	}
}
