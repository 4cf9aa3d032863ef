/*
 * Hosts the tabbed work area and routes between the chosen manager and the tab contents. On load,
 * the OBD manager fills the tabs through SetTabs, and the multi-vehicle menu swaps in the Ford
 * manager. Each tab switch with both a new and a previous tab is forwarded to the manager. Focus
 * handlers stop or restart live measurement through the shared OBDPidProvider and the IsOnScreen
 * flags. Print merges the vehicle-info and trouble-code reports into one document, and IsPrinting
 * keeps DTCModule from rebuilding its report meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using QuaneniaSoftware.Windows.Controls.Docking;
using DiagInterfaces;
using DiagDataModel;
using Shared;
using Tester.PrintDocument;
using System.Drawing.Imaging;
using Tester.ApplicationLayers;
using Tester.ApplicationLayers.OBD;
using Tester.ApplicationLayers.Ford;

namespace Tester
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl
    {
        #region Private Members
        /// <summary>
        /// Set before LoadModel fills the tabs, so selection changes raised while tabs are inserted
        /// already find a manager.
        /// </summary>
        private ManagerBase _manager;
        /// <summary>
        /// True only while PrintClick runs; DTCModule reads it to leave its report unchanged.
        /// </summary>
        public bool IsPrinting = false;
        #endregion

        #region Public Members
        public FlowDocument ActivePrintContext;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers the static Instance, which OBDManager.LoadModel and SetTabs use to reach this
        /// control.
        /// </summary>
        public MainControl()
        {
            InitializeComponent();
            ActivePrintContext = new FlowDocument();
            _Instance = this;
            TestInterfaces();
        }
        #endregion

        #region Methods
        private void TestInterfaces()
        {
        }
        #endregion

        #region Events Handlers
        private void fileSaveCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            MessageBox.Show("Save file here.");
        }

        private void Gauges_GotFocus(object sender, RoutedEventArgs e)
        {
            // The gauge's own flag keeps repeated focus from re-running OnScreen. Clearing this
            // control's IsOnScreen makes the next live-data focus rebuild its charts.
            if (!AutomotiveGauge.Instance.IsOnScreen)
            {
                IsOnScreen = false;
                AutomotiveGauge.Instance.IsOnScreen = true;
                AutomotiveGauge.Instance.OnScreen();
            }
        }

        /// <summary>
        /// True while the live-data view is set up; the gauge, trouble-code and freeze-frame
        /// handlers clear it.
        /// </summary>
        public bool IsOnScreen = false;

        private void LiveDataGotFocus(object sender, RoutedEventArgs e)
        {
            if (!this.IsOnScreen)
            {
                // The gauge flag is cleared so that returning to gauges runs OnScreen again. Old
                // charts are removed before InitMeasurementWnd builds new ones.
                AutomotiveGauge.Instance.IsOnScreen = false;
                UI.MeasurementsWindow.Instance.lst_Charts.Items.Clear();
                IsOnScreen = true;
                UI.MeasurementsWindow.Instance.InitMeasurementWnd();
            }
        }

        private void TroubleCodesGotFocus(object sender, RoutedEventArgs e)
        {
            // The shared provider polls only for live data and gauges, so switching to this tab
            // stops it.
            OBDPidProvider.Instance.StopPeriodicMeasurements();
            IsOnScreen = false;
        }

        private void FreezeFrameGotFocus(object sender, RoutedEventArgs e)
        {
            OBDPidProvider.Instance.StopPeriodicMeasurements();
            IsOnScreen = false;
        }

        private void check_update_Click(object sender, RoutedEventArgs e)
        {
            var updaterWnd = new UpdateMenu();
            updaterWnd.Show();
        }

        /// <summary>
        /// Switches to the multi-vehicle manager; polling is stopped first, because replacing the
        /// tabs raises no tab change that would stop it.
        /// </summary>
        private void menu_multivehicle_Click(object sender, RoutedEventArgs e)
        {
            OBDPidProvider.Instance.StopPeriodicMeasurements();
            _manager = FordManager.Instance;
            _manager.LoadModel();
        }

        private void menu_options_Click(object sender, RoutedEventArgs e)
        {
            var options_wnd = new Options();
            options_wnd.Show();
        }

        /// <summary>
        /// Blocks are added in this order: vehicle info, then trouble codes; each report gives its
        /// first and last block, and a report not read yet gives none.
        /// </summary>
        private void PrintClick(object sender, RoutedEventArgs e)
        {
            IsPrinting = true;
            try
            {
                ActivePrintContext = new FlowDocument();
                foreach (Block block in new[] { InitWindow.Instance.report.Blocks.FirstBlock, InitWindow.Instance.report.Blocks.LastBlock,
                                                DTCModule.Instance.report.Blocks.FirstBlock, DTCModule.Instance.report.Blocks.LastBlock })
                {
                    if (block != null)
                        ActivePrintContext.Blocks.Add(block);
                }

                Reporting.PrintFlowDocument(ActivePrintContext);
            }
            finally
            {
                // Reset in finally, so a failed print does not leave DTCModule's report frozen.
                IsPrinting = false;
            }
        }

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The OBD manager is the start-up default; the multi-vehicle menu replaces it.
            _manager = OBDManager.Instance;
            _manager.LoadModel();
        }

        private void tabbedContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both lists must be non-empty: the first selection has no previous tab, and
            // ActiveProcedureChanged needs both windows.
            if (e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
                _manager.ActiveProcedureChanged(e.AddedItems[0], e.RemovedItems[0]);
        }

        private void ExitClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void AboutClick(object sender, RoutedEventArgs e)
        {
            var about_window = new AboutBox();
            about_window.Show();
        }
        #endregion

        #region Event Members
        public static MainControl Instance 
        { 
            get { return _Instance; } 
            set { _Instance = value; } 
        }
        #endregion

        #region Private Members
        private static MainControl _Instance;
        #endregion

        #region Methods
        /// <summary>
        /// Replaces all tabs. Each entry becomes a DocumentWindow in the dock site, with the key as
        /// title, the value as content and the same document icon. A tab whose creation throws is
        /// written to the console and left out.
        /// </summary>
        public void SetTabs(Dictionary<string, object> tab_list)
        {
            int i = 0;
            tabbedContainer.Items.Clear();
            foreach (var item in tab_list)
            {
                try
                {
                    tabbedContainer.Items.Insert(i++, new DocumentWindow(Instance.dockSite, "", item.Key, new BitmapImage(new Uri(@"/Resources/Images/TextDocument16.png", UriKind.Relative)), item.Value));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
        #endregion
    }
}
