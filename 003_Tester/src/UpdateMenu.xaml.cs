/*
 * Trio eobd tester
 * Create a easy to use interface between the DAQ (Trio) and the software packages installed on the pc
 *
 */
using System.Windows;
using System.Windows.Controls;


namespace Tester
{
    /// <summary>
    /// Interaction logic for UpdateMenu.xaml. Is used for updates
    /// </summary>
    public partial class UpdateMenu : Window
    {
        public UpdateMenu()
        {
            // Builds automaticUpdater1 from the XAML, which the Loaded handler needs.
            InitializeComponent();
        }

        /// <summary>
        /// Hooked to Loaded in the XAML, so automaticUpdater1 already exists here.
        /// </summary>
        private void wnd_update_Loaded(object sender, RoutedEventArgs e)
        {
            // when the window is loaded, attempt to install updates
            automaticUpdater1.ForceCheckForUpdate();
            automaticUpdater1.InstallNow();
        }
    }
}
