/*
 * Shows a window with the executing assembly's version after the text "Version ", and closes it
 * from a click handler.
 */
using System.Reflection;
using System.Windows;

namespace Tester
{
    /// <summary>
    /// Product name and version.
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates txt_version from the markup.
            txt_version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
