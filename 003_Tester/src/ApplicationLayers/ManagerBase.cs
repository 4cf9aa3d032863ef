/*
 * Base for a diagnostic manager that fills the main tab set and reacts to tab switches. OBDManager
 * compares the title constants against document window titles, so a tab's title must match them
 * exactly to be recognized.
 */
using System.Collections.Generic;
using DiagDataModel;

namespace Tester.ApplicationLayers
{
    public abstract class ManagerBase
    {
        public List<Vehicle> vehicles;
        public List<ECU> ecus;
        protected static string VEHICLE_INFO_TITLE = "Vehicle Info";
        protected static string LIVE_PARAMS_TITLE = "Live Parameters";
        protected static string DTC_TITLE = "Trouble Codes";
        protected static string FREEZE_TITLE = "Freeze Frame";
        protected static string GAUGES_TITLE = "Gauges";

        public abstract void LoadModel();
        public abstract void LoadVehicle(string brand, string model);
        public abstract void ActiveProcedureChanged(object current, object previous);
    }
}
