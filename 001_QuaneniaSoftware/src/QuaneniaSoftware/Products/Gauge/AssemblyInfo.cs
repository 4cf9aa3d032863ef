namespace QuaneniaSoftware.Products.Gauge
{
  /// <summary>
  /// Represents the Gauge for WPF assembly.
  /// </summary>
  public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo
  {

    // Fields
    private static AssemblyInfo instance;

    private AssemblyInfo()
    {
    }

    // Properties
    /// <summary>
    /// Gets a static instance of the <see cref="AssemblyInfo"/>.
    /// </summary>
    public static AssemblyInfo Instance
    {
      get
      {
        if (instance == null)
          instance = new AssemblyInfo();
        return instance;
      }
    }

    /// <summary>
    /// Gets the type of license associated with the assembly.
    /// </summary>
    public override AssemblyLicenseType LicenseType
    {
      get
      {
        return AssemblyLicenseType.ProfessionalEdition;
      }
    }

    /// <summary>
    /// Gets the platform type of the assembly.
    /// </summary>
    public override AssemblyPlatform Platform
    {
      get
      {
        return AssemblyPlatform.WindowsWpf;
      }
    }

    /// <summary>
    /// Gets the product code for the assembly.
    /// </summary>
    public sealed override string ProductCode
    {
      get
      {
        return global::Module.Decode("", 14);
      }
    }

    /// <summary>
    /// Gets the unique identifier of the product with which this assembly is associated.
    /// </summary>
    public sealed override int ProductId
    {
      get
      {
        return 64;
      }
    }
  }
}
