/*
 * Drives the connection panel of an OBD interface. A refresh opens the serial port, falling back
 * to a user-approved scan of all ports, and reads the chip id, protocol and OBD type. It then
 * decodes the mode 01 PID 01 status into a MIL flag, a trouble-code count and a readiness grid,
 * and reads the VIN. Results go into the on-screen lists, and, unless the main control is
 * printing, into a FlowDocument report. OBDTest holds one row of the readiness grid, and
 * MilConverter maps the IsMil flag to a double for bindings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using Shared;
using DiagInterfaces;
using QuaneniaSoftware.Windows.Controls.Docking;
using System.Linq;
using Tester.ApplicationLayers;
using Tester.Shared;
using Tester.ApplicationLayers.OBD;
using Tester.Properties;
using NLog;
using Tester;

namespace Tester
{
    /// <summary>
    /// InitWindow
    /// </summary>
    public partial class InitWindow : UserControl
    {
        /// <summary>
        /// Static, but reassigned by every constructor, so all instances log through the logger of
        /// the last one created.
        /// </summary>
        protected static NLog.Logger logger;

        bool _is_first_load = true;
        static InitWindow _Instance;
        public static InitWindow Instance
        {
            // A new window is built only when none exists, and its constructor registers itself as
            // _Instance.
            get { return (_Instance == null) ? new InitWindow() : InitWindow._Instance; }
        }
        
        public FlowDocument report;

        /// <summary>
        /// A dependency property, so bindings such as those using MilConverter observe changes made
        /// in ObtainDtcAndTestInfo.
        /// </summary>
        public static readonly DependencyProperty IsMilProperty = DependencyProperty.Register("IsMil", typeof(bool), typeof(InitWindow));

        /// <summary>
        /// Empty until a connection succeeds; it then holds the port in use so a changed default
        /// port can close it first.
        /// </summary>
        string _port;

        public InitWindow()
        {
            InitializeComponent();
            report = new FlowDocument();
            _Instance = this;

            _port = "";
            logger = NLog.LogManager.GetLogger(this.GetType().ToString());
        }

        public bool IsMil
        {
            get { return (bool)GetValue(IsMilProperty); }
            set { SetValue(IsMilProperty, value); }
        }

        private void InitWindowLoaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Only clears the first-load flag; nothing else depends on it here.
        /// </summary>
        public void Initialize()
        {

            if (_is_first_load)
            {
                _is_first_load = false;
            }
        }



        /// <summary>
        /// Clears both lists and repeats the whole connection sequence. Failures from connecting,
        /// protocol search or DTC reading propagate to the caller.
        /// </summary>
        void Refresh()
        {
            logger.Log(LogLevel.Debug,"Entered Initwindow.refresh");
            this.lst_connection.Items.Clear();
            this.datagrid_pids.Items.Clear();

            ConnectMobydic();


            lst_connection.Items.Add("Connected to port.");
            lst_connection.Items.Add("Chip Id : " + Mobydick2600.Instance.ChipID);
            try
            {
                Mobydick2600.Instance.FindProtocol();
                lst_connection.Items.Add("Found Protocol : " + Mobydick2600.Instance.Protocol);
            }
            catch
            {
                lst_connection.Items.Add("Can not connect to ECU.");
                // The error line stays in the list for the user before the exception continues
                // upward.
                throw;
            }
            string obd_type = FindOBDType();
            lst_connection.Items.Add("OBD Type : " + obd_type);

            // report is replaced only here, so while printing the previous report is kept.
            if (!MainControl.Instance.IsPrinting)
            {
                FlowDocument flow_doc = new FlowDocument();
                List list = new List();
                list.ListItems.Add(new ListItem(new Paragraph(new Run("Chip Id : " + Mobydick2600.Instance.ChipID))));
                list.ListItems.Add(new ListItem(new Paragraph(new Run("Found Protocol : " + Mobydick2600.Instance.Protocol))));
                list.ListItems.Add(new ListItem(new Paragraph(new Run("OBD Type : " + obd_type))));

                Paragraph para = new Paragraph();
                para.Inlines.Add(new Bold(new Run("Vehicle Diagnostic Summary")));

                flow_doc.Blocks.Add(para);
                ObtainDtcAndTestInfo(list);
                flow_doc.Blocks.Add(list);
                report = flow_doc;
            }
        }

        /// <summary>
        /// Tries the saved port first, and on failure offers to scan every serial port. The first
        /// port that connects is saved to settings so later calls try it first.
        /// </summary>
        private void ConnectMobydic()
        {
            bool is_connected = false;

            try
            {
                logger.Log(LogLevel.Debug,"Default Port : " + Settings.Default.port);
                // Closes the old connection only when a port was open before and the saved port is
                // now different.
                if (!_port.Equals("") && !_port.Equals(Settings.Default.port))
                    Mobydick2600.Instance.ClosePort();

                Mobydick2600.Instance.Connect(Settings.Default.port);
                is_connected = true;
                _port = Settings.Default.port;


            }
            catch (Exception)
            {
                logger.Log(LogLevel.Debug,"Can not connect to default port.");
                // try other ports

                Mobydick2600.Instance.ClosePort();

                try
                {
                    // Declining the prompt leaves is_connected false, so the method throws below.
                    if (MessageBox.Show("Can not connect to default port, press yes for TrioDiag to search for port.", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        string[] port_names = SerialPort.GetPortNames();

                        for (int j = 0; j < port_names.Length; j++)
                        {
                            string port_name = port_names[j];

                            try
                            {
                                Mobydick2600.Instance.Connect(port_name);
                                is_connected = true;
                                _port = port_name;
                                Settings.Default.port = _port;
                                Settings.Default.Save();
                                break;
                            }
                            catch (Exception)
                            {
                                Mobydick2600.Instance.ClosePort();
                            }
                        }
                    }
                }
                catch { }
            }

            // Callers rely on this exception to stop the refresh after the error line is shown.
            if (!is_connected)
            {
                this.lst_connection.Items.Add("Interface connection error.");
                throw new Exception("Can no connect to interface.");

            }
        }

        //Obtains information about DTCs and set the MIL
        private void ObtainDtcAndTestInfo(List Tests)
        {

            // Every responding ECU adds its own count; a response that fails to decode is skipped
            // without affecting the others.
            int dtc_num = 0;
            IsMil = false;

            var responses = Mobydick2600.Instance.GetResponseByEcuAddress("01 01");
            foreach (var key in responses.Keys)
            {
                try
                {
                    string response = responses[key];

                    var res = OBDProtocol.GetPayload(new byte[] { 0x01, 0x01 }, Utils.StringToByte(response));
                    // bits is most significant first, so bits[0] is the MIL flag and the other
                    // seven bits are the trouble-code count.
                    var bits = Utils.GetBitsFromByte(Utils.ByteToHex(res[0]));
                    if (bits[0] == '1')
                        IsMil = true;
                    dtc_num += (int)Utils.ConvertBitsToDouble(bits.Substring(1), 1, 0);
                }
                catch { }
            }



            txt_mil.Text = this.IsMil ? "MIL is On." : "MIL is Off."; Tests.ListItems.Add(new ListItem(new Paragraph(new Run(txt_mil.Text))));
            txt_dtc.Text = dtc_num == 0 ? "No active trouble codes detected." : dtc_num + " active trouble codes detected."; Tests.ListItems.Add(new ListItem(new Paragraph(new Run(txt_dtc.Text))));

            // Readiness comes only from the first response, and the indexes are into the raw
            // response bytes. With no response, ElementAt throws out of this method.
            byte[] result = Utils.StringToByte(responses.Values.ElementAt(0));

            // Reversed so that the index is the bit number (bit 0 first).
            string resulta = new string(Utils.GetBitsFromByte(Utils.ByteToHex(result[3])).Reverse().ToArray());
            string resultb = new string(Utils.GetBitsFromByte(Utils.ByteToHex(result[4])).Reverse().ToArray());
            string resultc = new string(Utils.GetBitsFromByte(Utils.ByteToHex(result[5])).Reverse().ToArray());



            // In the first byte the low four bits flag availability and the high four flag
            // incomplete tests: bit n pairs with bit n + 4.
            AddToTest("Misfire", resulta[0], resulta[4], Tests);
            AddToTest("Fuel System", resulta[1], resulta[5], Tests);
            AddToTest("Components", resulta[2], resulta[6], Tests);
            AddToTest("Reserved", resulta[3], resulta[7], Tests);
            // For these tests, byte 4 gives availability and byte 5 gives incompleteness, at the
            // same bit index.
            AddToTest("Catalyst", resultb[0], resultc[0], Tests);
            AddToTest("Heated Catalyst", resultb[1], resultc[1], Tests);
            AddToTest("Evaporative System", resultb[2], resultc[2], Tests);
            AddToTest("Secondary Air System", resultb[3], resultc[3], Tests);
            AddToTest("A/C Refrigerant", resultb[4], resultc[4], Tests);
            AddToTest("Oxygen Sensor", resultb[5], resultc[5], Tests);
            AddToTest("Oxygen Sensor Heater", resultb[6], resultc[6], Tests);
            AddToTest("EGR System", resultb[7], resultc[7], Tests);



            responses = Mobydick2600.Instance.GetResponseByEcuAddress("09 02");
            // Drops the first 18 characters of the response string, then reads the remaining bytes
            // as ASCII. The VIN only goes to the connection list, not to the report.
            string vin = System.Text.Encoding.ASCII.GetString(Utils.StringToByte(responses.Values.ElementAt(0).Substring(18)));
            this.lst_connection.Items.Add("VIN : " + vin);

        }

        /// <summary>
        /// A set availability bit shows "+". For completion the sense is inverted: a 0 bit means
        /// complete and shows "+".
        /// </summary>
        private void AddToTest(string test_name, char bit_available, char bit_complete, List PrintTests)
        {
            OBDTest new_test = new OBDTest();

            new_test.Test = test_name;
            new_test.Available = bit_available == '1' ? "+" : "-";
            new_test.Complete = bit_complete == '0' ? "+" : "-";
            PrintTests.ListItems.Add(new ListItem(new Paragraph(new Run(test_name + " test" + ((bit_available == '1') ? " is available" : " is not available") + " and " + ((bit_complete == '0') ? "is complete" : "is not complete.")))));
            this.datagrid_pids.Items.Add(new_test);

        }



        /// <summary>
        /// Reads PID 1C and maps the payload's leading hex byte to a standard name. A code outside
        /// 01 to 0B is returned as raw hex, and an error returns the text reached so far, which is
        /// empty if the request itself failed.
        /// </summary>
        private string FindOBDType()
        {
            string obd_rec = "";
            try
            {
                string request = "01 1C";

                Dictionary<string, string> obd_dic = Mobydick2600.Instance.GetResponseByEcuAddress(request);


                obd_rec = Utils.BytesToHex(OBDProtocol.GetPayload(Utils.StringToByte(request), Utils.StringToByte(obd_dic.ElementAt(0).Value)));


                // The checks run in sequence, but a replaced name no longer starts with a hex
                // code, so at most one of them matches.
                if (obd_rec.StartsWith("01")) obd_rec = "OBD-II CARB";
                if (obd_rec.StartsWith("02")) obd_rec = "OBD EPA";
                if (obd_rec.StartsWith("03")) obd_rec = "OBD and OBD-II";
                if (obd_rec.StartsWith("04")) obd_rec = "OBD-I";
                if (obd_rec.StartsWith("05")) obd_rec = "Not meant to comply with any OBD standard";
                if (obd_rec.StartsWith("06")) obd_rec = "EOBD";
                if (obd_rec.StartsWith("07")) obd_rec = "EOBD and OBD-II";
                if (obd_rec.StartsWith("08")) obd_rec = "EOBD and OBD";
                if (obd_rec.StartsWith("09")) obd_rec = "EOBD, OBD and OBD II";
                if (obd_rec.StartsWith("0A")) obd_rec = "JOBD (Japan)";
                if (obd_rec.StartsWith("0B")) obd_rec = "JOBD and OBD II";

            }
            catch
            {
                lst_connection.Items.Add("Error finding OBD Type.");

            }

            return obd_rec;
        }

        /// <summary>
        /// The button label changes only when Refresh returns without throwing.
        /// </summary>
        private void RefreshClick(object sender, RoutedEventArgs e)
        {
            Refresh();
            lbl_connect.Content = "Update";
        }



    }


    /// <summary>
    /// Row object bound to the readiness grid; Complete and Available hold "+" or "-".
    /// </summary>
    public class OBDTest
    {
        string _test, _complete, _available;

        public string Test
        {
            get { return _test; }
            set { _test = value; }
        }

        public string Complete
        {
            get { return _complete; }
            set { _complete = value; }
        }

        public string Available
        {
            get { return _available; }
            set { _available = value; }
        }



    }


    /// <summary>
    /// Gives 1.0 for true and 0.1 for false, so a bound element shows full versus faint depending
    /// on the MIL flag.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(bool), typeof(double))]
    public class MilConverter : System.Windows.Data.IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return 1.0;
            }
            else
            {
                return 0.1;
            }
        }

        /// <summary>
        /// One-way conversion only: returns null instead of mapping a double back to bool.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
