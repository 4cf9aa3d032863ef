// Stand-in for the rest of the outside WinForms control library wyDay.Controls: the types that
// the editor only declares fields of (or, for UpdateType, stores as an int in its settings). No
// member of them is used, so they are bare.
using System.ComponentModel;
using System.Windows.Forms;

namespace wyDay.Controls
{
    /// <summary>A panel that groups a page's controls.</summary>
    public class FocusContainer : Panel
    {
    }

    /// <summary>The answer to a replace-file or replace-folder question.</summary>
    public enum ReplaceResult
    {
    }

    /// <summary>The editor's own self-update mode, kept in the settings as an int.</summary>
    public enum UpdateType
    {
    }

    public class TitleLabel : Label
    {
    }

    public class MLLabel : Label
    {
    }

    public class ChoiceLabel : Label
    {
    }

    public class LinkLabel2 : LinkLabel
    {
    }

    public class RoundBox : Panel
    {
    }

    public class HistoryList : Panel
    {
    }

    public class HistoryItem : Control
    {
    }

    public class IupToolbox : Control
    {
    }

    public class VistaMenu : Component
    {
    }

    public class AutomaticUpdater : Component
    {
    }

    public class Popup : ToolStripDropDown
    {
    }
}
