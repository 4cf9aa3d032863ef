using System.Windows.Controls;
using DiagDataModel;
using Tester.ApplicationLayers;

namespace Tester.UI
{
    /// <summary>
    /// Live parameters: one chart tile per PID of the provider.
    /// </summary>
    public partial class MeasurementsWindow : UserControl
    {
        private static MeasurementsWindow _Instance;
        public static MeasurementsWindow Instance
        {
            get { return _Instance ?? new MeasurementsWindow(); }
        }

        private PidProviderBase _provider;

        public MeasurementsWindow()
        {
            InitializeComponent();
            _Instance = this;
        }

        public void SetProvider(PidProviderBase provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Runs on every entry to the tab: the tiles are built again for the PIDs the vehicle
        /// supports, then polling starts.
        /// </summary>
        public void InitMeasurementWnd()
        {
            _provider.StopPeriodicMeasurements();
            _provider.InitilizeWithAvailablePids();
            lst_Charts.Items.Clear();
            foreach (PID pid in _provider)
                lst_Charts.Items.Add(new ChartItem(pid));
            _provider.StartPeriodicMeasurements();
        }
    }
}
