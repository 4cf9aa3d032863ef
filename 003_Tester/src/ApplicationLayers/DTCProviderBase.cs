/*
 * Declares the two operations a trouble-code source supplies: reading all codes and clearing them.
 */
using System.Collections.Generic;
using DiagDataModel;

namespace Tester.ApplicationLayers
{
    public abstract class DTCProviderBase
    {
        public abstract List<DTC> GetAllDtcs();
        public abstract void ClearDtcs();
    }
}
