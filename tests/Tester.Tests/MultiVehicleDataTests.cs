/*
 * Reads the Ford vehicle model the same way FordManager does, as its doc comment says, and checks
 * the data it leads to. The test starts at the FordDiag.xml resource embedded in the Tester
 * assembly and walks Model, Vehicles and Vehicle to the one ECU id that vehicle uses. From that
 * ECU it takes the Excel sets for trouble codes and PIDs, and opens their workbook with Koogra.
 * The first three rows of each sheet are then read through the row and cell indexes that the XML
 * attributes give.
 */
using System.Linq;
using System.Xml.Linq;
using Net.SourceForge.Koogra.Excel;
using Tester.ApplicationLayers.OBD;
using Xunit;

namespace Tester.Tests
{
    public class MultiVehicleDataTests
    {
        /// <summary>
        /// FordDiag.xml and the workbook it names, read by the element and attribute names and the
        /// zero-based rows and cells that FordManager uses.
        /// </summary>
        [Fact]
        public void VehicleModelAndItsSheetsGiveTheCodesAndPids()
        {
            // Resources are named by the Tester.Data.Ford folder path, and the assembly is found
            // through one of its types.
            var assembly = typeof(OBDPidProvider).Assembly;
            var model = XDocument.Load(assembly.GetManifestResourceStream("Tester.Data.Ford.FordDiag.xml"));
            // Single fails unless the model has exactly one vehicle with exactly one ECU.
            var vehicle = model.Descendants("Model").Descendants("Vehicles").Descendants("Vehicle").Single();
            string ecu_id = (string)vehicle.Descendants("VehicleEcus").Descendants("VehicleEcu").Single().Attribute("id");
            var ecu = model.Descendants("Model").Descendants("ECUS").Descendants("ECU").Single(e => (string)e.Attribute("id") == ecu_id);
            // First takes the first set if an ECU lists several.
            var dtc_set = ecu.Descendants("DtcSet").Descendants("ExcelDtcSet").First();
            var pid_set = ecu.Descendants("PidSet").Descendants("ExcelPidSet").First();

            // The file attribute names a workbook in the same resource folder as the XML.
            var book = new Workbook(assembly.GetManifestResourceStream("Tester.Data.Ford." + (string)pid_set.Attribute("file")));
            Worksheet dtcs = book.Sheets.GetByName((string)dtc_set.Attribute("sheet"));
            Worksheet pids = book.Sheets.GetByName((string)pid_set.Attribute("sheet"));
            // The row and cell indexers take uint, so the int attributes are cast; each list holds
            // three rows counted from the set's minimum row.
            var dtc_rows = Enumerable.Range((int)dtc_set.Attribute("dtc_min_row"), 3).Select(i => dtcs.Rows[(uint)i]).ToList();
            var pid_rows = Enumerable.Range((int)pid_set.Attribute("pid_min_row"), 3).Select(i => pids.Rows[(uint)i]).ToList();

            Assert.Equal(new[] { "P1000", "P1100", "P1131" }, dtc_rows.Select(r => r.Cells[(uint)dtc_set.Attribute("code_cell_index")].Value));
            Assert.Equal("Upstream oxygen sensor indicates lean", dtc_rows[2].Cells[(uint)dtc_set.Attribute("desc_cell_index")].Value);
            // Each PID row is joined as pid|size|resolution|offset, and the resolution stays
            // formula text: for 0C, 1/(2^2) means 0.25.
            Assert.Equal(new[] { "05|1|1|-40", "0C|2|1/(2^2)|0", "0D|1|1|0" }, pid_rows.Select(r => string.Join("|",
                new[] { "pid_cell_index", "size_cell_index", "resolution_cell_index", "offset_cell_index" }.Select(a => r.Cells[(uint)pid_set.Attribute(a)].Value))));

            // An absent row, cell or sheet name gives null instead of throwing.
            Assert.Null(pids.Rows[4]);
            Assert.Null(pid_rows[0].Cells[9]);
            Assert.Null(book.Sheets.GetByName("x"));
        }
    }
}
