// Stand-in for the ListView of the outside WinForms library VistaApi. A type of its own, as undo
// dispatches on the exact control type (Project.cs:269).
namespace VistaApi
{
    public class ListView : System.Windows.Forms.ListView
    {
    }
}
