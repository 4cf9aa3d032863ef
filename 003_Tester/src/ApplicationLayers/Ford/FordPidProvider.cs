/*
 * PID source for the Ford layer that meets the abstract PID provider contract without doing the
 * work. Every initialization overload and both start and stop of periodic measurement throw
 * NotSupportedException, so a screen bound to this provider fails on its first call into it.
 */
using System;
using System.Collections.Generic;
using DiagDataModel;
using DiagInterfaces;
using Shared;

namespace Tester.ApplicationLayers.Ford
{
    public class FordPidProvider : PidProviderBase
    {
        public override void InitilizeWithAvailablePids(string ecu_address)
        {
            throw new NotSupportedException();
        }

        public override void InitilizeWithAvailablePids()
        {
            throw new NotSupportedException();
        }

        public override void InitializeWithPidList(List<string> pid_list)
        {
            throw new NotSupportedException();
        }

        public override void StartPeriodicMeasurements()
        {
            throw new NotSupportedException();
        }

        public override void StopPeriodicMeasurements()
        {
            throw new NotSupportedException();
        }
    }
}
