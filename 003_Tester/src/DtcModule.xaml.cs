/*
 * Trouble-code tab. Read asks the provider given to SetProvider for all codes, binds them to the
 * DTCData collection view and rebuilds the printable report. Clear asks for confirmation, clears
 * through the provider and reads again. SetProvider must run before either button. After a read,
 * the report holds a title paragraph followed by a list, the two blocks MainControl's print takes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DiagDataModel;
using Tester.PrintDocument;
using Tester.ApplicationLayers;

namespace Tester
{
    /// <summary>
    /// Interaction logic for dtcmodule.xaml
    /// </summary>
    public partial class DTCModule : UserControl
    {
        private DTCProviderBase _provider;
        private static DTCModule _Instance;
        public FlowDocument report;

        public static DTCModule Instance
        {
            get
            {
                // Creating a module registers it in the constructor, so later reads return that
                // module.
                return _Instance == null ? new DTCModule() : _Instance;
            }
        }
        public DTCModule()
        {
            InitializeComponent();
            report = new FlowDocument();
            _Instance = this;
        }

        public void SetProvider(DTCProviderBase provider)
        {
            this._provider = provider;
        }

        public void OnScreen()
        {
        }

        private void ReadButtonClick(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            // A zero count shows a notice; the grid is still rebound, to the empty list.
            if (ReadTroubleCodes() < 1)
                MessageBox.Show("No trouble codes were found.");
        }

        private void ClearButtonClick(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            if (MessageBox.Show("This operation will clear all emission related diagnostic information. Are you sure to continue?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                _provider.ClearDtcs();
                // Reading again shows what remains after the clear; the success message appears
                // whatever that count is.
                ReadTroubleCodes();
                MessageBox.Show("All trouble codes were cleared.");
            }
        }

        private int ReadTroubleCodes()
        {
            var src = (System.Windows.Data.CollectionViewSource)this.FindResource("DTCData");
            var dtc_list = this._provider.GetAllDtcs();
            src.Source = dtc_list;

            // Skipped while MainControl is printing, so the report being copied is not replaced
            // midway.
            if (!MainControl.Instance.IsPrinting)
                PrintDtc(dtc_list);

            return dtc_list.Count;
        }

        private void PrintDtc(List<DTC> dtc_list)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(new Bold(new Run("Emission Related Diagnostic Trouble Codes")));
            // A new document each time, so blocks from earlier reads do not accumulate.
            report = new FlowDocument();

            List list = new List();
            foreach (var dtc in dtc_list)
            {
                list.ListItems.Add(new ListItem(new Paragraph(new Run(dtc.ToString()))));
            }

            report.Blocks.Add(paragraph);
            report.Blocks.Add(list);
        }
    }
}
