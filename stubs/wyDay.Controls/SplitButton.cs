// Stand-in for SplitButton of the outside WinForms control library wyDay.Controls: a button
// whose right edge (drawn with an arrow) drops down its ContextMenu instead of clicking.
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class SplitButton : Button
    {
        const int SplitWidth = 16;

        bool splitPressed;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            splitPressed = e.Button == MouseButtons.Left && e.X >= Width - SplitWidth && ContextMenu != null;

            base.OnMouseDown(e);

            if (splitPressed)
                ContextMenu.Show(this, new Point(0, Height));
        }

        protected override void OnClick(System.EventArgs e)
        {
            if (!splitPressed)
                base.OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            splitPressed = false;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            int x = Width - SplitWidth / 2, y = Height / 2;
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
        }
    }
}
