/*
 * Freeze-frame source for the Ford layer. Asking it for a freeze frame throws
 * NotSupportedException, so callers get no data from it.
 */
using System;
using System.Collections.Generic;
using DiagInterfaces;
using DiagDataModel;
using Shared;
using System.Windows;
using NLog;

namespace Tester.ApplicationLayers.Ford
{
    public class FordFreezeProvider : FreezeFrameProviderBase
    {
        public override List<PID> GetFreezeFrame()
        {
            throw new NotSupportedException();
        }
    }
}
