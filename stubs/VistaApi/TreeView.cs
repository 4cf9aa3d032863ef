// Stand-in for the TreeView of the outside WinForms library VistaApi: a TreeView that can mark
// where a dragged item would go. A drop into a node (AddTo) highlights that node; the other
// marks clear it.
using System.Drawing;
using System.Windows.Forms;

namespace VistaApi
{
    public class TreeView : System.Windows.Forms.TreeView
    {
        public enum InsertType { BeforeNode, AfterNode, AddTo }

        TreeNode markedNode;
        Color markedBackColor, markedForeColor;

        public void SetInsertionMark(TreeNode node, InsertType insertType)
        {
            if (markedNode != null)
            {
                markedNode.BackColor = markedBackColor;
                markedNode.ForeColor = markedForeColor;
            }

            markedNode = insertType == InsertType.AddTo ? node : null;

            if (markedNode != null)
            {
                markedBackColor = markedNode.BackColor;
                markedForeColor = markedNode.ForeColor;
                markedNode.BackColor = SystemColors.Highlight;
                markedNode.ForeColor = SystemColors.HighlightText;
            }
        }
    }
}
