/*
 * Sets up and switches the OBD tab set. LoadModel builds the tab contents and hands the set to
 * MainControl. The live-parameter and gauge tabs share OBDPidProvider.Instance, while the
 * trouble-code and freeze-frame tabs each get a new provider. ActiveProcedureChanged runs on each
 * tab switch: it stops periodic measurement when leaving a polling tab and starts the matching
 * view when entering one.
 */
using System;
using System.Collections.Generic;
using DiagDataModel;
using Shared;
using Tester.UI;
using Tester.ApplicationLayers.OBD;

namespace Tester.ApplicationLayers.OBD
{
    public class OBDManager : ManagerBase
    {
        private static OBDManager _Instance;
        public static OBDManager Instance
        {
            get
            {
                // When no instance is stored, the new OBDManager's constructor stores itself, so
                // the next read returns that same object.
                return _Instance != null ? _Instance : new OBDManager();
            }
            set
            {
                _Instance = value;
            }
        }

        public OBDManager()
        {
            _Instance = this;
        }

        public override void LoadModel()
        {
            // Insertion order is the intended tab order. The keys become tab titles, which
            // ActiveProcedureChanged later matches.
            Dictionary<string, object> tab_list = new Dictionary<string, object>();
            tab_list.Add("Welcome", new StartPage());
            tab_list.Add(VEHICLE_INFO_TITLE, new InitWindow());
            
            var measurementsWindow = new MeasurementsWindow();
            measurementsWindow.SetProvider(OBDPidProvider.Instance);
            tab_list.Add(LIVE_PARAMS_TITLE, measurementsWindow);

            var dtcModule = new DTCModule();
            dtcModule.SetProvider(new OBDDTCProvider());
            tab_list.Add(DTC_TITLE, dtcModule);

            var freezeFrame = new FreezeFrame();
            freezeFrame.SetProvider(new OBDFreezeProvider());
            tab_list.Add(FREEZE_TITLE, freezeFrame);

            var gauges = new AutomotiveGauge();
            gauges.SetProvider(OBDPidProvider.Instance);
            tab_list.Add(GAUGES_TITLE, gauges);

            MainControl.Instance.SetTabs(tab_list);
        }

        public override void LoadVehicle(string brand, string model)
        {
            throw new NotSupportedException();
        }

        public override void ActiveProcedureChanged(object current, object previous)
        {
            try
            {
                // Runs on every switch, before the casts, whichever tab is entered.
                InitWindow.Instance.Initialize();
                var currentWindow = (QuaneniaSoftware.Windows.Controls.Docking.DocumentWindow)current;
                var previousWnd = (QuaneniaSoftware.Windows.Controls.Docking.DocumentWindow)previous;

                // Polling stops before the new tab is set up, so moving from live parameters to
                // gauges halts the shared provider before the gauge view starts.
                if (previousWnd.Title.Equals(LIVE_PARAMS_TITLE) || previousWnd.Title.Equals(GAUGES_TITLE))
                    OBDPidProvider.Instance.StopPeriodicMeasurements();

                if (currentWindow.Title.Equals(LIVE_PARAMS_TITLE))
                    MeasurementsWindow.Instance.InitMeasurementWnd();
                else if (currentWindow.Title.Equals(GAUGES_TITLE))
                    AutomotiveGauge.Instance.OnScreen();
            }
            catch { }
        }
    }
}
