/*
 * A WPF control that shows six gauges fed by a PID provider. SetProvider must run before OnScreen,
 * because OnScreen uses the stored provider. OnScreen restarts periodic measurement with a fixed
 * list of six PIDs and subscribes to value changes. Each change is moved onto the UI thread and
 * sent to one gauge, chosen by the PID string.
 */
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using Tester.ApplicationLayers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Tester
{
    /// <summary>
    /// AutomotiveGauge.xaml 的交互逻辑
    /// </summary>
    public partial class AutomotiveGauge : UserControl
    {
        public double BatteryVoltage { get; set; }
        public double Speed { get; set; }
        public double Rpm { get; set; }
        public double FuelLevel { get; set; }
        public double EngineTemp { get; set; }
        public double EngineLoad { get; set; }
        public bool IsOnScreen { get; set; }

        /// <summary>
        /// Set by every constructor call, so it holds the most recently built control.
        /// </summary>
        private static AutomotiveGauge _Instance;
        public static AutomotiveGauge Instance
        {
            get
            {
                // With no stored control, a new one is built, and its constructor stores it for
                // later calls.
                return _Instance ?? new AutomotiveGauge();
            }
        }

        private ApplicationLayers.PidProviderBase _provider;

        public AutomotiveGauge()
        {
            InitializeComponent();

            _Instance = this;
        }

        public void SetProvider(PidProviderBase provider)
        {
            _provider = provider;
        }

        public void OnScreen()
        {
            // Measurement is stopped before the PID list is replaced and started again once the
            // new list is set.
            _provider.StopPeriodicMeasurements();
            _provider.InitializeWithPidList(new List<string> { "04", "05", "0C", "0D", "42", "2F" });
            _provider.StartPeriodicMeasurements();

            // Removed first, so entering the tab again keeps a single subscription.
            _provider.PidValueChanged -= provider_PidValueChanged;
            _provider.PidValueChanged += new NotifyPidValueChangedHandler(provider_PidValueChanged);
        }

        private void provider_PidValueChanged(object sender, PidChangedEventArgs e)
        {
            //Because the event is not in main thread. So use invoke here.
            this.Dispatcher.BeginInvoke((Action)delegate()
            {
                // Values arrive as strings and are parsed with the current culture before they are
                // shown.
                switch (e.pid)
                {
                    case "04":
                        gauge_engineload.Value = double.Parse(e.value);
                        break;

                    case "05":
                        gauge_enginetemp.Value = double.Parse(e.value);
                        break;

                    case "0C":
                        // RPM is shown in thousands, so a value of 2500 appears as 2.5 on the
                        // gauge.
                        gauge_rpm.Value = double.Parse(e.value)/1000;
                        break;

                    case "0D":
                        gauge_speed.Value = double.Parse(e.value);
                        break;

                    case "2F":
                        gauge_fuellevel.Value = double.Parse(e.value);
                        break;

                    case "42":
                        gauge_battery.Value = double.Parse(e.value);
                        break;
                    // Values for any PID outside the six in the list are ignored.
                    default:
                        break;
                }
            });
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        { }
    }
}
