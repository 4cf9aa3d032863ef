// Stand-in for the automatic updater control (wyDay.Controls.AutomaticUpdater, assembly
// AutomaticUpdaterWPF), which no registry serves. There is no update server: a check finds no
// update and says so, and there is then nothing to install.
using System.Windows.Controls;

namespace wyDay.Controls
{
    public class AutomaticUpdater : ContentControl
    {
        /// <summary>
        /// Shows that no update server is configured; returns whether an update was found.
        /// </summary>
        public bool ForceCheckForUpdate()
        {
            Content = "No update server is configured.";
            return false;
        }

        /// <summary>
        /// No update was found, so nothing is installed.
        /// </summary>
        public void InstallNow()
        {
        }
    }
}
