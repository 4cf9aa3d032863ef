using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DiagDataModel;
using DiagInterfaces;
using Shared;
using Tester.Properties;

namespace Tester.ApplicationLayers.OBD
{
    /// <summary>
    /// PIDs of a generic OBD vehicle: finds the supported ones and polls them on a background
    /// thread, raising PidValueChanged from that thread for each reading.
    /// </summary>
    public class OBDPidProvider : PidProviderBase
    {
        private static OBDPidProvider _Instance;
        public static OBDPidProvider Instance
        {
            get { return _Instance ?? new OBDPidProvider(); }
        }

        private readonly object _sync = new object();
        private Thread _thread;
        private CancellationTokenSource _stop;

        public OBDPidProvider()
        {
            _Instance = this;
        }

        /// <summary>
        /// Supported PIDs of each ECU for mode 01 or 02, read from the bitmaps of PIDs 00, 20, 40...:
        /// bit k (highest first) set means PID base+k+1; the last bit asks for the next range.
        /// </summary>
        public Dictionary<string, List<string>> GetAvailablePidsByMode(string mode)
        {
            var result = new Dictionary<string, List<string>>();
            // Mode 02 replies carry the frame number after the PID.
            int header = mode == "02" ? 3 : 2;
            bool next_range = true;
            for (int range = 0; range < 0x100 && next_range; range += 0x20)
            {
                next_range = false;
                var responses = Mobydick2600.Instance.GetResponseByEcuAddress(mode + " " + Utils.ByteToHex((byte)range));
                foreach (var response in responses)
                {
                    string bits = Utils.GetBitsFromByte(response.Value);
                    if (bits.Length < (header + 4) * 8)
                        continue;
                    if (!result.ContainsKey(response.Key))
                        result[response.Key] = new List<string>();

                    bits = bits.Substring(header * 8, 32);
                    for (int k = 0; k < 31; k++)
                    {
                        if (bits[k] == '1')
                            result[response.Key].Add(Utils.ByteToHex((byte)(range + k + 1)));
                    }
                    next_range |= bits[31] == '1';
                }
            }
            return result;
        }

        public override void InitilizeWithAvailablePids(string ecu_address)
        {
            var available = GetAvailablePidsByMode("01");
            ecu_adresses = available.Keys.ToList();

            List<string> pid_list;
            if (ecu_address == null || !available.TryGetValue(ecu_address, out pid_list))
                pid_list = available.Values.FirstOrDefault() ?? new List<string>();
            InitializeWithPidList(pid_list);
        }

        public override void InitilizeWithAvailablePids()
        {
            InitilizeWithAvailablePids(null);
        }

        public override void InitializeWithPidList(List<string> pid_list)
        {
            Clear();
            foreach (PID pid in OBDUtils.GetPidDetails(pid_list))
                Add(pid);
        }

        /// <summary>
        /// Starts the polling thread unless it runs already.
        /// </summary>
        public override void StartPeriodicMeasurements()
        {
            lock (_sync)
            {
                if (_thread != null)
                    return;
                _stop = new CancellationTokenSource();
                CancellationToken token = _stop.Token;
                _thread = new Thread(() => Poll(token)) { IsBackground = true, Name = "OBD polling" };
                _thread.Start();
            }
        }

        /// <summary>
        /// Ends the polling thread and waits for it, so no reading follows; safe when nothing runs.
        /// </summary>
        public override void StopPeriodicMeasurements()
        {
            Thread thread;
            CancellationTokenSource stop;
            lock (_sync)
            {
                thread = _thread;
                stop = _stop;
                _thread = null;
                _stop = null;
            }
            if (thread == null)
                return;
            stop.Cancel();
            if (thread != Thread.CurrentThread)
                thread.Join();
        }

        private void Poll(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                foreach (PID pid in this.ToList())
                {
                    if (token.IsCancellationRequested)
                        return;
                    try
                    {
                        string reply = Mobydick2600.Instance.GetResponseByEcuAddress("01 " + pid.PidNo).Values
                            .First(r => r.StartsWith("41 " + pid.PidNo));
                        pid.SetRawBytes(reply.Substring(6), Settings.Default.unit);
                        OnPidValueChanged(pid);
                    }
                    catch
                    {
                        // A PID that fails to read is skipped in this sweep.
                    }
                }
                token.WaitHandle.WaitOne(200);
            }
        }
    }
}
