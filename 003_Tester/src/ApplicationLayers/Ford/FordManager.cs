/*
 * Loads a Ford diagnostic model and switches the main window's tabs as a vehicle is chosen. The
 * model is an XML document embedded in the assembly. LoadModel parses its ECU entries first, and
 * fills each entry's DTC and PID lists from embedded Excel sheets through the two LoadXxxFromPart2
 * readers. It then builds vehicles whose ECU lists point at those same ECU objects, and shows the
 * start page. LoadVehicle looks up the chosen vehicle and installs the live-parameter, DTC and
 * freeze-frame tabs. ActiveProcedureChanged starts and stops OBD polling as the user moves between
 * tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagDataModel;
using System.Xml.Linq;
using System.Reflection;
using System.IO;
using Net.SourceForge.Koogra.Excel;
using Tester.UI;
using DiagInterfaces;
using Tester.ApplicationLayers.OBD;
using QuaneniaSoftware.Windows.Controls.Docking;
using System.Windows.Media.Imaging;

namespace Tester.ApplicationLayers.Ford
{
    public class FordManager : ManagerBase
    {
        /// <summary>
        /// Opened once in the constructor from an embedded resource. LoadModel reads the whole
        /// document from this one stream.
        /// </summary>
        Stream _model_stream;
        

        static FordManager _Instance;
        /// <summary>
        /// When no instance exists, the getter constructs one, and that constructor stores itself
        /// in _Instance, so later reads return the same object.
        /// </summary>
        public static FordManager Instance
        {
            get { return (FordManager._Instance != null) ? FordManager._Instance : new FordManager(); }
            set { FordManager._Instance = value; }
        }

        MultiVehicleStartPage _start_page;
        Vehicle _selected_vehicle;

        public FordManager()
        {
            // The model is an assembly manifest resource, and the Excel sheets it names are
            // fetched from the same resource prefix.
            _model_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tester.Data.Ford.FordDiag.xml");
            vehicles = new List<Vehicle>();
            _Instance = this;
        }

        /// <summary>
        /// Parse and spreadsheet errors are written to the console and not rethrown, and the start
        /// page is shown even when parsing failed.
        /// </summary>
        public override void LoadModel()
        {

            XDocument doc;
            try
            {
                doc = XDocument.Load(_model_stream);

                // Each ECU uses only the first ExcelDtcSet and the first ExcelPidSet under it. If
                // an ECU has none, or a numeric attribute is missing or not an integer, the
                // exception ends the whole load.
                ecus = (from c in doc.Descendants("Model").Descendants("ECUS").Descendants("ECU")
                        select new ECU
                        {
                            id = (string)c.Attribute("id"),

                            dtc_list = LoadDtcFromPart2(GetPart2Spec(c)),


                            pid_list = LoadPidFromPart2(new List<Part2PidSpec>
                                        (
                                            from con in c.Descendants("PidSet").Descendants("ExcelPidSet")
                                            select new Part2PidSpec
                                            {
                                                resource_name = (string)con.Attribute("file"),
                                                sheet = (string)con.Attribute("sheet"),
                                                pid_max_row = int.Parse((string)con.Attribute("pid_max_row")),
                                                pid_min_row = int.Parse((string)con.Attribute("pid_min_row")),
                                                pid_cell_index = int.Parse((string)con.Attribute("pid_cell_index")),
                                                desc_cell_index = int.Parse((string)con.Attribute("desc_cell_index")),
                                                unit_cell_index = int.Parse((string)con.Attribute("unit_cell_index")),
                                                size_cell_index = int.Parse((string)con.Attribute("size_cell_index")),
                                                resolution_cell_index = int.Parse((string)con.Attribute("resolution_cell_index")),
                                                offset_cell_index = int.Parse((string)con.Attribute("offset_cell_index"))
                                            }
                                        ).ElementAt(0))


                        }).ToList();


                // This must run after ecus is assigned, because GetEcusByName resolves the listed
                // ids against that list.
                vehicles = (from c in doc.Descendants("Model").Descendants("Vehicles").Descendants("Vehicle")
                            select new Vehicle
                            {
                                brand = (string)c.Attribute("brand"),
                                model = (string)c.Attribute("model"),
                                ecu_list = GetEcusByName(
                                                (from e in c.Descendants("VehicleEcus").Descendants("VehicleEcu")
                                                 select (string)e.Attribute("id")).ToList()
                                                )
                            }).ToList();




            }
            catch (Exception exc)
            {
                // If the failure comes before this assignment, vehicles keeps its earlier value,
                // which is an empty list right after construction.
                Console.WriteLine(exc);
            }

            InitStartPage();

        }

        private void InitStartPage()
        {
            // A single tab holds only the shared start page; SetTabs is handed a fresh dictionary.
            _start_page = MultiVehicleStartPage.GetInstance(this);
            Dictionary<string, object> tab = new Dictionary<string, object>();
            tab.Add("Start Page", _start_page);
            MainControl.Instance.SetTabs(tab);
        }

        /// <summary>
        /// Maps the attributes of the first ExcelDtcSet element to a spec. ElementAt(0) throws when
        /// there is no such element.
        /// </summary>
        private Part2DtcSpec GetPart2Spec(XElement c)
        {
            var spec = (from con in c.Descendants("DtcSet").Descendants("ExcelDtcSet")
                        select new Part2DtcSpec
                        {
                            resource_name = (string)con.Attribute("file"),
                            sheet = (string)con.Attribute("sheet"),
                            dtc_max_row = int.Parse((string)con.Attribute("dtc_max_row")),
                            dtc_min_row = int.Parse((string)con.Attribute("dtc_min_row")),
                            code_cell_index = int.Parse((string)con.Attribute("code_cell_index")),
                            desc_cell_index = int.Parse((string)con.Attribute("desc_cell_index")),

                        });

            return spec.ElementAt(0);
        }

        /// <summary>
        /// Keeps the order of the requested ids and skips ids with no matching ECU. A repeated id
        /// adds the same ECU object twice.
        /// </summary>
        private List<ECU> GetEcusByName(List<string> ecu_ids)
        {
            var eculist = new List<ECU>();
            foreach (var ecu_id in ecu_ids)
            {
                var ecu = ecus.Find(e => e.id.Equals(ecu_id));
                if (ecu != null) eculist.Add(ecu);
            }
            return eculist;
        }

        /// <summary>
        /// Opens the named workbook resource and reads one DTC per row. Any failure ends the read,
        /// and the rows already added are still returned.
        /// </summary>
        public List<DTC> LoadDtcFromPart2(Part2DtcSpec spec)
        {
            var list = new List<DTC>();
            try
            {

                using Stream excel_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tester.Data.Ford." + spec.resource_name);
                Workbook book = new Workbook(excel_stream);
                Worksheet sheet = book.Sheets.GetByName(spec.sheet);

                // Both row bounds are inclusive: min 2 and max 5 read rows 2, 3, 4 and 5. A
                // missing cell or value throws and stops the loop at that row.
                for (int i = spec.dtc_min_row; i <= spec.dtc_max_row; i++)
                {
                    Row r = sheet.Rows[(uint)i];
                    DTC dtc = new DTC();
                    dtc.Description = r.Cells[(uint)spec.desc_cell_index].Value.ToString();
                    dtc.SAECode = r.Cells[(uint)spec.code_cell_index].Value.ToString();
                    list.Add(dtc);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return list;

        }

        /// <summary>
        /// Reads one PID per row of the named sheet. A failing row is logged and skipped, and the
        /// next row is still read.
        /// </summary>
        public List<PID> LoadPidFromPart2(Part2PidSpec spec)
        {
            var list = new List<PID>();
            try
            {

                using Stream excel_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tester.Data.Ford." + spec.resource_name);
                Workbook book = new Workbook(excel_stream);
                Worksheet sheet = book.Sheets.GetByName(spec.sheet);
                

                for (int i = spec.pid_min_row; i <= spec.pid_max_row; i++)
                {
                    try
                    {
                        Row r = sheet.Rows[(uint)i];
                        PID pid = new PID();
                        // Each of these four fields has its own try, so a missing or unparsable
                        // cell only leaves that field at its default value.
                        try { pid.PidNo = (r.Cells[(uint)spec.pid_cell_index].Value).ToString(); }
                        catch { };
                        try { pid.Description = r.Cells[(uint)spec.desc_cell_index].Value.ToString(); }
                        catch { };
                        try { pid.Unit = r.Cells[(uint)spec.unit_cell_index].Value.ToString(); }
                        catch { };
                        try { pid.Length = int.Parse(r.Cells[(uint)spec.size_cell_index].Value.ToString()); }
                        catch { };


                        // Offset and resolution have no guard of their own. If either fails to
                        // parse, the exception skips list.Add and the whole row is dropped.
                        pid.ConversionMethods.Add(new ConversionMethod { UnitSystem = "metric",
                            Offset = int.Parse(r.Cells[(uint)spec.offset_cell_index].Value.ToString()), 
                            Resolution = CalcResolution(r.Cells[(uint)spec.resolution_cell_index].Value.ToString())   });
                        list.Add(pid);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return list;

        }

        private void LoadExcel()
        {
        }

        /// <summary>
        /// The match uses only the model name; brand is not compared, and the first vehicle with
        /// that model wins. With no match the start page reports a connection error and the tabs
        /// stay unchanged.
        /// </summary>
        public override void LoadVehicle(string brand, string model)
        {
            _selected_vehicle = vehicles.Find(e => e.model.Equals(model));
            _start_page.ShowLoadingDialogue();
            if (_selected_vehicle == null) _start_page.ConnectionError();

            if (_selected_vehicle != null)
            {
                Dictionary<string, object> loaded_tabs = new Dictionary<string, object>();



                // GetInstance gives the start page used by InitStartPage, so the new tab set keeps
                // that same object.
                MultiVehicleStartPage start_page = MultiVehicleStartPage.GetInstance(this);
                start_page.InterfaceConnected();
                loaded_tabs.Add("Start Page", start_page);



                MeasurementsWindow measurementWindow = new MeasurementsWindow();
                measurementWindow.SetProvider(OBDPidProvider.Instance);
                loaded_tabs.Add(ManagerBase.LIVE_PARAMS_TITLE, measurementWindow);



                DTCModule dtcWindow = new DTCModule();
                dtcWindow.SetProvider(new FordDTCProvider());
                loaded_tabs.Add(ManagerBase.DTC_TITLE, dtcWindow);


                FreezeFrame freezeWindow = new FreezeFrame();
                freezeWindow.SetProvider(new FordFreezeProvider());
                loaded_tabs.Add(ManagerBase.FREEZE_TITLE, freezeWindow);
                
                MainControl.Instance.SetTabs(loaded_tabs);

            }

        }

        /// <summary>
        /// Turns a resolution cell into a factor, always using 2 as the base of the power. For
        /// "1/(2^3)": first_number is 1, the text after '/' is "(2^3)", the exponent "3" gives 8,
        /// and the result is 0.125.
        /// </summary>
        private double CalcResolution(string resolution)
        {
            double first_number = 1;
            double second_number = 1;

            if (resolution.Contains('^') || resolution.Contains('/'))
            {
                try
                {
                if (resolution.Contains('/'))
                {
                    first_number = double.Parse(resolution.Substring(0, resolution.IndexOf('/')));
                    var power = resolution.Substring(resolution.IndexOf('/') + 1);
                    second_number = Math.Pow(2, double.Parse(power.Substring(power.IndexOf('^') + 1, power.IndexOf(')') - power.IndexOf('^') - 1)));
                        return first_number / second_number;
                }

                // Without '/', only the power is used: "(2^-4)" gives 0.0625. The exponent is the
                // text between '^' and ')'.
                return Math.Pow(2, double.Parse(resolution.Substring(resolution.IndexOf('^') + 1, resolution.IndexOf(')') - resolution.IndexOf('^') - 1)));
                }
                catch(Exception e ){
                    Console.Write(e);
                    
                }
            }

            // Used for plain numbers such as "0.5". After a failed power parse, this parse throws
            // as well, and LoadPidFromPart2 then drops the row.
            return double.Parse(resolution);
        }

        /// <summary>
        /// Both arguments are cast to DocumentWindow. A failed cast or null title is swallowed, so
        /// in that case no polling change happens.
        /// </summary>
        public override void ActiveProcedureChanged(object current, object previous)
        {
            try
            {
                var current_window = (DocumentWindow)current;
                var previous_window = (DocumentWindow)previous;

                if (current_window.Title.Equals(ManagerBase.LIVE_PARAMS_TITLE))
                {
                    MeasurementsWindow.Instance.InitMeasurementWnd();
                }
                else if (current_window.Title.Equals(ManagerBase.GAUGES_TITLE))
                {
                    AutomotiveGauge.Instance.OnScreen();
                }
                // This runs after the new tab has been set up. Moving from live parameters to
                // gauges therefore calls OnScreen first and then stops the periodic measurements.
                if (previous_window.Title.Equals(ManagerBase.LIVE_PARAMS_TITLE) || previous_window.Title.Equals(ManagerBase.GAUGES_TITLE))
                    OBDPidProvider.Instance.StopPeriodicMeasurements();
            }
            catch { }
        }
    }
}
