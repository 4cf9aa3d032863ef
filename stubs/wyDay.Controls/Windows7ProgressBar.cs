// Stand-in for Windows7ProgressBar of the outside WinForms control library wyDay.Controls: a
// progress bar that can mirror its value on the taskbar button of its form. There is no
// taskbar progress here, so the form and the switch are only kept.
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class Windows7ProgressBar : ProgressBar
    {
        /// <summary>The form whose taskbar button would show the progress.</summary>
        public ContainerControl ContainerControl { get; set; }

        public bool ShowInTaskbar { get; set; }
    }
}
