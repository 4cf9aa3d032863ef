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
                // A download failure is swallowed so the page still opens offline with the local
                // copy.
                web_client.DownloadFile("http://diag.vendor.example/start.html", @".\Resources\CompanyInfo.html");
            }
            catch  
            {
               
            }
            // The path is built from the folder of the executing assembly, so the page loads
            // regardless of the working directory. It is navigated again on Loaded.
            web_browser.Navigate(new Uri(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)) + "\\Resources\\Company Info.mht");
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {            
            web_browser.Navigate(new Uri(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)) + "\\Resources\\Company Info.mht");            
        }
    }
}
