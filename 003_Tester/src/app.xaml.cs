/*
 * Starts the application by showing the main window, or shows an activation screen instead if
 * showing it throws a LicenceException. It then creates an NLog logger and logs unhandled
 * exceptions from the dispatcher and the app domain.
 */
using System;
using System.Windows;
using NLog;
using System.Windows.Threading;

namespace Tester
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            try
            {
                Tester.MainWindow.Instance.Show();
            }
            catch (Shared.LicenceException)
            {
                new Shared.ActivationScreen().Show();
            }

            // The logger and handlers are set up only after the window is shown, so an exception
            // other than LicenceException thrown while showing it is not logged here.
            logger = LogManager.GetLogger(this.GetType().ToString());
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // Only logs; IsTerminating records whether the process is about to end.
            logger.Log(LogLevel.Error, string.Format("UnhandledException! sender:{0}, Exception:{1}, IsTerminating: {2}", sender, e.ExceptionObject, e.IsTerminating));
        }

        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            logger.Log(LogLevel.Error, string.Format("UnhandledException! sender:{0}, Exception:{1}, StackTrace:\n{2}",
                sender, e.Exception.Message, e.Exception.StackTrace));
            // Marking the exception handled lets the application keep running after the error is
            // logged.
            e.Handled = true;
        }

        protected static Logger logger;
    }
}
