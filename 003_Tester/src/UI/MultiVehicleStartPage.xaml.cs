/*
 * A user control where the user picks a vehicle model and asks a manager to load it, while visual
 * states move between Initial, Connecting and Connected. The manager supplies the model list and
 * receives the load request. Callers report progress back through ShowLoadingDialogue,
 * ConnectionError and InterfaceConnected. Clicking continue while Connecting or Connected returns
 * the page to Initial instead of loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tester.ApplicationLayers;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;

namespace Tester.UI
{
    /// <summary>
    /// Interaction logic for MultiVehicleStartPage.xaml
    /// </summary>
    public partial class MultiVehicleStartPage : UserControl
    {
        
       
        private ManagerBase _manager;
        private bool _is_loading = false;
        public static MultiVehicleStartPage GetInstance(ManagerBase manager)
        {
            // SetManager runs right after construction, so the model list is filled before the
            // page is shown.
            MultiVehicleStartPage startpage = new MultiVehicleStartPage();
            startpage.SetManager(manager);
            return startpage;
        }
        public MultiVehicleStartPage()
        {
            InitializeComponent();
            VisualStateManager.GoToState(this, "Initial", true);
        }
        public void SetManager(ManagerBase manager)
        {
            _manager = manager;
            // Until a manager is set, the combo stays empty and continue never calls LoadVehicle.
            cmb_models.ItemsSource = manager.vehicles;
        }
        public bool is_loading {
            get
            {
                return _is_loading;
            }
            set{

                // True shows Connecting; false returns the page to Initial.
                VisualStateManager.GoToState(this, value ? "Connecting" : "Initial", true);
                _is_loading = value;
            }
        }
        public void ShowLoadingDialogue()
        {
            is_loading = true;
        }
        
        public void ConnectionError()
        {
            is_loading = false;
        }
        public void InterfaceConnected()
        {
            // This leaves is_loading unchanged; only the visual state moves to Connected.
            VisualStateManager.GoToState(this, "Connected", true);
        }
        private void btn_continue_Click(object sender, ExecuteRoutedEventArgs e)
        {
           if(VisualStates.CurrentState  != null && (VisualStates.CurrentState.Name.Equals("Connecting") || VisualStates.CurrentState.Name.Equals("Connected"))) VisualStateManager.GoToState(this, "Initial", true);
          else
           {
               
               // SelectedIndex is -1 when nothing is chosen, and returning here keeps
               // SelectedValue from being read while it is null.
               if (cmb_models.SelectedIndex < 0)
               {
                   MessageBox.Show("Please select a model");
                   return;
               }
               if (_manager != null) this._manager.LoadVehicle(txt_brand.Text, cmb_models.SelectedValue.ToString());
           }
        }
    }
}
