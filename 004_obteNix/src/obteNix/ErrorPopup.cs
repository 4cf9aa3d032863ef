using System.Collections.Generic;
using System.Windows.Forms;

namespace obteNix
{
    /// <summary>A list of the errors of the last build or upload.</summary>
    public class ErrorPopup : UserControl
    {
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public ErrorPopup()
        {
            Controls.Add(list);
        }

        public bool HasErrorItems
        {
            get { return list.Items.Count > 0; }
        }

        public void ClearList()
        {
            list.Items.Clear();
        }

        public void AddItem(ErrorItem item)
        {
            list.Items.Add(item.Error);
        }

        public void AddItems(List<ErrorItem> items)
        {
            foreach (ErrorItem item in items)
                AddItem(item);
        }
    }
}
