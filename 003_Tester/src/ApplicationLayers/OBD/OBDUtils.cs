/*
 * Builds PID objects for a list of mode 01/02 PID numbers from a fixed table of descriptions,
 * units, byte lengths and linear scalings. Each known number yields a new PID with one metric
 * ConversionMethod, which PID.SetRawBytes later applies as raw * Resolution + Offset.
 */
using System.Collections.Generic;
using System.Linq;
using DiagDataModel;

namespace Tester.ApplicationLayers.OBD
{
    /// <summary>
    /// Descriptions and SAE scalings (raw * resolution + offset) of the mode 01/02 PIDs the
    /// application shows.
    /// </summary>
    public static class OBDUtils
    {
        /// <summary>
        /// Numbers match as exact, case-sensitive upper-case hex text. Example: engine speed bytes
        /// 1F 40 give raw 8000, and 8000 * 0.25 is 2000 rpm; coolant raw 0 with offset -40 gives
        /// -40 °C.
        /// </summary>
        private static readonly (string PidNo, string Description, string Unit, int Length, double Resolution, double Offset)[] KnownPids =
        {
            ("04", "Calculated engine load", "%", 1, 100.0 / 255, 0),
            ("05", "Engine coolant temperature", "°C", 1, 1, -40),
            ("0C", "Engine speed", "rpm", 2, 0.25, 0),
            ("0D", "Vehicle speed", "km/h", 1, 1, 0),
            ("2F", "Fuel tank level", "%", 1, 100.0 / 255, 0),
            ("42", "Control module voltage", "V", 2, 0.001, 0),
        };

        /// <summary>
        /// New PIDs for the known numbers, in the order given; unknown numbers are skipped.
        /// </summary>
        public static List<PID> GetPidDetails(List<string> pidNos)
        {
            var result = new List<PID>();
            foreach (string pidNo in pidNos)
            {
                // A number listed twice in the input yields two separate PIDs, and a number not in
                // the table adds nothing.
                foreach (var known in KnownPids.Where(k => k.PidNo == pidNo))
                {
                    result.Add(new PID
                    {
                        PidNo = known.PidNo,
                        Description = known.Description,
                        Unit = known.Unit,
                        Length = known.Length,
                        ConversionMethods = new List<ConversionMethod>
                        {
                            new ConversionMethod { UnitSystem = "metric", Resolution = known.Resolution, Offset = known.Offset }
                        }
                    });
                }
            }
            return result;
        }
    }
}
