using System;
using System.Windows;

namespace Tester.Shared
{
    /// <summary>
    /// Shown instead of the main window when the copy is not activated. Closing it ends the
    /// application, because the main window that failed may still count as an open window.
    /// </summary>
    public partial class ActivationScreen : Window
    {
        public ActivationScreen()
        {
            InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Application.Current.Shutdown();
        }
    }
}
