using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers {
	/// <summary>Represents the object peer for the <see cref="ScaleBase"/> class.
	/// </summary>
	public class ScaleBaseAutomationPeer : FrameworkElementAutomationPeer {

		/// <summary>Initializes a new instance of the <see cref="ScaleBaseAutomationPeer" /> class.</summary>
		/// <param name="owner">The <see cref="ScaleBase" /> instance that owns the peer.</param>
		public ScaleBaseAutomationPeer(ScaleBase owner) : base(owner) { }

		/// <summary>Gets the control type for the element that is associated with the automation peer.</summary>
		/// <returns>The <see cref="AutomationControlType.Custom" /> enumeration value.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore() { return AutomationControlType.Custom; }

		/// <summary>Gets the name of the class that is associated with the automation peer.</summary>
		/// <returns>The name of the <see cref="ScaleBase" /> class.</returns>
		protected override string GetClassNameCore() {
			return Owner.GetType().Name;
		}

	}
}
