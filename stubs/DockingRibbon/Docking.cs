// Stand-in for the docking controls (QuaneniaSoftware.Windows.Controls.Docking), which no registry
// serves: a dock site and an MDI host are plain content controls, the tabbed MDI container is a
// TabControl and a document window is a tab with an icon and a title.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/docking", "QuaneniaSoftware.Windows.Controls.Docking")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls")]

namespace QuaneniaSoftware.Windows.Controls.Docking
{
    public class DockSite : ContentControl
    {
    }

    public class Workspace : ContentControl
    {
    }

    public class TabbedMdiHost : ContentControl
    {
    }

    public class TabbedMdiContainer : TabControl
    {
    }

    /// <summary>
    /// A tab whose header shows a 16x16 icon and the title; Title is the title as given.
    /// </summary>
    public class DocumentWindow : TabItem
    {
        public DocumentWindow(DockSite dockSite, string name, string title, ImageSource image, object content)
        {
            if (!string.IsNullOrEmpty(name))
                Name = name;
            Title = title;
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(new Image { Source = image, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            header.Children.Add(new TextBlock { Text = title });
            Header = header;
            Content = content;
        }

        public string Title { get; private set; }
    }
}
