using System.IO.Ports;
using System.Windows;
using Tester.Properties;

namespace Tester
{
    /// <summary>
    /// Edits the interface port and the unit system of the readings.
    /// </summary>
    public partial class Options : Window
    {
        public Options()
        {
            InitializeComponent();
            cmb_port.ItemsSource = SerialPort.GetPortNames();
            cmb_port.Text = Settings.Default.port;
            // The PID tables define conversions for the metric system only.
            cmb_unit.ItemsSource = new[] { "metric" };
            cmb_unit.SelectedItem = Settings.Default.unit;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            Settings.Default.port = cmb_port.Text;
            if (cmb_unit.SelectedItem != null)
                Settings.Default.unit = (string)cmb_unit.SelectedItem;
            Settings.Default.Save();
            Close();
        }
    }
}
