// Stand-in for the chart control (System.Windows.Controls.DataVisualization.Charting), which no
// registry serves for net48: it draws the bound points (key = x, value = y) as a line, scaled to
// their range, and redraws when the bound collection changes.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Chart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnItemsSourceChanged));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (Chart)d;
            if (e.OldValue is INotifyCollectionChanged old_items)
                old_items.CollectionChanged -= chart.OnCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged new_items)
                new_items.CollectionChanged += chart.OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var area = new Rect(RenderSize);
            drawingContext.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), area);

            // Only items that are KeyValuePair<int, double> are drawn and any other item is
            // skipped without notice, whereas the toolkit's chart series read each item's values
            // through their IndependentValuePath and DependentValuePath; with fewer than two such
            // points only the framed blank area is drawn.
            var points = (ItemsSource ?? new object[0]).OfType<KeyValuePair<int, double>>().ToList();
            if (points.Count < 2)
                return;

            double min_x = points.Min(p => p.Key), max_x = points.Max(p => p.Key);
            double min_y = points.Min(p => p.Value), max_y = points.Max(p => p.Value);
            double span_x = max_x > min_x ? max_x - min_x : 1, span_y = max_y > min_y ? max_y - min_y : 1;
            Func<KeyValuePair<int, double>, Point> map = p => new Point(
                (p.Key - min_x) / span_x * area.Width,
                area.Height - 4 - (p.Value - min_y) / span_y * (area.Height - 8));

            var line = new StreamGeometry();
            using (StreamGeometryContext context = line.Open())
            {
                context.BeginFigure(map(points[0]), false, false);
                context.PolyLineTo(points.Skip(1).Select(map).ToList(), true, false);
            }
            drawingContext.DrawGeometry(null, new Pen(Brushes.SteelBlue, 1.5), line);
        }
    }
}
