/*
 * Drives the OBD providers against the simulated interface held in Mobydick2600.Instance, and
 * checks the pure conversions they rest on. DiagnosticsTests reset that shared simulator in the
 * constructor, so each test reads trouble codes, the freeze frame, live PIDs or raw replies from
 * the same starting state. ClearDtcs in one test changes what later providers see, which is why
 * those tests run one at a time. CodingTests needs no interface: it feeds fixed bytes and strings
 * to OBDDTCProvider, Utils, OBDProtocol and PID and checks the text and numbers that come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DiagDataModel;
using DiagInterfaces;
using Shared;
using Tester;
using Tester.ApplicationLayers.OBD;
using Xunit;

namespace Tester.Tests
{
    /// <summary>
    /// The jobs that talk to the (simulated) interface; they share its state, so they run one at a time.
    /// </summary>
    [Collection("Interface")]
    public class DiagnosticsTests
    {
        public DiagnosticsTests()
        {
            // xUnit builds a new instance for every test, so this reset runs before each one;
            // without it codes removed by ClearDtcs in one test would stay gone in the next.
            Mobydick2600.Instance.Reset();
        }

        [Fact]
        public void ReadingCodesGivesStoredAndPendingWithTexts_ClearingEmptiesThem()
        {
            var provider = new OBDDTCProvider();
            var codes = provider.GetAllDtcs();

            // Stored codes come before pending ones; every code belongs to ECU address "10", the
            // only ECU the simulator answers for.
            Assert.Equal(new[] { "P0133 Stored", "P0420 Stored", "P0171 Pending" }, codes.Select(c => c.SAECode + " " + c.Status));
            Assert.All(codes, c => Assert.Equal("10", c.ECU));
            Assert.Equal("Catalyst System Efficiency Below Threshold (Bank 1)", codes[1].Description);
            // ToString joins the code, the status, the ECU in parentheses and the description
            // after a colon.
            Assert.Equal("P0133 Stored (ECU 10): O2 Sensor Circuit Slow Response (Bank 1 Sensor 1)", codes[0].ToString());

            // Clearing goes through the shared simulator, so a read made afterwards finds no codes
            // at all.
            provider.ClearDtcs();
            Assert.Empty(provider.GetAllDtcs());
        }

        [Fact]
        public void FreezeFrameGivesFrozenValuesAndTheCausingCodeLast_NoneAfterClear()
        {
            // The mode 02 support list is keyed by ECU address and lists 02 first, yet the frame
            // below returns PID 02 last.
            Assert.Equal(new[] { "02", "04", "05", "0C", "0D" }, new OBDPidProvider().GetAvailablePidsByMode("02")["10"]);

            var frame = new OBDFreezeProvider().GetFreezeFrame();

            Assert.Equal(new[] { "04", "05", "0C", "0D", "02" }, frame.Select(p => p.PidNo));
            // A precision of 0 compares after rounding to whole numbers.
            Assert.Equal(40, frame[0].DoubleValue, 0);
            // In order, PIDs 05, 0C and 0D froze at 85, 2000 and 50.
            Assert.Equal(new[] { 85.0, 2000, 50 }, frame.Skip(1).Take(3).Select(p => p.DoubleValue));
            // PID 02 carries the code that caused the frame as SAE text, not as a number.
            Assert.Equal("P0133", frame.Last().Value);

            // A fresh provider also finds no frame, because the cleared state lives in the
            // simulator rather than in a provider.
            new OBDDTCProvider().ClearDtcs();
            Assert.Empty(new OBDFreezeProvider().GetFreezeFrame());
        }

        [Fact]
        public void LivePollingRaisesOneChangePerReading_AndNoneAfterStop()
        {
            // The range each polled PID's readings must fall in.
            var ranges = new Dictionary<string, (double Min, double Max)>
            {
                { "04", (15, 60) }, { "05", (20, 90) }, { "0C", (800, 3000) },
                { "0D", (0, 120) }, { "2F", (0, 80) }, { "42", (13.5, 14.4) },
            };
            var provider = new OBDPidProvider();
            // Mode 01 also lists 01 and 1C, yet after initialising the provider enumerates only
            // the six PIDs in ranges.
            Assert.Equal(new[] { "01", "04", "05", "0C", "0D", "1C", "2F", "42" }, provider.GetAvailablePidsByMode("01")["10"]);
            provider.InitilizeWithAvailablePids();
            Assert.Equal(new[] { "10" }, provider.ecu_adresses);
            Assert.Equal(ranges.Keys.OrderBy(k => k), provider.Select(p => p.PidNo).OrderBy(k => k));

            var readings = new List<PidChangedEventArgs>();
            var notifications = new Dictionary<string, int>();
            // The counts are changed under a lock because the handlers run while the test thread
            // is asleep in the wait loop below.
            foreach (PID pid in provider)
                pid.PropertyChanged += (s, e) => { lock (notifications) notifications[pid.PidNo] = notifications.TryGetValue(pid.PidNo, out int n) ? n + 1 : 1; };
            provider.PidValueChanged += (s, e) => { lock (readings) readings.Add(e); };

            // Start and stop are each called twice; the checks below then require that no reading
            // arrives after the first stop.
            provider.StartPeriodicMeasurements();
            provider.StartPeriodicMeasurements();
            // Waits at most 40 × 50 ms = 2 s, stopping early once each of the six PIDs has given a
            // reading.
            for (int i = 0; i < 40 && readings.Select(r => r.pid).Distinct().Count() < ranges.Count; i++)
                Thread.Sleep(50);
            provider.StopPeriodicMeasurements();
            // The count is taken at the stop, and 400 ms later it must not have grown.
            int count = readings.Count;
            Thread.Sleep(400);
            provider.StopPeriodicMeasurements();

            Assert.Equal(count, readings.Count);
            // Every value is text that parses as a number inside its PID's range.
            Assert.All(readings, r => Assert.InRange(double.Parse(r.value), ranges[r.pid].Min, ranges[r.pid].Max));
            // Each reading raised for a PID comes with exactly one PropertyChanged on that PID.
            Assert.All(ranges.Keys, k => Assert.Equal(readings.Count(r => r.pid == k), notifications[k]));
        }

        [Fact]
        public void VehicleInfoRepliesDecodeAsInitWindowDecodesThem()
        {
            string status = Mobydick2600.Instance.GetResponseByEcuAddress("01 01")["10"];
            // The payload's first byte, as an MSB-first bit string: its top bit is set, and the
            // lower seven bits read as 2 with resolution 1 and offset 0.
            var bits = Utils.GetBitsFromByte(Utils.ByteToHex(OBDProtocol.GetPayload(new byte[] { 0x01, 0x01 }, Utils.StringToByte(status))[0]));
            Assert.Equal('1', bits[0]);
            Assert.Equal(2, Utils.ConvertBitsToDouble(bits.Substring(1), 1, 0));

            // Readiness: bit n of B, C, D at index n once the MSB-first string is reversed.
            byte[] raw = Utils.StringToByte(status);
            // raw still starts with the two header bytes, so index 2 is A and indexes 3 to 5 are
            // B, C and D.
            var (b, c, d) = (Reversed(raw[3]), Reversed(raw[4]), Reversed(raw[5]));
            // "11100000" reversed is 00000111, so B is 0x07; C's "10100110" reversed is 01100101,
            // so C is 0x65.
            Assert.Equal("11100000", b);
            Assert.Equal("10100110", c);
            Assert.Equal('1', d[2]);

            // PID 1C's payload is the single byte 06.
            Assert.Equal("06", Utils.BytesToHex(OBDProtocol.GetPayload(Utils.StringToByte("01 1C"), Utils.StringToByte(Mobydick2600.Instance.GetResponseByEcuAddress("01 1C")["10"]))));
            // From character 18 on, the mode 09 PID 02 reply decodes as 17 ASCII bytes of the test
            // VIN.
            Assert.Equal("TSTVEH00000000001", System.Text.Encoding.ASCII.GetString(Utils.StringToByte(Mobydick2600.Instance.GetResponseByEcuAddress("09 02")["10"].Substring(18))));
        }

        /// <summary>
        /// Turns the MSB-first bit string into one indexed by bit number; for example, 0x07 gives
        /// "00000111" and then "11100000".
        /// </summary>
        private static string Reversed(byte value)
        {
            return new string(Utils.GetBitsFromByte(Utils.ByteToHex(value)).Reverse().ToArray());
        }
    }

    public class CodingTests
    {
        [Fact]
        public void TroubleCodesConvertBetweenBytesAndSaeText()
        {
            // The top two bits of the first byte pick the letter and the next two bits pick the
            // first digit: 0x41 is 0100 0001, so it gives C, 0 and 1. 0xF4 is 1111 0100, which
            // gives U, 3 and 4.
            Assert.Equal("P0133", OBDDTCProvider.ParseSAE("01 33"));
            Assert.Equal("C0123", OBDDTCProvider.ParseSAE("41 23"));
            Assert.Equal("U3456", OBDDTCProvider.ParseSAE("F4 56"));
            Assert.Equal("P0AFB", OBDDTCProvider.ParseSAE("0A FB"));
            Assert.Equal("0133", OBDDTCProvider.GenerateDtcBytes("P0133"));
            // Round trip: the two bytes of B1234 as an int, turned into spaced hex text by
            // DecimalToHex(…, true), parse back to the same code.
            Assert.Equal("B1234", OBDDTCProvider.ParseSAE(Utils.DecimalToHex(Convert.ToInt32(OBDDTCProvider.GenerateDtcBytes("B1234"), 16), true)));
        }

        [Fact]
        public void UtilsKeepTheHighestBitFirstAndPadHexToWholeBytes()
        {
            // Each byte gives eight bits with its highest bit first, and the bytes stay in order.
            Assert.Equal("0000000100110011", Utils.GetBitsFromByte("01 33"));
            Assert.Equal("10000011", Utils.GetBitsFromByte("83"));
            // Double and trailing spaces are skipped.
            Assert.Equal(new byte[] { 0x41, 0x0C, 0x1F, 0x40 }, Utils.StringToByte("41 0C  1F 40 "));
            Assert.Equal("0A1F", Utils.BytesToHex(new byte[] { 0x0A, 0x1F }));
            // 0001111101000000 is 0x1F40 = 8000; times the resolution 0.25 that is 2000.
            Assert.Equal(8000 * 0.25, Utils.ConvertBitsToDouble("0001111101000000", 0.25, 0));
            // With true, the bytes are written separated by a space; with false a single byte is
            // written bare.
            Assert.Equal("01 33", Utils.DecimalToHex(0x0133, true));
            Assert.Equal("05", Utils.DecimalToHex(5, false));
            // The reply's echo of mode plus 0x40 and the PID (41 0C) is dropped, leaving the data
            // bytes.
            Assert.Equal(new byte[] { 0x1F, 0x40 }, OBDProtocol.GetPayload(new byte[] { 0x01, 0x0C }, new byte[] { 0x41, 0x0C, 0x1F, 0x40 }));
        }

        [Fact]
        public void PidReadingUsesItsUnitSystemOrTheFirst_AndNotifiesOnce()
        {
            var pid = new PID { PidNo = "0C", Length = 2 };
            pid.ConversionMethods.Add(new ConversionMethod { UnitSystem = "metric", Resolution = 0.25, Offset = 0 });
            pid.ConversionMethods.Add(new ConversionMethod { UnitSystem = "imperial", Resolution = 1, Offset = -40 });
            int notified = 0;
            pid.PropertyChanged += (s, e) => notified++;

            // Only Length = 2 bytes are read, so the trailing FF is ignored: 0x1F40 × 0.25 = 2000,
            // with one change notice.
            pid.SetRawBytes("1F 40 FF", "metric");
            Assert.Equal((2000.0, "2000", 1), (pid.DoubleValue, pid.Value, notified));

            // An unknown unit system falls back to the first method (metric): 0x0001 × 0.25 =
            // 0.25.
            pid.SetRawBytes("00 01", "unknown");
            Assert.Equal(0.25, pid.DoubleValue);
            // Imperial: 8000 × 1 − 40 = 7960.
            pid.SetRawBytes("1F 40", "imperial");
            Assert.Equal(7960, pid.DoubleValue);

            // Fewer bytes than Length throw FormatException.
            Assert.Throws<FormatException>(() => pid.SetRawBytes("1F", "metric"));
            // A vehicle's text is its model alone.
            Assert.Equal("Demo", new Vehicle { brand = "Ford", model = "Demo" }.ToString());
        }
    }
}
