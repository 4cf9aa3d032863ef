// Stand-in for the OpenFileDialog of the outside WinForms library VistaApi: a disposable wrapper
// of the standard (sealed) open-file dialog.
using System;
using System.Windows.Forms;

namespace VistaApi
{
    public class OpenFileDialog : IDisposable
    {
        readonly System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public string FileName
        {
            get { return dialog.FileName; }
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }

        public void Dispose()
        {
            dialog.Dispose();
        }
    }
}
