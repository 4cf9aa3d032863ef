// Stand-in for TabStrip of the outside WinForms control library wyDay.Controls: a row of tabs
// (one per version) that can be inserted, selected, closed and moved.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    /// <summary>One tab of a TabStrip, placed by the strip.</summary>
    public class TabStripItem
    {
        public string Text { get; set; }

        public object Tag { get; set; }

        public Point Location { get; internal set; }

        public Size Size { get; internal set; }
    }

    public class TabStrip : Control
    {
        TabStripItem selectedTab;

        public List<TabStripItem> Tabs { get; } = new List<TabStripItem>();

        public void Insert(int index, string text, object tag, bool select)
        {
            Tabs.Insert(index, new TabStripItem { Text = text, Tag = tag });

            if (select)
                selectedTab = Tabs[index];

            LayoutTabs();
        }

        public void Select(int index)
        {
            selectedTab = Tabs[index];
            Invalidate();
        }

        public void CloseTab(int index)
        {
            if (Tabs[index] == selectedTab)
                selectedTab = Tabs.Count > 1 ? Tabs[index == Tabs.Count - 1 ? index - 1 : index + 1] : null;

            Tabs.RemoveAt(index);
            LayoutTabs();
        }

        /// <summary>Moves the tab at oldIndex to newIndex; the selection stays on the same tab.</summary>
        public new void Move(int oldIndex, int newIndex)
        {
            TabStripItem tab = Tabs[oldIndex];
            Tabs.RemoveAt(oldIndex);
            Tabs.Insert(newIndex, tab);
            LayoutTabs();
        }

        void LayoutTabs()
        {
            int x = 0;

            foreach (TabStripItem tab in Tabs)
            {
                tab.Location = new Point(x, 0);
                tab.Size = new Size(TextRenderer.MeasureText(tab.Text ?? "", Font).Width + 16, Height);
                x += tab.Size.Width;
            }

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            foreach (TabStripItem tab in Tabs)
            {
                var bounds = new Rectangle(tab.Location, new Size(tab.Size.Width - 1, tab.Size.Height - 1));

                e.Graphics.FillRectangle(tab == selectedTab ? SystemBrushes.Window : SystemBrushes.Control, bounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
                TextRenderer.DrawText(e.Graphics, tab.Text, Font, bounds, ForeColor);
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            LayoutTabs();
        }
    }
}
