using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Docking;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Tester
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static MainWindow _Instance;

        public static MainWindow Instance
        {
            get
            {
                // When no instance exists this creates a new window, and the constructor then
                // stores it.
                return _Instance == null ? new MainWindow() : _Instance;
            }
            set
            {
                _Instance = value;
            }
        }
        public MainWindow()
        {
            InitializeComponent();

            #region LogManager
            // Step 1. Create configuration object 
            var config = new LoggingConfiguration();

            // Step 2. Create targets and add them to the configuration 
            var consoleTarget = new ConsoleTarget();
            // Console and file both use the same format and take Debug level and above from every
            // logger.
            config.AddTarget("console", consoleTarget);

            // Step 3. Set target properties 
            consoleTarget.Layout = @"${date:format=HH\:mm\:ss} ${logger} ${message}";

            #region File target
            // Step 4. Define rules
            var consoleRule = new LoggingRule("*", LogLevel.Debug, consoleTarget);
            config.LoggingRules.Add(consoleRule);

            var fileTarget = new FileTarget();
            // The log file sits next to the executable.
            fileTarget.FileName = "${basedir}/log.txt";
            fileTarget.Layout = "${date:format=HH\\:mm\\:ss} ${logger} ${message}";

            // Step 2. Create targets and add them to the configuration 
            config.AddTarget("file", fileTarget);

            var fileRule = new LoggingRule("*", LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(fileRule);
            #endregion

            // Step 5. Activate the configuration
            NLog.LogManager.Configuration = config;
            // Logging faults are thrown to the caller instead of being swallowed.
            NLog.LogManager.ThrowExceptions = true;
            #endregion

            _Instance = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           _Instance = this;
        }
    }
}
