/*
 * Displays the freeze frame fetched from the provider passed to SetProvider, which has to be set
 * before the read button is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tester.ApplicationLayers;

namespace Tester
{
    /// <summary>
    /// Shows the PIDs frozen when a fault was stored, with the code that caused it last.
    /// </summary>
    public partial class FreezeFrame : UserControl
    {
        private FreezeFrameProviderBase _provider;

        public FreezeFrame()
        {
            InitializeComponent();
        }

        public void SetProvider(FreezeFrameProviderBase provider)
        {
            _provider = provider;
        }

        private void ReadClick(object sender, RoutedEventArgs e)
        {
            // Cleared first so that a failed read leaves an empty grid rather than the previous
            // frame.
            datagrid_freeze.ItemsSource = null;
            try
            {
                var frame = _provider.GetFreezeFrame();
                datagrid_freeze.ItemsSource = frame;
                if (frame.Count == 0) MessageBox.Show("No freeze frame stored.");
            }
            catch (NotSupportedException)
            {
                // This handler sits ahead of the general one below, which would otherwise catch
                // this exception too.
                MessageBox.Show("Freeze frame is not supported for this vehicle.");
            }
            catch (Exception)
            {
                // Any other failure is reported the same way as an empty frame.
                MessageBox.Show("No freeze frame stored.");
            }
        }
    }
}
