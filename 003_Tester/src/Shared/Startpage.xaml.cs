using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Shared
{
    /// <summary>
    /// Interaction logic for StartPage.xaml
    /// </summary>
    public partial class StartPage : UserControl
    {
      
        public StartPage()
        {
            InitializeComponent();
            try
            {
                WebClient web_client = new WebClient();
                // Downloaded in the background and shown once complete; a download failure is
                // swallowed so the page still opens offline with the local copy.
                web_client.DownloadFileCompleted += (s, e) => { if (e.Error == null) web_browser.Navigate(StartPageUri()); };
                web_client.DownloadFileAsync(new Uri("http://diag.vendor.example/start.html"), System.IO.Path.Combine(ResourceFolder(), "CompanyInfo.html"));
            }
            catch  
            {
               
            }
            // The path is built from the folder of the executing assembly, so the page loads
            // regardless of the working directory. It is navigated again on Loaded.
            web_browser.Navigate(StartPageUri());
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {            
            web_browser.Navigate(StartPageUri());            
        }

        private static string ResourceFolder()
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), "Resources");
        }

        /// <summary>
        /// The downloaded page when there is one, else the local copy.
        /// </summary>
        private static Uri StartPageUri()
        {
            var downloaded = new FileInfo(System.IO.Path.Combine(ResourceFolder(), "CompanyInfo.html"));
            return new Uri(downloaded.Exists && downloaded.Length > 0 ? downloaded.FullName : System.IO.Path.Combine(ResourceFolder(), "Company Info.mht"));
        }
    }
}
