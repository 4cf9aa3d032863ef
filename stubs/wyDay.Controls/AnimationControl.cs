// Stand-in for AnimationControl of the outside WinForms control library wyDay.Controls: plays a
// sprite sheet (BaseImage cut into Columns x Rows frames, row by row) on a timer, or shows the
// whole image when StaticImage is set.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class AnimationControl : Control
    {
        readonly Timer timer = new Timer();
        int frame;

        public AnimationControl()
        {
            DoubleBuffered = true;
            timer.Tick += timer_Tick;
        }

        /// <summary>Milliseconds between frames.</summary>
        public int AnimationInterval { get; set; } = 100;

        public Image BaseImage { get; set; }

        public int Columns { get; set; } = 1;

        public int Rows { get; set; } = 1;

        /// <summary>The first frame is shown only before the first loop, not on later loops.</summary>
        public bool SkipFirstFrame { get; set; }

        public bool StaticImage { get; set; }

        public void StartAnimation()
        {
            frame = 0;

            if (!StaticImage && BaseImage != null && Columns * Rows > 1)
            {
                timer.Interval = Math.Max(1, AnimationInterval);
                timer.Start();
            }

            Invalidate();
        }

        public void StopAnimation()
        {
            timer.Stop();
            Invalidate();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            frame++;

            if (frame >= Columns * Rows)
                frame = SkipFirstFrame ? 1 : 0;

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (BaseImage == null)
                return;

            if (StaticImage)
            {
                e.Graphics.DrawImage(BaseImage, 0, 0, BaseImage.Width, BaseImage.Height);
                return;
            }

            int w = BaseImage.Width / Math.Max(1, Columns), h = BaseImage.Height / Math.Max(1, Rows);
            var source = new Rectangle(frame % Math.Max(1, Columns) * w, frame / Math.Max(1, Columns) * h, w, h);

            e.Graphics.DrawImage(BaseImage, new Rectangle(0, 0, w, h), source, GraphicsUnit.Pixel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();

            base.Dispose(disposing);
        }
    }
}
