// Stand-in for the Windows shell drag-image helper (the drop-target helper and the drop
// descriptions of a data object). No shell draws drag images here, so every call does nothing.
using System.Drawing;
using System.Windows.Forms;

namespace obteNix
{
    public enum DropImageType { Copy }

    public static class DropTargetHelper
    {
        public static void DragEnter(Control control, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
        }

        public static void DragLeave(Control control)
        {
        }

        public static void DragOver(Point cursorOffset, DragDropEffects effect)
        {
        }

        /// <summary>Removes the drop description shown under the drag image.</summary>
        public static void DisableDropDescription(this IDataObject data)
        {
        }

        /// <summary>Sets the drop description; %1 in format is replaced by insert.</summary>
        public static void SetDropDescription(this IDataObject data, DropImageType type, string format, string insert)
        {
        }
    }
}
