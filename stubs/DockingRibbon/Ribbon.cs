// Stand-in for the ribbon controls (QuaneniaSoftware.Windows.Controls.Ribbon.Controls), which no
// registry serves: a button showing its Label, whose Click carries ExecuteRoutedEventArgs.
using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls
{
    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(Button),
            new PropertyMetadata(null, (d, e) => ((Button)d).Content = e.NewValue));

        public static new readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
            typeof(EventHandler<ExecuteRoutedEventArgs>), typeof(Button));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public new event EventHandler<ExecuteRoutedEventArgs> Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new ExecuteRoutedEventArgs(ClickEvent, this));
        }
    }
}
