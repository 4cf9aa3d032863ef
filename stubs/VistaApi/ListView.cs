// Stand-in for the ListView of the outside WinForms library VistaApi. A type of its own, as undo
// dispatches on the exact control type (Project.ExecUndoRedo).
namespace VistaApi
{
    public class ListView : System.Windows.Forms.ListView
    {
    }
}
