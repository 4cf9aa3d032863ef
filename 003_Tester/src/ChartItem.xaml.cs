/*
 * A list box item that charts the recent values of one wrapped PID and has buttons to delete,
 * reorder or dock itself. The constructor subscribes to the PID's PropertyChanged event. Each
 * notification reads DoubleValue and queues it on the UI dispatcher, where it is appended to the
 * capped LastValues collection and the chart is widened and scrolled to its newest point. Deleting
 * the item removes it from its parent ListBox, unsubscribes from the PID and raises
 * ItemDeletedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Shared;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Views;
using System.Windows.Controls.DataVisualization.Charting;
using DiagDataModel;
using System.ComponentModel;

namespace Tester
{
    /// <summary>
    /// Logique d'interaction pour ChartItem.xaml
    /// </summary>
    public partial class ChartItem : System.Windows.Controls.ListBoxItem
    {
        public delegate void ItemDeleted(ChartItem item, EventArgs e);
        /// <summary>
        /// Raised after the item has left its parent ListBox and stopped listening to the PID, so
        /// handlers see it already detached.
        /// </summary>
        public ItemDeleted ItemDeletedEvent;


        /// <summary>
        /// Taken from the static counter when the item is built, so the first item gets 0, the next
        /// 1, and so on.
        /// </summary>
        public int Id { get; private set; }
        private static int counter = 0;

        /// <summary>
        /// Gets or sets whether the item is dockable.
        /// </summary>
        public bool IsDockable
        {
            get { return (bool)GetValue(IsDockableProperty); }
            set { SetValue(IsDockableProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is movable.
        /// </summary>
        public bool IsMovable
        {
            get { return (bool)GetValue(IsMovableProperty); }
            set { SetValue(IsMovableProperty, value); }
        }

        /// <summary>
        /// Gets a string describing the item.
        /// </summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            // Only this class can set the value, through DescriptionPropertyKey; outside code
            // reads it through DescriptionProperty.
            private set { SetValue(DescriptionPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey DescriptionPropertyKey = QuaneniaSoftware.Compatibility.DependencyPropertyEx.RegisterReadOnly("Description", typeof(string), typeof(ChartItem), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// Identifies the <see cref="IsDockable"/> dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="IsDockable"/> dependency property.</value>
        public static readonly DependencyProperty IsDockableProperty = DependencyProperty.RegisterAttached("IsDockable", typeof(bool), typeof(ChartItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsMovable"/> dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="IsMovable"/> dependency property.</value>
        public static readonly DependencyProperty IsMovableProperty = DependencyProperty.RegisterAttached("IsMovable", typeof(bool), typeof(ChartItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Description"/> dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="Description"/> dependency property.</value>
        public static readonly DependencyProperty DescriptionProperty = DescriptionPropertyKey.DependencyProperty;



        /// <summary>
        /// The points drawn for this item: the key is the running sample number and the value is
        /// the PID reading.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, Double>> LastValues
        {
            get { return (ObservableCollection<KeyValuePair<int, Double>>)GetValue(LastValuesProperty); }
            private set { SetValue(LastValuesPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey LastValuesPropertyKey = QuaneniaSoftware.Compatibility.DependencyPropertyEx.RegisterReadOnly("LastValues", typeof(ObservableCollection<KeyValuePair<int,Double>>), typeof(ChartItem), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Identifies the <see cref="LastValues"/> dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="LastValues"/> dependency property.</value>
        public static readonly DependencyProperty LastValuesProperty = LastValuesPropertyKey.DependencyProperty;
        /// <summary>
        /// Sample number used as the x key. It counts every appended value and is never reset, so
        /// keys keep rising after old points are dropped.
        /// </summary>
        private int _counter = 0;
        private PID _wrapped_pid;

        public ChartItem(PID wrapped_pid)
        {
            _wrapped_pid = wrapped_pid;
            // The handler is attached before InitializeComponent, but each point is added later
            // through BeginInvoke, after LastValues has been created below.
            wrapped_pid.PropertyChanged += new PropertyChangedEventHandler(wrapped_pid_PropertyChanged);
            this.Id = counter++;
            this.Description = wrapped_pid.Description;
            this.IsMovable = true;
            InitializeComponent();
            this.LastValues = new ObservableCollection<KeyValuePair<int, Double>>();
        }

        /// <summary>
        /// Any property change on the PID, not only a change of its value, adds a point holding the
        /// current DoubleValue.
        /// </summary>
        void wrapped_pid_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PID pid = sender as PID;
            AppendToLastValues(pid.DoubleValue);
        }

        private void AppendToLastValues(Double pid_val)
        {
            // The collection and chart belong to the UI thread, so the update is queued on this
            // element's dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Trims the oldest point before adding: 81 points drop to 80, then the add
                    // brings them back to 81, so the collection never holds more than 81.
                    if (this.LastValues.Count > 80) LastValues.RemoveAt(0);

                    // Parts are looked up by name on each update; if no chart is found, only the
                    // data is updated.
                    Chart chart = UIHelper.FindChild<Chart>(this, "chart");
                    ScrollViewer sv = UIHelper.FindChild<ScrollViewer>(this, "chart_scroller");
                    this._counter++;
                    Console.WriteLine("COUNTER : " + this._counter);
                    this.LastValues.Add(new KeyValuePair<int,Double>(this._counter, pid_val));
                    if (chart != null)
                    {
                        // Four pixels per point with a 300 pixel minimum: 50 points give 300, 81
                        // points give 324.
                        chart.Width = Math.Max(300, this.LastValues.Count * 4);
                        // Layout is updated first so the scroll extent includes the new width;
                        // scrolling to Double.MaxValue then lands on the far right edge.
                        sv.UpdateLayout();
                        sv.ScrollToHorizontalOffset(Double.MaxValue);
                    }
                }));
        }

        private void OnDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            // The item only acts when its direct parent is a ListBox; otherwise the click does
            // nothing.
            ListBox parent = this.Parent as ListBox;

            if (null != parent)
            {
                parent.Items.Remove(this);
                // Unsubscribing stops further PID changes from queuing points for a removed item.
                _wrapped_pid.PropertyChanged -= wrapped_pid_PropertyChanged;
                if (null != ItemDeletedEvent)
                    ItemDeletedEvent(this, new EventArgs());
            }
        }

        private void OnDockBottomButtonClick(object sender, RoutedEventArgs e)
        {
            // Sets this item's dock side to bottom through AnimatedDockPanel; the three handlers
            // below do the same for left, right and top.
            AnimatedDockPanel.SetDock(this, System.Windows.Controls.Dock.Bottom);
        }

        private void OnDockLeftButtonClick(object sender, RoutedEventArgs e)
        {
            AnimatedDockPanel.SetDock(this, System.Windows.Controls.Dock.Left);
        }

        private void OnDockRightButtonClick(object sender, RoutedEventArgs e)
        {
            AnimatedDockPanel.SetDock(this, System.Windows.Controls.Dock.Right);
        }

        private void OnDockTopButtonClick(object sender, RoutedEventArgs e)
        {
            AnimatedDockPanel.SetDock(this, System.Windows.Controls.Dock.Top);
        }

        private void OnMoveLeftButtonClick(object sender, RoutedEventArgs e)
        {
            // Swaps the item with the one before it: at index 2 it is removed and inserted again
            // at 1; the first item stays in place.
            ListBox parent = this.Parent as ListBox;

            if (null != parent)
            {
                int index = parent.Items.IndexOf(this);
                if (index > 0)
                {
                    parent.Items.RemoveAt(index);
                    parent.Items.Insert(index - 1, this);
                }
            }
        }

        private void OnMoveRightButtonClick(object sender, RoutedEventArgs e)
        {
            ListBox parent = this.Parent as ListBox;

            if (null != parent)
            {
                int index = parent.Items.IndexOf(this);
                // Swaps the item with the one after it; the last item stays in place.
                if (index < parent.Items.Count - 1)
                {
                    parent.Items.RemoveAt(index);
                    parent.Items.Insert(index + 1, this);
                }
            }
        }
    }
}
