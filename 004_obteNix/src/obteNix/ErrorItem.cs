using System.Windows.Forms;

namespace obteNix
{
    /// <summary>An error or warning found while building or uploading, and where it belongs.</summary>
    public class ErrorItem
    {
        public enum IconTypes { ErrorIcon }

        public enum ControlTypes { BuildTab, UploadTab }

        public string Error;
        public bool IsWarning;

        public int Group;
        public int Subsection;

        /// <summary>A control, a Project.UpdateErrorControls value, or null.</summary>
        public object Control;
        public TreeNode Node;
        public int RevisionIndex = -1;

        public IconTypes IconType;
        public ControlTypes ControlType;

        public ErrorItem(string error, int group, int subsection, object control)
        {
            Error = error;
            Group = group;
            Subsection = subsection;
            Control = control;
        }

        public ErrorItem(string error, int group, int subsection, object control, TreeNode node, int revisionIndex)
            : this(error, group, subsection, control)
        {
            Node = node;
            RevisionIndex = revisionIndex;
        }

        public ErrorItem(string error, IconTypes iconType, ControlTypes controlType, object control)
        {
            Error = error;
            IconType = iconType;
            ControlType = controlType;
            Control = control;
        }
    }
}
