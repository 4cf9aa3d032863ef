// Stand-in for StatusPanel of the outside WinForms control library wyDay.Controls: a panel that
// shows a status line (its Text) and can mark it as a success.
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class StatusPanel : Panel
    {
        readonly Label label = new Label
        {
            AutoSize = true,
            Dock = DockStyle.Left,
            TextAlign = ContentAlignment.MiddleLeft
        };

        public StatusPanel()
        {
            Controls.Add(label);
        }

        /// <summary>The status line; setting it ends a success mark.</summary>
        public override string Text
        {
            get { return label.Text; }
            set
            {
                label.Text = value;
                label.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>Marks the current status as a success.</summary>
        public void Sucess()
        {
            label.ForeColor = Color.Green;
        }
    }
}
