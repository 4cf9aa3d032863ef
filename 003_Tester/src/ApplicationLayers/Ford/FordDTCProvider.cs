using DiagDataModel;
using Tester.ApplicationLayers.OBD;

namespace Tester.ApplicationLayers.Ford
{
    /// <summary>
    /// Adds nothing to OBDDTCProvider, so all behaviour comes from the base.
    /// </summary>
    class FordDTCProvider : OBDDTCProvider
    {
    }
}
