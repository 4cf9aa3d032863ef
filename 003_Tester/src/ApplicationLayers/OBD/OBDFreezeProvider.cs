using System.Collections.Generic;
using System.Linq;
using DiagDataModel;
using DiagInterfaces;
using Net.SourceForge.Koogra.Excel;
using Shared;

namespace Tester.ApplicationLayers.OBD
{
    public class OBDFreezeProvider : FreezeFrameProviderBase
    {
        public override List<PID> GetFreezeFrame()
        {

            string response;
            byte[] raw_bytes;
            // Only the first DTC is used; when no ECU reports a freeze-frame DTC other than P0000
            // the result is empty and no PIDs are read at all.
            DTC dtc = GetDtcCausedFreeze().FirstOrDefault();
            if (dtc == null) return new List<PID>();

            // Mode 02 PIDs supported by the first ECU in the dictionary; other ECUs' lists are
            // ignored.
            List<string> supported_pids = OBDPidProvider.Instance.GetAvailablePidsByMode("02").Values.ElementAt(0);
            List<PID> result = OBDUtils.GetPidDetails(supported_pids);
            foreach (PID pid in result)
            {
                try
                {

                    response = Mobydick2600.Instance.GetResponseByEcuAddress("02 " + pid.PidNo).Values.ElementAt(0);
                    raw_bytes = OBDProtocol.GetPayload(Utils.StringToByte("02 " + pid.PidNo), Utils.StringToByte(response));
                    // The payload after the frame number is the PID's raw data; a negative or
                    // mismatched reply has none, which leaves the PID without a value.
                    response = Utils.BytesToHex(raw_bytes.Skip(1).ToArray());
                    if (!response.Equals(""))
                    {
                        pid.SetRawBytes(response, Tester.Properties.Settings.Default.unit);
                    }
                }
                catch
                {
                    // A PID that fails to read is skipped, so the list can hold PIDs with no value
                    // set.
                    continue;
                }
            }
            // The causing DTC is appended after the PID readings, always as the last entry.
            result.Add(new PID() { PidNo = "02", Value = dtc.SAECode, Description = "DTC that caused freeze frame" });
            return result;
        }
        private List<DTC> GetDtcCausedFreeze()
        {
            List<DTC> dtcs = new List<DTC>();
            Dictionary<string, string> response = Mobydick2600.Instance.GetResponseByEcuAddress("02 02");
            DTC dtc;
            foreach (string ecu_id in response.Keys)
            {
                dtc = new DTC();
                // Five characters starting at index 9 hold the DTC bytes in the ECU's reply to "02
                // 02".
                dtc.SAECode = OBDDTCProvider.ParseSAE(response[ecu_id].Substring(9, 5));
                dtc.ECU = ecu_id;
                // P0000 means the ECU stored no freeze frame, so that ECU is left out.
                if (!dtc.SAECode.Equals("P0000")) dtcs.Add(dtc);
            }
            return dtcs;
        }
    }
}
