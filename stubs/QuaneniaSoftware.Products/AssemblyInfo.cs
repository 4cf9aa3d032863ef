// Stand-in for the gauge library's product-information infrastructure (QuaneniaSoftware.Products),
// which no package registry serves. It only describes the assembly: no key, no check.
namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Describes a product assembly.
	/// </summary>
	public abstract class AssemblyInfo
	{
		/// <summary>
		/// Gets the type of license associated with the assembly.
		/// </summary>
		public abstract AssemblyLicenseType LicenseType { get; }

		/// <summary>
		/// Gets the platform type of the assembly.
		/// </summary>
		public abstract AssemblyPlatform Platform { get; }

		/// <summary>
		/// Gets the product code for the assembly.
		/// </summary>
		public abstract string ProductCode { get; }

		/// <summary>
		/// Gets the unique identifier of the product.
		/// </summary>
		public abstract int ProductId { get; }
	}

	/// <summary>
	/// Specifies the licence edition of an assembly.
	/// </summary>
	public enum AssemblyLicenseType
	{
		/// <summary>The professional edition.</summary>
		ProfessionalEdition
	}

	/// <summary>
	/// Specifies the platform of an assembly.
	/// </summary>
	public enum AssemblyPlatform
	{
		/// <summary>Windows Presentation Foundation.</summary>
		WindowsWpf
	}
}
