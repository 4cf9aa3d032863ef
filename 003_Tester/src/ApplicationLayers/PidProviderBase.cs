/*
 * Base for live PID sources. The provider is itself an observable PID collection for binding.
 * Derived classes call OnPidValueChanged to raise PidValueChanged with the PID number and value.
 * They are set up with an ECU address, all available PIDs or a given list, and then start and stop
 * periodic measurement.
 */
using System.Collections.Generic;
using DiagDataModel;
using System.Collections.ObjectModel;

namespace Tester.ApplicationLayers
{
    public abstract class PidProviderBase : ObservableCollection<PID>
    {
        public event NotifyPidValueChangedHandler PidValueChanged;
        public List<string> ecu_adresses;

        protected void OnPidValueChanged(PID pid)
        {
            if (PidValueChanged != null)
            {
                PidChangedEventArgs eventArgs = new PidChangedEventArgs();
                eventArgs.pid = pid.PidNo;
                eventArgs.value = pid.Value;

                this.PidValueChanged(this, eventArgs);
            }
        }

        public abstract void InitilizeWithAvailablePids(string ecu_address);
        public abstract void InitilizeWithAvailablePids();
        public abstract void InitializeWithPidList(List<string> pid_list);
        public abstract void StartPeriodicMeasurements();
        public abstract void StopPeriodicMeasurements();
    }
}
