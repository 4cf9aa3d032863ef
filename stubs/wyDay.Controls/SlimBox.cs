// Stand-in for SlimBox of the outside WinForms control library wyDay.Controls: a group box that
// shows an image beside its caption.
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class SlimBox : GroupBox
    {
        Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // drawn in the top right corner, clear of the caption on the left
            if (image != null)
                e.Graphics.DrawImage(image, Width - image.Width - 6, 0, image.Width, image.Height);
        }
    }
}
