/*
 * Holds one update project in memory: its revisions, site mirrors, upload sites, languages and
 * build settings, with undo/redo over the editor controls that show them. OpenProjectFile reads a
 * tagged binary stream and SaveProject writes the tagged records back, ending with 0xFF. Each edit
 * applies an UndoRedoInfo through a private twin and pushes it with AddUndo. ExecUndoRedo replays
 * a record and swaps old and new values inside it, so one record serves both undo and redo.
 * ParseText expands %variable% and $command(...) templates for site and file names, and
 * BuildUpdate diffs older revisions against the target and hands the result to a background
 * UpdateBuilder.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Diagnostics;
using norleVo.Common;
using System.Drawing;
using norleVo;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Collections.Generic;

using wyDay.Controls;

using Microsoft.Win32;

namespace obteNix
{
    public class Project
    {
        /// <summary>
        /// Used by BuildClient when ClientServerSites is empty and norleVoNET4Version is false.
        /// OpenProjectFile also clears ClientServerSites when this is its only entry, so a project
        /// that held just the default stops storing it after the next save.
        /// </summary>
        private const string DefaultWyDayCSSite = "http://wyday.com/files/norlevo/updates/client.wys";
        /// <summary>
        /// Counterpart of DefaultWyDayCSSite that BuildClient picks when norleVoNET4Version is true
        /// and ClientServerSites is empty.
        /// </summary>
        private const string DefaultWyDayCS4Site = "http://wyday.com/files/norlevo/updates/client.net4.wys";
        /// <summary>
        /// Copied into ServerFile.MinClientVersion by BuildUpdate for every server file it
        /// prepares.
        /// </summary>
        private const string MinClientVersion = "2.6.8";

        #region Enums

        /// <summary>
        /// Text commands that ParseCommandText recognizes in the form $name(...). GetCommandName
        /// parses names case-insensitively and returns NULL for anything it can't parse, which
        /// leaves that text untouched.
        /// </summary>
        public enum CommandName
        {
            NULL = -1, collapse, tolower, toupper
        }

        /// <summary>
        /// Control identifiers passed to ErrorItem so that an error from BuildClient or
        /// UpdateErrors can point at the server-site list or the server-site text box.
        /// </summary>
        public enum UpdateErrorControls
        {
            lstServerSite,
            txtServerSite
        }

        #endregion

        #region Public Members

        //Undo related stuff
        public bool CanUndo
        {
            get { return (UndoStack.Count > 0); }
        }

        public bool CanRedo
        {
            get { return (RedoStack.Count > 0); }
        }

        /// <summary>
        /// Records an edit that has already been applied. The record keeps the dirty flag from
        /// before the edit so undoing it can restore that flag. Pending redo history is cleared
        /// because it no longer follows from the new state, but a copy is kept in tempRedoStack so
        /// RollbackLastUndo can bring it back. A null record is ignored.
        /// </summary>
        public void AddUndo(UndoRedoInfo ur)
        {
            if (ur == null) return;

            ur.WasDirty = IsDirty;

            UndoStack.Push(ur);
            // Stack.Clone makes a shallow copy, so the saved redo history shares its UndoRedoInfo
            // objects with the stack that is cleared next.
            if (RedoStack.Count > 0)
                tempRedoStack = (Stack)RedoStack.Clone();
            else if (tempRedoStack != null)
                tempRedoStack = null;

            RedoStack.Clear();

            if (UndoRedoStatusChanged != null)
                UndoRedoStatusChanged(this, null);

            // Set after UndoRedoStatusChanged is raised; the IsDirty setter raises
            // DirtyStatusChanged only if the flag actually changes.
            IsDirty = true;
        }

        /// <summary>
        /// Drops the newest undo record without replaying it, then restores the redo history saved
        /// by AddUndo and the dirty flag stored in that record. Use it when an edit that was
        /// already pushed must be withdrawn. UndoStack must not be empty, since Stack.Pop throws
        /// InvalidOperationException on an empty stack.
        /// </summary>
        public void RollbackLastUndo()
        {
            UndoRedoInfo ur = (UndoRedoInfo)UndoStack.Pop();

            if (tempRedoStack != null)
            {
                RedoStack = tempRedoStack;
                tempRedoStack = null;
            }

            IsDirty = ur.WasDirty;

            if (UndoRedoStatusChanged != null)
                UndoRedoStatusChanged(this, null);
        }

        /// <summary>
        /// Pops the newest undo record, replays it through ExecUndoRedo and moves it to the redo
        /// stack. The replay swaps the stored and current values inside the record, so ExecuteRedo
        /// can replay the same record to reverse it again. Check CanUndo first, because Pop throws
        /// on an empty stack.
        /// </summary>
        public void ExecuteUndo()
        {
            UndoRedoInfo ur = (UndoRedoInfo)UndoStack.Pop();
            ExecUndoRedo(ur);
            RedoStack.Push(ur);

            if (UndoRedoStatusChanged != null)
                UndoRedoStatusChanged(this, null);

            //prevents the undoing/redoing from being saved in our undo/redo stack
            CanAddToUndoRedo = true;
        }

        /// <summary>
        /// Mirror of ExecuteUndo. The record popped from RedoStack already holds the values that
        /// the undo swapped out, so replaying it restores the edit and the record goes back onto
        /// UndoStack.
        /// </summary>
        public void ExecuteRedo()
        {
            UndoRedoInfo ur = (UndoRedoInfo)RedoStack.Pop();
            ExecUndoRedo(ur);
            UndoStack.Push(ur);

            if (UndoRedoStatusChanged != null)
                UndoRedoStatusChanged(this, null);

            //prevents the undoing/redoing from being saved in our undo/redo stack
            CanAddToUndoRedo = true;
        }

        /// <summary>
        /// Applies one undo/redo record by dispatching on the type of its ReferenceControl. Every
        /// branch leaves the record holding the value it just replaced, so running this twice on
        /// the same record returns to the starting state. CanAddToUndoRedo stays false from the
        /// assignment below until ExecuteUndo or ExecuteRedo resets it. The dirty flag is swapped
        /// the same way: IsDirty takes the record's saved value, and the record keeps the flag from
        /// before the replay.
        /// </summary>
        private void ExecUndoRedo(UndoRedoInfo ur)
        {
            Type controlType = ur.ReferenceControl.GetType();
            bool wasDirty = IsDirty;

            // For an InfoChange record, OtherData holds a TreeNode, which is selected in its own
            // tree before the control is touched.
            if (ur.TypeOfChange != null && ur.TypeOfChange.GetType() == typeof(NodeTypeOfChange)
                && (NodeTypeOfChange)ur.TypeOfChange == NodeTypeOfChange.InfoChange)
            {
                ((TreeNode)ur.OtherData).TreeView.SelectedNode = (TreeNode)ur.OtherData;
            }

            ur.ReferenceControl.Focus();

            //preventing the undoing / redoing from being put onto our undo / redo stack.
            CanAddToUndoRedo = false;

	        // Matches TextBox and its direct subclasses only; a control two levels below TextBox
	        // reaches none of the branches.
	        if (controlType == typeof(TextBox) || controlType.BaseType == typeof(TextBox))
	        {
		        // The current text and caret are saved first so they can be written back into the
		        // record after the stored text is restored. For example, undoing a change from
		        // "abc" to "abcd" puts "abc" in the box and leaves "abcd" in ur.Data for a redo.
		        string tempText = ur.ReferenceControl.Text;

                int tempSelStart = ((TextBox)ur.ReferenceControl).SelectionStart;

		        ur.ReferenceControl.Text = (string)ur.Data;

                // Except for InfoChange records, OtherData carries the caret position, which is
                // swapped just like the text.
                if (ur.TypeOfChange == null || (NodeTypeOfChange)ur.TypeOfChange != NodeTypeOfChange.InfoChange)
                {
			        ((TextBox)ur.ReferenceControl).SelectionStart = (int)ur.OtherData;
			        ur.OtherData = tempSelStart;
		        }

		        ur.Data = tempText;
	        }
	        else if (controlType == typeof(VistaApi.TreeView))
	        {
		        // Registry tree: Data is either a single record or a list of records, applied in
		        // list order.
		        if (ur.ReferenceControl == RegistryTV)
		        {
			        if (ur.Data.GetType() == typeof(List<UndoRedoInfo>) )
			        {
				        List<UndoRedoInfo> lur = (List<UndoRedoInfo>)ur.Data;
				        for (int i = 0; i < lur.Count; i++)
					        ExecuteRegUndoRedo(lur[i]);
			        }
			        else
				        ExecuteRegUndoRedo(ur);
		        }
		        else if (((TreeView)ur.ReferenceControl).FullRowSelect)
		        {
			        // A tree with FullRowSelect is handled as a site list, whose records carry an
			        // object[] TypeOfChange.
			        ExecuteSiteUndoRedo(ur);
		        }
		        else //we must be dealing with the files
		        {
			        // File/folder tree: in a batch only the last record is passed true, so only
			        // the final node ends up selected.
			        if (ur.Data.GetType() == typeof(List<UndoRedoInfo>) )
			        {
				        List<UndoRedoInfo> urs = (List<UndoRedoInfo>)ur.Data;
				        for (int i = 0; i < urs.Count; i++)
					        ExecuteFFUndoRedo(urs[i], i == urs.Count - 1);
			        }
			        else
				        ExecuteFFUndoRedo(ur, true);
		        }
	        }
	        else if (controlType == typeof(ComboBox))
	        {
		        object tempObj;
		        // A string or null Data holds a theme name, which is turned into an index through
		        // the Settings object in OtherData. Otherwise Data is a plain selected index.
		        // Either way, the current value of the same kind goes back into Data.
		        if (ur.Data == null || ur.Data.GetType() == typeof(string))
		        {
			        Settings settings = (Settings)ur.OtherData;
			        tempObj = ur.ReferenceControl.Text;
			        ((ComboBox)ur.ReferenceControl).SelectedIndex = settings.FindTheme((string)ur.Data);
		        }
		        else
		        {
			        tempObj = ((ComboBox)ur.ReferenceControl).SelectedIndex;
			        ((ComboBox)ur.ReferenceControl).SelectedIndex = (int)ur.Data;
		        }

		        ur.Data = tempObj;
	        }
	        else if (controlType == typeof(TabStrip))
	        {
		        // Version tabs: the record is flipped to the opposite operation and then applied,
		        // so the next replay undoes this one.
		        switch ((NodeTypeOfChange)ur.TypeOfChange)
		        {
			        case NodeTypeOfChange.Add:
				        ur.TypeOfChange = NodeTypeOfChange.Remove;
				        RemoveVersion(ur);
				        break;
			        case NodeTypeOfChange.Remove:
				        ur.TypeOfChange = NodeTypeOfChange.Add;
				        AddVersion(ur);
				        break;
		        }
	        }
	        else if (controlType == typeof(VistaApi.ListView))
	        {
		        // Checkbox edits are stored as the list of items that were toggled. Toggling them
		        // again is its own inverse, so Data needs no swap.
		        List<ListViewItem> items = (List<ListViewItem>)ur.Data;

		        foreach (ListViewItem lvi in items)
			        lvi.Checked = !lvi.Checked;
	        }

	        IsDirty = ur.WasDirty;
	        ur.WasDirty = wasDirty;
        }

        /// <summary>
        /// Replays one file/folder tree record. TypeOfChange is a NodeTypeOfChange that may carry
        /// the IsLastMod flag. The flag is masked off to pick the case, and it also decides whether
        /// Move and Rename really take the node out of its parent and put it back.
        /// lastProcessedNode controls selection only, so a batch selects just its final node. Like
        /// the other replay methods, this leaves the record holding the data it replaced.
        /// </summary>
        private static void ExecuteFFUndoRedo(UndoRedoInfo ur, bool lastProcessedNode)
        {
            bool isLastAction = (((NodeTypeOfChange)ur.TypeOfChange & NodeTypeOfChange.IsLastMod) == NodeTypeOfChange.IsLastMod);

            object tempOtherData;
            switch (((NodeTypeOfChange)ur.TypeOfChange & (~NodeTypeOfChange.IsLastMod)))
            {
                case NodeTypeOfChange.Move:
                    // Move: OtherData is the parent to move into. The current parent is captured
                    // first and stored back, so the next replay moves the node home again.
                    tempOtherData = ((TreeNode)ur.Data).Parent;

                    if(isLastAction)
                    {
                        ((TreeNode)ur.Data).Remove();
                        ((TreeNode)ur.OtherData).Nodes.Add((TreeNode)ur.Data);
                    }

                    if (lastProcessedNode)
                        ((TreeView)ur.ReferenceControl).SelectedNode = (TreeNode)ur.Data;

                    ur.OtherData = tempOtherData;
                    break;

                // Add and Remove flip TypeOfChange and perform the opposite operation. For Remove,
                // OtherData is the parent node that the removed node is added back into.
                case NodeTypeOfChange.Add:
                    ur.TypeOfChange = NodeTypeOfChange.Remove;
                    ((TreeNode)ur.Data).Remove();
                    break;

                case NodeTypeOfChange.Remove:
                    ur.TypeOfChange = NodeTypeOfChange.Add;
                    ((TreeNode)ur.OtherData).Nodes.Add((TreeNode)ur.Data);

                    if (lastProcessedNode)
                        ((TreeView)ur.ReferenceControl).SelectedNode = (TreeNode)ur.Data;

                    break;

                // Rename: OtherData holds the other FileFolderInfo. It becomes the node's Tag, the
                // node text is taken from its Name, and the old Tag is kept for the next replay.
                case NodeTypeOfChange.Rename:
                    tempOtherData = ((TreeNode)ur.Data).Tag;
                    TreeNode tempParent = ((TreeNode)ur.Data).Parent;

                    // With IsLastMod set, the node is removed before the rename and added back
                    // afterwards to the parent captured above.
                    if (isLastAction)
                        ((TreeNode)ur.Data).Remove();

                    ((TreeNode)ur.Data).Tag = ur.OtherData;
                    ((TreeNode)ur.Data).Text = ((FileFolderInfo)((TreeNode)ur.Data).Tag).Name;

                    if (isLastAction)
                        tempParent.Nodes.Add((TreeNode)ur.Data);

                    if (lastProcessedNode)
                        ((TreeView)ur.ReferenceControl).SelectedNode = (TreeNode)ur.Data;

                    ur.OtherData = tempOtherData;
                    break;
            }
        }

        /// <summary>
        /// Replays a record from a list-style tree: site mirrors, upload sites or update actions.
        /// TypeOfChange is an object[] of {SiteType, NodeTypeOfChange}. Add and Remove write the
        /// opposite operation into element 1 of that same array before applying. Move, Rename and
        /// InfoChange instead rely on their helpers swapping OtherData.
        /// </summary>
        private void ExecuteSiteUndoRedo(UndoRedoInfo ur)
        {
            object[] tempArray = (object[])ur.TypeOfChange;

            switch ((NodeTypeOfChange)tempArray[1])
            {
                case NodeTypeOfChange.Move:
                    MoveSite(ur, (SiteType)tempArray[0]);
                    break;

	            case NodeTypeOfChange.Add:
		            tempArray[1] = NodeTypeOfChange.Remove;
                    RemoveListItem(ur, (SiteType)tempArray[0]);
                    break;

                case NodeTypeOfChange.Remove:
                    tempArray[1] = NodeTypeOfChange.Add;
                    AddListItem(ur, (SiteType)tempArray[0]);
                    break;

                case NodeTypeOfChange.Rename:
                    RenameListItem(ur, (SiteType)tempArray[0]);
                    break;

                case NodeTypeOfChange.InfoChange:
                    ChangeSiteType(ur);
                    break;
            }
        }

        /// <summary>
        /// Replays a registry record against CurrentRevision, finding tree nodes from the RegChange
        /// stored in Data. Add and Remove flip the operation. Rename swaps the RegChange in Data
        /// with the one in OtherData and shows the result. Nodes are looked up in the current
        /// revision, so the record must belong to it.
        /// </summary>
        private void ExecuteRegUndoRedo(UndoRedoInfo ur)
        {
            TreeNode node, parentNode;

            switch ((NodeTypeOfChange)ur.TypeOfChange & (~NodeTypeOfChange.IsLastMod))
	        {
		        case NodeTypeOfChange.Add:
                    ur.TypeOfChange = NodeTypeOfChange.Remove;
                    node = CurrentRevision.GetNodeFromRegChange((RegChange)ur.Data);
                    // The parent is kept so that keys left with no children after the removal can
                    // be pruned by RemoveEmptyKeys.
                    parentNode = node.Parent;
                    node.Remove();

                    CurrentRevision.RemoveEmptyKeys(parentNode);
                    break;

		        case NodeTypeOfChange.Remove:
                    ur.TypeOfChange = NodeTypeOfChange.Add;
                    CurrentRevision.AddRegistryMod((RegChange)ur.Data, null, true);
                    break;

		        case NodeTypeOfChange.Rename:
			        // Rename: the node tagged with Data gets OtherData as its tag and its pretty
			        // text, and then the two are swapped in the record. For example, renaming
			        // value A to B leaves Data=B and OtherData=A, ready for the reverse replay.
			        object tempData = ur.Data;
			        node = CurrentRevision.GetNodeFromRegChange((RegChange)ur.Data);

			        node.Tag = ur.OtherData;
			        node.Text = CurrentRevision.RegChangeToPretty((RegChange)ur.OtherData);

			        ((TreeView)ur.ReferenceControl).SelectedNode = node;
                    node.EnsureVisible();

			        ur.Data = ur.OtherData;
			        ur.OtherData = tempData;
                    break;
	        }
        }

        /// <summary>
        /// Unsaved-changes flag. The setter raises DirtyStatusChanged only on a real change, so
        /// setting the same value again fires nothing.
        /// </summary>
        public bool IsDirty
        {
            get { return m_IsDirty; }
            set
            {
                if (value != m_IsDirty)
                {
                    m_IsDirty = value;
                    
                    if (DirtyStatusChanged != null)
                        DirtyStatusChanged(this, null);
                }
            }
        }

        /// <summary>
        /// A project with no Filename, such as one made by the first constructor, needs saving even
        /// when it has no unsaved edits.
        /// </summary>
        public bool NeedsToBeSaved
        {
            get { return (m_IsDirty || string.IsNullOrEmpty(Filename)); }
        }

        /// <summary>
        /// Marks every undo and redo record as made from a dirty state. After a save, or after
        /// client data is marked built, the stored project differs from every earlier state.
        /// Undoing back to any of those states must therefore leave the project dirty, not restore
        /// an out-of-date clean flag.
        /// </summary>
        public void DirtyUpPast()
        {
            foreach (UndoRedoInfo ur in UndoStack)
                ur.WasDirty = true;

            foreach (UndoRedoInfo ur in RedoStack)
                ur.WasDirty = true;
        }

        /// <summary>
        /// Tracks whether the built client data is out of date. Clearing it records the newest
        /// revision's version in LastVersionClientBuiltFor, marks the project dirty because that
        /// value is saved, and dirties the whole undo history for the same reason. Setting it to
        /// true only changes the flag.
        /// </summary>
        public bool IsClientDataDirty
        {
            get { return m_IsClientDataDirty; }
            set
            {
                if (m_IsClientDataDirty != value)
                {
                    m_IsClientDataDirty = value;

                    if (!m_IsClientDataDirty)
                    {
                        // Uses the last revision, so Revisions must not be empty when the flag is
                        // cleared.
                        LastVersionClientBuiltFor = Revisions[Revisions.Count - 1].Version;

                        IsDirty = true;
                        DirtyUpPast();
                    }
                }
            }
        }

        /// <summary>
        /// Tab strip that shows one tab per revision. AddVersion, RemoveVersion and MoveVersion
        /// change it together with Revisions, so tab positions follow RevisionIndex values.
        /// </summary>
        public TabStrip RevisionTabStrip { get; set; }

        public event EventHandler DirtyStatusChanged;
        public event EventHandler UndoRedoStatusChanged;

        /// <summary>
        /// Cleared by ExecUndoRedo while a record is replayed, and set back by ExecuteUndo and
        /// ExecuteRedo.
        /// </summary>
        public bool CanAddToUndoRedo = true;
        /// <summary>
        /// Both stacks hold UndoRedoInfo records. A record moves between them as it is undone and
        /// redone, carrying the values needed for the opposite direction.
        /// </summary>
        public Stack UndoStack = new Stack();
        public Stack RedoStack = new Stack();

        public ClientTheme EditingTheme = new ClientTheme();

        public bool IsEditingTheme;
        public bool IsAddThemeText;

        public List<LanguageInfo> Languages = new List<LanguageInfo>();

        /// <summary>
        /// Shared by all projects; when it is null, SetSiteIcon falls back to image index 0.
        /// </summary>
        public static obteNix.Icons.SystemImageList ImageList;

        /// <summary>
        /// Ordered list of versions. AddVersion, RemoveVersion and MoveVersion keep each Revision's
        /// RevisionIndex equal to its position.
        /// </summary>
        public List<Revision> Revisions = new List<Revision>();
        /// <summary>
        /// Registry tree control passed in by the constructors; ExecUndoRedo compares a record's
        /// control against it to route registry records.
        /// </summary>
        public TreeView RegistryTV;
        public string ClientOutputDir;
        public string UpdatesOutputDir;

        /// <summary>
        /// Site mirror nodes: Text is the URL template and Tag is a MirrorType (Server, Update or
        /// Both). The list helpers insert, remove and move nodes at the same index in the tree and
        /// in this list, so the two orders match.
        /// </summary>
        public List<TreeNode> SiteMirrors = new List<TreeNode>();
        public TreeNode SelectedSite;
        /// <summary>
        /// Replaced by BuildUpdate with every update file path plus the server file path, for the
        /// version held in UpdateLocalFilenamesVersion.
        /// </summary>
        public List<string> UpdateLocalFilenames = new List<string>();
        public string UpdateLocalFilenamesVersion;
        public string UpdateFilename;
        public string ServerFilename;

        /// <summary>
        /// Upload site nodes: Tag holds the full URL string, and Text holds the same URL with the
        /// password masked and variables expanded.
        /// </summary>
        public List<TreeNode> UploadSites = new List<TreeNode>();
        public TreeNode SelectedUploadSite;

        /// <summary>
        /// Client server sites written into the client file; when the list is empty, BuildClient
        /// uses a default constant instead.
        /// </summary>
        public List<string> ClientServerSites = new List<string>();

        //Compression Settings
        public int ZipCompressionLevel = 7;
        public int DeltaCompressionLevel = 7;
        public bool DeltaCompressionEnabled = true;

        public bool CreateCatchAllUpdate = true;
        public bool OnlyAddShortcutsWhenPrevExisted = true;

        /// <summary>
        /// Character that CensorUrl uses to mask each password character of an upload URL.
        /// </summary>
        public char PasswordChar;
        public string CompanyName;
        public string ProductName;
        public string ClientTheme;

        //norleVo accessibility
        public bool CloseNorleVoOnSuccess;
        public string CustomNorleVoTitle;
        public bool norleVoNET4Version;

        
        /// <summary>
        /// Revision selected in the editor. ParseText(text, excludeVariable), the registry
        /// undo/redo and new list records for update actions all work against it.
        /// </summary>
        public Revision CurrentRevision;

        public string NoUpdateToLatestLinkText;
        public string NoUpdateToLatestLinkURL;

        //this is THE variable to store if the "Client data" (the <select language> window and the wyc) are up to date
        private bool m_IsClientDataDirty = true;
        /// <summary>
        /// Version of the newest revision at the moment IsClientDataDirty was last cleared; it is
        /// saved under code 0x36 only when set.
        /// </summary>
        private string LastVersionClientBuiltFor;

        //if one revision version changes, all, this will be set to true.
        public bool VersionDataDirty = true;

        /// <summary>
        /// Filled during BuildUpdate and its registry scan. Any entry in ErrorItems makes
        /// BuildUpdate return false before the builder starts, while warnings don't stop a build.
        /// </summary>
        public List<ErrorItem> ErrorItems = new List<ErrorItem>();
        public List<ErrorItem> WarningItems = new List<ErrorItem>();

        public bool CompressServerFiles;
        public bool OptimizeNETAssemblies;

        //show a warning when norleVo.exe is in the quick-file-selector.
        public bool HideNorleVoIncludedWarning;

        public bool SignUpdates;
        /// <summary>
        /// RSA key pair as .NET XML text, including the private parameters. It is created on the
        /// first save when signing is on, and BuildClient exports only the public part.
        /// </summary>
        public string PublicPrivateSignKey;

        public int Group;
        public int Subsection;

        /// <summary>
        /// Project identifier written into the client file. A loaded file that lacks one gets a new
        /// GUID and is marked dirty.
        /// </summary>
        private string GUID;

        /// <summary>
        /// Path of the project file; AbsoluteFromRelative resolves relative output folders against
        /// its directory.
        /// </summary>
        public string Filename;

        #endregion

        #region Public Functions

        /// <summary>
        /// Creates an unsaved project whose only and current revision is "1.0". It also sets
        /// default output folders, a fresh GUID, English as the only language, and turns on server
        /// compression and update signing. Filename stays null, so NeedsToBeSaved is true until a
        /// path is given.
        /// </summary>
        public Project(TreeView regTV, char passwordChar)
        {
            PasswordChar = passwordChar;
            RegistryTV = regTV;
            CompressServerFiles = true;
            Revisions.Add(new Revision(this, 0));
            Revisions[0].Version = "1.0";

            ServerFilename = "wyserver.wys";
            // Default template: variables expand first, then collapse strips spaces and
            // lowercases. For example, product "My App" going from 1.0 to 1.1 gives
            // "myapp.1.0.to.1.1.wyu".
            UpdateFilename = "$collapse(%product%.%versionfrom%.to.%versionto%).wyu";

            ClientOutputDir = "norleVo";
            UpdatesOutputDir = "Updates";

            GUID = Guid.NewGuid().ToString();

            //default this to the english language
            Languages.Add(Settings.EnglishLanguage);

            //default sign updates to true
            SignUpdates = true;

            CurrentRevision = Revisions[0];
        }

        /// <summary>
        /// Loads a project from filename through OpenProjectFile. Unlike the first constructor,
        /// this one presets no languages and leaves SignUpdates and CompressServerFiles false, so
        /// their values come only from the file. Any read error is passed on to the caller.
        /// </summary>
        public Project(TreeView regTV, char passwordChar, string filename)
        {
            PasswordChar = passwordChar;
            Filename = filename;
            RegistryTV = regTV;

            FileStream fs = null;
            try
            {
                using (fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    OpenProjectFile(fs);

                Filename = filename;
            }
            catch (Exception)
            {
                if (fs != null)
                    fs.Close();

                throw;
            }
        }

        /// <summary>
        /// Reads a project stream: a 7-byte UTF-8 header, then records made of a one-byte code
        /// followed by data read by the matching ReadFiles call, until ReachedEndByte reports 0xFF.
        /// Records for a revision go to Revisions[revIndex], the revision opened most recently.
        /// Site records in the older layout are gathered in local lists and merged into SiteMirrors
        /// afterwards. The current revision, the selected sites and the GUID are settled last.
        /// </summary>
        private void OpenProjectFile(Stream fs)
        {
            //read in the header
            byte[] byteArray = new byte[7];
            // The header must match the one SaveProject writes; anything else is rejected before
            // any field is parsed.
            fs.Read(byteArray, 0, 7);
            
            string header = Encoding.UTF8.GetString(byteArray);
            if (header != "IUPDFV3")
                throw new Exception("This is not a proper obteNix project file.");


            // One revision exists from the start, so records before the first revision separator
            // still have a place to go.
            int revIndex = 0;
            Revisions.Add(new Revision(this, revIndex));
            // False until the first version record, so the first 0x8C separator reuses revision 0
            // and each later separator opens a new revision. For example, separator, 1.0,
            // separator, 1.1 yields two revisions.
            bool newVersion = false;

            // Site lists in an older layout; they are merged into SiteMirrors after all records
            // are read.
            List<string> oldSites = null;
            List<string> uploadSites = null;

            string currentVersion = null;

            //read in all the messages
            for (byte msg = (byte)fs.ReadByte(); !ReadFiles.ReachedEndByte(fs, msg, 0xFF); msg = (byte)fs.ReadByte())
            {
                switch(msg)
                {
                    case 0x16:
                        ClientTheme = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x01:
                        Group = ReadFiles.ReadInt(fs);
                        break;

                    case 0x02:
                        Subsection = ReadFiles.ReadInt(fs);
                        break;

                    case 0x10:
                        CompanyName = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x11:
                        ProductName = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x04:
                        GUID = ReadFiles.ReadString(fs);
                        break;

                    case 32:
                        // Three language codes: 32 is looked up through FindLanguage, while 0x21
                        // and 0x22 go through FindLanguageCulture with false and true. A string
                        // that finds no language is dropped. SaveProject writes only 0x21 and
                        // 0x22.
                        LanguageInfo langInfo = Settings.FindLanguage(ReadFiles.ReadDeprecatedString(fs));
                        if (langInfo != null)
                            Languages.Add(langInfo);
                        break;

                    case 0x21:
                        langInfo = Settings.FindLanguageCulture(ReadFiles.ReadDeprecatedString(fs), false);
                        if (langInfo != null)
                            Languages.Add(langInfo);
                        break;

                    case 0x22:
                        langInfo = Settings.FindLanguageCulture(ReadFiles.ReadDeprecatedString(fs), true);
                        if (langInfo != null)
                            Languages.Add(langInfo);
                        break;

                    case 0x35:
                        // Only remembered here; after the loop it is matched against revision
                        // versions to pick CurrentRevision.
                        currentVersion = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x8C:
                        //if a second header is encountered, and
                        //a second header is NOT the first header,
                        //then add a new revision
                        if (newVersion)
                            Revisions.Add(new Revision(this, ++revIndex));

                        break;

                    case 0x31:
                        newVersion = true;
                        Revisions[revIndex].Version = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x33:
                        Revisions[revIndex].Changes = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x36:
                        LastVersionClientBuiltFor = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x37:
                        // Written straight to the field, so the IsClientDataDirty setter's side
                        // effects don't run while loading.
                        m_IsClientDataDirty = ReadFiles.ReadBool(fs);
                        break;

                    case 0x38:
                        CloseNorleVoOnSuccess = ReadFiles.ReadBool(fs);
                        break;

                    case 0x39:
                        CustomNorleVoTitle = ReadFiles.ReadString(fs);
                        break;

                    case 0x3A:
                        SignUpdates = ReadFiles.ReadBool(fs);
                        break;

                    case 0x3B:
                        PublicPrivateSignKey = ReadFiles.ReadString(fs);
                        break;

                    case 0x3C:
                        // Stored as an int, where 1 means true; SaveProject writes this record
                        // only when the flag is set.
                        norleVoNET4Version = ReadFiles.ReadInt(fs) == 1;
                        break;

                    case 0x3D:
                        {
                            // Each update action becomes a tree node whose text is the action's
                            // ToString and whose Tag is the action itself.
                            UpdateAction ua = UpdateAction.LoadFromStream(fs);

                            Revisions[revIndex].UpdateActions.Add(new TreeNode(ua.ToString())
                            {
                                Tag = ua
                            });
                        }
                        break;

                    case 0x80:
                        // Each of these eleven codes loads one top-level folder tree of the
                        // current revision; the code-to-folder pairing must match the one
                        // SaveProject writes.
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[0]);
                        break;

                    case 0x85:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[1]);
                        break;

                    case 0x86:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[2]);
                        break;

                    case 0x84:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[3]);
                        break;

                    case 0x82:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[4]);
                        break;

                    case 0x89:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[5]);
                        break;

                    case 0x90:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[6]);
                        break;

                    case 0x81:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[7]);
                        break;

                    case 0x87:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[8]);
                        break;

                    case 0x88:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[9]);
                        break;

                    case 0x83:
                        Revisions[revIndex].LoadFileStructure(fs, Revisions[revIndex].FilesFolders[10]);
                        break;

                    case 0x8E:
                        // Registry records are added to the current revision's tree as they
                        // arrive.
                        Revisions[revIndex].AddRegistryMod(RegChange.ReadFromStream(fs), null, false);
                        break;

                    case 0x66:
                        ClientOutputDir = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x68:
                        UpdatesOutputDir = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x63:
                        OptimizeNETAssemblies = ReadFiles.ReadBool(fs);
                        break;

                    case 0x6A:
                        HideNorleVoIncludedWarning = ReadFiles.ReadBool(fs);
                        break;

                    case 0xA1:
                        {
                            // A mirror arrives as two records: 0xA1 creates the node with its
                            // MirrorType, and the next 0xA2 sets the text of the last mirror
                            // added. So an 0xA2 depends on an 0xA1 coming before it.
                            TreeNode mirror = new TreeNode
                            {
                                Tag = (MirrorType)ReadFiles.ReadInt(fs)
                            };

                            SiteMirrors.Add(mirror);
                            SetSiteIcon(SiteMirrors[SiteMirrors.Count - 1]);
                        }
                        break;

                    case 0xA2:
                        SiteMirrors[SiteMirrors.Count - 1].Text = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x69:
                        if(oldSites == null)
                            oldSites = new List<string>();

                        oldSites.Add(ReadFiles.ReadDeprecatedString(fs));
                        break;

                    case 0x32:
                        if(uploadSites == null)
                            uploadSites = new List<string>();
                        
                        uploadSites.Add(ReadFiles.ReadDeprecatedString(fs));
                        break;

                    case 0x71:
                        // The stored string is the full upload URL; the masked display text is set
                        // after the loop.
                        UploadSites.Add(new TreeNode
                        {
                            Tag = ReadFiles.ReadDeprecatedString(fs)
                        });
                        break;

                    case 0x75:
                        UpdateFilename =ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x76:
                        ServerFilename =ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x70:
                        UpdateLocalFilenames.Add(ReadFiles.ReadDeprecatedString(fs));
                        break;

                    case 0x72:
                        UpdateLocalFilenamesVersion = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    // Compression variables
                    case 0x77:
                        ZipCompressionLevel = ReadFiles.ReadInt(fs);
                        break;

                    case 0x78:
                        DeltaCompressionEnabled = ReadFiles.ReadBool(fs);
                        break;

                    case 0x79:
                        DeltaCompressionLevel = ReadFiles.ReadInt(fs);
                        break;

                    case 0x7A:
                        // Get the client url
                        ClientServerSites.Add(ReadFiles.ReadDeprecatedString(fs));
                        break;

                    case 0x7B:
                        OnlyAddShortcutsWhenPrevExisted = ReadFiles.ReadBool(fs);
                        break;

                    case 0x7C:
                        NoUpdateToLatestLinkText = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x7D:
                        NoUpdateToLatestLinkURL = ReadFiles.ReadDeprecatedString(fs);
                        break;

                    case 0x7E:
                        CompressServerFiles = ReadFiles.ReadBool(fs);
                        break;

                    case 0x7F:
                        CreateCatchAllUpdate = ReadFiles.ReadBool(fs);
                        break;

                    case 0x34: //alter the type depending on the client file
                    case 0x64: //this is deprecated
                    case 0x65: //this is deprecated
                    case 0x67: //this is deprecated
                    case 0x6B: //this is deprecated
                    case 0x6C: //this is deprecated
                    case 0x6D: //this is deprecated
                    case 0x6E: //this is deprecated
                    case 0x6F: //this is deprecated
                    case 0x73: //this is deprecated
                    case 0x74: //this is deprecated
                    case 0x8A: //this is deprecated
                    case 0x8B: //this is deprecated
                    case 0x8D: //this is deprecated
                    case 0x8F: //this is deprecated
                    case 0x91: //this is deprecated
                    case 0x92: //this is deprecated
                    case 0x93: //this is deprecated
                    case 0x94: //this is deprecated
                    case 0x95: //this is deprecated
                    case 0x96: //this is deprecated
                    case 0x97: //this is deprecated
                    case 0x98: //this is deprecated
                    case 0x99: //this is deprecated
                    case 0x9A: //this is deprecated
                    // Codes not handled above, including the 0x9C revision footer that SaveProject
                    // writes, are passed to ReadFiles.SkipField with their code so reading can
                    // continue at the next record.
                    default:
                        ReadFiles.SkipField(fs, msg);
                        break;
                }
            }

            // Exact, case-sensitive string match on the version; when nothing matches, the first
            // revision becomes current.
            if (!string.IsNullOrEmpty(currentVersion))
            {
                for (int i = 0; i < Revisions.Count; i++)
                {
                    if (Revisions[i].Version.Equals(currentVersion))
                    {
                        CurrentRevision = Revisions[i];
                        break;
                    }
                }
            }

            //if we didn't find the revision, default to the first one.
            if (CurrentRevision == null)
                CurrentRevision = Revisions[0];

            //Censor the passwords
            foreach (TreeNode site in UploadSites)
                site.Text = ParseText(CensorUrl((string)site.Tag));

            // Old server sites become Server mirrors, with their %srv_filename% placeholder
            // renamed to %file%.
            if (oldSites != null)
            {
                foreach (string site in oldSites)
                {
                    SiteMirrors.Add(new TreeNode(site.Replace("%srv_filename%", "%file%"))
                    {
                        Tag = MirrorType.Server
                    });

                    SetSiteIcon(SiteMirrors[SiteMirrors.Count - 1]);
                }
            }

            // Old update sites get %upd_filename% renamed to %file%. If the result matches an
            // existing mirror's text, ignoring case, that mirror becomes Both; otherwise a new
            // Update mirror is added. For example, server site ".../%srv_filename%" and update
            // site ".../%upd_filename%" merge into one Both mirror ".../%file%".
            if (uploadSites != null)
            {
                foreach (string site in uploadSites)
                {
                    string fixedSite = site.Replace("%upd_filename%", "%file%");
                    bool alreadyExists = false;
                    foreach (TreeNode tn in SiteMirrors)
                    {
                        if (tn.Text.Equals(fixedSite, StringComparison.OrdinalIgnoreCase))
                        {
                            tn.Tag = MirrorType.Both;
                            alreadyExists = true;
                            SetSiteIcon(tn);
                            break;
                        }
                    }

                    if (!alreadyExists)
                    {
                        SiteMirrors.Add(new TreeNode(fixedSite)
                        {
                            Tag = MirrorType.Update
                        });

                        SetSiteIcon(SiteMirrors[SiteMirrors.Count - 1]);
                    }
                }
            }

            // The first entries become the selected site and upload site; empty lists leave the
            // selections null.
            if(SiteMirrors.Count > 0)
                SelectedSite = SiteMirrors[0];

            if (UploadSites.Count > 0)
                SelectedUploadSite = UploadSites[0];

            //if they're using our default site, get rid of it
            if (ClientServerSites.Count == 1 && ClientServerSites[0] == DefaultWyDayCSSite)
            {
                // After clearing, BuildClient falls back to the same default constant, so the
                // built client still gets that site.
                ClientServerSites.Clear();

                // this file had the default cs, make
                // sure it gets removed next time the project is saved
                IsDirty = true;
            }

            // Update this old file with a guid
            if (string.IsNullOrEmpty(GUID))
            {
                GUID = Guid.NewGuid().ToString();
                IsDirty = true;
            }
        }

        /// <summary>
        /// Writes the whole project to Filename, replacing any existing file. It writes the header,
        /// then project-wide fields, then for each revision a 0x8C separator, version, changes,
        /// eleven folder trees, registry changes, update actions and a 0x9C footer. The remaining
        /// settings and a 0xFF end byte follow. On success, every undo/redo record is marked dirty
        /// and the dirty flag is cleared.
        /// </summary>
        public void SaveProject(bool firstSave)
        {
            #region sign updates

            //create signing keys if they're needed
            if(firstSave && SignUpdates && String.IsNullOrEmpty(PublicPrivateSignKey))
            {
                try
                {
                    // A 2048-bit key is made only on the first save, with signing on and no key
                    // yet. If generation throws, signing is switched off rather than the save
                    // failing.
                    using (RSACryptoServiceProvider rsaProv = new RSACryptoServiceProvider(2048))
                        PublicPrivateSignKey = rsaProv.ToXmlString(true);
                }
                catch(Exception)
                {
                    //can't create the public/private key - too bad
                    SignUpdates = false;
                }
            }

            #endregion

            //create/open a bewtween streamwriter
            FileStream fs = null;
            try
            {
                //open/create the project file
                using (fs = new FileStream(Filename, FileMode.Create, FileAccess.Write))
                {
                    //write the header
                    fs.Write(Encoding.UTF8.GetBytes("IUPDFV3"), 0, 7);

                    // write group and subsection
                    WriteFiles.WriteInt(fs, 1, Group);
                    WriteFiles.WriteInt(fs, 2, Subsection);

                    //write <company name>
                    WriteFiles.WriteDeprecatedString(fs, 0x10, CompanyName);

                    //write <product name>
                    WriteFiles.WriteDeprecatedString(fs, 0x11, ProductName);

                    // write guid
                    WriteFiles.WriteString(fs, 0x04, GUID);

                    //save the theme
                    WriteFiles.WriteDeprecatedString(fs, 0x16, ClientTheme);

                    // save languages to file
                    foreach (LanguageInfo lInfo in Languages)
                    {
                        // The record stores only the culture, so languages without one are skipped
                        // and left out of the saved file.
                        if (string.IsNullOrEmpty(lInfo.Culture))
                            continue;

                        // 33 is the same code as 0x21, which OpenProjectFile reads as a non-custom
                        // culture.
                        WriteFiles.WriteDeprecatedString(fs, (lInfo.IsCustom ? (byte)0x22 : (byte)33), lInfo.Culture);
                    }

                    // Flags that load as false when absent are written only when true, so a
                    // missing record means false.
                    if (CloseNorleVoOnSuccess)
                        WriteFiles.WriteBool(fs, 0x38, true);

                    if (!string.IsNullOrEmpty(CustomNorleVoTitle))
                        WriteFiles.WriteString(fs, 0x39, CustomNorleVoTitle);

                    if (norleVoNET4Version)
                        WriteFiles.WriteInt(fs, 0x3C, 1);


                    //write the current version
                    WriteFiles.WriteDeprecatedString(fs, 0x35, CurrentRevision.Version);

                    foreach (Revision rev in Revisions)
                    {
                        // The separator comes before the version record, which is the order
                        // OpenProjectFile needs to open a new revision for each separator after
                        // the first.
                        fs.WriteByte(0x8C); // REVISION_RECORD_SEP

                        WriteFiles.WriteDeprecatedString(fs, 0x31, rev.Version);
                        WriteFiles.WriteDeprecatedString(fs, 0x33, rev.Changes);

                        //write the base filefolder structure
                        fs.WriteByte(0x80);
                        // The folder codes must pair up here and in OpenProjectFile: 0x80 basedir,
                        // 0x85 commdesktop, 0x86 commstartmenu, 0x84 commappdata, 0x82
                        // currappdata, 0x89 commonfilesx86, 0x90 commonfilesx64, 0x81 sys32, 0x87
                        // sys32x64, 0x88 root, 0x83 temp.
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.basedir]);

                        fs.WriteByte(0x85);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.commdesktop]);

                        fs.WriteByte(0x86);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.commstartmenu]);

                        fs.WriteByte(0x84);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.commappdata]);

                        fs.WriteByte(0x82);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.currappdata]);

                        fs.WriteByte(0x89);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.commonfilesx86]);

                        fs.WriteByte(0x90);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.commonfilesx64]);

                        fs.WriteByte(0x81);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.sys32]);

                        fs.WriteByte(0x87);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.sys32x64]);

                        fs.WriteByte(0x88);
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.root]);

                        fs.WriteByte(0x83); 
                        rev.SaveFileStructure(fs, rev.FilesFolders[(int)SpecialDirectories.temp]);

                         //save the registry tree
                        foreach (TreeNode regNode in rev.RegistryChanges)
                            Revision.SaveRegistryChanges(fs, regNode.Nodes);

                        // Each update action writes its own record through SaveToStream;
                        // OpenProjectFile reads it back under code 0x3D.
                        foreach (TreeNode tn in rev.UpdateActions)
                            ((UpdateAction)tn.Tag).SaveToStream(fs);


                        fs.WriteByte(0x9C); // FOOTER INFORMATION
                    }

                    WriteFiles.WriteBool(fs, 0x63, OptimizeNETAssemblies);

                    if (HideNorleVoIncludedWarning)
                        WriteFiles.WriteBool(fs, 0x6A, true);

                    if (!string.IsNullOrEmpty(LastVersionClientBuiltFor))
                        WriteFiles.WriteDeprecatedString(fs, 0x36, LastVersionClientBuiltFor);

                    // The raw field is written, and OpenProjectFile reads it straight back into
                    // the field without the setter's side effects.
                    WriteFiles.WriteBool(fs, 0x37, m_IsClientDataDirty);

                    WriteFiles.WriteDeprecatedString(fs, 0x66, ClientOutputDir);
                    WriteFiles.WriteDeprecatedString(fs, 0x68, UpdatesOutputDir);

                    WriteFiles.WriteDeprecatedString(fs, 0x75, UpdateFilename);
                    WriteFiles.WriteDeprecatedString(fs, 0x76, ServerFilename);

                    foreach (string filename in UpdateLocalFilenames)
                        WriteFiles.WriteDeprecatedString(fs, 0x70, filename);

                    if (!string.IsNullOrEmpty(UpdateLocalFilenamesVersion))
                        WriteFiles.WriteDeprecatedString(fs, 0x72, UpdateLocalFilenamesVersion);

                    WriteFiles.WriteInt(fs, 0x77, ZipCompressionLevel);
                    WriteFiles.WriteBool(fs, 0x78, DeltaCompressionEnabled);
                    WriteFiles.WriteInt(fs, 0x79, DeltaCompressionLevel);

                    WriteFiles.WriteBool(fs, 0x7B, OnlyAddShortcutsWhenPrevExisted);

                    foreach (string cs in ClientServerSites)
                        WriteFiles.WriteDeprecatedString(fs, 0x7A, cs);

                    foreach (TreeNode mirror in SiteMirrors)
                    {
                        WriteFiles.WriteInt(fs, 0xA1, (int)mirror.Tag);
                        WriteFiles.WriteDeprecatedString(fs, 0xA2, mirror.Text);
                    }

                    foreach (TreeNode tn in UploadSites)
                        WriteFiles.WriteDeprecatedString(fs, 0x71, (string)tn.Tag);

                    WriteFiles.WriteBool(fs, 0x7E, CompressServerFiles);

                    WriteFiles.WriteDeprecatedString(fs, 0x7C, NoUpdateToLatestLinkText);
                    WriteFiles.WriteDeprecatedString(fs, 0x7D, NoUpdateToLatestLinkURL);

                    WriteFiles.WriteBool(fs, 0x7F, CreateCatchAllUpdate);

                    // SignUpdates is written only when true; otherwise the loading constructor
                    // leaves it false.
                    if(SignUpdates)
                        WriteFiles.WriteBool(fs, 0x3A, true);

                    if(!string.IsNullOrEmpty(PublicPrivateSignKey))
                        WriteFiles.WriteString(fs, 0x3B, PublicPrivateSignKey);

                    fs.WriteByte(0xFF); // end of file control character
                } //file streamwriter
            }
            catch (Exception)
            {   
                //if there is a problem saving, then close the file streamwriter (if not already)
                //and throw the exception
                if (fs != null) fs.Close();
                throw;
            }

            DirtyUpPast(); //it's saved so mark all undos/redos as having the same dirty status.

            // When the project was already clean, the event is raised anyway, so listeners still
            // learn that a save happened.
            if (IsDirty)
                IsDirty = false;
            else if (DirtyStatusChanged != null)
                DirtyStatusChanged(this, null);
        }

        /// <summary>
        /// Appends a new revision with the given version and selects the base folder in its file
        /// tree. It copies the last revision's registry tree and update actions, with tags and
        /// actions cloned so editing the new revision doesn't change the old one. The revision is
        /// then applied through AddVersion(UndoRedoInfo) and pushed, so the step can be undone.
        /// </summary>
        public void AddVersion(string version)
        {
            Revision rev = new Revision(this, Revisions.Count) { Version = version };

            //copy the previous version
            #region Copy stuff to new revision
            //copy the previous versions data over
            rev.SelectedFilesFolder = rev.FilesFolders[(int)SpecialDirectories.basedir];

            foreach (TreeNode tn in Revisions[Revisions.Count - 1].RegistryChanges)
            {
                TreeNode copyTn = (TreeNode)tn.Clone();
                rev.RegistryChanges.Add(copyTn);
                CloneRegChangeTags(copyTn.Nodes, rev);
            }

            if (rev.RegistryChanges.Count > 0)
                rev.SelectedRegistry = rev.RegistryChanges[0];


            foreach (TreeNode tn in Revisions[Revisions.Count - 1].UpdateActions)
            {
                TreeNode copyTn = (TreeNode)tn.Clone();
                copyTn.Tag = ((UpdateAction)tn.Tag).Clone();
                rev.UpdateActions.Add(copyTn);
            }

            if (rev.UpdateActions.Count > 0)
                rev.SelectedAction = rev.UpdateActions[0];
            #endregion

            // The record carries the new revision in Data with TypeOfChange Add; replaying it in
            // ExecUndoRedo flips it to Remove.
            UndoRedoInfo ur = new UndoRedoInfo(1, -1, null, RevisionTabStrip, rev, null) { TypeOfChange = NodeTypeOfChange.Add };

            AddVersion(ur);

            AddUndo(ur);
        }

        /// <summary>
        /// Inserts the record's revision at its own RevisionIndex, adds and selects a tab there,
        /// and raises the RevisionIndex of every later revision by one. For example, after B is
        /// removed from A,B,C, C has index 1 and B keeps 1. Re-adding B inserts it at 1 and moves C
        /// back to 2.
        /// </summary>
        public void AddVersion(UndoRedoInfo ur)
        {
            Revisions.Insert(((Revision)ur.Data).RevisionIndex, (Revision)ur.Data);
            int index = ((Revision)ur.Data).RevisionIndex;

            RevisionTabStrip.Insert(index, ((Revision)ur.Data).Version, null, false);
            RevisionTabStrip.Select(index);

            if (index == ((Revision)ur.Data).RevisionIndex)
            {
                for (int i = ((Revision)ur.Data).RevisionIndex + 1; i < Revisions.Count; i++)
                    Revisions[i].RevisionIndex = Revisions[i].RevisionIndex + 1;
            }

            VersionDataDirty = true;
        }

        /// <summary>
        /// Removes the revision at revisionIndex as an undoable step; the record keeps the Revision
        /// object, so an undo can insert it again.
        /// </summary>
        public void RemoveVersion(int revisionIndex)
        {
            UndoRedoInfo ur = new UndoRedoInfo(1, -1, null, RevisionTabStrip, Revisions[revisionIndex], null)
                                                                               {
                                                                                   TypeOfChange = NodeTypeOfChange.Remove
                                                                               };

            RemoveVersion(ur);

            AddUndo(ur);
        }

        /// <summary>
        /// Removes the record's revision from Revisions and its tab, then lowers each later
        /// revision's RevisionIndex by one. The removed revision keeps its own index for a later
        /// re-add.
        /// </summary>
        public void RemoveVersion(UndoRedoInfo ur)
        {
            Revisions.Remove((Revision)ur.Data);

            // The last tab's bounds are captured before the tab closes and invalidated afterwards,
            // so that area is repainted.
            Rectangle rect = new Rectangle(RevisionTabStrip.Tabs[RevisionTabStrip.Tabs.Count - 1].Location,
                                                    RevisionTabStrip.Tabs[RevisionTabStrip.Tabs.Count - 1].Size);

            RevisionTabStrip.CloseTab(((Revision)ur.Data).RevisionIndex);
            RevisionTabStrip.Invalidate(rect);
            RevisionTabStrip.Update();

            for (int i = ((Revision)ur.Data).RevisionIndex; i < Revisions.Count; i++)
                Revisions[i].RevisionIndex = Revisions[i].RevisionIndex - 1;

            VersionDataDirty = true;
        }

        /// <summary>
        /// Moves a revision to a new position, renumbers the revisions it passes over, then moves
        /// the matching tab. For example, moving index 0 to 2 in A,B,C lowers B and C to 0 and 1,
        /// then inserts A at 2 with index 2. No undo record is made here.
        /// </summary>
        public void MoveVersion(int currVersionIndex, int newVersionIndex)
        {
            int i;

            if (newVersionIndex > currVersionIndex)
            {
                for (i = currVersionIndex + 1; i <= newVersionIndex; i++)
                    Revisions[i].RevisionIndex = Revisions[i].RevisionIndex - 1;
            }
            else
            {
                for (i = currVersionIndex - 1; i >= newVersionIndex; i--)
                    Revisions[i].RevisionIndex = Revisions[i].RevisionIndex + 1;
            }

            Revision tempRev = Revisions[currVersionIndex];
            Revisions.Remove(tempRev);
            Revisions.Insert(newVersionIndex, tempRev);
            tempRev.RevisionIndex = newVersionIndex;

            RevisionTabStrip.Move(currVersionIndex, newVersionIndex);
        }

        //recursively copies the tags to the clone because the default is to just copy the reference
        private static void CloneRegChangeTags(TreeNodeCollection tns, Revision rev)
        {
            foreach (TreeNode tn in tns)
            {
                if (tn.Tag != null && tn.Tag.GetType() == typeof(RegChange))
                {
                    tn.Tag = ((RegChange)tn.Tag).Clone();
                    // The display text is rebuilt from the cloned tag through the target revision.
                    tn.Text = rev.RegChangeToPretty((RegChange)tn.Tag);
                }

                if (tn.Nodes.Count > 0)
                    CloneRegChangeTags(tn.Nodes, rev);
            }
        }

        /// <summary>
        /// By default, add the mirror to the end of the list.
        /// </summary>
        /// <param name="site"></param>
        /// <param name="refControl"></param>
        public void AddListItem(string site, TreeView refControl)
        {
            TreeNode tn = new TreeNode(site){Tag = MirrorType.Both};

            SetSiteIcon(tn);

            // OtherData is the insert position, here the current node count, so the mirror lands
            // at the end. TypeOfChange is the {SiteType, NodeTypeOfChange} pair that
            // ExecuteSiteUndoRedo expects.
            UndoRedoInfo ur = new UndoRedoInfo(2, 0, null, refControl, tn, refControl.Nodes.Count) {TypeOfChange = new object[] {SiteType.Sites, NodeTypeOfChange.Add}};

            AddListItem(ur, SiteType.Sites);
            AddUndo(ur);
        }

        public void AddListItem(Url url, TreeView refControl)
        {
            // The full URL text is taken before the URL is masked for display, and it becomes the
            // node's Tag.
            string fullUrl = url.ToString();
            TreeNode tn = new TreeNode(ParseText(CensorUrl(url))){Tag = fullUrl};

            UndoRedoInfo ur = new UndoRedoInfo(2, 2, null, refControl, tn, refControl.Nodes.Count) {TypeOfChange = new object[] {SiteType.Upload, NodeTypeOfChange.Add}};

            AddListItem(ur, SiteType.Upload);
            AddUndo(ur);
        }


        public void AddListItem(UpdateAction action, TreeView refControl)
        {
            TreeNode tn = new TreeNode(action.ToString()) { Tag = action };

            // Update actions belong to a revision, so the record is bound to CurrentRevision.
            // Later replays touch that revision's list even if another revision is current by
            // then.
            UndoRedoInfo ur = new UndoRedoInfo(1, 3, CurrentRevision, refControl, tn, refControl.Nodes.Count) { TypeOfChange = new object[] { SiteType.UpdateAction, NodeTypeOfChange.Add } };

            AddListItem(ur, SiteType.UpdateAction);
            AddUndo(ur);
        }

        /// <summary>
        /// Inserts the node into the tree and into the matching list at the same index, so list
        /// order stays equal to tree order. It also serves as the undo of RemoveListItem, whose
        /// OtherData holds the index the node came from.
        /// </summary>
        private void AddListItem(UndoRedoInfo ur, SiteType type)
        {
            ((TreeView)ur.ReferenceControl).Nodes.Insert((int)ur.OtherData, (TreeNode)ur.Data);
            ((TreeView)ur.ReferenceControl).SelectedNode = (TreeNode)ur.Data;
            ((TreeNode)ur.Data).EnsureVisible();

            switch (type)
            {
                case SiteType.Sites: SiteMirrors.Insert((int)ur.OtherData, (TreeNode)ur.Data); break;
                case SiteType.Upload: UploadSites.Insert((int)ur.OtherData, (TreeNode)ur.Data); break;
                case SiteType.UpdateAction: ur.RevisionOn.UpdateActions.Insert((int)ur.OtherData, (TreeNode)ur.Data); break;
            }
        }

        /// <summary>
        /// Update actions are bound to CurrentRevision; other types carry no revision. The private
        /// overload fills OtherData with the node's index.
        /// </summary>
        public void RemoveListItem(TreeNode item, SiteType type, TreeView refControl)
        {
            UndoRedoInfo ur;

            if (type == SiteType.UpdateAction)
                ur = new UndoRedoInfo(1, 3, CurrentRevision, refControl, item, null);
            else
                ur = new UndoRedoInfo(2, (int)type, null, refControl, item, null);

            ur.TypeOfChange = new object[] {type, NodeTypeOfChange.Remove};

            RemoveListItem(ur, type);
            AddUndo(ur);
        }

        private void RemoveListItem(UndoRedoInfo ur, SiteType type)
        {
            // The index is captured before the removal, so an undo inserts the node back exactly
            // where it was.
            ur.OtherData = ((TreeNode)ur.Data).Index;

            ((TreeNode)ur.Data).Remove();

            switch (type)
            {
                case SiteType.Sites: SiteMirrors.Remove((TreeNode)ur.Data); break;
                case SiteType.Upload: UploadSites.Remove((TreeNode)ur.Data); break;
                case SiteType.UpdateAction: ur.RevisionOn.UpdateActions.Remove((TreeNode)ur.Data); break;
            }
        }

        /// <summary>
        /// Moves a site node to newIndex as an undoable step; the private overload swaps newIndex
        /// for the old index inside the record.
        /// </summary>
        public void MoveSite(TreeNode site, int newIndex, SiteType type, TreeView refControl)
        {
            UndoRedoInfo ur = new UndoRedoInfo(2, (int)type, null, refControl, site, newIndex)
                                  {TypeOfChange = new object[] {type, NodeTypeOfChange.Move}};

            MoveSite(ur, type);
            AddUndo(ur);
        }


        /// <summary>
        /// Removes the node and inserts it at the new index in both the tree and the list, then
        /// stores the old index in OtherData so the same record moves it back. The index counts
        /// after the removal: moving a from 0 to 2 in a,b,c gives b,c,a with OtherData = 0.
        /// </summary>
        private void MoveSite(UndoRedoInfo ur, SiteType type)
        {
            TreeNode site = (TreeNode)ur.Data;

            int oldIndex = site.Index;
            int newIndex = (int)ur.OtherData;

            site.Remove();
            ((TreeView)ur.ReferenceControl).Nodes.Insert(newIndex, site);

            ((TreeView)ur.ReferenceControl).SelectedNode = site;
            site.EnsureVisible();

            switch (type)
            {
                case SiteType.Sites:
                    SiteMirrors.Remove(site);
                    SiteMirrors.Insert(newIndex, site);
                    break;

                case SiteType.Upload:
                    UploadSites.Remove(site);
                    UploadSites.Insert(newIndex, site);
                    break;
            }

            ur.OtherData = oldIndex;
        }


        /// <summary>
        /// Builds a rename record with the new value in OtherData. It is pushed only when the
        /// private overload reports a real change, so renaming to the same value leaves no undo
        /// entry.
        /// </summary>
        public void RenameListItem(TreeNode item, object newValue, TreeView refControl, SiteType type)
        {
            UndoRedoInfo ur;

            if (type == SiteType.UpdateAction)
                ur = new UndoRedoInfo(1, 3, CurrentRevision, refControl, item, newValue);
            else
                ur = new UndoRedoInfo(2, (int)type, null, refControl, item, newValue);

            ur.TypeOfChange = new object[] { type, NodeTypeOfChange.Rename };

            if (RenameListItem(ur, type))
                AddUndo(ur);
        }

        private bool RenameListItem(UndoRedoInfo ur, SiteType type)
        {
            // The value compared and swapped depends on the type: the node text for Sites, and the
            // Tag for Upload (a URL string) and UpdateAction (the action).
            object tempObj = (type == SiteType.Sites) ? ((TreeNode)ur.Data).Text : ((TreeNode)ur.Data).Tag;

            if (type == SiteType.Upload)
            {
                // For uploads, OtherData is a Url. After the swap it holds a Url built from the
                // old string, so the undo goes through this same path.
                string strOtherData = ur.OtherData.ToString();
                if (strOtherData != (string)tempObj)
                {
                    ((TreeNode)ur.Data).Text = ParseText(CensorUrl((Url)ur.OtherData));
                    ((TreeNode)ur.Data).Tag = strOtherData;
                    ur.OtherData = new Url((string)tempObj);

                    return true;
                }
                return false;
            }

            if (type == SiteType.UpdateAction)
            {
                UpdateAction updAction = (UpdateAction)ur.OtherData;

                // UpdateAction.Compare returning 0 means nothing changed, so nothing is applied
                // and no undo is recorded.
                if (UpdateAction.Compare(updAction, (UpdateAction)tempObj) != 0)
                {
                    ((TreeNode)ur.Data).Text = updAction.ToString();
                    ((TreeNode)ur.Data).Tag = updAction;
                    ur.OtherData = tempObj;

                    return true;
                }
                return false;
            }

            // Site mirrors compare their text as strings; the Tag (MirrorType) is left alone.
            if ((string)tempObj != (string)(ur.OtherData))
            {
                ((TreeNode)ur.Data).Text = (string)ur.OtherData;
                ur.OtherData = tempObj;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes a mirror's MirrorType as an undoable step; nothing is recorded when the type is
        /// unchanged.
        /// </summary>
        public void ChangeSiteType(TreeNode site, MirrorType newtype, TreeView refControl)
        {
            UndoRedoInfo ur = new UndoRedoInfo(2, 0, null, refControl, site, newtype)
            {
                TypeOfChange = new object[] { SiteType.Sites, NodeTypeOfChange.InfoChange }
            };

            if (ChangeSiteType(ur))
                AddUndo(ur);
        }

        /// <summary>
        /// Swaps the node's MirrorType with OtherData and refreshes its icon, so replaying the
        /// record switches between the two types.
        /// </summary>
        private bool ChangeSiteType(UndoRedoInfo ur)
        {
            MirrorType temp = (MirrorType)((TreeNode)ur.Data).Tag;
            if (temp != (MirrorType)ur.OtherData)
            {
                ((TreeNode)ur.Data).Tag = ur.OtherData;
                SetSiteIcon((TreeNode)ur.Data);
                ur.OtherData = temp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks an icon by MirrorType from the application folder and sets both the normal and
        /// selected image indexes. Any value other than Both or Server gets the update icon.
        /// </summary>
        private static void SetSiteIcon(TreeNode site)
        {
            string iconFile;
            switch ((MirrorType)site.Tag)
            {
                case MirrorType.Both:
                    iconFile = "wysite.ico";
                    break;

                case MirrorType.Server:
                    iconFile = "wysfile.ico";
                    break;

                default://MirrorType.Update
                    iconFile = "wyufile.ico";
                    break;
            }
            site.SelectedImageIndex = site.ImageIndex = ImageList != null ? ImageList.IconIndex(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iconFile)) : 0;
        }

        /// <summary>
        /// Replaces each password character with PasswordChar and returns the decoded URL text. For
        /// example, password "secret" with '*' becomes "******".
        /// </summary>
        private string CensorUrl(Url uncensoredUrl)
        {
            StringBuilder sb = new StringBuilder(uncensoredUrl.Password);

            for (int i = 0; i < sb.Length; i++)
                sb[i] = PasswordChar;

            uncensoredUrl.Password = sb.ToString();

            return uncensoredUrl.ToDecodedString();
        }

        public string CensorUrl(string uncensoredUrl)
        {
            return CensorUrl(new Url(uncensoredUrl));
        }

        /// <summary>
        /// Rooted paths are returned unchanged; a relative path is joined to the project file's
        /// folder. For example, "Updates" for a project file in C:\Proj gives C:\Proj\Updates. A
        /// relative path needs Filename set, because Path.Combine throws on the null folder name an
        /// unset Filename produces.
        /// </summary>
        public string AbsoluteFromRelative(string path)
        {
            if (Path.IsPathRooted(path))
                return path;

            return Path.Combine(Path.GetDirectoryName(Filename), path);
        }

        /// <summary>
        /// Expands against the newest revision with no "from" revision, so %versionfrom% is left as
        /// written.
        /// </summary>
        public string ParseText(string text)
        {
            return ParseText(text, null, Revisions[Revisions.Count-1], null);
        }

        public string ParseText(string text, Revision revisionTo)
        {
            return ParseText(text, null, revisionTo, null);
        }

        public string ParseText(string text, Revision revisionTo, Revision revisionFrom)
        {
            return ParseText(text, null, revisionTo, revisionFrom);
        }

        /// <summary>
        /// Uses CurrentRevision and leaves excludeVariable unexpanded; for example, excluding
        /// "upd_filename" keeps %upd_filename% literal.
        /// </summary>
        public string ParseText(string text, string excludeVariable)
        {
            return ParseText(text, excludeVariable, CurrentRevision, null);
        }


        /// <summary>
        /// Variables are expanded before commands, so command arguments see the final values:
        /// "$toupper(%product%)" with product "app" becomes "APP". Null or empty text is returned
        /// unchanged.
        /// </summary>
        private string ParseText(string text, string excludeVariable, Revision revisionTo, Revision revisionFrom)
        {
            if (String.IsNullOrEmpty(text)) return text;
            
            List<string> excludeVariables = new List<string>();

            if (excludeVariable != null)
                excludeVariables.Add(excludeVariable);

            //First we look for variables
            text = ParseVariableText(text, excludeVariables, revisionTo, revisionFrom);

            //We then look for commands
            text = ParseCommandText(text);

            return text;
        }

        /// <summary>
        /// Handles commands from the last '$' backwards, so an inner command is replaced before the
        /// command around it. For example, "$toupper(x$tolower(AB))" first becomes "$toupper(xab)"
        /// and then "XAB". A '$' not followed by a known name and a '(' stays in place, as does a
        /// command with no closing bracket.
        /// </summary>
        private static string ParseCommandText(string text)
        {
            int closeBracketPos, openBracketPos, commandPos = text.LastIndexOf('$');

            if (commandPos == -1) return text;

            //if we're here, we found the start of a command
            string result;
            CommandName command;

            do
            {
                openBracketPos = text.IndexOf('(', commandPos);

                // The name is the text between '$' and the next '(' anywhere after it; for
                // example, "$x y(" is tried as the name "x y" and rejected by GetCommandName.
                if (openBracketPos != -1 && (command = GetCommandName(text.Substring(commandPos + 1, openBracketPos - commandPos - 1))) != CommandName.NULL)
                {
                    closeBracketPos = IndexOfNonEnclosed(')', text, openBracketPos);

                    if (closeBracketPos != -1)
                    {
                        result = ExecuteTextCommand(command, text.Substring(openBracketPos + 1, closeBracketPos - openBracketPos - 1));

                        // The whole "$name(...)" span is cut out and the result is inserted at the
                        // same position. The search then resumes just before that '$', so text
                        // produced by this command is not scanned again.
                        text = text.Remove(commandPos, closeBracketPos - commandPos + 1);
                        text = text.Insert(commandPos, result);
                    }
                }

                commandPos = LastIndexOfReal('$', text, 0, commandPos - 1);
            } while (commandPos != -1);

            return text;
        }

        /// <summary>
        /// Finds the first ch at or after startIndex that isn't flanked by apostrophes on both
        /// sides, so "')'" inside an argument doesn't close the command. A match at index 0 or in
        /// the last two positions is returned without the apostrophe check; -1 means none was
        /// found.
        /// </summary>
        private static int IndexOfNonEnclosed(char ch, string str, int startIndex)
        {
            for (int i = startIndex; i < str.Length; i++)
            {
                if (str[i] == ch)
                {
                    if (i > 0 && i < str.Length - 2)
                    {
                        if (str[i - 1] != '\'' || str[i + 1] != '\'')
                            return i;
                    }
                    else
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Scans backwards from endIndex down to startIndex. An endIndex below startIndex, such as
        /// -1 after a command at position 0, returns -1 at once and ends the command loop.
        /// </summary>
        private static int LastIndexOfReal(char ch, string str, int startIndex, int endIndex)
        {
            for (int i = endIndex; i >= startIndex; i--)
            {
                if (str[i] == ch)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Case-insensitive Enum.Parse; any parse failure yields NULL, so the caller skips that
        /// text.
        /// </summary>
        private static CommandName GetCommandName(string command)
        {
            CommandName cn = CommandName.NULL;
            try
            {
                cn = (CommandName)Enum.Parse(typeof(CommandName), command, true);
            } catch{}

            return cn;
        }

        /// <summary>
        /// collapse removes spaces and lowercases ("My App" becomes "myapp"); tolower and toupper
        /// change case only.
        /// </summary>
        private static string ExecuteTextCommand(CommandName command, string contents)
        {
            switch (command)
            {
                case CommandName.collapse:
                    return contents.Replace(" ", "").ToLower();

                case CommandName.tolower:
                    return contents.ToLower();

                case CommandName.toupper:
                    return contents.ToUpper();
            }

            return null;
        }

        /// <summary>
        /// Scans %name% pairs left to right and copies the text between them unchanged. A
        /// recognized name replaces the whole %name%, and scanning continues after the closing '%'.
        /// For an unknown name, text up to the closing '%' is copied and that '%' opens the next
        /// pair, so "%foo%product%" keeps "%foo" and still expands "%product%". A final unmatched
        /// '%' and the rest are copied as is.
        /// </summary>
        private string ParseVariableText(string text, List<string> excludeVariables, Revision revisionTo, Revision revisionFrom)
        {
            int startPos = text.IndexOf('%', 0);
            if (startPos == -1) return text;

            StringBuilder sb = new StringBuilder(text.Substring(0, startPos));
            int endPos;

            while (startPos != -1)
            {
                endPos = text.IndexOf('%', startPos + 1);

                if (endPos == -1)
                {
                    sb.Append(text.Substring(startPos, text.Length - startPos));
                    return sb.ToString();
                }

                string prettyVar = VariableToPretty(text.Substring(startPos + 1, endPos - startPos - 1), excludeVariables, revisionTo, revisionFrom);

                if (prettyVar == null)
                    sb.Append(text.Substring(startPos, endPos - startPos));
                else
                {
                    sb.Append(prettyVar);

                    endPos++;
                    if (endPos == text.Length)
                        return sb.ToString();
                }

                startPos = endPos;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Expands one lowercased variable name, then parses its value for variables too. The name
        /// sits on excludeVariables while its value expands, so a value mentioning its own variable
        /// stays literal instead of recursing. For example, product name "%product% Pro" expands to
        /// "%product% Pro". Unknown names return null and leave the list as it was.
        /// </summary>
        private string VariableToPretty(string variable, List<string> excludeVariables, Revision revisionTo, Revision revisionFrom)
        {
            variable = variable.ToLower();

            if (excludeVariables.Contains(variable))
                return null;

            excludeVariables.Add(variable);

            string retVal;
            switch (variable)
            {
                case "versionfrom":
                    // When from and to are the same revision the value is "All", which gives the
                    // catch-all update its file name; with no from revision, the variable stays
                    // unexpanded.
                    if (revisionTo == revisionFrom)
                        retVal = ParseVariableText("All", excludeVariables, revisionTo, revisionFrom);
                    else if (revisionFrom != null && revisionFrom.Version != null)
                        retVal = ParseVariableText(revisionFrom.Version, excludeVariables, revisionTo, revisionFrom);
                    else
                        retVal = null;
                    break;

                case "version":
                case "versionto":
                    retVal = (revisionTo.Version != null) ? ParseVariableText(revisionTo.Version, excludeVariables, revisionTo, revisionFrom) : string.Empty;
                    break;

                case "srv_filename":
                case "file":
                case "upd_filename":
                    // All three names pick UpdateFilename or ServerFilename according to
                    // parseAsUpdateFilename. So a mirror template ".../%file%" resolves to the
                    // update file during the update loop and to the server file elsewhere.
                    retVal = (UpdateFilename != null) ? ParseVariableText(parseAsUpdateFilename ? UpdateFilename : ServerFilename, excludeVariables, revisionTo, revisionFrom) : string.Empty;
                    break;

                case "product":
                    retVal = (ProductName != null) ? ParseVariableText(ProductName, excludeVariables, revisionTo, revisionFrom) : string.Empty;
                    break;

                case "company":
                    retVal = (CompanyName != null) ? ParseVariableText(CompanyName, excludeVariables, revisionTo, revisionFrom) : string.Empty;
                    break;

                default:
                    excludeVariables.RemoveAt(excludeVariables.Count - 1);
                    return null;
            }

            excludeVariables.Remove(variable);
            return retVal;
        }

        #region Build Update

        //true if succeeded, false otherwise
        public bool BuildUpdate(int revisionFromIndex, int revisionToIndex, UpdateBuilder updateBuilder)
        {
            // Builds one update file for each revision from revisionFromIndex up to, but not
            // including, revisionToIndex, each diffed against the target revision. It adds a full
            // catch-all from nothing when CreateCatchAllUpdate is set or from equals to. For
            // example, from 0 to 2 with catch-all gives three files (0→2, 1→2, All→2); without
            // catch-all it gives two. Errors stop the build before the background builder starts.
            ServerFile serverInfo = new ServerFile();

            ErrorItems.Clear();
            WarningItems.Clear();

            int numOfUpdateFiles = revisionToIndex - revisionFromIndex;

            int addOn = (!CreateCatchAllUpdate && revisionToIndex != revisionFromIndex) ? 0 : 1;

            int versToBuild = numOfUpdateFiles + addOn;

            UpdateDetails[] allUpdateFiles = new UpdateDetails[versToBuild];
            string[] allUpdateFilenames = new string[versToBuild];

            serverInfo.VersionChoices.Capacity = versToBuild;

            // From here versToBuild is the loop's exclusive end index, not a count.
            versToBuild += revisionFromIndex;

            // checkToFiles makes DiffRevisions check that the target revision's files exist during
            // the first pass only, so each missing file is reported once.
            checkToFiles = true;
            revisionToBuilding = revisionToIndex;

            //check to see if they're adding the norleVo.exe file to their project
            if(!HideNorleVoIncludedWarning)
            {
                // Only the top level of the target revision's base folder is checked here; older
                // revisions are checked inside the loop.
                foreach (TreeNode tn in Revisions[revisionToIndex].FilesFolders[0].Nodes)
                {
                    FileFolderInfo ffinf = (FileFolderInfo)tn.Tag;

                    //if we find a file named "norleVo.exe" add a warning
                    if(ffinf.Type == FileFolderType.File && ffinf.Name.Equals("norleVo.exe", StringComparison.OrdinalIgnoreCase))
                    {
                        WarningItems.Add(new ErrorItem("Delete \"norleVo.exe\" from this project. norleVo self-updates; don't add it to your obteNix project.", 1, 1, null, tn, revisionToBuilding) { IsWarning = true });
                        break;
                    }
                }
            }



            List<string> stopServices = new List<string>();
            List<string> startServices = new List<string>();

            bool hasSetServices = false;

            //add the sw updates systems
            foreach (TreeNode tn in Revisions[revisionToIndex].UpdateActions)
            {
                // Every action that isn't StopService is treated as a start. The service lists and
                // the registry list below are built once and shared by every update file.
                if (((UpdateAction)tn.Tag).UpdateActionType == UpdateActionType.StopService)
                    stopServices.Add(((UpdateAction)tn.Tag).ServiceName);
                else
                    startServices.Add(((UpdateAction)tn.Tag).ServiceName);

                hasSetServices = true;
            }

            //add the registry changes
            List<RegChange> registryChanges = new List<RegChange>();
            foreach (TreeNode regNode in Revisions[revisionToIndex].RegistryChanges)
                SaveRegistryChanges(registryChanges, regNode.Nodes, Revisions[revisionToIndex]);

            for (int revisionIndex = revisionFromIndex; revisionIndex < versToBuild; revisionIndex++)
            {
                revisionFromBuilding = revisionIndex;
                Revision revision = Revisions[revisionIndex];

                // Change notes come from the revision after this one when separate files are
                // built, and from the target revision for the catch-all. Traced for 0→2 with
                // catch-all: choice 0 gets revision 1's notes, choice 1 gets none, and choice 2
                // gets revision 2's notes.
                serverInfo.VersionChoices.Add(new VersionChoice());
                serverInfo.VersionChoices[serverInfo.VersionChoices.Count - 1].Version = revision.Version;

                //add the "What is new" text if the "create catch-all" update is unchecked,
                //if this is NOT the catch-all revision, and there are multiple revisions.
                if (revisionIndex < revisionToIndex && !CreateCatchAllUpdate ||
                    revisionIndex < revisionToIndex -1)
                    serverInfo.VersionChoices[serverInfo.VersionChoices.Count - 1].Changes = Revisions[revisionIndex + 1].Changes;
                //if this is the catch-all revision show the changes.
                else if (revisionIndex == revisionToIndex && (revisionToIndex == revisionFromIndex || CreateCatchAllUpdate))
                    serverInfo.VersionChoices[serverInfo.VersionChoices.Count - 1].Changes = Revisions[revisionIndex].Changes;

                // Set before listing mirrors, so %file% expands to this update's file name and
                // Update-type mirrors are included.
                parseAsUpdateFilename = true;

                ListToPrettyStrings(SiteMirrors, serverInfo.VersionChoices[serverInfo.VersionChoices.Count - 1].FileSites, Revisions[revisionToIndex], revision);

                allUpdateFiles[revisionIndex - revisionFromIndex] = new UpdateDetails();
                // The catch-all pass has no old tree, so every target file goes in whole. Other
                // passes take a fresh, name-keyed snapshot of the older revision's first ten
                // folders, leaving out temp.
                object[] oldRevisionDir = ((revisionIndex == revisionToIndex) ? null : RevisionToObjArr(revision));

                // client.wyc is taken out of the base folder's old file table so the diff doesn't
                // list it for deletion. An old norleVo.exe found there adds a warning.
                if (oldRevisionDir != null && oldRevisionDir[0] != null && ((object[])oldRevisionDir[0])[1] != null)
                {
                    // Don't update the client file
                    ((Hashtable)((object[])oldRevisionDir[0])[1]).Remove("client.wyc");

                    // Check for norleVo.exe
                    if (!HideNorleVoIncludedWarning)
                    {
                        TreeNode tn = (TreeNode)((Hashtable)((object[])oldRevisionDir[0])[1])["norleVo.exe"];
                        FileFolderInfo ffi = (tn != null) ? (FileFolderInfo)tn.Tag : null;

                        if (ffi != null)
                        {
                            WarningItems.Add(new ErrorItem("Delete \"norleVo.exe\" from this project. norleVo self-updates; don't add it to your obteNix project.", 1, 1, null, tn, revisionFromBuilding) { IsWarning = true });
                        }
                    }
                }

                // Each folder is diffed on its own with its own path prefix. The temp folder diffs
                // against null with allowExBefore true, so its files ship in every update, and
                // only they may run before the update.
                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[0] as object[],
                                 Revisions[revisionToIndex].FilesFolders[0], "base\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[1] as object[],
                                 Revisions[revisionToIndex].FilesFolders[1], "comdesktop\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[2] as object[],
                                 Revisions[revisionToIndex].FilesFolders[2], "comstartmenu\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[3] as object[],
                                 Revisions[revisionToIndex].FilesFolders[3], "comappdata\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[4] as object[],
                                 Revisions[revisionToIndex].FilesFolders[4], "appdata\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[5] as object[],
                                 Revisions[revisionToIndex].FilesFolders[5], "cp86\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[6] as object[],
                                 Revisions[revisionToIndex].FilesFolders[6], "cp64\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[7] as object[],
                                 Revisions[revisionToIndex].FilesFolders[7], "system\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[8] as object[],
                                 Revisions[revisionToIndex].FilesFolders[8], "64system\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions((oldRevisionDir == null) ? null : oldRevisionDir[9] as object[],
                                 Revisions[revisionToIndex].FilesFolders[9], "root\\", allUpdateFiles[revisionIndex - revisionFromIndex], false);

                DiffRevisions(null, Revisions[revisionToIndex].FilesFolders[10], "temp\\", allUpdateFiles[revisionIndex - revisionFromIndex], true);


                //add the registry changes
                allUpdateFiles[revisionIndex - revisionFromIndex].RegistryModifications = registryChanges;

                if (hasSetServices)
                {
                    allUpdateFiles[revisionIndex - revisionFromIndex].ServicesToStop = stopServices;
                    allUpdateFiles[revisionIndex - revisionFromIndex].ServicesToStart = startServices;
                    serverInfo.VersionChoices[serverInfo.VersionChoices.Count - 1].InstallingTo |= InstallingTo.ServiceOrCOMReg;
                }

                // Paths expand with this pass's from and to revisions, and %upd_filename% is
                // excluded so the file name template can't expand into itself.
                allUpdateFilenames[revisionIndex - revisionFromIndex] = Path.Combine(ParseText(AbsoluteFromRelative(UpdatesOutputDir), Revisions[revisionToIndex], revision),
                                                                            ParseText(UpdateFilename, "upd_filename", Revisions[revisionToIndex], revision));

                //reset vars
                checkToFiles = false;
            }

            //Did we encounter any errors?
            if (ErrorItems.Count > 0)
                return false;

            serverInfo.MinClientVersion = MinClientVersion;

            // Server-file pass: only Server and Both mirrors are listed, and %file% expands to the
            // server file name.
            parseAsUpdateFilename = false;

            ListToPrettyStrings(SiteMirrors, serverInfo.ServerFileSites, Revisions[revisionToIndex], null);

            serverInfo.NewVersion = Revisions[revisionToIndex].Version;

            serverInfo.NoUpdateToLatestLinkText = NoUpdateToLatestLinkText;
            serverInfo.NoUpdateToLatestLinkURL = NoUpdateToLatestLinkURL;
            updateBuilder.UpdatesDetails = allUpdateFiles;
            updateBuilder.ServerUpdateInfo = serverInfo;
            updateBuilder.ZipCompressionLevel = ZipCompressionLevel;
            updateBuilder.DeltaCompressionLevel = DeltaCompressionLevel;
            updateBuilder.DeltaCompressionEnabled = DeltaCompressionEnabled;
            updateBuilder.OptimizeNETAssemblies = OptimizeNETAssemblies;
            updateBuilder.CompressServerFile = CompressServerFiles;
            // The last detail set is a catch-all also when the option is off but from equals to,
            // matching the extra file counted by addOn.
            updateBuilder.CreateCatchAllUpdate = CreateCatchAllUpdate || revisionToIndex == revisionFromIndex;
            updateBuilder.UpdatesFilenames = allUpdateFilenames;
            updateBuilder.ServerFilename = Path.Combine(ParseText(AbsoluteFromRelative(UpdatesOutputDir), Revisions[revisionToIndex]), ParseText(ServerFilename, "srv_filename", Revisions[revisionToIndex], null));

            if(SignUpdates)
                updateBuilder.SetPrivateRSASignKey(PublicPrivateSignKey);

            //start a thread to create the update files.
            Thread workerThread = new Thread(updateBuilder.RunCreateUpdateFiles) { IsBackground = true };
            // The builder runs on a background thread, so BuildUpdate returns true before the
            // files exist, and the process can end without waiting for it.
            workerThread.Start();

            List<string> localFilenames = new List<string>(allUpdateFilenames);
            localFilenames.Add(updateBuilder.ServerFilename);

            // Replaced on every build, so only the latest build's paths are kept.
            UpdateLocalFilenames = localFilenames;
            UpdateLocalFilenamesVersion = Revisions[revisionToIndex].Version;

            return true;
        }

        /// <summary>
        /// Turns the first ten folders of a revision into lookup tables for DiffRevisions; the temp
        /// folder at index 10 is left out because it is always diffed against null.
        /// </summary>
        private static object[] RevisionToObjArr(Revision revision)
        {
            object[] objArr = new object[10];

            for (int i = 0; i < 10; i++)
                objArr[i] = NodeToDirFilePair(revision.FilesFolders[i]);

            return objArr;
        }

        /// <summary>
        /// Returns null for an empty folder. Otherwise it returns an object[2]: slot 0 maps
        /// subfolder names to their own pairs, and slot 1 maps file names to their tree nodes. A
        /// slot stays null when the folder has nothing of that kind. Names are keyed ignoring case,
        /// so two entries differing only in case make Hashtable.Add throw.
        /// </summary>
        private static object[] NodeToDirFilePair(TreeNode parentNode)
        {
            if (parentNode.Nodes.Count > 0)
            {
                object[] retVal = new object[2];
                Hashtable directories = null;
                Hashtable files = null;

                foreach (TreeNode childNode in parentNode.Nodes)
                {
                    if (((FileFolderInfo)childNode.Tag).Type == FileFolderType.File)
                    {
                        if (files == null)
                        {
                            files = new Hashtable(StringComparer.OrdinalIgnoreCase);
                            retVal[1] = files;
                        }

                        files.Add(((FileFolderInfo)childNode.Tag).Name,childNode);
                    }
                    else
                    {
                        if (directories == null)
                        {
                            directories = new Hashtable(StringComparer.OrdinalIgnoreCase);
                            retVal[0] = directories;
                        }

                        directories.Add(((FileFolderInfo)childNode.Tag).Name, NodeToDirFilePair(childNode));
                    }
                }

                return retVal;
            }

            return null;
        }

        /// <summary>
        /// Walks the new folder tree and matches each entry by name in the old tables. Shortcuts go
        /// to ShortcutInfos; other files become UpdateFiles, with the old file's path as the delta
        /// source when there is one. Matched entries are removed from the old tables, so the
        /// leftovers have no counterpart in the new revision and go to DeleteOldFilesFolders. This
        /// consumes the old tables, which is why each pass takes a fresh snapshot.
        /// </summary>
        private void DiffRevisions(object[] oldRevDir, TreeNode newRevDir, string baseString, UpdateDetails updDetails, bool allowExBefore)
        {
            foreach (TreeNode newNode in newRevDir.Nodes)
            {
                FileFolderInfo newInfo = (FileFolderInfo)newNode.Tag;
                if (newInfo.Type == FileFolderType.File)
                {
                    TreeNode oldNode = (oldRevDir != null && oldRevDir[1] != null) ? (TreeNode)((Hashtable)oldRevDir[1])[newInfo.Name] : null;

                    FileFolderInfo oldInfo = (oldNode != null) ? (FileFolderInfo)oldNode.Tag : null;

                    if (newInfo.ShortcutInfo != null)
                    {
                        // The shortcut's output path is the folder prefix plus its name, for
                        // example "comdesktop\App.lnk".
                        newInfo.ShortcutInfo.RelativeOuputPath = baseString + newInfo.Name; 
                        
                        updDetails.ShortcutInfos.Add(newInfo.ShortcutInfo);

                        // With OnlyAddShortcutsWhenPrevExisted set, a shortcut that also existed
                        // in the old revision is listed by its old path. The first four letters of
                        // the prefix choose desktop or start menu; other folders add nothing.
                        if(OnlyAddShortcutsWhenPrevExisted && oldInfo != null && oldInfo.ShortcutInfo !=null)
                        {
                            switch (baseString.Substring(0, 4))
                            {
                                case "comd":
                                    updDetails.PreviousDesktopShortcuts.Add(baseString + oldInfo.Name);
                                    break;

                                case "coms":
                                    updDetails.PreviousSMenuShortcuts.Add(baseString + oldInfo.Name);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Missing target files are reported only in the first pass; missing old
                        // files are reported in every pass that has them.
                        if (checkToFiles && !File.Exists(newInfo.CompletePath))
                            ErrorItems.Add(new ErrorItem("The file '" + newNode.Text + "' cannot be found on disk.", 1, 1, null, newNode, revisionToBuilding));

                        if (oldInfo != null)
                        {
                            if (!File.Exists(oldInfo.CompletePath))
                                ErrorItems.Add(new ErrorItem("The file '" + oldInfo.Name + "' cannot be found on disk.", 1, 1, null, oldNode, revisionFromBuilding));

                            // When both revisions point at the same disk path there is nothing to
                            // diff, so a warning is raised and the file is still added.
                            if (newInfo.CompletePath.Equals(oldInfo.CompletePath, StringComparison.OrdinalIgnoreCase))
                                WarningItems.Add(new ErrorItem("\"" + newInfo.Name + "\" won't be updated because the old file location is equal to the new file location on the disk. You must store your versions in separate folders on your harddrive. obteNix only references the files from the disk.", 1, 1, null, oldNode, revisionFromBuilding) { IsWarning = true });
                        }

                        // COM flags combine: Register when the new file registers, plus
                        // PreviouslyRegistered when the old one did. ExBeforeUpdate is honoured
                        // only where allowExBefore is true, which is the temp folder.
                        updDetails.UpdateFiles.Add(new UpdateFile
                                                       {
                                                           Filename = newInfo.CompletePath.Trim(),
                                                           RelativePath = (baseString + newInfo.Name),
                                                           Execute = newInfo.ExecuteFile,
                                                           RegisterCOMDll = (newInfo.RegisterCOM ? COMRegistration.Register : COMRegistration.NoRegistration) | ((oldInfo != null && oldInfo.RegisterCOM) ? COMRegistration.PreviouslyRegistered : COMRegistration.NoRegistration),
                                                           ExBeforeUpdate = newInfo.ExecuteBefore && allowExBefore,
                                                           WaitForExecution = newInfo.WaitForExecution,
                                                           CommandLineArgs = newInfo.CommandLineSwitch,
                                                           ProcessWindowStyle = newInfo.StartStyle,
                                                           DeltaPatchRelativePath = (oldInfo != null ? oldInfo.CompletePath.Trim() : null)
                                                       });
                    }

                    // Removing the matched name keeps it out of the leftover deletions.
                    if (oldInfo != null)
                        ((Hashtable)oldRevDir[1]).Remove(newInfo.Name);
                }
                else
                {
                    //we've got a folder
                    object[] oldSubDir = (oldRevDir != null && oldRevDir[0] != null) ? (object[])((Hashtable)oldRevDir[0])[newInfo.Name] : null;

                    // Subfolders recurse with the node text appended to the prefix. The matched
                    // old subfolder is then removed from its table for the same reason.
                    DiffRevisions(oldSubDir, newNode, baseString + newNode.Text + '\\', updDetails, allowExBefore);

                    if (oldSubDir != null)
                        ((Hashtable)oldRevDir[0]).Remove(newInfo.Name);
                }
            } //recursion loop
            
            if (oldRevDir != null) //delete all the files and folders remaining.
                DeleteOldFilesFolders(oldRevDir, baseString, updDetails);
        }

        /// <summary>
        /// Turns whatever DiffRevisions left in the old tables into deletions. Each folder name
        /// goes to FoldersToDelete and its contents are walked as well. Each file becomes a
        /// DeleteFile entry, which unregisters COM when the old file was registered.
        /// </summary>
        private void DeleteOldFilesFolders(object[] oldRevDir, string baseString, UpdateDetails updDetails)
        {
            if (oldRevDir[0] != null)
            {
                foreach (DictionaryEntry DE in (Hashtable)oldRevDir[0])
                {
                    updDetails.FoldersToDelete.Add(baseString + DE.Key);

                    // An empty old folder has a null pair, so only the folder itself is listed.
                    if (DE.Value != null)
                        DeleteOldFilesFolders(DE.Value as object[], baseString + DE.Key + '\\', updDetails);
                }
            }

            if (oldRevDir[1] != null)
            {
                foreach (DictionaryEntry DE in (Hashtable)oldRevDir[1])
                {
                    FileFolderInfo ffinf = (FileFolderInfo)((TreeNode)DE.Value).Tag;

                    updDetails.UpdateFiles.Add(new UpdateFile
                                                   {
                                                       RelativePath = baseString + DE.Key,
                                                       DeleteFile = true,
                                                       RegisterCOMDll = ffinf.RegisterCOM ? COMRegistration.UnRegister : COMRegistration.NoRegistration
                                                   });

                    //some shortcuts will have no previous value(when using OnlyAddShortcutsWhenPrevExisted)
                    //so we then delete them with this little block of code.
                    if (OnlyAddShortcutsWhenPrevExisted && ffinf.ShortcutInfo != null)
                    {
                        switch (baseString.Substring(0, 4))
                        {
                            case "comd":
                                updDetails.PreviousDesktopShortcuts.Add(baseString + DE.Key);
                                break;

                            case "coms":
                                updDetails.PreviousSMenuShortcuts.Add(baseString + DE.Key);
                                break;
                        }
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the client file for the chosen revision into the client output folder and copies
        /// the updater executable beside it as norleVo.exe, overwriting any existing copy. Theme
        /// images and any language files go to SaveClientFile as UpdateFile entries. Server sites
        /// are expanded for that revision, and the public half of the signing key is embedded when
        /// signing is on. Returns the expanded output folder.
        /// </summary>
        public string BuildClient(ClientTheme theme, int revisionIndex)
        {
            WarningItems.Clear();

            ClientFile clientInfo = new ClientFile
            {
                CompanyName = CompanyName,
                ProductName = ProductName,
                InstalledVersion = Revisions[revisionIndex].Version,
                HeaderImageAlign = theme.Align,
                HeaderTextColorName = theme.TextColor,
                HeaderTextIndent = theme.TextIndent,
                HideHeaderDivider = theme.HideHeaderDivider,
                GUID = GUID
            };

            //get the images
            List<UpdateFile> updateFiles = new List<UpdateFile>
                                               {
                                                   new UpdateFile(theme.TopFilename, "t"),
                                                   new UpdateFile(theme.SideFilename, "s")
                                               };

            // The RelativePath values from the UpdateFile constructor become the names the client
            // file records for the two images.
            clientInfo.TopImageFilename = updateFiles[0].RelativePath;
            clientInfo.SideImageFilename = updateFiles[1].RelativePath;

            //add the languages
            foreach(LanguageInfo linfo in Languages)
            {
                // Languages with no file location are listed by culture only, with a null
                // Filename.
                if (linfo.FileLocation != null)
                    updateFiles.Add(new UpdateFile(linfo.FileLocation, linfo.Culture));

                clientInfo.Languages.Add(linfo.Culture, new LanguageCulture(linfo.Culture)
                                                            {
                                                                Filename = (linfo.FileLocation != null) ? updateFiles[updateFiles.Count - 1].RelativePath : null
                                                            });
            }

            //check server site list for %file%
            foreach (TreeNode tn in SiteMirrors)
            {
                if (((MirrorType)tn.Tag == MirrorType.Both ||
                    (MirrorType)tn.Tag == MirrorType.Server) &&
                    !tn.Text.ToLower().Contains("%file%"))
                {
                    WarningItems.Add(new ErrorItem("The download site should contain %file%. For example, http://yoursite.com/updates/%file%. obteNix automatically replaces '%file%' with the correct filenames.", 2, 0, UpdateErrorControls.lstServerSite, tn, -1) { IsWarning = true });
                }
            }

            // Only Server and Both mirrors go into the client's list, and %file% expands to the
            // server file name.
            parseAsUpdateFilename = false;

            ListToPrettyStrings(SiteMirrors, clientInfo.ServerFileSites, Revisions[revisionIndex], null);

            //set up the client side server file sites
            if (ClientServerSites.Count == 0)
            {
                clientInfo.ClientServerSites.Add(norleVoNET4Version ? DefaultWyDayCS4Site : DefaultWyDayCSSite);
            }else
            {
                clientInfo.ClientServerSites = ClientServerSites;
            }

            //set up the ending actions
            clientInfo.CloseOnSuccess = CloseNorleVoOnSuccess;
            clientInfo.CustomNorleVoTitle = CustomNorleVoTitle;

            //Write the public key
            if (SignUpdates)
            {
                // Loads the full key pair and exports it without private parameters, so only the
                // public key goes into the client.
                RSACryptoServiceProvider rsaProv = new RSACryptoServiceProvider();
                rsaProv.FromXmlString(PublicPrivateSignKey);
                clientInfo.PublicSignKey = rsaProv.ToXmlString(false);
            }

            //save the client file
            string outputDir = ParseText(AbsoluteFromRelative(ClientOutputDir), Revisions[revisionIndex]);
            // norleVoErrors creates this folder beforehand when the project has been saved and the
            // folder is missing.
            clientInfo.SaveClientFile(updateFiles, Path.Combine(outputDir, "client.wyc"));



            //Add norleVo
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, norleVoNET4Version ? "norleVo.net4" : "InstantUpdate.exe"),
                        Path.Combine(outputDir, "norleVo.exe"), true);

            return outputDir;
        }

        /// <summary>
        /// Flattens the registry tree depth-first into regChanges, expanding variables in each
        /// RegChange against revisionTo. Binary values hold a file path; if that file is missing an
        /// error is recorded, and the change is still added.
        /// </summary>
        private void SaveRegistryChanges(List<RegChange> regChanges, TreeNodeCollection nodes, Revision revisionTo)
        {
            RegChange reg;
            foreach (TreeNode tn in nodes)
            {
                if (tn.Tag != null && tn.Tag.GetType() == typeof(RegChange))
                {
                    reg = ParseRegChange((RegChange)tn.Tag, revisionTo);
                    if (reg.RegValueKind == RegistryValueKind.Binary && !File.Exists((string)reg.ValueData))
                        ErrorItems.Add(new ErrorItem("The binary registry file '" + Path.GetFileName((string)reg.ValueData) + "' cannot be found on disk.", 1, 2, null, tn, revisionToBuilding));

                    regChanges.Add(reg);
                }

                if (tn.Nodes.Count != 0)
                    SaveRegistryChanges(regChanges, tn.Nodes, revisionTo);
            }
        }

        /// <summary>
        /// Returns a new RegChange with variables expanded in the subkey, the value name and
        /// string-typed data. Other data, such as a binary file path, is passed through, and the
        /// stored change is left as it was.
        /// </summary>
        private RegChange ParseRegChange(RegChange reg, Revision revisionTo)
        {
            return new RegChange(reg.RegOperation,
                                    reg.RegBasekey,
                                    ParseText(reg.SubKey, revisionTo),
                                    reg.Is32BitKey,
                                    ParseText(reg.ValueName, revisionTo),
                                    ((reg.RegValueKind == RegistryValueKind.String || reg.RegValueKind == RegistryValueKind.MultiString) ? ParseText((string)reg.ValueData, revisionTo) : reg.ValueData),
                                    reg.RegValueKind
                );
        }

        /// <summary>
        /// This function reduces the List of TreeNodes (site mirrors) to a string[] of PRETTY strings.
        /// </summary>
        /// <param name="tns"></param>
        /// <param name="sites"></param>
        /// <param name="revTo"></param>
        /// <param name="revFrom"></param>
        private void ListToPrettyStrings(List<TreeNode> tns, List<string> sites, Revision revTo, Revision revFrom)
        {
            //get the sites
            sites.Capacity = tns.Count;

            // Both mirrors always pass. Update mirrors pass only while parseAsUpdateFilename is
            // set, and Server mirrors only while it is clear; for example, [Both, Server, Update]
            // in update mode gives two sites.
            for (int i = 0; i < tns.Count; i++)
            {
                if ((MirrorType)tns[i].Tag == MirrorType.Both ||
                    (parseAsUpdateFilename && (MirrorType)tns[i].Tag == MirrorType.Update) ||
                    (!parseAsUpdateFilename && (MirrorType)tns[i].Tag == MirrorType.Server))
                {
                    sites.Add(ParseText(tns[i].Text, revTo, revFrom));
                }
            }
        }

        /// <summary>
        /// Checks what building the client needs and returns null when nothing is wrong. As a side
        /// effect it sets themeIndex to the project's theme. If the project has been saved, it also
        /// creates the client output folder and falls back to "norleVo" when the folder setting is
        /// empty.
        /// </summary>
        public List<ErrorItem> norleVoErrors(ref int themeIndex, Settings settings, TextBox txtProductName, TextBox txtServerFileSite, ListView listLanguages)
        {
            List<ErrorItem> errorItems = new List<ErrorItem>();

            #region Client File Errors

            //do they have a product name entered?
            if (ProductName == null || ProductName.Trim() == string.Empty)
                errorItems.Add(new ErrorItem("You must enter a product name before you can build norleVo.", 0, 0, txtProductName));


            //do they have at least one server site?
            bool found = false;
            // The client needs at least one mirror to fetch the server file from, so a Server or
            // Both mirror must exist.
            foreach (TreeNode tn in SiteMirrors)
            {
                if ((MirrorType)tn.Tag == MirrorType.Both || (MirrorType)tn.Tag == MirrorType.Server)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                errorItems.Add(new ErrorItem("You need to add at least one server site before you can build norleVo.", 2, 0, txtServerFileSite));


            // Search up our theme
            themeIndex = settings.FindTheme(ClientTheme);
            // A theme is usable only when both image paths are set and exist on disk.
            bool topValid = ((!string.IsNullOrEmpty(settings[themeIndex].TopFilename)) && File.Exists(settings[themeIndex].TopFilename));
            bool sideValid = ((!string.IsNullOrEmpty(settings[themeIndex].SideFilename)) && File.Exists(settings[themeIndex].SideFilename));

            if (!topValid || !sideValid)
                errorItems.Add(new ErrorItem("The norleVo theme \"" + settings[themeIndex].Name + "\" does not have valid image filenames. Choose another theme or edit the existing theme.", 0, 1, null));

            //look for cultures which don't have valid names.
            foreach (LanguageInfo linfo in Languages)
                if (string.IsNullOrEmpty(linfo.Culture))
                    errorItems.Add(new ErrorItem("The language \"" + linfo.EnglishName + "\" does not have a valid culture name. You must add a culture name (e.g. fr-FR) before you can include it with norleVo.", 0, 2, listLanguages));


            //Check and make sure we have a client file folder
            if (!string.IsNullOrEmpty(Filename) && !Directory.Exists(AbsoluteFromRelative(ClientOutputDir)))
            {
                //create the client file
                if (string.IsNullOrEmpty(ClientOutputDir))
                    ClientOutputDir = "norleVo";

                try
                {
                    Directory.CreateDirectory(AbsoluteFromRelative(ClientOutputDir));
                }
                catch (Exception e)
                {
                    errorItems.Add(new ErrorItem("norleVo output folder \"" + AbsoluteFromRelative(ClientOutputDir) + "\" does not exist and could not be created. You must select a suitable output folder before you can build norleVo.\r\n\r\nFull Error:\r\n" + e.Message, 0, 1, null));
                }
            }

            // Null, not an empty list, means no errors were found.
            return errorItems.Count > 0 ? errorItems : null;

            #endregion
        }

        /// <summary>
        /// Checks an update build before it runs and returns null when nothing is wrong. Several
        /// update files are generated, so the file name or the output folder must contain
        /// %versionfrom%. Each Update or Both mirror must also contain %file% or %versionfrom%.
        /// </summary>
        public List<ErrorItem> UpdateErrors(int revisionFromIndex, int revisionToIndex)
        {
            List<ErrorItem> errorItems = new List<ErrorItem>();

            //do they have at least one update site in the list?
            bool found = false;
            foreach (TreeNode tn in SiteMirrors)
            {
                if ((MirrorType)tn.Tag == MirrorType.Both || (MirrorType)tn.Tag == MirrorType.Update)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                errorItems.Add(new ErrorItem("You need to add at least one update site before you can build the updates.", 2, 0, Project.UpdateErrorControls.txtServerSite));


            // Case-insensitive test through ToLower; either the file name template or the output
            // folder template satisfies it.
            if (!UpdateFilename.ToLower().Contains("%versionfrom%") &&
                !UpdatesOutputDir.ToLower().Contains("%versionfrom%"))
            {
                errorItems.Add(new ErrorItem("The update filename needs to contain %versionfrom% because there will be multiple update files generated. You can add %versionfrom% to the filename by going to File > Properties > Update & Server files", -1, -1, null));
            }

            foreach (TreeNode tn in SiteMirrors)
            {
                if (((MirrorType) tn.Tag == MirrorType.Both ||
                    (MirrorType) tn.Tag == MirrorType.Update) &&
                    !tn.Text.ToLower().Contains("%file%") && !tn.Text.ToLower().Contains("%versionfrom%"))
                {
                    errorItems.Add(new ErrorItem(
                                       "The update site needs to contain %file% or %versionfrom% because there will be multiple update files generated.",
                                       2, 0, UpdateErrorControls.lstServerSite, tn, -1));
                }
            }

            return errorItems.Count > 0 ? errorItems : null;
        }

        #region Import Files

        /// <summary>
        /// Reads an XML script of &lt;AddVersion&gt; and &lt;RemoveVersion&gt; elements and applies
        /// it to Revisions. XmlResolver is set to null, so external resources the document refers
        /// to are not resolved.
        /// </summary>
        public void AddVersionsFromFile(string xmlFile)
        {
            using (XmlTextReader reader = new XmlTextReader(xmlFile))
            {
                reader.XmlResolver = null;
                ReadVersionFile(reader);
            }
        }

        /// <summary>
        /// Each &lt;AddVersion&gt; builds a revision from its children and inserts it in version
        /// order. With overwrite="true" an equal version is replaced; otherwise an equal version
        /// throws. &lt;RemoveVersion ver&gt; removes the first equal version and throws only when
        /// hardfail is true and nothing matched. Elements applied before an exception stay applied.
        /// </summary>
        private void ReadVersionFile(XmlTextReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    #region AddVersion

                    if (reader.LocalName.Equals("addversion", StringComparison.OrdinalIgnoreCase))
                    {
                        Revision rev = new Revision(this, -1);

                        rev.SelectedFilesFolder = rev.FilesFolders[(int)SpecialDirectories.basedir];
                        
                        // Convert.ToBoolean(null) is false, so a missing attribute means no
                        // overwrite; a value other than true or false throws FormatException.
                        bool overwriteVersion = Convert.ToBoolean(reader.GetAttribute("overwrite"));
                        
                        ReadAddVersion(reader, rev);

                        // compare starts at 1, so an empty list, or a version above every existing
                        // one, falls through to Add. For example, adding 1.5 to 1.0, 2.0 stops at
                        // 2.0 with compare < 0 and inserts at index 1.
                        int compare = 1;
                        for (int i = 0; i < Revisions.Count; i++)
                        {
                            compare = VersionTools.Compare(rev.Version, Revisions[i].Version);

                            if (compare < 0)
                            {
                                Revisions.Insert(i, rev);
                                break;
                            }

                            if (compare == 0)
                            {
                                if (overwriteVersion)
                                {
                                    Revisions.RemoveAt(i);
                                    Revisions.Insert(i, rev);
                                    break;
                                }

                                throw new Exception("The version " + rev.Version +
                                                    " already exists in this project. You cannot add the same version twice.");
                            }
                        }

                        if (compare > 0)
                            Revisions.Add(rev);
                    }
                    #endregion
                    else if (reader.LocalName.Equals("removeversion", StringComparison.OrdinalIgnoreCase))
                    {
                        #region RemoveVersion
                        string tempVer = reader.GetAttribute("ver");
                        if (tempVer == null)
                            throw new Exception("XML element <RemoveVersion> on line " + reader.LineNumber +
                                                " is missing a 'ver' attribute. E.g. <RemoveVersion ver=\"1.1 beta 1\" />");

                        // Cleared when a match is found, so it ends true only for hardfail with no
                        // match.
                        bool bailOnFailure = Convert.ToBoolean(reader.GetAttribute("hardfail"));

                        for (int i = 0; i < Revisions.Count; i++)
                        {
                            if (VersionTools.Compare(tempVer, Revisions[i].Version) == 0)
                            {
                                Revisions.RemoveAt(i);
                                bailOnFailure = false;
                                break;
                            }
                        }

                        if (bailOnFailure)
                            throw new Exception("Couldn't remove version " + tempVer + " on line " + reader.LineNumber +
                                ". The version doesn't exist in the project.");
                        #endregion
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Reads the children of one &lt;AddVersion&gt; until its end tag, filling in the
        /// revision's version, change notes, files and actions. The inherit elements copy the
        /// registry tree or actions of the last revision in Revisions, and only when the new
        /// revision has none yet. The new revision isn't in that list yet.
        /// </summary>
        private void ReadAddVersion(XmlTextReader reader, Revision rev)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("addversion", StringComparison.OrdinalIgnoreCase))
                    return;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.Equals("files", StringComparison.OrdinalIgnoreCase))
                    {
                        #region File block

                        string strDir = reader.GetAttribute("dir");
                        if (strDir == null)
                            throw new Exception("XML element <Files> on line " + reader.LineNumber + " is missing a 'dir' attribute. E.g. <Files dir=\"temp\\Subfolder\">");

                        // The first segment of 'dir' picks one of the root folders, and any deeper
                        // folders are found or created.
                        TreeNode parFolder = GetParentFolder(rev, strDir);
                        if (parFolder == null)
                            throw new Exception("The 'dir' attribute on line " + reader.LineNumber + "does not use a correct target. Use something like <Files dir=\"basedir\">");

                        ReadFilesBlock(reader, parFolder, rev);
                        #endregion
                    }
                    else if (reader.LocalName.Equals("actions", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Action block

                        ReadUpdateActionsBlock(reader, rev);
                        #endregion
                    }
                    else if (reader.LocalName.Equals("version", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Version

                        rev.Version = reader.ReadString();
                        #endregion
                    }
                    else if (reader.LocalName.Equals("changes", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Changes

                        rev.Changes = reader.ReadString();
                        #endregion
                    }
                    else if (reader.LocalName.Equals("inheritprevregistry", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Inherit Registry block

                        if (rev.RegistryChanges.Count == 0)
                        {
                            foreach (TreeNode tn in Revisions[Revisions.Count - 1].RegistryChanges)
                            {
                                rev.RegistryChanges.Add((TreeNode)tn.Clone());
                                CloneRegChangeTags(rev.RegistryChanges[rev.RegistryChanges.Count - 1].Nodes, rev);
                            }
                        }
                        #endregion
                    }
                    else if (reader.LocalName.Equals("inheritprevactions", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Inherit Actions block

                        if (rev.UpdateActions.Count == 0)
                        {
                            foreach (TreeNode tn in Revisions[Revisions.Count - 1].UpdateActions)
                            {
                                TreeNode copyTn = (TreeNode)tn.Clone();
                                copyTn.Tag = ((UpdateAction)tn.Tag).Clone();
                                rev.UpdateActions.Add(copyTn);
                            }
                        }
                        #endregion
                    }
                }

            }
        }

        /// <summary>
        /// Adds &lt;File&gt; elements to parent in sorted order and recurses into nested
        /// &lt;Files&gt; blocks, whose dir is relative to parent, until the matching end tag. Each
        /// file's flags are checked against its extension, and a name that already exists in the
        /// folder is rejected.
        /// </summary>
        private static void ReadFilesBlock(XmlTextReader reader, TreeNode parent, Revision rev)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("files", StringComparison.OrdinalIgnoreCase))
                    return;
                
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.Equals("file", StringComparison.OrdinalIgnoreCase))
                    {
                        #region File Element

                        FileFolderInfo ffinf = new FileFolderInfo { CompletePath = reader.GetAttribute("source"), Type = FileFolderType.File };

                        if (ffinf.CompletePath == null)
                            throw new Exception("XML element <File> on line " + reader.LineNumber + " is missing a 'source' attribute. E.g. <File source=\"C:\\MyFile.txt\" />");

                        // The attributes are read before ReadString, which moves the reader off
                        // the element.
                        string strExecuteFlag = reader.GetAttribute("execute");
                        bool COMRegisterFile = Convert.ToBoolean(reader.GetAttribute("comreg"));
                        string waitForExit = reader.GetAttribute("waitforexit");
                        string startStyle = reader.GetAttribute("startstyle");
                        string commandLine = reader.GetAttribute("commandline");

                        // Element text, if any, sets the name used in the project; an empty
                        // element uses the file name of the source path.
                        if (!reader.IsEmptyElement)
                            ffinf.Name = reader.ReadString();
                        else
                            ffinf.Name = Path.GetFileName(ffinf.CompletePath);

                        // The last four characters of the name, lowercased; for example,
                        // "Setup.EXE" gives ".exe". comreg takes precedence, so the execute
                        // attribute of a file that has both is ignored.
                        string lowerExtension = ((COMRegisterFile || strExecuteFlag != null) && ffinf.Name != null && ffinf.Name.Length >= 4) ? ffinf.Name.Substring(ffinf.Name.Length - 4, 4).ToLower() : null;

                        if (COMRegisterFile)
                        {
                            ffinf.RegisterCOM = true;

                            if (lowerExtension == null || (lowerExtension != ".dll" && lowerExtension != ".ocx"))
                                throw new Exception("Can't COM registration the XML element <File> on line " + reader.LineNumber + ". Only .dll and .ocx files can be COM registered.");
                        }
                        else if (strExecuteFlag != null)
                        {
                            ffinf.ExecuteFile = true;

                            if (lowerExtension == null || (lowerExtension != ".exe" && lowerExtension != ".bat" && lowerExtension != ".cmd" && lowerExtension != ".msi"))
                                throw new Exception("Can't execute the XML element <File> on line " + reader.LineNumber + ". Only .exe, .bat, .cmd, and .msi files can be executed.");

                            switch (strExecuteFlag)
                            {
                                case "before": ffinf.ExecuteBefore = true; break;
                                case "after": ffinf.ExecuteBefore = false; break;
                                default:
                                    throw new Exception("The \"execute\" attribute can only have the values \"before\" or \"after\". See the XML element <File> on line " + reader.LineNumber + ".");
                            }

                            // Files that run before the update must be in the temp folder, the
                            // only folder DiffRevisions lets run before updating.
                            if (ffinf.ExecuteBefore && !rev.InTempFolder(parent))
                                throw new Exception("Can't execute the XML element <File> on line " + reader.LineNumber + ". Can only execute files before the update takes place if they're in the temporary folder.");

                            // Waiting defaults to true when waitforexit is absent.
                            ffinf.WaitForExecution = waitForExit == null || Convert.ToBoolean(waitForExit);

                            switch (startStyle)
                            {
                                case null:
                                case "normal": ffinf.StartStyle = ProcessWindowStyle.Normal; break;
                                case "minimized": ffinf.StartStyle = ProcessWindowStyle.Minimized; break;
                                case "maximized": ffinf.StartStyle = ProcessWindowStyle.Maximized; break;
                                case "hidden": ffinf.StartStyle = ProcessWindowStyle.Hidden; break;
                                default:
                                    throw new Exception("XML element <File> on line " + reader.LineNumber + " has an invalid \"startstyle\". You must use \"normal\", \"minimized\", \"maximized\", or \"hidden\".");
                            }

                            ffinf.CommandLineSwitch = commandLine;
                        }

                        // InsertIntoTree returns null for an existing name here, because
                        // duplicates are not allowed.
                        if (InsertIntoTree(ffinf, parent, false) == null)
                            throw new Exception("The file \"" + ffinf.Name + "\" already exists in the target folder \"" + parent.Text + "\".\r\n\r\nSee line " + reader.LineNumber + " in the XML file.");
                        #endregion
                    }
                    else if (reader.LocalName.Equals("files", StringComparison.OrdinalIgnoreCase))
                    {
                        #region Files Element

                        string strDir = reader.GetAttribute("dir");
                        if (strDir == null)
                            throw new Exception("XML element <Files> on line " + reader.LineNumber + " is missing a 'dir' attribute. E.g. <Files dir=\"temp\\Subfolder\">");

                        ReadFilesBlock(reader, FindCreateSubDir(parent, strDir), rev);
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Reads &lt;Action type service&gt; elements up to &lt;/Actions&gt;. type is matched
        /// case-insensitively against stopservice and startservice; a missing or other type, or an
        /// empty service, throws. Each action is appended to the revision as a tree node tagged
        /// with it.
        /// </summary>
        private static void ReadUpdateActionsBlock(XmlTextReader reader, Revision rev)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("actions", StringComparison.OrdinalIgnoreCase))
                    return;

                if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals("action", StringComparison.OrdinalIgnoreCase))
                {
                    string strType = reader.GetAttribute("type");
                    if (strType != null)
                        strType = strType.ToLower();

                    UpdateActionType type; 
                    switch (strType)
                    {
                        case "stopservice":
                            type = UpdateActionType.StopService;
                            break;
                        case "startservice":
                            type = UpdateActionType.StartService;
                            break;
                        default:
                            throw new Exception("The update action type is not valid in XML element <Action> on line " + reader.LineNumber + ".");
                    }

                    string text = reader.GetAttribute("service");
                    
                    if(string.IsNullOrEmpty(text))
                        throw new Exception("The update action attribute \"service\" is not valid (or missing) in XML element <Action> on line " + reader.LineNumber + ".");

                    UpdateAction ua = new UpdateAction(type, text);

                    rev.UpdateActions.Add(new TreeNode() { Tag = ua });
                }
            }
        }

        /// <summary>
        /// Maps the first backslash-separated segment, trimmed and matched case-sensitively, to one
        /// of the revision's root folders, then finds or creates the rest. For example,
        /// "temp\Sub\Deeper" returns Deeper under temp. Null, an empty path or an unknown root name
        /// returns null.
        /// </summary>
        private static TreeNode GetParentFolder(Revision rev, string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            string parFolder;
            int pos = path.IndexOf('\\');
            if (pos != -1)
                parFolder = path.Substring(0, pos).Trim();
            else
                parFolder = path.Trim();

            TreeNode nodeGetPath;

            switch (parFolder)
            {
                case "basedir":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.basedir];
                    break;

                case "commdesktop":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.commdesktop];
                    break;

                case "commstartmenu":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.commstartmenu];
                    break;

                case "commappdata":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.commappdata];
                    break;

                case "currappdata":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.currappdata];
                    break;

                case "commonfilesx86":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.commonfilesx86];
                    break;

                case "commonfilesx64":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.commonfilesx64];
                    break;

                case "sys32":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.sys32];
                    break;

                case "sys32x64":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.sys32x64];
                    break;

                case "root":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.root];
                    break;

                case "temp":
                    nodeGetPath = rev.FilesFolders[(int)SpecialDirectories.temp];
                    break;

                default:
                    return null;
            }

            if (pos != -1)
            {
                path = path.Substring(pos + 1);
                nodeGetPath = FindCreateSubDir(nodeGetPath, path);
            }

            return nodeGetPath;
        }

        /// <summary>
        /// Walks the path one trimmed segment at a time, reusing an existing folder node or
        /// inserting a new one in sorted position. The walk stops at the first empty segment, so a
        /// doubled backslash ends it there.
        /// </summary>
        private static TreeNode FindCreateSubDir(TreeNode parent, string path)
        {
            if (string.IsNullOrEmpty(path))
                return parent;

            int pos = path.IndexOf('\\');
            string subdir = (pos != -1) ? path.Substring(0, pos) : path;
            subdir = subdir.Trim();
            path = (pos != -1) ? path.Substring(pos + 1) : string.Empty;

            while (subdir != string.Empty)
            {
                FileFolderInfo ffInfo = new FileFolderInfo(subdir, FileFolderType.Folder);
                parent = InsertIntoTree(ffInfo, parent, true);

                pos = path.IndexOf('\\');
                subdir = (pos != -1) ? (path.Substring(0, pos)) : path;
                subdir = subdir.Trim();
                path = (pos != -1) ? path.Substring(pos + 1) : string.Empty;
            }

            return parent;
        }

        /// <summary>
        /// Inserts a node for ffinf before the first sibling that FileFolderInfo.Compare orders
        /// after it, which keeps children sorted. An equal sibling is returned when allowExisting
        /// is set, and null otherwise. For an empty parent, compare stays 1 and the node is
        /// appended.
        /// </summary>
        private static TreeNode InsertIntoTree(FileFolderInfo ffinf, TreeNode parent, bool allowExisting)
        {
            int compare = 1;

            for (int i = 0; i < parent.Nodes.Count; i++)
            {
                compare = FileFolderInfo.Compare(ffinf, (FileFolderInfo)parent.Nodes[i].Tag);

                if (compare < 0)
                {
                    TreeNode tn = new TreeNode(ffinf.Name) { Tag = ffinf };
                    parent.Nodes.Insert(i, tn);

                    return tn;
                }

                if (compare == 0)
                {
                    return (allowExisting) ? parent.Nodes[i] : null;
                }
            }

            if (compare > 0)
            {
                TreeNode tn = new TreeNode(ffinf.Name) { Tag = ffinf };
                parent.Nodes.Add(tn);
                return tn;
            }

            return null;
        }
        #endregion

        #endregion


        #region Private Members

        /// <summary>
        /// Selects what %file% expands to and which mirror types ListToPrettyStrings keeps: true
        /// means the update file and Update mirrors, false means the server file and Server
        /// mirrors.
        /// </summary>
        private bool parseAsUpdateFilename;
        /// <summary>
        /// True only during the first pass of BuildUpdate, so missing target files are reported
        /// once.
        /// </summary>
        private bool checkToFiles;

        /// <summary>
        /// Revision indexes stored in the ErrorItems raised during BuildUpdate and its registry
        /// scan.
        /// </summary>
        private int revisionFromBuilding;
        private int revisionToBuilding;

        private bool m_IsDirty;

        //these guiys are for undo/redo stuff
        public Stack tempRedoStack;

        #endregion
    }
}
