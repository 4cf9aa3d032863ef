// Stand-in for the Mobydick2600 OBD interface device (a serial adapter to the vehicle), which can't
// be had here. It simulates one vehicle ECU at address "10" and answers each OBD request from its
// simulated state, in the reply formats of the device: upper-case hex bytes with single spaces,
// header included.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DiagInterfaces
{
    public class Mobydick2600
    {
        private static readonly Mobydick2600 _Instance = new Mobydick2600();
        public static Mobydick2600 Instance
        {
            get { return _Instance; }
        }

        private const string EcuAddress = "10";
        private const string Vin = "TSTVEH00000000001";
        private static readonly byte[] Mode01Pids = { 0x01, 0x04, 0x05, 0x0C, 0x0D, 0x1C, 0x2F, 0x42 };
        private static readonly byte[] Mode02Pids = { 0x02, 0x04, 0x05, 0x0C, 0x0D };

        private readonly object _lock = new object();
        private List<int> _stored;
        private List<int> _pending;
        private bool _mil;
        private int _freeze_code;
        private Dictionary<byte, double> _freeze_frame;
        private int _tick;

        public string ChipID
        {
            get { return "SIM2600"; }
        }

        public string Protocol { get; private set; }

        private Mobydick2600()
        {
            Reset();
        }

        /// <summary>
        /// Restores the initial state of the simulated vehicle (for tests).
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                _stored = new List<int> { 0x0133, 0x0420 };
                _pending = new List<int> { 0x0171 };
                _mil = true;
                _freeze_code = 0x0133;
                _freeze_frame = new Dictionary<byte, double> { { 0x04, 40 }, { 0x05, 85 }, { 0x0C, 2000 }, { 0x0D, 50 } };
                _tick = 0;
            }
        }

        public void Connect(string port)
        {
            if (string.IsNullOrEmpty(port))
                throw new InvalidOperationException("No port given for the interface.");
        }

        /// <summary>
        /// The simulated link needs no closing; this never throws.
        /// </summary>
        public void ClosePort()
        {
        }

        public void FindProtocol()
        {
            Protocol = "ISO 9141-2";
        }

        /// <summary>
        /// Sends a request such as "01 0C"; the result maps each answering ECU to its reply and is
        /// empty when no ECU answers.
        /// </summary>
        public Dictionary<string, string> GetResponseByEcuAddress(string request)
        {
            var result = new Dictionary<string, string>();
            byte[] bytes;
            try
            {
                bytes = request.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray();
            }
            catch (FormatException)
            {
                return result;
            }
            if (bytes.Length == 0)
                return result;

            List<byte> reply;
            lock (_lock)
                reply = Answer(bytes);
            if (reply != null)
                result.Add(EcuAddress, string.Join(" ", reply.Select(b => b.ToString("X2"))));
            return result;
        }

        private List<byte> Answer(byte[] request)
        {
            byte mode = request[0];
            var reply = new List<byte> { (byte)(mode + 0x40) };
            switch (mode)
            {
                case 0x01:
                    if (request.Length < 2) return null;
                    byte pid = request[1];
                    reply.Add(pid);
                    if (pid % 0x20 == 0)
                        return AddBitmap(reply, Mode01Pids, pid);
                    if (pid == 0x01)
                    {
                        // A: MIL bit and count of stored codes; B, C, D: monitors available / incomplete.
                        reply.AddRange(new byte[] { (byte)((_mil ? 0x80 : 0) | _stored.Count), 0x07, 0x65, 0x04 });
                        return reply;
                    }
                    if (pid == 0x1C)
                    {
                        reply.Add(0x06);
                        return reply;
                    }
                    if (!Mode01Pids.Contains(pid)) return null;
                    _tick++;
                    reply.AddRange(Encode(pid, LiveValue(pid)));
                    return reply;

                case 0x02:
                    if (request.Length < 2) return null;
                    pid = request[1];
                    reply.Add(pid);
                    reply.Add(0x00);
                    if (pid % 0x20 == 0)
                        return AddBitmap(reply, Mode02Pids, pid);
                    if (pid == 0x02)
                    {
                        reply.Add((byte)(_freeze_code >> 8));
                        reply.Add((byte)_freeze_code);
                        return reply;
                    }
                    if (_freeze_code == 0 || !_freeze_frame.ContainsKey(pid)) return null;
                    reply.AddRange(Encode(pid, _freeze_frame[pid]));
                    return reply;

                case 0x03:
                    return AddCodes(reply, _stored);

                case 0x07:
                    return AddCodes(reply, _pending);

                case 0x04:
                    _stored.Clear();
                    _pending.Clear();
                    _mil = false;
                    _freeze_code = 0;
                    return reply;

                case 0x09:
                    if (request.Length < 2 || request[1] != 0x02) return null;
                    reply.AddRange(new byte[] { 0x02, 0x01, 0x00, 0x00, 0x00 });
                    reply.AddRange(Encoding.ASCII.GetBytes(Vin));
                    return reply;
            }
            return null;
        }

        /// <summary>
        /// Four bytes: bit k (highest first) set when PID range+k+1 is supported; the last bit when
        /// a PID above this range is. A range is answered only when it is 00 or a PID lies above it.
        /// </summary>
        private static List<byte> AddBitmap(List<byte> reply, byte[] supported, byte range)
        {
            if (range != 0 && !supported.Any(p => p > range))
                return null;
            uint bitmap = 0;
            foreach (byte p in supported.Where(p => p > range && p < range + 0x20))
                bitmap |= 0x80000000u >> (p - range - 1);
            if (supported.Any(p => p > range + 0x20))
                bitmap |= 1;
            reply.AddRange(new[] { (byte)(bitmap >> 24), (byte)(bitmap >> 16), (byte)(bitmap >> 8), (byte)bitmap });
            return reply;
        }

        /// <summary>
        /// Two bytes a code, padded with 00 00 to a multiple of three codes (at least three).
        /// </summary>
        private static List<byte> AddCodes(List<byte> reply, List<int> codes)
        {
            int slots = Math.Max(3, (codes.Count + 2) / 3 * 3);
            for (int i = 0; i < slots; i++)
            {
                int code = i < codes.Count ? codes[i] : 0;
                reply.Add((byte)(code >> 8));
                reply.Add((byte)code);
            }
            return reply;
        }

        /// <summary>
        /// The simulated engine: values move with each live request.
        /// </summary>
        private double LiveValue(byte pid)
        {
            switch (pid)
            {
                case 0x04: return 37.5 + 22 * Math.Sin(_tick * 0.07);
                case 0x05: return Math.Min(90, 20 + _tick * 0.5);
                case 0x0C: return 1900 + 1100 * Math.Sin(_tick * 0.1);
                case 0x0D: return 60 + 60 * Math.Sin(_tick * 0.05);
                case 0x2F: return Math.Max(0, 80 - _tick * 0.01);
                default: return 13.95 + 0.45 * Math.Sin(_tick * 0.2);
            }
        }

        /// <summary>
        /// The data bytes of a PID value in the SAE scaling.
        /// </summary>
        private static byte[] Encode(byte pid, double value)
        {
            switch (pid)
            {
                case 0x04:
                case 0x2F: return new[] { (byte)Math.Round(value * 255 / 100) };
                case 0x05: return new[] { (byte)Math.Round(value + 40) };
                case 0x0D: return new[] { (byte)Math.Round(value) };
                case 0x0C: return Word(value * 4);
                default: return Word(value * 1000);
            }
        }

        private static byte[] Word(double value)
        {
            int raw = (int)Math.Round(value);
            return new[] { (byte)(raw >> 8), (byte)raw };
        }
    }
}
