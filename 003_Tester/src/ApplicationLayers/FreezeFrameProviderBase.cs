/*
 * Declares the single operation a freeze-frame source supplies: returning the captured PIDs.
 */
using System.Collections.Generic;
using DiagDataModel;

namespace Tester.ApplicationLayers
{
    public abstract class FreezeFrameProviderBase
    {
        public abstract List<PID> GetFreezeFrame();
    }
}
