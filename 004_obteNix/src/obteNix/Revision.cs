/*
 * Keeps one revision's data as WinForms TreeNode trees: predefined root folders with their files
 * and subfolders, base registry keys with their registry changes, and update actions, plus editor
 * state for the registry dialogs. File trees go to and from a stream as byte-tagged blocks. 139
 * opens a folder, which holds its own nested level. 138 is a file. 73 and 80 carry the root's
 * expanded and selected flags, and 143 ends each level. A registry change is placed under its base
 * key node, then under key nodes built from its subkey after variable expansion by the parent
 * project's ParseText. Each add or remove can record undo/redo info with that project. Sorting and
 * duplicate detection in the registry tree both rest on CompareRegChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norleVo.Common;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace obteNix
{
    public class Revision
    {
        /// <summary>
        /// Supplies RegistryTV, ParseText, CanAddToUndoRedo and AddUndo to the registry methods.
        /// </summary>
        readonly Project ParentProject;

        public int RevisionIndex;
        public string Version;
        public string Changes;

        #region File System
        /// <summary>
        /// Root folder nodes. The constructor fills them with eleven predefined folders, and
        /// InTempFolder relies on the last of them being the temporary folder.
        /// </summary>
        public List<TreeNode> FilesFolders = new List<TreeNode>();

        /// <summary>
        /// Points at the node that SaveFileStructure flags as selected. Loading moves it to
        /// whichever node was saved with that flag.
        /// </summary>
        public TreeNode SelectedFilesFolder;
        #endregion

        #region Registry changes
        /// <summary>
        /// Base key nodes, kept in case-insensitive name order by GetBaseKeyNode. RemoveEmptyKeys
        /// takes a base key out of this list once its last child is gone.
        /// </summary>
        public List<TreeNode> RegistryChanges = new List<TreeNode>();

        public TreeNode SelectedRegistry; // currently selected registry key
        public int RegBaseKeyIndex = 3; //for the RegOp wizard
        public string RegSubKey = @"SOFTWARE\%product%"; //for the RegOp wizard

        //for the add/edit regitry dialog
        public int RegActionIndex;
        public int RegValueTypeIndex;
        public string RegValueName;
        public string RegValueData;
        public bool RegIs32Bit;

        public bool IsEditingRegistry;
        public RegChange PreviousRegState;
        #endregion Registry changes

        #region Update Actions
        public List<TreeNode> UpdateActions = new List<TreeNode>();
        public TreeNode SelectedAction;
        #endregion Update Actions

        /// <summary>
        /// Folder nodes get the icon index of the ApplicationData folder, or 0 without an image
        /// list. Registry key nodes and subfolders later reuse FilesFolders[0].ImageIndex, so this
        /// first root must stay in place. The Tag letters "a" to "k" mark each predefined folder.
        /// </summary>
        public Revision(Project ParentProject, int RevisionIndex)
        {
            this.ParentProject = ParentProject;
            this.RevisionIndex = RevisionIndex;

            int folderIndex = Project.ImageList != null ? Project.ImageList.IconIndex(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), true) : 0;

            FilesFolders.Add(new TreeNode("Your program's folder", folderIndex, folderIndex) { Tag = new FileFolderInfo("a", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Common Desktop", folderIndex, folderIndex) { Tag = new FileFolderInfo("b", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Common Start Menu Programs folder", folderIndex, folderIndex) { Tag = new FileFolderInfo("c", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Common AppData folder", folderIndex, folderIndex) { Tag = new FileFolderInfo("d", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Current user's AppData folder", folderIndex, folderIndex) { Tag = new FileFolderInfo("e", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Program files, Common Files folder (32-bit)", folderIndex, folderIndex) { Tag = new FileFolderInfo("f", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Program files, Common Files folder (64-bit)", folderIndex, folderIndex) { Tag = new FileFolderInfo("g", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("System32 folder (32-bit)", folderIndex, folderIndex) { Tag = new FileFolderInfo("h", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("System32 folder (64-bit)", folderIndex, folderIndex) { Tag = new FileFolderInfo("i", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Windows Root Drive (e.g. C:\\)", folderIndex, folderIndex) { Tag = new FileFolderInfo("j", FileFolderType.PredefinedFolder) });
            FilesFolders.Add(new TreeNode("Temporary folder", folderIndex, folderIndex) { Tag = new FileFolderInfo("k", FileFolderType.PredefinedFolder) });

            SelectedFilesFolder = FilesFolders[0];
        }

        public void LoadFileStructure(Stream fs, TreeNode tn)
        {
            TreeNode newTN;

            // The first field id is read before the loop, and each pass reads the next one at its
            // end. The loop stops once ReadFiles.ReachedEndByte reports the 143 terminator.
            byte subblock = (byte)fs.ReadByte();
            while (!ReadFiles.ReachedEndByte(fs, subblock, 143))
            {
                switch (subblock)
                {
                    case 138:

                        // A file record becomes a child node of tn.
                        newTN = AddFileObjectInfo(tn, FileFolderInfo.LoadFromStream(fs));
                        if (((FileFolderInfo)newTN.Tag).IsSelected)
                            SelectedFilesFolder = newTN;

                        break;

                    case 139:

                        newTN = AddFileObjectInfo(tn, FileFolderInfo.LoadFromStream(fs));

                        if (((FileFolderInfo)newTN.Tag).IsSelected)
                            SelectedFilesFolder = newTN;

                        // The folder's nested level is read into the new node. That nested call
                        // consumes its own 143 terminator before this loop continues.
                        LoadFileStructure(fs, newTN);

                        break;

                    case 73:
                        // The 73 and 80 fields are written only for root nodes, so here they apply
                        // to tn itself.
                        if (ReadFiles.ReadBool(fs))
                            tn.Expand();

                        break;

                    case 80:
                        if (ReadFiles.ReadBool(fs))
                            SelectedFilesFolder = tn;

                        break;

                    default:
                        // Unknown field ids are passed to ReadFiles.SkipField so later fields can
                        // still be read.
                        ReadFiles.SkipField(fs, subblock);
                        break;
                }

                subblock = (byte)fs.ReadByte();
            }
            // Only the outermost call, on a root node, applies the saved expand flags, so the walk
            // over the whole subtree runs once.
            if (tn.Parent == null)
                ExpandFileFolders(tn);
        }

        public TreeNode AddFileObjectInfo(TreeNode parentNode, FileFolderInfo fileFolderInfo)
        {
            TreeNode newNode;

            // The node is appended after the parent's existing children, in stream order; nothing
            // here sorts it.
            newNode = new TreeNode { Text = fileFolderInfo.Name, Tag = fileFolderInfo };

            if (fileFolderInfo.Type == FileFolderType.File)
            {
                // Shortcuts use the generic "file" icon. Other files take the icon of their own
                // path.
                newNode.ImageIndex = newNode.SelectedImageIndex = Project.ImageList != null ? Project.ImageList.IconIndex(fileFolderInfo.ShortcutInfo != null ? "file" : fileFolderInfo.CompletePath) : 0;

                // A plain file whose path no longer exists on disk is drawn in red. Shortcuts are
                // never marked this way.
                if (fileFolderInfo.ShortcutInfo == null && !File.Exists(fileFolderInfo.CompletePath))
                    newNode.ForeColor = Color.Red;
            }
            else
                newNode.ImageIndex =
                newNode.SelectedImageIndex = FilesFolders[0].ImageIndex;


            parentNode.Nodes.Add(newNode);

            if (fileFolderInfo.IsSelected)
                SelectedFilesFolder = newNode;

            return newNode;
        }

        /// <summary>
        /// Walks depth-first and expands children before their parent, using the IsExpanded flags
        /// that were read from the stream.
        /// </summary>
        static void ExpandFileFolders(TreeNode tn)
        {
            FileFolderInfo fileFolderInfo;

            foreach (TreeNode newTN in tn.Nodes)
            {
                fileFolderInfo = (FileFolderInfo)newTN.Tag;

                if (newTN.Nodes != null)
                    ExpandFileFolders(newTN);

                if (fileFolderInfo.IsExpanded)
                    newTN.Expand();
            }
        }

        /// <summary>
        /// Copies each child's current expanded and selected state into its FileFolderInfo before
        /// writing it. Folders are written before files. Example: a root holding folder "bin" with
        /// file "a.exe" gives 139, bin's info, 155, 138, a.exe's info, 154, 143 for bin's level.
        /// The root then adds 73 if it is expanded, 80 if it is selected, and a closing 143.
        /// </summary>
        public void SaveFileStructure(Stream fs, TreeNode folder)
        {
            List<TreeNode> files = new List<TreeNode>();
            List<TreeNode> dirs = new List<TreeNode>();

            GetFilesFolders(folder, files, dirs);

            FileFolderInfo info;

            foreach (TreeNode td in dirs)
            {
                info = (FileFolderInfo)td.Tag;
                info.IsExpanded = td.IsExpanded;
                info.IsSelected = td == SelectedFilesFolder;

                fs.WriteByte(139);
                info.SaveToStream(fs);
                fs.WriteByte(155);

                // A folder's children follow directly after its record, which is the layout
                // LoadFileStructure reads recursively.
                SaveFileStructure(fs, td);
            }

            foreach (TreeNode tf in files)
            {
                info = (FileFolderInfo)tf.Tag;
                info.IsExpanded = tf.IsExpanded;
                info.IsSelected = tf == SelectedFilesFolder;

                fs.WriteByte(138);
                info.SaveToStream(fs);
                fs.WriteByte(154);
            }

            // Root nodes have no FileFolderInfo record of their own written here, so their
            // expanded and selected state is stored as separate boolean fields.
            if (folder.Parent == null)
            {
                if (folder.IsExpanded)
                    WriteFiles.WriteBool(fs, 73, true);

                if (folder == SelectedFilesFolder)
                    WriteFiles.WriteBool(fs, 80, true);
            }

            fs.WriteByte(143);
        }

        /// <summary>
        /// Sorts only the direct children of parentNode, not deeper levels, into the two lists by
        /// their FileFolderInfo type. A null parent leaves both lists unchanged. Every child's Tag
        /// must be a FileFolderInfo for the cast to succeed.
        /// </summary>
        public static void GetFilesFolders(TreeNode parentNode, List<TreeNode> files, List<TreeNode> dirs)
        {
            if (parentNode == null)
                return;

            foreach (TreeNode tn in parentNode.Nodes)
            {
                if (((FileFolderInfo)tn.Tag).Type == FileFolderType.File)
                    files.Add(tn);
                else
                    dirs.Add(tn);
            }
        }

        ///<summary>Returns true if the TreeNode is in the Temp folder</summary>
        public bool InTempFolder(TreeNode tn)
        {
            // Climbs to the level-0 ancestor.
            while (tn.Level > 0)
                tn = tn.Parent;

            // The temporary folder is the last root added by the constructor, so this holds only
            // while no root is appended after it.
            return tn == FilesFolders[FilesFolders.Count - 1];
        }

        #region RegOp / Registry Changes

        /// <summary>
        /// Undo Redo for an added registry change.
        /// </summary>
        UndoRedoInfo AddRegistryUndoRedo(RegChange reg)
        {
            UndoRedoInfo urInfo = new UndoRedoInfo(1, 2, this, ParentProject.RegistryTV, reg, null)
            {
                TypeOfChange = NodeTypeOfChange.Add
            };
            return urInfo;
        }

        /// <summary>
        /// Undo Redo for a renamed registry change.
        /// </summary>
        UndoRedoInfo RenameRegistryUndoRedo(RegChange regCurrent, RegChange regPrevious)
        {
            UndoRedoInfo urInfo = new UndoRedoInfo(1, 2, this, ParentProject.RegistryTV, regCurrent, regPrevious)
            {
                TypeOfChange = NodeTypeOfChange.Rename
            };
            return urInfo;
        }

        /// <summary>
        /// Undo Redo for a deleted registry change.
        /// </summary>
        UndoRedoInfo RemoveRegistryUndoRedo(RegChange reg)
        {
            UndoRedoInfo urInfo = new UndoRedoInfo(1, 2, this, ParentProject.RegistryTV, reg, null)
            {
                TypeOfChange = NodeTypeOfChange.Remove
            };
            return urInfo;
        }

        /// <summary>
        /// Undo Redo for adding multiple or removing and adding registry keys/values.
        /// </summary>
        UndoRedoInfo MultiRegistryUndoRedo(List<UndoRedoInfo> urInfos)
        {
            UndoRedoInfo urInfo = new UndoRedoInfo(1, 2, this, ParentProject.RegistryTV, urInfos, null)
            {
                TypeOfChange = NodeTypeOfChange.Rename
            };
            return urInfo;
        }

        /// <summary>
        /// Builds the display node and its key path, then finds or creates the base key. The base
        /// key is added to the TreeView only when selectCreated is true. CreateRegistryTree then
        /// either inserts the node or overwrites a matching entry in place. In the first case a
        /// DeleteNode that was passed in is removed and its emptied keys are pruned. Every step is
        /// collected in urInfos.
        /// </summary>
        public void AddRegistryMod(RegChange regMod, TreeNode DeleteNode, bool selectCreated)
        {
            TreeNode node = new TreeNode { Text = RegChangeToPretty(regMod), Tag = regMod };
            node.ImageIndex = node.SelectedImageIndex = Project.ImageList != null ? Project.ImageList.IconIndex(".reg"): 0;

            List<string> tree = new List<string>();
            List<string> varTree = new List<string>();
            // tree gets the expanded key names and varTree the parallel unexpanded parts;
            // FormRegTree shows the exact layout.
            FormRegTree(tree, varTree, regMod.SubKey);

            TreeNode parent = GetBaseKeyNode(regMod.RegBasekey, selectCreated);

            List<UndoRedoInfo> urInfos = new List<UndoRedoInfo>();

            // A false result means an existing entry took over this node's text and tag.
            // DeleteNode is then left in place.
            if (CreateRegistryTree(tree, varTree, node, parent.Nodes, urInfos))
            {
                if (DeleteNode != null)
                {
                    TreeNode parentKeyNode = DeleteNode.Parent;

                    //create undo/redo info for deleting node
                    urInfos.Add(RemoveRegistryUndoRedo((RegChange)DeleteNode.Tag));

                    DeleteNode.Remove();

                    RemoveEmptyKeys(parentKeyNode);
                }
            }

            if (selectCreated)
            {
                ParentProject.RegistryTV.SelectedNode = node;
                node.EnsureVisible();

                // CreateRegistryTree always adds either an Add or a Rename entry, so urInfos[0]
                // exists. Several entries, such as an add plus the removal of DeleteNode, are
                // bundled into one undo item.
                if (ParentProject.CanAddToUndoRedo)
                    ParentProject.AddUndo(urInfos.Count > 1 ? MultiRegistryUndoRedo(urInfos) : urInfos[0]); //create an undo/redo item for adding the one node or multiple nodes
            }
        }

        public void RemoveRegistryMod(TreeNode node)
        {
            // The undo entry is recorded while the node still sits in the tree.
            if (ParentProject.CanAddToUndoRedo)
                ParentProject.AddUndo(RemoveRegistryUndoRedo((RegChange)node.Tag));

            TreeNode parentKeyNode = node.Parent;
            node.Remove();
            // Removes each ancestor key left with no children, up to and including the base key.
            RemoveEmptyKeys(parentKeyNode);
        }

        /// <summary>
        /// Compares the enum name with each base key node's text, ignoring case. A match is
        /// returned unchanged. Otherwise a new node is inserted at its sorted position in
        /// RegistryChanges, and in the TreeView when addToTreeView is set. Example: with keys B and
        /// C, a new A gives compare &lt; 0 at i = 0 and is inserted at 0.
        /// </summary>
        TreeNode GetBaseKeyNode(RegBasekeys basekey, bool addToTreeView)
        {
            int compare = -1,
                insertInd = 0;

            TreeNode reg = null;
            for (int i = 0; i < RegistryChanges.Count; i++)
            {
                compare = string.Compare(basekey.ToString(), RegistryChanges[i].Text, true);

                // The loop stops at the first base key sorting after the new one, or at the last
                // key when the new one sorts after all; with an empty list compare stays -1 and the
                // key goes at index 0.
                if (compare < 0 || (compare > 0 && i == RegistryChanges.Count - 1))
                {
                    insertInd = i;
                    break;
                }

                // After a match the loop goes on, but the next key sorts after this one, so the
                // following pass breaks.
                if (compare == 0)
                    reg = RegistryChanges[i];
            }


            if (reg == null)
            {
                reg = new TreeNode(){ Text = basekey.ToString()};
                reg.ImageIndex = reg.SelectedImageIndex = FilesFolders[0].ImageIndex;
                // insertInd + 1 places a key after the last entry; e.g. with keys A and B, a new C
                // gives compare > 0 at i = 1 and is inserted at 2.
                RegistryChanges.Insert(compare < 0 ? insertInd : insertInd + 1, reg);

                if (addToTreeView)
                    ParentProject.RegistryTV.Nodes.Insert(compare < 0 ? insertInd : insertInd + 1, reg);
            }

            return reg;
        }

        /// <summary>
        /// Splits subkey on backslash or slash and skips parts that are empty or only whitespace.
        /// Each trimmed part is expanded with ParseText. varTree keeps one entry per tree entry:
        /// null when expansion left the part unchanged, otherwise the original text. Example: if
        /// "%product%" expanded to "A\B", then "SOFTWARE\%product%" gives tree [SOFTWARE, A, B] and
        /// varTree [null, "", "%product%"].
        /// </summary>
        void FormRegTree(List<string> tree, List<string> varTree, string subkey)
        {
            char[] splitChars = { '\\', '/' };
            string[] initSubKey = subkey.Split(splitChars, StringSplitOptions.RemoveEmptyEntries),
                         expandedKeys;

            for (int i = 0; i < initSubKey.Length; i++)
            {
                if (initSubKey[i].Trim() != string.Empty)
                {
                    string expanded = ParentProject.ParseText(initSubKey[i].Trim(), this);

                    if (expanded.IndexOfAny(splitChars) > -1)
                    {
                        expandedKeys = expanded.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < expandedKeys.Length; j++)
                            if (expandedKeys[j].Trim() != string.Empty)
                            {
                                tree.Add(expandedKeys[j].Trim());
                                varTree.Add("");
                            }

                        // When one variable expands into several levels, only the last of them
                        // keeps the unexpanded text. The earlier levels keep "".
                        varTree[varTree.Count - 1] = initSubKey[i].Trim();
                    }
                    else if (expanded != initSubKey[i].Trim())
                    {
                        tree.Add(expanded);
                        varTree.Add(initSubKey[i].Trim());
                    }
                    else
                    {
                        tree.Add(expanded);
                        varTree.Add(null);
                    }
                }
            }
        }

        ///<summary>Recursive function that creates a registry tree, the TreeNode: regChange goes at the end of the tree and all the preceding nodes are registry keys</summary>
        bool CreateRegistryTree(List<string> regTree, List<string> varTree, TreeNode regChange, TreeNodeCollection nodes, List<UndoRedoInfo> ur)
        {
            TreeNode reg = null;
            int insInd = 0,
                compare;

            //build remaining tree of keys (once done, all will be created, even those already existing)
            //regChange is inserted into tree
            if (regTree.Count == 0)
            {
                bool foundDup = false;
                foreach (TreeNode tn in nodes)
                {
                    // Key nodes, whose Tag is null or a string, count as sorting before any
                    // change. A change is therefore inserted after all sibling keys, in
                    // CompareRegChanges order.
                    if (tn.Tag == null || tn.Tag.GetType() == typeof(string))
                        compare = -1;
                    else
                        compare = CompareRegChanges((RegChange)tn.Tag, (RegChange)regChange.Tag);

                    if (compare == 0)
                    {
                        //add NodeEdit to undo/redo
                        ur.Add(RenameRegistryUndoRedo((RegChange)regChange.Tag, (RegChange)tn.Tag));

                        // The existing node stays in the tree and takes on the new text and
                        // RegChange, so its position and children are kept.
                        tn.Text = regChange.Text;
                        tn.Tag = regChange.Tag;
                        foundDup = true;
                        break;
                    }

                    if (compare < 0)
                        insInd++;
                    else
                    {
                        insInd = tn.Index;
                        break;
                    }
                }

                if (!foundDup)
                {
                    //add NodeInsert to undo/redo
                    ur.Add(AddRegistryUndoRedo((RegChange)regChange.Tag));

                    nodes.Insert(insInd, regChange); //only insert regChange, not the key above, if the key existed
                    return true;
                }

                return false;
            }


            //first remaining node in registry tree
            foreach (TreeNode tn in nodes)
            {
                // Key names compare case-insensitively. Change nodes count as greater, so a new
                // key is inserted before the first change node at this level.
                if (tn.Tag == null || tn.Tag.GetType() == typeof(string))
                    compare = string.Compare(tn.Text, regTree[0], true);
                else
                    compare = 1;

                //found node in tree
                if (compare == 0)
                {
                    reg = tn;
                    // An existing key receives the unexpanded text as its Tag only when this level
                    // came from a variable. Otherwise its current Tag is kept.
                    if (varTree[0] == null)
                        break;

                    reg.Tag = varTree[0];
                    break;
                }

                if (compare < 0)
                    insInd++;
                else
                {
                    insInd = tn.Index;
                    break;
                }
            }

            //the existing reg node was not found, create it
            if (reg == null)
            {
                reg = new TreeNode(){ Text = regTree[0]};

                if (varTree[0] != null)
                    reg.Tag = varTree[0];

                reg.ImageIndex = reg.SelectedImageIndex = FilesFolders[0].ImageIndex;
                // Keys missing along the path are created at their sorted position before the walk
                // descends into them.
                nodes.Insert(insInd, reg);
            }


            // Drops the level just handled so that the recursive call works on the next key name.
            regTree.RemoveAt(0);
            varTree.RemoveAt(0);
            return CreateRegistryTree(regTree, varTree, regChange, reg.Nodes, ur); //recursive caller
        }

        //gets a registry change node from it's RegChange
        public TreeNode GetNodeFromRegChange(RegChange reg)
        {
            // If no base key node exists, GetBaseKeyNode still adds one to RegistryChanges, though
            // not to the TreeView.
            TreeNode keyNode = GetBaseKeyNode(reg.RegBasekey, false);

            List<string> tree = new List<string>();
            List<string> varTree = new List<string>();
            int treeChildI = 0;

            FormRegTree(tree, varTree, reg.SubKey);

            for (int i = 0; i < keyNode.Nodes.Count; i++)
            {
                // Once every key name has been matched, the current level's children are searched
                // for a RegChange that compares equal.
                if (treeChildI == tree.Count)
                {
                    if (keyNode.Nodes[i].Tag is RegChange rc && CompareRegChanges(reg, rc) == 0)
                        return keyNode.Nodes[i];
                }
                else
                    if (string.Compare(keyNode.Nodes[i].Text, tree[treeChildI], true) == 0)
                {
                    keyNode = keyNode.Nodes[i];
                    // Setting i to -1 makes the loop's increment restart the scan at the new
                    // node's first child.
                    i = -1;
                    treeChildI++;
                }
            }

            return null;
        }

        /// <summary>
        /// Orders changes within one key and decides which ones replace each other. The same
        /// operation compares by value name, ignoring case, so a new CreateValue named "Path"
        /// replaces an existing one regardless of its data. CreateKey and RemoveKey count as equal.
        /// CreateValue and RemoveValue count as equal when their names match, so either one
        /// overwrites the other. Everything else falls back to the display strings.
        /// </summary>
        int CompareRegChanges(RegChange reg1, RegChange reg2)
        {
            //same operation
            if (reg1.RegOperation == reg2.RegOperation)
            {
                int compare = string.Compare(reg1.ValueName, reg2.ValueName, true);

                //add 32-bit keys after 64-bit keys
                if (compare == 0 && (reg1.Is32BitKey != reg2.Is32BitKey))
                {
                    // With equal names, the entry that is not 32-bit sorts first.
                    if (!reg1.Is32BitKey)
                        return -1;

                    return 1;
                }

                return compare;
            }

            //CreateKey vs. RemoveKey OR RemoveKey vs. CreateKey:  both operations are the same
            if ((reg1.RegOperation == RegOperations.CreateKey && reg2.RegOperation == RegOperations.RemoveKey) ||
                reg1.RegOperation == RegOperations.RemoveKey && reg2.RegOperation == RegOperations.CreateKey)
                return 0;


            //CreateValue vs. RemoveValue && RemoveValue vs. CreateValue:  check if ValueNames match
            if (reg1.RegOperation == RegOperations.CreateValue && reg2.RegOperation == RegOperations.RemoveValue ||
                reg2.RegOperation == RegOperations.CreateValue && reg1.RegOperation == RegOperations.RemoveValue)
            {
                if (string.Compare(reg1.ValueName, reg2.ValueName, true) == 0)
                    return 0;
            }

            //otherwise, simply compare pretty stings
            //case insensitive comparison
            return string.Compare(RegChangeToPretty(reg1), RegChangeToPretty(reg2), true);
        }

        /// <summary>
        /// Checks every field, including the data. This is stricter than CompareRegChanges, and it
        /// compares SubKey and ValueName case-sensitively with ==.
        /// </summary>
        public bool AreRegChangesEqual(RegChange reg1, RegChange reg2)
        {
            if (reg1.RegBasekey != reg2.RegBasekey ||
                reg1.RegOperation != reg2.RegOperation ||
                reg1.RegValueKind != reg2.RegValueKind ||
                reg1.SubKey != reg2.SubKey ||
                reg1.ValueName != reg2.ValueName ||
                reg1.Is32BitKey != reg2.Is32BitKey)
                return false;

            switch (reg1.RegValueKind)
            {
                case Microsoft.Win32.RegistryValueKind.DWord:
                    // ValueData is unboxed to the type its kind implies. Binary data is stored as
                    // a string, which RegChangeToPretty treats as a file path.
                    return (int)reg1.ValueData == (int)reg2.ValueData;

                case Microsoft.Win32.RegistryValueKind.QWord:
                    return (long)reg1.ValueData == (long)reg2.ValueData;

                case Microsoft.Win32.RegistryValueKind.String:
                case Microsoft.Win32.RegistryValueKind.ExpandString:
                case Microsoft.Win32.RegistryValueKind.Binary:
                case Microsoft.Win32.RegistryValueKind.MultiString:
                    return ((string)reg1.ValueData == (string)reg2.ValueData);

                // Value kinds not listed above always compare unequal, even for the same object.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shows an empty value name as "(Default)". CreateValue gets "[WoW64] " for 32-bit keys
        /// and then the data. RemoveValue is shown as "[RemoveValue]: name" or
        /// "[RemoveValue-WoW64]: name". Other operations show only the bracketed operation, with no
        /// value name. Example: a 32-bit String value "Ver" with data "1.0", both unchanged by
        /// ParseText, becomes "[WoW64] Ver: 1.0".
        /// </summary>
        public string RegChangeToPretty(RegChange regMod)
        {
            string retVal;

            if (string.IsNullOrEmpty(regMod.ValueName))
                retVal = "(Default)";
            else
                retVal = ParentProject.ParseText(regMod.ValueName, this);

            if (regMod.RegOperation == RegOperations.CreateValue)
            {

                if (regMod.Is32BitKey)
                    retVal = "[WoW64] " + retVal;

                // Only String and MultiString data go through ParseText. ExpandString and numeric
                // kinds fall to the final branch and are appended as they are.
                if (regMod.RegValueKind == Microsoft.Win32.RegistryValueKind.MultiString || regMod.RegValueKind == Microsoft.Win32.RegistryValueKind.String)
                    retVal = retVal + ": " + ParentProject.ParseText(((string)regMod.ValueData), this);
                else if (regMod.RegValueKind == Microsoft.Win32.RegistryValueKind.Binary)
                {
                    try
                    {
                        // If Path.GetFileName throws on the stored path, the text falls back to a
                        // generic "Binary from file".
                        retVal = retVal + ": Binary from '" + Path.GetFileName((string)regMod.ValueData) + "'";
                    }
                    catch (Exception)
                    {
                        retVal += ": Binary from file";
                    }
                }
                else
                    retVal = retVal + ": " + regMod.ValueData;
            }
            else
                if (regMod.RegOperation == RegOperations.RemoveValue)
                    retVal = "[" + regMod.RegOperation + (regMod.Is32BitKey? "-WoW64]: ": "]: ") + retVal;
                else
                    retVal = "[" + regMod.RegOperation + (regMod.Is32BitKey ? "-WoW64]" : "]");

            return retVal;
        }

        //removes the parent node if it's empty
        public void RemoveEmptyKeys(TreeNode parent)
        {
            if (parent == null)
                return;

            if (parent.Nodes.Count == 0)
            {
                TreeNode p = parent.Parent;

                //remove root node from collection
                if (p == null) 
                    RegistryChanges.Remove(parent);

                parent.Remove();
                RemoveEmptyKeys(p);
            }
        }

        /// <summary>
        /// Writes the RegChange of each node depth-first, a parent before its children, in tree
        /// order. Key nodes, whose tags are null or strings, are not written; each RegChange
        /// carries its own base key and subkey.
        /// </summary>
        public static void SaveRegistryChanges(Stream fs, TreeNodeCollection nodes)
        {
            foreach (TreeNode childNode in nodes)
            {
                // Save registry change
                if (childNode.Tag != null && childNode.Tag.GetType() == typeof(RegChange))
                {
                    // Save registry change
                    ((RegChange)childNode.Tag).WriteToStream(fs, false);
                }

                // Save child nodes
                if(childNode.Nodes.Count != 0)
                    SaveRegistryChanges(fs, childNode.Nodes);
            }
        }

        #endregion
    }
}
