using System;
using System.Windows.Forms;

namespace obteNix
{
    /// <summary>The kind of an undoable change. IsLastMod is a flag bit that any kind may carry.</summary>
    [Flags]
    public enum NodeTypeOfChange
    {
        Add = 0,
        Remove = 1,
        Move = 2,
        Rename = 3,
        InfoChange = 4,
        IsLastMod = 0x100
    }

    /// <summary>
    /// One entry of the undo/redo history: the control it was made on, and the data swapped
    /// each time it runs. Group and subsection say where it belongs (1,-1 versions; 1,1 files;
    /// 1,2 registry; 1,3 actions; 2,0 mirrors; 2,2 upload sites).
    /// </summary>
    public class UndoRedoInfo
    {
        public int Group;
        public int Subsection;
        public Revision RevisionOn;
        public Control ReferenceControl;

        /// <summary>A NodeTypeOfChange, or for lists object[] { SiteType, NodeTypeOfChange }.</summary>
        public object TypeOfChange;
        public object Data;
        public object OtherData;
        public bool WasDirty;

        public UndoRedoInfo(int group, int subsection, Revision revisionOn, Control referenceControl, object data, object otherData)
        {
            Group = group;
            Subsection = subsection;
            RevisionOn = revisionOn;
            ReferenceControl = referenceControl;
            Data = data;
            OtherData = otherData;
        }
    }
}
