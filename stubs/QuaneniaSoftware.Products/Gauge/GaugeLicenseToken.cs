// Stand-in for the gauge library's licence infrastructure (QuaneniaSoftware.Products.Gauge), which no
// package registry serves. It holds no key and checks nothing.
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Products.Gauge
{
	/// <summary>
	/// Represents the licence token of a gauge.
	/// </summary>
	public class GaugeLicenseToken : QuaneniaLicenseToken
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GaugeLicenseToken"/> class.
		/// </summary>
		/// <param name="owner">The gauge that holds the token.</param>
		public GaugeLicenseToken(GaugeBase owner)
		{
		}
	}
}
