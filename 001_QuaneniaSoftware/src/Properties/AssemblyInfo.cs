using System.Reflection;
using System.Windows.Markup;

[assembly: AssemblyTitle("QuaneniaSoftware")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/gauge", "QuaneniaSoftware.Windows.Controls.Gauge")]
