// Stand-in for the gauge library's licence infrastructure (QuaneniaSoftware.Products), which no
// package registry serves. It holds no key and checks nothing; it only shows a plain about message.
using System;
using System.Reflection;
using System.Windows;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Represents the licence token held by a control while it is loaded.
	/// </summary>
	public class QuaneniaLicenseToken : IDisposable
	{
		/// <summary>
		/// Shows a plain about message with the assembly name and version.
		/// </summary>
		public void ShowAboutWindow()
		{
			AssemblyName name = this.GetType().Assembly.GetName();
			MessageBox.Show(name.Name + " " + name.Version, "About");
		}

		/// <summary>
		/// Releases the token.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
