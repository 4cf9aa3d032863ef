/*
 * Edits a project's registry changes, FTP upload sites and update files and folders, and uploads
 * the files of the last build to every site. The constructor loads the settings and languages,
 * builds the controls and then calls LoadProject, which makes the Project around treeRegistry and
 * fills the three trees from its lists; that order matters because the Project needs treeRegistry
 * to exist. Edits go through CurrentProject and CurrentRevision, which keep the draft field values
 * and the undo records. CurrentProject.CanAddToUndoRedo is shared state: while it is false, field
 * handlers don't write back and selecting a registry node doesn't auto-apply an edit. Uploads run
 * FileUploader on a background thread that reports through UploadProgress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Drawing.Design;
using Microsoft.Win32;
using norleVo.Common;
using obteNix.Properties;

namespace obteNix
{
    public partial class frmMain : Form
    {
        private wyDay.Controls.ReplaceResult replaceFolderResult;
        private wyDay.Controls.ReplaceResult replaceFileResult;

        /// <summary>
        /// Set by IsDraggingFiles when a tree or shell drag enters or a folder drag starts; cleared
        /// when a folder drag ends or unsupported data enters.
        /// </summary>
        private bool isDraggingFiles;

        /// <summary>
        /// Node last under the pointer during a drag, so DragOver redraws the insertion mark and
        /// drop text only when the pointer reaches a new node; DragLeave, DragDrop and every
        /// rejected DragOver reset it to null so the next valid node always redraws.
        /// </summary>
        private TreeNode previousDragOver;

        private bool treeFilesSelectionChanging;
        private bool treeFilesKeyDownAlreadyCalled;
        private bool fillingFileInfo;

        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton newToolbarButton;
        private ToolStripButton openToolbarButton;
        private ToolStripButton saveToolbarButton;
        private TextBox txtChanges;
        private Label label4;
        private Label label3;
        private wyDay.Controls.PromptedTextBox txtFTPAddress;
        private VistaApi.ListView listFTP;
        private Label lblFTPAddress;
        private wyDay.Controls.PromptedTextBox txtFTPDirectory;
        private Button btnFTPConnect;
        private TextBox txtFTPUsername;
        private Label lblFTPUser;
        private Label lblFTPPass;
        private TextBox txtFTPPassword;
        private Button btnFTPUp;
        private Button btnNewFTPUploadSite;
        private VistaApi.TreeView lstFTPUploadSites;
        private TextBox txtProductName;
        private TextBox txtCompanyName;
        private Label label2;
        private Label label1;
        private wyDay.Controls.FocusContainer panFileExtended;
        private CheckBox chkExecuteFile;
        private TextBox txtFandF_Switches;
        private TextBox txtFandF_LocalPath;
        private wyDay.Controls.FilenameTextBox txtFandF_Filename;
        private Label lblFandF_LocalPath;
        private Label lblCommandLineSwitches;
        private Label lblFandF_Filename;
        private Button btnAddFolder;
        private Button btnAddFiles;
        private RadioButton radioAfterUpdate;
        private RadioButton radioBeforeUpdate;
        private Button btnNewFolder;
        private Button btnBuildUpdate;
        private Button btnRemoveFileFolder;
        private Label lblSideImg;
        private Label lblTopImg;
        private ComboBox cmbThemes;
        private Button btnBrowseTopImg;
        private Button btnBrowseSideImg;
        private Button btnEditFTPUploadSite;
        private Button btnAddFTPUploadSite;
        private Button btnRemoveFTPUploadSite;
        private Button btnDiscardFTPUploadSite;
        private Button btnFTPNewFolder;
        private Button btnAddServerSite;
        private wyDay.Controls.SlimBox grpFTP;
        private Button btnDownServerSite;
        private Button btnUpServerSite;
        private Button btnRemoveServerSite;
        private VistaApi.TreeView lstServerSiteMirrors;
        private wyDay.Controls.TitleLabel lblUpdateDesignerTitle;
        private Label lblStatusUpload;
        private wyDay.Controls.IupToolbox designerToolbox;
        private wyDay.Controls.Windows7ProgressBar progress;
        private Label lblFTPDir;
        private VistaApi.TreeView treeFiles;
        private wyDay.Controls.StatusPanel statusPanel;
        private Button btnStatusHide;
        private Button btnStatusDetails;
        private Button btnCancelWorkQue;
        private wyDay.Controls.SplitButton btnUploadFiles;
        private wyDay.Controls.PromptedTextBox txtServerFileSite;
        private norleVo.Common.OverlayPreview overlayHeader;
        private norleVo.Common.OverlayPreview overlayWelcome;
        private Label lblThemeChoose;
        private Button btnNewTheme;
        private ComboBox cmbHeaderAlign;
        private Label lblHeaderAlign;
        private Label lblThemeName;
        private TextBox txtThemeName;
        private wyDay.Controls.PromptedTextBox txtTopImg;
        private wyDay.Controls.PromptedTextBox txtSideImg;
        private Button btnDiscardTheme;
        private Button btnAddApplyTheme;
        private wyDay.Controls.SlimBox grpNewTheme;
        private Label lblHeaderTextIndent;
        private wyDay.Controls.NumericFilterTextBox txtHeaderTextIndent;
        private Label lblHeaderTextColor;
        private ComboBox cmbHeaderTextColor;
        private wyDay.Controls.PromptedTextBox txtCurrentVersion;
        private CheckBox chkWaitForExecution;
        private Button btnEditTheme;
        private Button btnRemoveTheme;
        private wyDay.Controls.HistoryList ProjectHistoryList;
        private wyDay.Controls.HistoryItem btnOpenProject;
        private wyDay.Controls.HistoryItem btnNewProject;
        private wyDay.Controls.TabStrip ProjectsTabStrip;
        private wyDay.Controls.FocusContainer panGeneralInfo;
        private wyDay.Controls.FocusContainer pageStart;
        private wyDay.Controls.FocusContainer panUploadFiles;
        private wyDay.Controls.FocusContainer panClientTheme;
        private wyDay.Controls.FocusContainer panUpdateFilesFolders;
        private wyDay.Controls.FocusContainer panNewUpdateInfo;
        private wyDay.Controls.FocusContainer panClientLanguage;
        private wyDay.Controls.FocusContainer panBuild;
        private wyDay.Controls.FocusContainer panRegistry;
        private wyDay.Controls.FocusContainer pageDesigner;
        private wyDay.Controls.FocusContainer panSites;
        private Button btnRemoveLanguage;
        private Button btnEditLanguage;
        private Button btnNewLanguage;
        private wyDay.Controls.FocusContainer panTranslationButtons;
        private wyDay.Controls.FocusContainer panTranslationTop;
        private Label lblLangEngName;
        private wyDay.Controls.PromptedTextBox txtLangEngName;
        private wyDay.Controls.PromptedTextBox txtLangNativeName;
        private Label lblLangNativeName;
        private Button btnDiscardLangTemp;
        private Button btnApplyLangTemp;
        private wyDay.Controls.FocusContainer panTranslationFields;
        private TextBox txtErrorSelfUpdateT;
        private TextBox txtErrorSelfUpdate;
        private TextBox txtErrorAdminT;
        private TextBox txtErrorAdmin;
        private TextBox txtErrorGeneralT;
        private TextBox txtErrorGeneral;
        private TextBox txtErrorDownloadT;
        private TextBox txtErrorDownload;
        private TextBox txtErrorServerT;
        private TextBox txtErrorServer;
        private TextBox txtCancelTitleT;
        private TextBox txtCancelTitle;
        private TextBox txtLangNextT;
        private TextBox txtLangNext;
        private TextBox txtSelfUpdateT;
        private TextBox txtSelfUpdate;
        private TextBox txtDownSelfUpdateT;
        private TextBox txtDownSelfUpdate;
        private TextBox txtUninstallRegistryT;
        private TextBox txtUninstallRegistry;
        private TextBox txtUninstallFilesT;
        private TextBox txtUninstallFiles;
        private TextBox txtUninstallSubtitleT;
        private TextBox txtUninstallSubtitle;
        private TextBox txtUninstallTitleT;
        private TextBox txtUninstallTitle;
        private TextBox txtUninstallContentT;
        private TextBox txtUninstallContent;
        private Label lblLangUninstall;
        private TextBox txtErrorTitleT;
        private TextBox txtErrorTitle;
        private Label lblLangError;
        private TextBox txtAlreadyTitleT;
        private TextBox txtAlreadyTitle;
        private TextBox txtAlreadyContentT;
        private TextBox txtAlreadyContent;
        private Label lblLangAlready;
        private TextBox txtFinishBottomT;
        private TextBox txtFinishBottom;
        private TextBox txtSuccessTitleT;
        private TextBox txtSuccessTitle;
        private TextBox txtSuccessContentT;
        private TextBox txtSuccessContent;
        private Label lblLangSuccess;
        private TextBox txtRemovingTempFilesT;
        private TextBox txtRemovingTempFiles;
        private TextBox txtOptimizingT;
        private TextBox txtOptimizing;
        private TextBox txtUpdatingRegistryT;
        private TextBox txtUpdatingRegistry;
        private TextBox txtUpdatingFilesT;
        private TextBox txtUpdatingFiles;
        private TextBox txtExecutingT;
        private TextBox txtExecuting;
        private TextBox txtClosingProcessesT;
        private TextBox txtClosingProcesses;
        private TextBox txtExtractingT;
        private TextBox txtExtracting;
        private TextBox txtDownloadingT;
        private TextBox txtDownloading;
        private TextBox txtUpdatingSubtitleT;
        private TextBox txtUpdatingSubtitle;
        private TextBox txtUpdatingTitleT;
        private TextBox txtUpdatingTitle;
        private TextBox txtUpdatingContentT;
        private TextBox txtUpdatingContent;
        private Label lblLangDown;
        private TextBox txtUpdateInfoBottT;
        private TextBox txtUpdateInfoBott;
        private TextBox txtUpdateInfoSubtitleT;
        private TextBox txtUpdateInfoSubtitle;
        private TextBox txtUpdateInfoTitleT;
        private TextBox txtUpdateInfoTitle;
        private TextBox txtUpdateInfoContentT;
        private TextBox txtUpdateInfoContent;
        private Label lblLangUpdateInf;
        private TextBox txtCheckingSubtitleT;
        private TextBox txtCheckingSubtitle;
        private TextBox txtCheckingTitleT;
        private TextBox txtCheckingTitle;
        private TextBox txtCheckingContentT;
        private TextBox txtCheckingContent;
        private Label lblLangChecking;
        private TextBox txtProcCancelT;
        private TextBox txtProcCancel;
        private TextBox txtProcCloseAllT;
        private TextBox txtProcCloseAll;
        private TextBox txtProcCloseT;
        private TextBox txtProcClose;
        private TextBox txtProcessTitleT;
        private TextBox txtProcessTitle;
        private TextBox txtProcessContentT;
        private TextBox txtProcessContent;
        private Label lblLangProcesses;
        private Label lblLangCancel;
        private TextBox txtLangCancelT;
        private TextBox txtLangCancel;
        private TextBox txtLangFinishT;
        private TextBox txtLangFinish;
        private TextBox txtLangUpdateBtnT;
        private TextBox txtLangUpdateBtn;
        private Label lblLangButtons;
        private TextBox txtCancelContentT;
        private TextBox txtCancelContent;
        private Label lblBottoms;
        private ColumnHeader colFilename;
        private ColumnHeader colModified;
        private wyDay.Controls.VistaMenu vistaMenu;
        private MainMenu mainMenu;
        private MenuItem mnuFile;
        private MenuItem mnuNewProject;
        private MenuItem mnuOpenProject;
        private MenuItem mnuCloseProject;
        private MenuItem menuItem14;
        private MenuItem mnuSave;
        private MenuItem menuItem16;
        private MenuItem mnuExit;
        private MenuItem mnuEdit;
        private MenuItem mnuUndo;
        private MenuItem mnuRedo;
        private MenuItem mnuProperties;
        private MenuItem mnuHelp;
        private MenuItem mnuCheckUpdates;
        private MenuItem menuItem10;
        private MenuItem mnuOnlineHelp;
        private MenuItem mnuAbout;
        private ContextMenu mnuUpload;
        private MenuItem mnuUploadBoth;
        private MenuItem mnuUploadUpdate;
        private MenuItem mnuUploadServer;
        private ContextMenu mnuRegistry;
        private MenuItem mnuNewRegistry;
        private MenuItem mnuEditRegistry;
        private MenuItem menuItem2;
        private MenuItem mnuExpandSubkey;
        private MenuItem menuItem3;
        private MenuItem mnuRemoveReg;
        private ContextMenu mnuSites;
        private MenuItem mnuAddNewSite;
        private MenuItem mnuEditSite;
        private MenuItem menuItem4;
        private MenuItem mnuRemoveSite;
        private ContextMenu mnuTreeFiles;
        private MenuItem mnuRenameFile;
        private MenuItem mnuAddFiles;
        private MenuItem mnuAddFolder;
        private MenuItem mnuNewFolder;
        private MenuItem menuItem5;
        private MenuItem mnuRemoveFile;
        private wyDay.Controls.TabStrip RevisionsTabStrip;
        private ContainerControl pageContainer;
        private wyDay.Controls.MLLabel lblServerDescr;
        private MenuItem mnuSerialNumber;
        private MenuItem menuItem6;
        private MenuItem mnuTools;
        private MenuItem mnuDesignerOptions;
        private Panel panelContainsAll;
        private Label lblHeaderTitle;
        private CheckBox chkThemeHideHeaderDiv;
        private Label lblFTPConnectedAs;
        private Button btnFTPDisconnect;
        private wyDay.Controls.ChoiceLabel cmbVersionUpdateFrom;
        private wyDay.Controls.ChoiceLabel cmbVersionUpdateTo;
        private MenuItem mnuCreateShortcut;
        private wyDay.Controls.FocusContainer panShortcutInfo;
        private Button btnShortcutMoreLess;
        private Label lblShortcutDescription;
        private Label lblShortcutWindowStyle;
        private Label lblShortcutWorkingDir;
        private ComboBox cmbShortcutWindowStyle;
        private TextBox txtShortcutDescription;
        private TextBox txtShortcutWorkingDir;
        private ContextMenu mnuRevision;
        private MenuItem mnuAddNewVersion;
        private MenuItem mnuRemoveVerison;
        private TextBox txtNoUpdateTitleT;
        private TextBox txtNoUpdateTitle;
        private TextBox txtNoUpdateContentT;
        private TextBox txtNoUpdateContent;
        private Label lblLangNoUpdate;
        private wyDay.Controls.LinkLabel2 linkOpenClientFolder;
        private Label lblUpdateStatus;
        private wyDay.Controls.LinkLabel2 linkOpenUpdateFolder;
        private wyDay.Controls.RoundBox boxProfInfo;
        private wyDay.Controls.LinkLabel2 linkEnterProductKey;
        private wyDay.Controls.LinkLabel2 linkBuynorleVo;
        private wyDay.Controls.LinkLabel2 linkLearnnorleVo;
        private TextBox txtErrorLogOffT;
        private TextBox txtErrorLogOff;
        private wyDay.Controls.PromptedTextBox txtLangCultureName;
        private Label lblLangCultureName;
        private VistaApi.ListView listLanguages;
        private ColumnHeader colLangEngName;
        private wyDay.Controls.SlimBox panTranslationName;
        private Label label5;
        private wyDay.Controls.LinkLabel2 linkCultureName;
        private Label lblLanguage;
        private ColumnHeader colLangName;
        private ColumnHeader colLangCulture;
        private ContextMenu mnuLanguages;
        private MenuItem mnuAddLanguage;
        private MenuItem mnuEditLanguage;
        private MenuItem mnuDeleteLanguage;
        private MenuItem menuItem1;
        private wyDay.Controls.MLLabel lblBuildUpdateDescr;
        private wyDay.Controls.TitleLabel lblBuildUpdatesTitle;
        private MenuItem mnuSitesSep;
        private MenuItem mnuBothServerUpdate;
        private MenuItem mnuJustServer;
        private MenuItem mnuJustUpdate;
        private TextBox txtRollbackRegT;
        private TextBox txtRollbackReg;
        private TextBox txtRollbackFilesT;
        private TextBox txtRollbackFiles;
        private wyDay.Controls.LinkLabel2 lblTitleChangedClient;
        private wyDay.Controls.LinkLabel2 lblTitleRebuildnorleVo;
        private Label lblClientStatus;
        private wyDay.Controls.ChoiceLabel cmbBuildnorleVoDescr;
        private TextBox txtLangShowDetailsT;
        private TextBox txtLangShowDetails;
        private wyDay.Controls.AutomaticUpdater automaticUpdater;
        private MenuItem mnuVideoIntro;
        private wyDay.Controls.LinkLabel2 linkWatchVideoNow;
        private Label label10;
        private Label label9;
        private Label label7;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private ComboBox cmbExecuteStartStyle;
        private Label lblExecuteStartStyle;
        private TextBox txtFilesInUseTitleT;
        private TextBox txtFilesInUseTitle;
        private TextBox txtFilesInUseContentT;
        private TextBox txtFilesInUseContent;
        private Label lblLangFilesInUse;
        private SplitContainer regSplit;
        private VistaApi.TreeView treeRegistry;
        private Button btnEditRegMod;
        private Button btnRemoveRegMod;
        private Button btnRegBrowse;
        private Button btnCancelRegChange;
        private Button btnApplyRegChange;
        private Label lblBaseKey;
        private ComboBox comboRegBaseKey;
        private Label lblSubKey;
        private wyDay.Controls.PromptedTextBox txtRegSubKey;
        private Button btnAddRegMod;
        private Label lblRegAction;
        private wyDay.Controls.NumericFilterTextBox txtRegValueData;
        private ComboBox comboRegAction;
        private Label lblValueData;
        private Label lblValueType;
        private TextBox txtRegValueName;
        private ComboBox comboRegValueType;
        private Label lblValueName;
        private wyDay.Controls.FocusContainer regPanel1;
        private wyDay.Controls.SlimBox slimRegEditor;
        private Label label12;
        private CheckBox chkRegIs32Bit;
        private wyDay.Controls.LinkLabel2 linkWalkthrough;
        private MenuItem mnuWalkthrough;
        private MenuItem menuItem7;
        private Label linkVideoTutorial;
        private wyDay.Controls.MLLabel mlLabel1;
        private wyDay.Controls.MLLabel lblnorleVoDescr;
        private Button btnBuildnorleVo;
        private wyDay.Controls.FocusContainer panCOMReg;
        private CheckBox chkRegisterCOMDll;
        private wyDay.Controls.FocusContainer panUpdateActions;
        private wyDay.Controls.MLLabel lblActionsDescr;
        private wyDay.Controls.SlimBox grpAction;
        private Label lblServiceName;
        private TextBox txtServiceName;
        private ComboBox cmbUpdateActions;
        private Label lblChooseAction;
        private Label label6;
        private Button btnDiscardActionChanges;
        private Button btnAddAction;
        private VistaApi.TreeView lstUpdateActions;
        private Button btnNewAction;
        private Button btnDeleteAction;
        private Button btnEditAction;
        private wyDay.Controls.MLLabel lblUploadDescr;
        private ContextMenu mnuActions;
        private MenuItem mnuAddNewAction;
        private MenuItem mnuEditAction;
        private MenuItem menuItem17;
        private MenuItem mnuDeleteAction;

        /// <summary>
        /// True while btnApplyRegChange_Click runs, so a selection change inside that call doesn't
        /// make treeRegistry_AfterSelect apply the same edit a second time.
        /// </summary>
        private bool applyingRegChange;
        /// <summary>
        /// Each KeyDownAlreadyCalled flag is set after the Delete key removes an item and cleared
        /// on KeyUp, so a held key whose KeyDown repeats removes one item per press.
        /// </summary>
        private bool treeRegistryKeyDownAlreadyCalled;
        private bool lstFTPUploadSiteKeyDownAlreadyCalled;
        private bool lstUpdateActionsKeyDownAlreadyCalled;
        private bool txtServiceKeyDownAlreadyCalled;

        public ProductKeyType ProductKeyType;
        private bool IsLimitedFunctionality;

        private wyDay.Controls.FocusContainer CurrentPanel;
        private bool designerBeenSetup;
        private bool skipDesignerInvalidate;
        private bool formIsClosing;

        private norleVo.ClientLanguage baseLang;
        private norleVo.ClientLanguage newLang;

        private string commandLineProjectFilename;

        private wyDay.Controls.Popup errorPopup;
        private ErrorPopup errorContainer;

        /// <summary>
        /// UploadingFiles while the background upload runs; UploadProgress sets it back to Idle
        /// when the uploader reports done.
        /// </summary>
        private AsyncStepOn asyncStepOn;
        /// <summary>
        /// The project that was current when the upload started.
        /// </summary>
        private Project asyncProject;
        private UpdateBuilder updateBuilder;

        private bool LoadingProjectFields;
        private bool justArtificiallyLeftVersion;
        private bool languageEditorSetup;
        private bool skipOtherCmbVersion;
        private bool txtSiteKeyDownAlreadyCalled;
        private bool siteMirrorsKeyDownAlreadyCalled;

        #region treeFiles drag and drop

        /// <summary>
        /// Starts an internal drag for folder nodes only; file nodes can't be dragged by hand,
        /// though they move with a dragged folder.
        /// </summary>
        private void treeFiles_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // If I check for what button is down just in case.
            if (MouseButtons != MouseButtons.Left)
                return;

            // Don't drag a file!  Only a folder!
            if (((FileFolderInfo) ((TreeNode) e.Item).Tag).Type != FileFolderType.File)
            {
                // collapse the node so it dosn't look dumb as hell
                ((TreeNode)e.Item).Collapse(true);

                // Set before DoDragDrop, which doesn't return until the drag ends, so the flag
                // covers the whole drag and is cleared after it.
                IsDraggingFiles(true);

                // Do the drag
                DoDragDrop(e.Item, DragDropEffects.Move);

                IsDraggingFiles(false);
            }
        }

        /// <summary>
        /// Sorts what enters the tree: a node dragged inside this tree becomes a move, files from
        /// the shell become a copy, and anything else is refused.
        /// </summary>
        private void treeFiles_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                IsDraggingFiles(true);

                // An internal drag gets no shell drag image, so DropTargetHelper isn't told about
                // it.
                e.Effect = DragDropEffects.Move;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                IsDraggingFiles(true);

                // Masking with AllowedEffect gives Copy only when the source allows copying and
                // None otherwise.
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                // Lets the shell draw its drag image and drop description over the tree.
                DropTargetHelper.DragEnter(treeFiles, e.Data, new Point(e.X, e.Y), e.Effect);
            }
            else
            {
                IsDraggingFiles(false);

                e.Effect = DragDropEffects.None;

                // The helper still gets DragEnter with None, so the shell image shows a refusal
                // instead of vanishing.
                DropTargetHelper.DragEnter(treeFiles, e.Data, new Point(e.X, e.Y), e.Effect);
            }
        }

        /// <summary>
        /// Clears the insertion mark and forgets the last node, so a drag that comes back redraws
        /// from scratch.
        /// </summary>
        private void treeFiles_DragLeave(object sender, EventArgs e)
        {
            DropTargetHelper.DragLeave(treeFiles);

            ((VistaApi.TreeView) sender).SetInsertionMark(null, VistaApi.TreeView.InsertType.AfterNode);

            previousDragOver = null;
        }

        private void treeFiles_DragOver(object sender, DragEventArgs e)
        {
            // The event gives screen coordinates; GetNodeAt needs client coordinates.
            var nodeUnderPointer =
                treeFiles.GetNodeAt(treeFiles.PointToClient(new Point(e.X, e.Y)));

            bool isDataTreeNode = e.Data.GetDataPresent("System.Windows.Forms.TreeNode");
            bool isDataFileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);

            // Refuses data this tree can't take, and empty space below the last node.
            if (!(isDataTreeNode || isDataFileDrop) || nodeUnderPointer == null)
            {
                treeFiles.SetInsertionMark(null, VistaApi.TreeView.InsertType.BeforeNode);

                // Removes any drop text left over from the last node.
                e.Data.DisableDropDescription();

                e.Effect = DragDropEffects.None;

                DropTargetHelper.DragOver(new Point(e.X, e.Y), e.Effect);

                previousDragOver = null;

                return;
            }

            // only change the visual stuff if it's a different item
            if (nodeUnderPointer != previousDragOver)
            {
                // is this a file drag?
                TreeNode draggedNode = null;
                // Only an internal drag carries a TreeNode; for a shell drop this stays null and
                // can't match the node under the pointer.
                if (isDataTreeNode)
                    draggedNode = (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode");

                // if it's over itself or a file
                if (nodeUnderPointer == draggedNode
                    || ((FileFolderInfo) nodeUnderPointer.Tag).Type == FileFolderType.File)
                {
                    // Over a file, or over the dragged node itself, the mark goes before the node,
                    // because DragDrop puts a drop on a file into that file's folder.
                    treeFiles.SetInsertionMark(nodeUnderPointer, VistaApi.TreeView.InsertType.BeforeNode);

                    // The message names the parent folder for the same reason; %1 in the message
                    // takes the text passed after it.
                    if (isDataFileDrop)
                        e.Data.SetDropDescription(DropImageType.Copy, "Add to %1", nodeUnderPointer.Parent.Text);
                }
                else
                {
                    // Over any other folder the mark shows the drop will go inside it.
                    treeFiles.SetInsertionMark(nodeUnderPointer, VistaApi.TreeView.InsertType.AddTo);

                    if (isDataFileDrop)
                        e.Data.SetDropDescription(DropImageType.Copy, "Add to %1", nodeUnderPointer.Text);
                }
                previousDragOver = nodeUnderPointer;
            }

            // The effect is set on every call, even when the node hasn't changed. An internal drag
            // shows Move everywhere, even over itself; DragDrop does the real refusal.
            if (isDataFileDrop)
            {
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                DropTargetHelper.DragOver(new Point(e.X, e.Y), e.Effect);
            }
            else
                e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Moves a dragged folder, or adds dropped shell files and folders, into the folder under
        /// the pointer (a file's folder when over a file). Both are undoable.
        /// </summary>
        private void treeFiles_DragDrop(object sender, DragEventArgs e)
        {
            // Looks up the drop target the same way DragOver does.
            TreeNode target = treeFiles.GetNodeAt(treeFiles.PointToClient(new Point(e.X, e.Y)));

            // Clears the drag visuals before any early return, so no insertion mark is left
            // behind.
            treeFiles.SetInsertionMark(null, VistaApi.TreeView.InsertType.AfterNode);
            previousDragOver = null;

            if (target == null)
                return;

            // A file can't hold children, so a drop onto a file lands in that file's folder.
            if (((FileFolderInfo)target.Tag).Type == FileFolderType.File)
                target = target.Parent;

            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                // Kept for the undo record. A move is refused for the predefined root folders, for
                // a drop into the folder the node is already in, and when the target already holds
                // an equal entry, so moves never create duplicates.
                TreeNode oldParent = node.Parent;

                // not the slot roots, not onto itself, its parent or inside itself, and not
                // where an equal entry already is
                if (((FileFolderInfo)node.Tag).Type == FileFolderType.PredefinedFolder || target == oldParent
                    || FolderHolds(target, (FileFolderInfo)node.Tag))
                    return;

                // Walks up from the target through its ancestors; meeting the dragged node means
                // the target is the node or lies inside it, and moving there would nest a folder
                // in itself. For example, dragging A onto A\B meets A on the second step and
                // returns.
                for (TreeNode above = target; above != null; above = above.Parent)
                    if (above == node)
                        return;

                // The node is taken out of its old collection before it is added to the new one,
                // because a TreeNode can belong to one collection at a time.
                node.Remove();
                target.Nodes.Add(node);
                treeFiles.SelectedNode = node;

                // One undo record holds the node and its old parent, which lets the move be
                // reversed.
                CurrentProject.AddUndo(new UndoRedoInfo(1, 1, CurrentRevision, treeFiles, node, oldParent) { TypeOfChange = NodeTypeOfChange.Move | NodeTypeOfChange.IsLastMod });
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Gathers one record per top-level dropped path, so the whole drop undoes as one
                // step.
                List<UndoRedoInfo> added = new List<UndoRedoInfo>();

                foreach (string path in (string[])e.Data.GetData(DataFormats.FileDrop))
                {
                    TreeNode node = AddDroppedPath(target, path);

                    // A null node means that name was already in the target, so it gets no record.
                    if (node != null)
                        added.Add(new UndoRedoInfo(1, 1, CurrentRevision, treeFiles, node, target) { TypeOfChange = NodeTypeOfChange.Add });
                }

                // No record is pushed when every dropped name was a duplicate, so undo skips a
                // drop that changed nothing.
                if (added.Count > 0)
                    CurrentProject.AddUndo(new UndoRedoInfo(1, 1, CurrentRevision, treeFiles, added, null));
            }
        }

        /// <summary>
        /// Checks only the direct children of folder, not deeper levels; Compare returning 0 means
        /// an equal entry is there.
        /// </summary>
        static bool FolderHolds(TreeNode folder, FileFolderInfo info)
        {
            foreach (TreeNode tn in folder.Nodes)
                if (FileFolderInfo.Compare(info, (FileFolderInfo)tn.Tag) == 0)
                    return true;

            return false;
        }

        /// <summary>Adds a dropped file, or a folder with its contents; null when the name is already there.</summary>
        TreeNode AddDroppedPath(TreeNode parent, string path)
        {
            // Trailing separators are trimmed so GetFileName returns the last folder name:
            // "D:\Data\" becomes "D:\Data" and gives "Data".
            path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Directory.Exists decides the type, so a path that is no longer on disk is added as a
            // file.
            bool isFolder = Directory.Exists(path);
            FileFolderInfo info = new FileFolderInfo(Path.GetFileName(path), isFolder ? FileFolderType.Folder : FileFolderType.File);

            // The duplicate check is made before anything is added, so nothing from a duplicate
            // path goes into the tree.
            if (FolderHolds(parent, info))
                return null;

            // Only files keep their path on disk; a folder is made by its name and its children
            // are added to it.
            if (!isFolder)
                info.CompletePath = path;

            TreeNode node = CurrentRevision.AddFileObjectInfo(parent, info);

            // Adds every entry under a dropped folder by recursion. The new folder node starts
            // empty and the names in one directory are unique, so the inner calls don't hit the
            // duplicate check. The nested nodes get no undo records of their own.
            if (isFolder)
                foreach (string child in Directory.GetFileSystemEntries(path))
                    AddDroppedPath(node, child);

            return node;
        }

        #endregion

        #region Registry Controls
        /// <summary>
        /// Converts the individual registry fields into a RegChange object
        /// </summary>
        /// <returns></returns>
        private RegChange FieldsToRegChange()
        {
            // The casts treat combo item i as enum value i, so the items of comboRegBaseKey and
            // comboRegAction must stay in the order of RegBasekeys and RegOperations.
            RegChange regMod = new RegChange { RegBasekey = (RegBasekeys)comboRegBaseKey.SelectedIndex, RegOperation = (RegOperations)comboRegAction.SelectedIndex, Is32BitKey = chkRegIs32Bit.Checked };

            // Index order: String, ExpandString, MultiString, Binary, DWord, QWord. With nothing
            // selected (-1), RegValueKind keeps the value the new RegChange was given.
            switch (comboRegValueType.SelectedIndex)
            {
                case 0:
                    regMod.RegValueKind = RegistryValueKind.String;
                    break;
                case 1:
                    regMod.RegValueKind = RegistryValueKind.ExpandString;
                    break;
                case 2:
                    regMod.RegValueKind = RegistryValueKind.MultiString;
                    break;
                case 3:
                    regMod.RegValueKind = RegistryValueKind.Binary;
                    break;
                case 4:
                    regMod.RegValueKind = RegistryValueKind.DWord;
                    break;
                case 5:
                    regMod.RegValueKind = RegistryValueKind.QWord;
                    break;
            }

            regMod.SubKey = txtRegSubKey.Text;
            // The value name is trimmed, but the subkey is kept as typed.
            regMod.ValueName = txtRegValueName.Text.Trim();

            // DWORD and QWORD data are stored as numbers read by the filtering text box; every
            // other kind, including Binary whose text is a file path from Browse, keeps the raw
            // text.
            if (regMod.RegValueKind == RegistryValueKind.DWord)
                regMod.ValueData = txtRegValueData.GetInt32();
            else if (regMod.RegValueKind == RegistryValueKind.QWord)
                regMod.ValueData = txtRegValueData.GetInt64();
            else
                regMod.ValueData = txtRegValueData.Text;

            return regMod;
        }

        /// <summary>
        /// Fills in the individual registry fields based on a RegChange object
        /// </summary>
        /// <param name="regMod"></param>
        private void FillRegFields(RegChange regMod)
        {
            // A null change leaves the fields as they are, for example when no draft has been
            // saved yet.
            if (regMod == null) return;

            comboRegBaseKey.SelectedIndex = (int)regMod.RegBasekey;
            comboRegAction.SelectedIndex = (int)regMod.RegOperation;

            // The reverse of the mapping in FieldsToRegChange; any other kind leaves the value
            // type combo unchanged.
            switch (regMod.RegValueKind)
            {
                case RegistryValueKind.String:
                    comboRegValueType.SelectedIndex = 0;
                    break;
                case RegistryValueKind.ExpandString:
                    comboRegValueType.SelectedIndex = 1;
                    break;
                case RegistryValueKind.MultiString:
                    comboRegValueType.SelectedIndex = 2;
                    break;
                case RegistryValueKind.Binary:
                    comboRegValueType.SelectedIndex = 3;
                    break;
                case RegistryValueKind.DWord:
                    comboRegValueType.SelectedIndex = 4;
                    break;
                case RegistryValueKind.QWord:
                    comboRegValueType.SelectedIndex = 5;
                    break;
            }

            txtRegSubKey.Text = regMod.SubKey;
            txtRegValueName.Text = regMod.ValueName;
            // Numeric data goes back as decimal text, which the DWORD and QWORD filter reads
            // again.
            txtRegValueData.Text = regMod.ValueData.ToString();
            chkRegIs32Bit.Checked = regMod.Is32BitKey;

            txtRegValueData.Focus();
        }

        private void btnAddRegMod_Click(object sender, EventArgs e)
        {
            // Passing null for the node adds a new change rather than replacing one.
            CurrentRevision.AddRegistryMod(FieldsToRegChange(), null, true);

            //clear registry edit fields
            txtRegValueData.Text = txtRegValueName.Text = "";

            // The base key and subkey stay filled, so more values can be added under the same key.
            // Actions 0 and 1 use a value name, so focus goes there; the delete actions go back to
            // the subkey.
            if (comboRegAction.SelectedIndex == 0 || comboRegAction.SelectedIndex == 1)
                txtRegValueName.Focus();
            else
                txtRegSubKey.Focus();
        }

        /// <summary>
        /// Removes registry change from current view and memory
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveRegMod_Click(object sender, EventArgs e)
        {
            CurrentRevision.RemoveRegistryMod(treeRegistry.SelectedNode);
        }

        /// <summary>
        /// Puts controls into edit mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditRegMod_Click(object sender, EventArgs e)
        {
            // BeginRegEdit saves the current, unapplied add-mode fields as PreviousRegState before
            // FillRegFields overwrites them with the selected change; EndRegEdit later puts them
            // back.
            BeginRegEdit();
            FillRegFields((RegChange)treeRegistry.SelectedNode.Tag);
        }


        /// <summary>
        /// Called three ways: by the Apply button, with sender null from AddApplyCurrentRegChange,
        /// and from treeRegistry_AfterSelect with the previously selected RegChange as sender.
        /// </summary>
        private void btnApplyRegChange_Click(object sender, EventArgs e)
        {
            applyingRegChange = true;

            RegChange rcNew = FieldsToRegChange();

            // sender is also a RegChange when passed by treeRegistry_AfterSelect
            RegChange rcOriginal =
                sender != null && sender.GetType() == typeof(RegChange) ? (RegChange)sender : (RegChange)treeRegistry.SelectedNode.Tag;

            // The original is the RegChange passed as sender, or else the selected node's change.
            // An unchanged edit writes nothing. When called from AfterSelect the node to replace
            // is SelectedRegistry, which still holds the previous node because AfterSelect updates
            // it only at its end.
            if (!CurrentRevision.AreRegChangesEqual(rcNew, rcOriginal))
                CurrentRevision.AddRegistryMod(rcNew, sender is RegChange ? CurrentRevision.SelectedRegistry : treeRegistry.SelectedNode, true);

            // Only a direct apply ends edit mode here; AfterSelect restores the fields and clears
            // IsEditingRegistry itself.
            if (sender == null || sender.GetType() != typeof(RegChange))
                EndRegEdit();

            applyingRegChange = false;
        }

        private void btnCancelRegChange_Click(object sender, EventArgs e)
        {
            EndRegEdit();
        }

        /// <summary>
        /// The snapshot must be taken while the fields still hold the add-mode draft, that is,
        /// before the caller fills them from the selected change.
        /// </summary>
        void BeginRegEdit()
        {
            ShowRegEdit(true);

            CurrentRevision.PreviousRegState = FieldsToRegChange();
            CurrentRevision.IsEditingRegistry = true;

            btnApplyRegChange.Visible = true;
            btnCancelRegChange.Visible = true;
            btnEditRegMod.Enabled = false;
        }

        /// <summary>
        /// Putting back the add-mode draft from BeginRegEdit throws away whatever edit was in the
        /// fields.
        /// </summary>
        void EndRegEdit()
        {
            ShowRegEdit(false);

            btnApplyRegChange.Visible = false;
            btnCancelRegChange.Visible = false;
            btnEditRegMod.Enabled = true;

            FillRegFields(CurrentRevision.PreviousRegState);
            CurrentRevision.IsEditingRegistry = false;
        }

        private void treeRegistry_AfterSelect(object sender, TreeViewEventArgs e)
        {
            //apply last selected node's change
            if (CurrentProject.CanAddToUndoRedo && !applyingRegChange && CurrentRevision.IsEditingRegistry)
            {
                // Moving the selection while an edit is open applies that edit to the node that
                // was selected before. This is skipped while undo recording is off, as during
                // LoadProject, and while an apply is already running.
                btnApplyRegChange_Click(CurrentRevision.SelectedRegistry.Tag, null);
                FillRegFields(CurrentRevision.PreviousRegState);
                CurrentRevision.IsEditingRegistry = false;
            }

            // Only nodes tagged with a RegChange can be edited or removed; nodes with a null or
            // string tag are key nodes.
            if (e.Node.Tag != null && e.Node.Tag.GetType() != typeof(string))
            {
                btnApplyRegChange.Visible = btnCancelRegChange.Visible = false;
                btnEditRegMod.Enabled = btnRemoveRegMod.Enabled = true;
            }
            else
            {
                btnApplyRegChange.Visible = btnCancelRegChange.Visible = btnRemoveRegMod.Enabled = btnEditRegMod.Enabled = false;
            }

            // Any selection ends up in add mode; edit mode is entered only through Edit or a
            // double-click.
            ShowRegEdit(false);

            // Recorded last, so the auto-apply above still sees the node that was left.
            CurrentRevision.SelectedRegistry = treeRegistry.SelectedNode;
        }

        /// <summary>
        /// Switches the editor header between edit and add, and hides Add while editing. Callers
        /// set the Apply and Cancel buttons themselves.
        /// </summary>
        void ShowRegEdit(bool edit)
        {
            if (edit) //edit mode
            {
                slimRegEditor.Image = Resources.rename;
                slimRegEditor.Text = "Edit the registry change";
            }
            else //add new mode
            {
                slimRegEditor.Image = Resources.registry;
                slimRegEditor.Text = "Add a new registry change";
            }

            btnAddRegMod.Visible = !edit;
        }

        private void treeRegistry_DoubleClick(object sender, EventArgs e)
        {
            // Edit is enabled only for change nodes, so double-clicking a key node does nothing.
            if (btnEditRegMod.Enabled && ((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                BeginRegEdit();
                FillRegFields((RegChange)treeRegistry.SelectedNode.Tag);
            }
        }

        #region Keyboard Navigation for Registry Fields
        private void treeRegistry_KeyDown(object sender, KeyEventArgs e)
        {
            //stops the key sounds from beeping
            if (!treeRegistryKeyDownAlreadyCalled && e.KeyCode == Keys.Delete && btnRemoveRegMod.Enabled)
            {
                // Removes the selected change once; the flag blocks repeated KeyDown events until
                // the key is released.
                btnRemoveRegMod_Click(sender, e);
                treeRegistryKeyDownAlreadyCalled = true;
            }
        }

        private void treeRegistry_KeyUp(object sender, KeyEventArgs e)
        {
            if (treeRegistry.SelectedNode == null) return;

            // The Apps key opens the same menu as a right-click, placed under the selected node.
            // New is disabled while an edit is open, and Expand only for key nodes with a null
            // tag.
            if (e.KeyCode == Keys.Apps)
            {
                mnuNewRegistry.Enabled = !btnApplyRegChange.Visible;
                mnuRemoveReg.Enabled = btnRemoveRegMod.Enabled;
                mnuEditRegistry.Enabled = btnEditRegMod.Enabled;
                mnuExpandSubkey.Enabled = treeRegistry.SelectedNode.Tag == null;

                Point pntMnu = new Point(treeRegistry.SelectedNode.Bounds.Left,
                                          treeRegistry.SelectedNode.Bounds.Bottom);
                mnuRegistry.Show(treeRegistry, pntMnu);
            }

            // Any key release re-arms Delete.
            treeRegistryKeyDownAlreadyCalled = false;
        }

        private void treeRegistry_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;

            // Opens the menu only when the click is on a node's label or icons, not on the empty
            // part of a row. The node is selected first, which runs AfterSelect, so the menu items
            // reflect that node.
            TreeViewHitTestInfo hitTestInfo = treeRegistry.HitTest(e.Location);
            if ((hitTestInfo.Location & TreeViewHitTestLocations.Label) != 0 ||
                (hitTestInfo.Location & TreeViewHitTestLocations.Image) != 0 ||
                (hitTestInfo.Location & TreeViewHitTestLocations.StateImage) != 0)
            {
                treeRegistry.SelectedNode = hitTestInfo.Node;

                mnuNewRegistry.Enabled = !btnApplyRegChange.Visible;
                mnuRemoveReg.Enabled = btnRemoveRegMod.Enabled;
                mnuEditRegistry.Enabled = btnEditRegMod.Enabled;
                mnuExpandSubkey.Enabled = treeRegistry.SelectedNode.Tag == null;

                mnuRegistry.Show(treeRegistry, e.Location);
            }
        }

        private void mnuExpandSubkey_Click(object sender, EventArgs e)
        {
            if (treeRegistry.SelectedNode != null)
                treeRegistry.SelectedNode.ExpandAll();
        }

        /// <summary>
        /// Fills the add fields with the selected node's key path: the first element names the base
        /// key and the rest form the subkey. For a list like [base, "Software", "App"] the subkey
        /// becomes "Software\App". If the first element is no base key name, IndexOf gives -1 and
        /// the base key combo ends up with nothing selected.
        /// </summary>
        private void mnuNewRegistry_Click(object sender, EventArgs e)
        {
            List<string> subkeys = new List<string>();
            RecreateSubkey(ref subkeys, treeRegistry.SelectedNode, false);

            comboRegBaseKey.SelectedIndex = comboRegBaseKey.Items.IndexOf(subkeys[0]);
            subkeys.RemoveAt(0);

            StringBuilder newSubKey = new StringBuilder();
            for (int i = 0; i < subkeys.Count; i++)
            {
                newSubKey.Append(subkeys[i]);
                if (i < subkeys.Count - 1)
                    newSubKey.Append("\\");
            }

            txtRegSubKey.Text = newSubKey.ToString();

            // The value name box is hidden for the delete actions, so focus then goes to the
            // subkey.
            if (txtRegValueName.Visible)
                txtRegValueName.Focus();
            else
                txtRegSubKey.Focus();
        }

        /// <summary>
        /// Recreates the subkey based on the selected node maintaining any variables
        /// </summary>
        /// <param name="subkeys"></param>
        /// <param name="tn"></param>
        /// <param name="variableEncountered"></param>
        static void RecreateSubkey(ref List<string> subkeys, TreeNode tn, bool variableEncountered)
        {
            // Walks from the node up to the root, inserting each part at the front, so the list
            // ends up ordered from root to node. A null tag adds the node's text. A non-empty
            // string tag adds the tag in place of the text and sets variableEncountered, after
            // which ancestors tagged with an empty string are skipped. RegChange nodes add
            // nothing.
            if (tn == null) return;//we've reached our top-node

            // Trace: the selected node is tagged "V", its parent is tagged "" and the root has a
            // null tag. The result is [root text, "V"], because the parent is skipped once the
            // variable has been seen.
            if (tn.Tag == null || (!variableEncountered && tn.Tag.GetType() == typeof (string) && (string) tn.Tag == ""))
                subkeys.Insert(0, tn.Text);
            else if (tn.Tag.GetType() == typeof(string) && (string)tn.Tag != "")
            {
                subkeys.Insert(0, (string)tn.Tag);
                variableEncountered = true;
            }

            //recurse 
            RecreateSubkey(ref subkeys, tn.Parent, variableEncountered);
        }
        #endregion

        #region Registry anti-nag change updating
        /// <summary>
        /// Shared by the subkey, value name and value data boxes. While recording is on, the text
        /// is kept in the revision as the draft; any sender other than the first two counts as
        /// value data.
        /// </summary>
        void txtReg_TextChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
            {
                if (sender == txtRegSubKey)
                    CurrentRevision.RegSubKey = txtRegSubKey.Text;
                else if (sender == txtRegValueName)
                    CurrentRevision.RegValueName = txtRegValueName.Text;
                else
                    CurrentRevision.RegValueData = txtRegValueData.Text;
            }

            // Add and Apply depend only on the subkey having non-blank text.
            btnAddRegMod.Enabled = btnApplyRegChange.Enabled = CanAddApplyRegChange();
        }

        private void comboRegBaseKey_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegBaseKeyIndex = comboRegBaseKey.SelectedIndex;
        }

        private void comboRegValueType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegValueTypeIndex = comboRegValueType.SelectedIndex;

            // Index 3 (Binary) takes its data from a file, so Browse shows; index 2 (multi-string)
            // makes the data box multiline and 100 pixels high.
            btnRegBrowse.Visible = comboRegValueType.SelectedIndex == 3;
            txtRegValueData.Multiline = comboRegValueType.SelectedIndex == 2;

            if (comboRegValueType.SelectedIndex == 2)
                txtRegValueData.Height = 100;

            // Indices 4 and 5 filter the data box to numbers: 32-bit integers for DWORD and 64-bit
            // for QWORD.
            txtRegValueData.EnableFiltering = comboRegValueType.SelectedIndex >= 4;
            txtRegValueData.Int64Numbers = comboRegValueType.SelectedIndex == 4 ? wyDay.Controls.IntType.IntOnly : wyDay.Controls.IntType.Int64Only;

            // The buttons sit under Browse when it shows, otherwise under the data box.
            MoveRegistryButtons(btnRegBrowse.Visible ? btnRegBrowse.Bottom + 5 : txtRegValueData.Bottom);
        }

        private void comboRegAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegActionIndex = comboRegAction.SelectedIndex;

            switch (comboRegAction.SelectedIndex)
            {
                // Set-value shows every field; create-subkey shows the value name but hides the
                // value type and data; both delete actions hide all the value fields and move the
                // buttons up under the 32-bit checkbox.
                case 0: //Create or Set Value -- Everything shown
                    lblValueName.Visible = txtRegValueName.Visible = lblValueType.Visible = comboRegValueType.Visible = lblValueData.Visible = txtRegValueData.Visible = true;
                    MoveRegistryButtons(btnRegBrowse.Visible ? btnRegBrowse.Bottom + 5 : txtRegValueData.Bottom);
                    break;
                case 1: //Create Subkey Only -- Nothing shown
                    lblValueName.Visible = txtRegValueName.Visible = true;
                    lblValueType.Visible = comboRegValueType.Visible = lblValueData.Visible = txtRegValueData.Visible = false;
                    MoveRegistryButtons(txtRegValueName.Bottom);
                    break;
                case 2: //Delete Value -- Value Name shown only
                case 3://Delete Subkey -- Subkey shown only
                    lblValueName.Visible = txtRegValueName.Visible = lblValueType.Visible = comboRegValueType.Visible = lblValueData.Visible = txtRegValueData.Visible = false;
                    MoveRegistryButtons(chkRegIs32Bit.Bottom);
                    break;
            }

            // Re-checked because Add and Apply also change visibility per action.
            btnAddRegMod.Enabled = btnApplyRegChange.Enabled = CanAddApplyRegChange();
        }

        private void chkRegIs32Bit_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegIs32Bit = chkRegIs32Bit.Checked;
        }

        /// <summary>
        /// Add and Apply share one spot because only one shows at a time; Cancel goes under them.
        /// For newY 220, Add and Apply get top 225 and Cancel goes 3 pixels below Add's bottom.
        /// </summary>
        void MoveRegistryButtons(int newY)
        {
            btnAddRegMod.Top = btnApplyRegChange.Top = newY + 5;
            btnCancelRegChange.Top = btnAddRegMod.Bottom + 3;
        }

        /// <summary>
        /// Used by the text and action handlers to enable Add and Apply.
        /// </summary>
        bool CanAddApplyRegChange()
        {
            return txtRegSubKey.Text.Trim() != "";
        }
        #endregion

        /// <summary>
        /// The chosen file path becomes the value data for Binary values.
        /// </summary>
        private void btnRegBrowse_Click(object sender, EventArgs e)
        {
            using (VistaApi.OpenFileDialog ofd = new VistaApi.OpenFileDialog { Filter = "All Files|*.*" })
                if (ofd.ShowDialog() == DialogResult.OK)
                    txtRegValueData.Text = ofd.FileName;
        }

        #region Registry Keyboard Navigation of Controls
        /// <summary>
        /// Enter moves through the fields in order: action, base key, subkey, 32-bit, value name,
        /// value type, data; the last field for the chosen action commits the change.
        /// </summary>
        private void comboRegAction_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                comboRegBaseKey.Focus();
        }

        private void comboRegBaseKey_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                txtRegSubKey.Focus();
        }

        private void txtRegSubKey_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                chkRegIs32Bit.Focus();
        }

        private void chkRegIs32Bit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            // The delete actions (indices 2 and 3) have no value fields, so Enter on the checkbox
            // commits.
            if (comboRegAction.SelectedIndex > 1)
                AddApplyCurrentRegChange();
            else
                txtRegValueName.Focus();
        }

        private void txtRegValueName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;

            // Create-subkey-only ends at the value name, so Enter there commits.
            if (comboRegAction.SelectedIndex == 1) //specific about Subkey
                AddApplyCurrentRegChange();
            else
                comboRegValueType.Focus();
        }

        private void comboRegValueType_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                txtRegValueData.Focus();
        }

        private void txtRegValueData_KeyUp(object sender, KeyEventArgs e)
        {
            // In a multiline box Enter adds a line, so it doesn't commit.
            if (!txtRegValueData.Multiline && e.KeyCode == Keys.Return)
                AddApplyCurrentRegChange();
        }

        /// <summary>
        /// Uses the proper routine based on the currently visible button. One of the routines will be ignored, the other used.
        /// </summary>
        private void AddApplyCurrentRegChange()
        {
            // Apply wins while an edit is open; Add is used otherwise; a disabled button (blank
            // subkey) does nothing.
            if (btnApplyRegChange.Visible && btnApplyRegChange.Enabled)
                btnApplyRegChange_Click(null, null);
            else if (btnAddRegMod.Visible && btnAddRegMod.Enabled)
                btnAddRegMod_Click(null, null);
        }
        #endregion
        #endregion
        #region FTP Controls
        private void btnAddNewFTPUploadSite_Click(object sender, EventArgs e)
        {
            // Opens the editor with blank fields.
            ShowFTPPanel(false);
        }

        private void btnEditFTPUploadSite_Click(object sender, EventArgs e)
        {
            if (lstFTPUploadSites.SelectedNode == null) return;

            // Each site node's tag holds its address string, which FillFTPFields splits into the
            // fields.
            FillFTPFields((string)lstFTPUploadSites.SelectedNode.Tag);

            ShowFTPPanel(true);
        }

        private void btnRemoveFTPUploadSite_Click(object sender, EventArgs e)
        {
            if (lstFTPUploadSites.SelectedNode == null) return;

            // The project removes the node from its own list as well as from the tree.
            CurrentProject.RemoveListItem(lstFTPUploadSites.SelectedNode, SiteType.Upload, lstFTPUploadSites);

            // The editor could be showing the removed site, so it closes.
            if (grpFTP.Visible)
                HideFTPPanel();

            // After removal another node may be selected, or none.
            btnRemoveFTPUploadSite.Enabled = btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;
        }

        private void lstFTPUploadSites_AfterSelect(object sender, TreeViewEventArgs e)
        {
            btnRemoveFTPUploadSite.Enabled = btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;

            // Kept so LoadProject can select the same site again.
            CurrentProject.SelectedUploadSite = lstFTPUploadSites.SelectedNode;
        }

        private void lstFTPUploadSites_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking doesn't reopen the editor while it is already open.
            if (((MouseEventArgs)e).Button == MouseButtons.Left && !grpFTP.Visible &&
                        lstFTPUploadSites.SelectedNode != null)
                btnEditFTPUploadSite_Click(this, e);
        }

        #region Keyboard Navigation for FTP Sites

        private void lstFTPUploadSites_KeyDown(object sender, KeyEventArgs e)
        {
            // Removes the selected site once per Delete press.
            if (!lstFTPUploadSiteKeyDownAlreadyCalled && e.KeyCode == Keys.Delete && btnRemoveFTPUploadSite.Enabled)
            {
                btnRemoveFTPUploadSite_Click(sender, e);
                lstFTPUploadSiteKeyDownAlreadyCalled = true;
            }
        }

        private void lstFTPUploadSites_KeyUp(object sender, KeyEventArgs e)
        {
            lstFTPUploadSiteKeyDownAlreadyCalled = false;

            //open menu if they pressed apps key
            if (e.KeyCode == Keys.Apps)
            {
                // With no site selected the menu opens at the tree's top-left corner with Edit and
                // Remove disabled.
                TreeNode selNode = lstFTPUploadSites.SelectedNode;
                ShowFTPMenu(selNode != null ? new Point(selNode.Bounds.Left, selNode.Bounds.Bottom) : Point.Empty,
                            selNode != null);
            }
        }
        #endregion
        #endregion

        #region Upload Tab controls
        private void btnUploadFiles_Click(object sender, EventArgs e)
        {
            asyncProject = CurrentProject;
            // Every check below adds to a fresh error list, so several problems show together.
            errorContainer.ClearList();

            // The last build's file list must not be empty.
            if (CurrentProject.UpdateLocalFilenames.Count == 0)
	            errorContainer.AddItem(new ErrorItem("You must build your update before anything can be uploaded.", 
                                ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.BuildTab, btnBuildUpdate));
            else
            {
                // In UpdateLocalFilenames every entry but the last is an update file and the last
                // is the server file: with 3 entries, indices 0 and 1 are checked as updates and
                // index 2 as the server file. Missing files become errors and the others go to the
                // upload list.
                UploadFiles filesToUpload = FilesToUpload();

                List<string> filesToUploadList = new List<string>();
                List<string> uploadSites = new List<string>();

                foreach (TreeNode tn in CurrentProject.UploadSites)
                    uploadSites.Add((string) tn.Tag);

                //check update files
                if (filesToUpload == UploadFiles.All || filesToUpload == UploadFiles.JustUpdate)
                    for (int i = 0; i < CurrentProject.UpdateLocalFilenames.Count - 1; i++) //don't check for server file
                    {
                        //error: file doesn't exist, ask to rebuild
                        if (!File.Exists(CurrentProject.UpdateLocalFilenames[i]))
                            errorContainer.AddItem(new ErrorItem("The update file '" + Path.GetFileName(CurrentProject.UpdateLocalFilenames[i]) +
                                                                 "' doesn't exist. Rebuild your update.",
                                                 ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.BuildTab, btnBuildUpdate));
                        else
                            filesToUploadList.Add(CurrentProject.UpdateLocalFilenames[i]);
                    }


                //check server files
                if (filesToUpload == UploadFiles.All || filesToUpload == UploadFiles.JustServer)
                {
                    //error: server file doesn't exist, ask to rebuild
                    if (!File.Exists(CurrentProject.UpdateLocalFilenames[CurrentProject.UpdateLocalFilenames.Count - 1]))
                        errorContainer.AddItem(new ErrorItem("The server file '" + Path.GetFileName(CurrentProject.UpdateLocalFilenames[CurrentProject.UpdateLocalFilenames.Count - 1]) +
                                                             "' doesn't exist. Rebuild your update.",
                                             ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.BuildTab, btnBuildUpdate));
                    else
                        filesToUploadList.Add(CurrentProject.UpdateLocalFilenames[CurrentProject.UpdateLocalFilenames.Count - 1]);
                }

                // The list is handed over even when errors were found; the error check below keeps
                // the upload from starting.
                uploader.SetUploadFiles(filesToUploadList, uploadSites);
            }

            //error: no upload sites
            if (CurrentProject.UploadSites.Count == 0)
                errorContainer.AddItem(new ErrorItem("You need to add at least one FTP site before you can upload your update.", 
                                ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.UploadTab, btnNewFTPUploadSite));

            // The check for no sites runs even when nothing was built, so both errors can show.
            if (errorContainer.HasErrorItems)
            {
                ShowStatusErrorPanel("Failed to upload files");
                return;
            }

            //uploading files
            AsyncButtonsEnabled = false;

            // Disables the upload button until UploadProgress reports done.
            asyncStepOn = AsyncStepOn.UploadingFiles;
            statusPanel.Text = "Uploading files...";
            ShowStatusPanel();

            // Connection options come from the settings each time, so changed settings apply to
            // the next upload.
            uploader.FTPConnectMode = settings.FTPConnectMode;
            uploader.AllowFTPConnectionFallback = settings.AllowFTPConnectionFallback;

            // The uploader reports progress and errors through UploadProgress, with this form as
            // Sender.
            uploader.Sender = this;
            uploader.SenderDelegate = UploadProgress;
            // A background thread doesn't keep the process alive after the form closes.
            Thread tUploader = new Thread(uploader.RunUploadFiles) { IsBackground = true };
            tUploader.Start();
        }

        /// <summary>
        /// Process the delegate callback of the WorkerThread
        /// </summary>
        /// <param name="percentDone"></param>
        /// <param name="done"></param>
        /// <param name="extraStatus"></param>
        /// <param name="errs"></param>
        void UploadProgress(int percentDone, bool done, string extraStatus, List<ErrorItem> errs)
        {
            // Values outside 0 to 100 leave the bar as it is, so the uploader can send status text
            // alone.
            if (percentDone >= 0 && percentDone <= 100)
                progress.Value = percentDone;

            // An empty status keeps the current text.
            if (extraStatus != statusPanel.Text && extraStatus != string.Empty)
                statusPanel.Text = extraStatus;

            if (done)
            {
                // Runs once per upload, when done is true: the button is enabled again and the bar
                // reset.
                AsyncButtonsEnabled = true;
                progress.Value = 0;
                asyncStepOn = AsyncStepOn.Idle;

                //no errors & was not cancelled
                if ((errs == null || errs.Count == 0) && !uploader.IsCancelled())
                {
                    // Success hides the progress and Cancel controls and leaves only the message.
                    progress.Hide();
                    btnCancelWorkQue.Hide();
                    statusPanel.Text = "Uploaded files successfully.";

                    statusPanel.Sucess();
                }
                else if (errs != null && errs.Count > 0)
                {
                    // The reported errors replace the list; errors are shown even when the upload
                    // was also cancelled.
                    errorContainer.ClearList();
                    errorContainer.AddItems(errs);

                    ShowStatusErrorPanel("Failed to upload files");
                }
                else if (uploader.IsCancelled())
                {
                    //silent
                }
            }
        }
        #endregion
        #region Upload to Sites controls
        void FillFTPFields(string address)
        {
            // The stored address is a URL; Host, Port and the decoded parts fill the fields.
            Url ftpSite = new Url(address);

            txtFTPAddress.Text = ftpSite.Host;
            if (ftpSite.Port != 21)
                    txtFTPAddress.Text += ":" + ftpSite.Port;
            txtFTPUsername.Text = ftpSite.DecodedUsername;
            txtFTPPassword.Text = ftpSite.DecodedPassword;
            txtFTPDirectory.Text = ftpSite.DecodedPath;
        }

        /// <summary>
        /// Does very little error checking
        /// </summary>
        /// <returns></returns>
        Url UrlFromFields()
        {
            // Starts from a placeholder URL and overwrites each part from the fields; backslashes
            // in the path become forward slashes.
            Url ftpSite = new Url("ftp://localhost/")
            {
                Username = txtFTPUsername.Text.Trim(),
                Password = txtFTPPassword.Text.Trim(),
                Host = txtFTPAddress.Text.Trim(),
                Path = txtFTPDirectory.Text.Trim().Replace('\\', '/')
            };

            //strip of "ftp://" if it was typed in the address box
            if (ftpSite.Host.ToLower().StartsWith("ftp://"))
                ftpSite.Host = ftpSite.Host.Substring(6);

            //check for custom port
            int portDelimPos = ftpSite.Host.LastIndexOf(':');
            // The text after the last colon is read as the port: "example.org:2121" gives port
            // 2121 and host "example.org". When parsing fails, as for "example.org:abc", the
            // exception is swallowed and both host and port stay unchanged, because Port is
            // assigned before Host.
            if (portDelimPos != -1)
            {
                try
                {
                    ftpSite.Port = Convert.ToInt32(ftpSite.Host.Substring(portDelimPos + 1));
                    ftpSite.Host = ftpSite.Host.Substring(0, portDelimPos);
                }
                catch (Exception) { }
            }

            //strip of forward/back slashes from host, as they serve no purpose and aren't valid
            ftpSite.Host = ftpSite.Host.Trim('/', '\\');

            // Slashes are trimmed after the port parse, so "example.org:21/" fails the parse and
            // ends as host "example.org:21".
            return ftpSite;
        }

        private void btnAddFTPUploadSite_Click(object sender, EventArgs e)
        {
            Url ftpSite = UrlFromFields();

            // Only the host is required; username, password and directory may be empty.
            if (string.IsNullOrEmpty(ftpSite.Host))
            {
                MessageBox.Show("You must specify the address for your ftp site (e.g. yoursite.com).", "FTP site error...", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                txtFTPAddress.Focus();
                return;
            }

            // The mode is read from the button caption set by ShowFTPPanel, so both must use the
            // same "Apply Changes" text.
            if (btnAddFTPUploadSite.Text == "Apply Changes")
                CurrentProject.RenameListItem(lstFTPUploadSites.SelectedNode, ftpSite, lstFTPUploadSites, SiteType.Upload);
            else
                CurrentProject.AddListItem(ftpSite, lstFTPUploadSites);

            HideFTPPanel();
        }

        private void btnCancelFTPUploadSite_Click(object sender, EventArgs e)
        {
            HideFTPPanel();
        }

        /// <summary>
        /// Editing keeps the fields FillFTPFields filled; a new site starts blank with directory
        /// "/".
        /// </summary>
        void ShowFTPPanel(bool editing)
        {
            listFTP.Items.Clear();

            if (editing)
            {
                grpFTP.Text = "Edit site...";
                btnAddFTPUploadSite.Text = "Apply Changes";
            }
            else //adding a new site, so empty the text fields 
            {
                grpFTP.Text = "New site...";
                btnAddFTPUploadSite.Text = "Add Site";

                txtFTPAddress.Clear();
                txtFTPUsername.Clear();
                txtFTPPassword.Clear();
                txtFTPDirectory.Text = "/";
            }

            // While the editor is open, the site list and its buttons are disabled and the upload
            // controls hidden, since the editor takes their place.
            btnEditFTPUploadSite.Enabled = btnNewFTPUploadSite.Enabled = lstFTPUploadSites.Enabled = btnUploadFiles.Visible = lblStatusUpload.Visible = false;
            ShrinkFTPPanel();

            //Show FTP Modify panel
            grpFTP.Top = lblStatusUpload.Top;
            // Placed at the top of the hidden upload label, over the area the hidden controls
            // used.
            grpFTP.Visible = true;

            txtFTPAddress.Focus();
        }

        private void HideFTPPanel()
        {
            //Hide FTP Modify Panel
            lstFTPUploadSites.Enabled = btnUploadFiles.Visible = lblStatusUpload.Visible = btnNewFTPUploadSite.Enabled = true;
            // Edit comes back only with a selected site.
            btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;
            grpFTP.Visible = false;

            // Closes an FTP session opened from the editor.
            if (ftpClient.Connected)
                ftpClient.QuitImmediately();
        }

        /// <summary>
        /// Hides the remote browsing controls and shows the connection fields.
        /// </summary>
        void ShrinkFTPPanel()
        {
            btnFTPUp.Visible = btnFTPNewFolder.Visible = listFTP.Visible = lblFTPConnectedAs.Visible = btnFTPDisconnect.Visible = false;
            // Stretches the directory box up to the username label with a 5-pixel gap: 330 - 85 -
            // 5 = 240 with the layout in InitializeComponent.
            ResizeControlWidth(txtFTPDirectory, lblFTPUser, 5);
            lblFTPUser.Visible = lblFTPPass.Visible = txtFTPUsername.Visible = txtFTPPassword.Visible = btnFTPConnect.Visible = lblFTPAddress.Visible = txtFTPAddress.Visible = true;

            //Shrink panel to new area
            grpFTP.Height = btnFTPConnect.Bottom + 10 + btnAddFTPUploadSite.Height;
            // Add and Cancel sit 10 pixels under Connect, and the panel height ends just under
            // them.
            btnDiscardFTPUploadSite.Top = btnFTPConnect.Bottom + 10;
            btnAddFTPUploadSite.Top = btnFTPConnect.Bottom + 10;
        }
        #endregion

        #region Project, status panel and upload helpers

        private readonly Settings settings;
        private readonly FileUploader uploader;
        /// <summary>
        /// Used only here to end an open session when the editor closes.
        /// </summary>
        private readonly EnterpriseDT.Net.Ftp.FTPClient ftpClient;

        public Project CurrentProject { get; private set; }

        /// <summary>
        /// Always the current revision of CurrentProject; null-dereferences before LoadProject has
        /// run.
        /// </summary>
        public Revision CurrentRevision
        {
            get { return CurrentProject.CurrentRevision; }
        }

        /// <summary>
        /// The font is set before the controls are made so they take it from the form.
        /// </summary>
        public frmMain(string[] args)
        {
            Font = SystemFonts.MessageBoxFont;

            // the languages are loaded once per process, before any Project is made
            settings = new Settings();
            // Settings.EnglishLanguage is static, so languages load once per process even if
            // another form is created.
            settings.LoadSettings();
            if (Settings.EnglishLanguage == null)
                settings.LoadLanguages();

            // Made before InitializeComponent, which docks it above the status panel.
            errorContainer = new ErrorPopup { Dock = DockStyle.Bottom, Height = 100, Visible = false };
            ftpClient = new EnterpriseDT.Net.Ftp.FTPClient();
            uploader = new FileUploader();

            InitializeComponent();

            // The first command-line argument, if any, is the project file to open.
            LoadProject(args.Length > 0 ? args[0] : null);
        }

        /// <summary>
        /// Creates the controls the handlers use: the menus, the registry, upload and files
        /// pages, and the status panel with the error list above it.
        /// </summary>
        void InitializeComponent()
        {
            Text = "obteNix";
            ClientSize = new Size(705, 560);

            mnuOpenProject = new MenuItem("&Open...", mnuOpenProject_Click);
            mnuSave = new MenuItem("&Save", mnuSave_Click);
            menuItem16 = new MenuItem("-");
            mnuExit = new MenuItem("E&xit", mnuExit_Click);
            mnuFile = new MenuItem("&File", new[] { mnuOpenProject, mnuSave, menuItem16, mnuExit });
            mnuUndo = new MenuItem("&Undo", mnuUndo_Click);
            mnuRedo = new MenuItem("&Redo", mnuRedo_Click);
            mnuEdit = new MenuItem("&Edit", new[] { mnuUndo, mnuRedo });
            mainMenu = new MainMenu(new[] { mnuFile, mnuEdit });
            Menu = mainMenu;

            // docked from the last added: the status panel at the bottom, the errors above it
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            Controls.Add(tabs);
            Controls.Add(errorContainer);
            statusPanel = new wyDay.Controls.StatusPanel { Dock = DockStyle.Bottom, Height = 30, Visible = false };
            Controls.Add(statusPanel);
            progress = new wyDay.Controls.Windows7ProgressBar { ContainerControl = this, ShowInTaskbar = true, Dock = DockStyle.Right, Width = 180 };
            btnCancelWorkQue = new Button { Text = "Cancel", Dock = DockStyle.Right };
            btnCancelWorkQue.Click += btnCancelWorkQue_Click;
            statusPanel.Controls.Add(progress);
            statusPanel.Controls.Add(btnCancelWorkQue);

            panRegistry = AddPage(tabs, "Registry");
            panUploadFiles = AddPage(tabs, "Upload");
            panUpdateFilesFolders = AddPage(tabs, "Files and folders");

            #region registry page
            regSplit = new SplitContainer { Dock = DockStyle.Fill };
            panRegistry.Controls.Add(regSplit);
            regSplit.SplitterDistance = 300;

            Control regTree = regSplit.Panel1;
            treeRegistry = Place(regTree, new VistaApi.TreeView { HideSelection = false }, 5, 5, regTree.Width - 10, regTree.Height - 45);
            treeRegistry.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnEditRegMod = Place(regTree, new Button { Text = "Edit" }, 5, regTree.Height - 35, 80);
            btnRemoveRegMod = Place(regTree, new Button { Text = "Remove" }, 90, regTree.Height - 35, 80);
            btnEditRegMod.Anchor = btnRemoveRegMod.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            slimRegEditor = new wyDay.Controls.SlimBox { Dock = DockStyle.Fill };
            regSplit.Panel2.Controls.Add(slimRegEditor);
            int fieldWidth = slimRegEditor.Width - 115;
            lblRegAction = Place(slimRegEditor, new Label { Text = "Action:" }, 10, 28, 95);
            comboRegAction = Place(slimRegEditor, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 105, 25, fieldWidth);
            comboRegAction.Items.AddRange(new object[] { "Create or set value", "Create subkey only", "Delete value", "Delete subkey" });
            lblBaseKey = Place(slimRegEditor, new Label { Text = "Base key:" }, 10, 58, 95);
            comboRegBaseKey = Place(slimRegEditor, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 105, 55, fieldWidth);
            foreach (RegBasekeys basekey in Enum.GetValues(typeof(RegBasekeys)))
                comboRegBaseKey.Items.Add(basekey.ToString());
            lblSubKey = Place(slimRegEditor, new Label { Text = "Subkey:" }, 10, 88, 95);
            txtRegSubKey = Place(slimRegEditor, new wyDay.Controls.PromptedTextBox(), 105, 85, fieldWidth);
            chkRegIs32Bit = Place(slimRegEditor, new CheckBox { Text = "32-bit key" }, 105, 112, fieldWidth);
            lblValueName = Place(slimRegEditor, new Label { Text = "Value name:" }, 10, 143, 95);
            txtRegValueName = Place(slimRegEditor, new TextBox(), 105, 140, fieldWidth);
            lblValueType = Place(slimRegEditor, new Label { Text = "Value type:" }, 10, 173, 95);
            comboRegValueType = Place(slimRegEditor, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 105, 170, fieldWidth);
            comboRegValueType.Items.AddRange(new object[] { "String", "Expandable string", "Multi-string", "Binary (from file)", "DWORD", "QWORD" });
            lblValueData = Place(slimRegEditor, new Label { Text = "Value data:" }, 10, 203, 95);
            txtRegValueData = Place(slimRegEditor, new wyDay.Controls.NumericFilterTextBox(), 105, 200, fieldWidth);
            btnRegBrowse = Place(slimRegEditor, new Button { Text = "Browse...", Visible = false }, 105, txtRegValueData.Bottom + 3, 80);
            btnAddRegMod = Place(slimRegEditor, new Button { Text = "Add" }, 105, 0, 80);
            btnApplyRegChange = Place(slimRegEditor, new Button { Text = "Apply" }, 105, 0, 80);
            btnCancelRegChange = Place(slimRegEditor, new Button { Text = "Cancel" }, 105, 0, 80);
            foreach (Control c in new Control[] { comboRegAction, comboRegBaseKey, txtRegSubKey, chkRegIs32Bit, txtRegValueName, comboRegValueType, txtRegValueData })
                c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MoveRegistryButtons(txtRegValueData.Bottom);

            mnuNewRegistry = new MenuItem("New registry change", mnuNewRegistry_Click);
            mnuEditRegistry = new MenuItem("Edit", btnEditRegMod_Click);
            menuItem2 = new MenuItem("-");
            mnuExpandSubkey = new MenuItem("Expand", mnuExpandSubkey_Click);
            menuItem3 = new MenuItem("-");
            mnuRemoveReg = new MenuItem("Remove", btnRemoveRegMod_Click);
            mnuRegistry = new ContextMenu(new[] { mnuNewRegistry, mnuEditRegistry, menuItem2, mnuExpandSubkey, menuItem3, mnuRemoveReg });

            treeRegistry.AfterSelect += treeRegistry_AfterSelect;
            treeRegistry.DoubleClick += treeRegistry_DoubleClick;
            treeRegistry.KeyDown += treeRegistry_KeyDown;
            treeRegistry.KeyUp += treeRegistry_KeyUp;
            treeRegistry.MouseUp += treeRegistry_MouseUp;
            btnAddRegMod.Click += btnAddRegMod_Click;
            btnRemoveRegMod.Click += btnRemoveRegMod_Click;
            btnEditRegMod.Click += btnEditRegMod_Click;
            btnApplyRegChange.Click += btnApplyRegChange_Click;
            btnCancelRegChange.Click += btnCancelRegChange_Click;
            btnRegBrowse.Click += btnRegBrowse_Click;
            txtRegSubKey.TextChanged += txtReg_TextChanged;
            txtRegValueName.TextChanged += txtReg_TextChanged;
            txtRegValueData.TextChanged += txtReg_TextChanged;
            comboRegBaseKey.SelectedIndexChanged += comboRegBaseKey_SelectedIndexChanged;
            comboRegValueType.SelectedIndexChanged += comboRegValueType_SelectedIndexChanged;
            comboRegAction.SelectedIndexChanged += comboRegAction_SelectedIndexChanged;
            chkRegIs32Bit.CheckedChanged += chkRegIs32Bit_CheckedChanged;
            comboRegAction.KeyUp += comboRegAction_KeyUp;
            comboRegBaseKey.KeyUp += comboRegBaseKey_KeyUp;
            txtRegSubKey.KeyUp += txtRegSubKey_KeyUp;
            chkRegIs32Bit.KeyUp += chkRegIs32Bit_KeyUp;
            txtRegValueName.KeyUp += txtRegValueName_KeyUp;
            comboRegValueType.KeyUp += comboRegValueType_KeyUp;
            txtRegValueData.KeyUp += txtRegValueData_KeyUp;
            #endregion

            #region upload page
            Control up = panUploadFiles;
            lstFTPUploadSites = Place(up, new VistaApi.TreeView { FullRowSelect = true, ShowLines = false, HideSelection = false }, 10, 10, up.Width - 20, 150);
            btnNewFTPUploadSite = Place(up, new Button { Text = "New site" }, 10, 165, 90);
            btnEditFTPUploadSite = Place(up, new Button { Text = "Edit" }, 105, 165, 90);
            btnRemoveFTPUploadSite = Place(up, new Button { Text = "Remove" }, 200, 165, 90);
            lblStatusUpload = Place(up, new Label { Text = "Upload the files of the last build to every site:" }, 10, 205, up.Width - 20);
            btnUploadFiles = Place(up, new wyDay.Controls.SplitButton { Text = "Upload" }, 10, 230, 120);
            lstFTPUploadSites.Anchor = lblStatusUpload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            mnuUploadBoth = new MenuItem("Upload the updates and the server file", mnuUpload_Click) { RadioCheck = true, Checked = true };
            mnuUploadUpdate = new MenuItem("Upload only the updates", mnuUpload_Click) { RadioCheck = true };
            mnuUploadServer = new MenuItem("Upload only the server file", mnuUpload_Click) { RadioCheck = true };
            mnuUpload = new ContextMenu(new[] { mnuUploadBoth, mnuUploadUpdate, mnuUploadServer });
            btnUploadFiles.ContextMenu = mnuUpload;

            mnuAddNewSite = new MenuItem("New site", btnAddNewFTPUploadSite_Click);
            mnuEditSite = new MenuItem("Edit", btnEditFTPUploadSite_Click);
            menuItem4 = new MenuItem("-");
            mnuRemoveSite = new MenuItem("Remove", btnRemoveFTPUploadSite_Click);
            mnuSites = new ContextMenu(new[] { mnuAddNewSite, mnuEditSite, menuItem4, mnuRemoveSite });

            grpFTP = Place(up, new wyDay.Controls.SlimBox { Visible = false }, 10, 205, up.Width - 20, 150);
            grpFTP.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblFTPAddress = Place(grpFTP, new Label { Text = "Address:" }, 10, 25, 75);
            txtFTPAddress = Place(grpFTP, new wyDay.Controls.PromptedTextBox(), 85, 22, 240);
            lblFTPUser = Place(grpFTP, new Label { Text = "Username:" }, 330, 25, 85);
            txtFTPUsername = Place(grpFTP, new TextBox(), 415, 22, 150);
            lblFTPDir = Place(grpFTP, new Label { Text = "Directory:" }, 10, 53, 75);
            txtFTPDirectory = Place(grpFTP, new wyDay.Controls.PromptedTextBox(), 85, 50, 240);
            lblFTPPass = Place(grpFTP, new Label { Text = "Password:" }, 330, 53, 85);
            txtFTPPassword = Place(grpFTP, new TextBox { PasswordChar = '*' }, 415, 50, 150);
            btnFTPConnect = Place(grpFTP, new Button { Text = "Connect" }, 85, 80, 90);
            btnFTPUp = Place(grpFTP, new Button { Text = "Up", Visible = false }, 180, 80, 60);
            btnFTPNewFolder = Place(grpFTP, new Button { Text = "New folder", Visible = false }, 245, 80, 90);
            listFTP = Place(grpFTP, new VistaApi.ListView { Visible = false }, 85, 110, 480, 100);
            lblFTPConnectedAs = Place(grpFTP, new Label { Visible = false }, 340, 85, 150);
            btnFTPDisconnect = Place(grpFTP, new Button { Text = "Disconnect", Visible = false }, 485, 80, 80);
            btnAddFTPUploadSite = Place(grpFTP, new Button { Text = "Add Site" }, 85, 0, 110);
            btnDiscardFTPUploadSite = Place(grpFTP, new Button { Text = "Cancel" }, 200, 0, 90);

            btnNewFTPUploadSite.Click += btnAddNewFTPUploadSite_Click;
            btnEditFTPUploadSite.Click += btnEditFTPUploadSite_Click;
            btnRemoveFTPUploadSite.Click += btnRemoveFTPUploadSite_Click;
            btnAddFTPUploadSite.Click += btnAddFTPUploadSite_Click;
            btnDiscardFTPUploadSite.Click += btnCancelFTPUploadSite_Click;
            btnUploadFiles.Click += btnUploadFiles_Click;
            lstFTPUploadSites.AfterSelect += lstFTPUploadSites_AfterSelect;
            lstFTPUploadSites.DoubleClick += lstFTPUploadSites_DoubleClick;
            lstFTPUploadSites.KeyDown += lstFTPUploadSites_KeyDown;
            lstFTPUploadSites.KeyUp += lstFTPUploadSites_KeyUp;
            #endregion

            // FullRowSelect stays off: undo tells the files tree from the site lists by it
            treeFiles = new VistaApi.TreeView { Dock = DockStyle.Fill, AllowDrop = true, FullRowSelect = false, HideSelection = false };
            panUpdateFilesFolders.Controls.Add(treeFiles);
            treeFiles.ItemDrag += treeFiles_ItemDrag;
            treeFiles.DragEnter += treeFiles_DragEnter;
            treeFiles.DragLeave += treeFiles_DragLeave;
            treeFiles.DragOver += treeFiles_DragOver;
            treeFiles.DragDrop += treeFiles_DragDrop;
        }

        /// <summary>
        /// Returns a FocusContainer that fills the new page; callers place the page's controls in
        /// it.
        /// </summary>
        static wyDay.Controls.FocusContainer AddPage(TabControl tabs, string text)
        {
            // sized now, so that the controls placed on the page anchor to its real size
            TabPage page = new TabPage(text) { Size = tabs.DisplayRectangle.Size };
            tabs.TabPages.Add(page);
            wyDay.Controls.FocusContainer panel = new wyDay.Controls.FocusContainer { Dock = DockStyle.Fill };
            page.Controls.Add(panel);
            return panel;
        }

        /// <summary>
        /// A negative height keeps the control's default height. Returns the control with its own
        /// type, so calls can be assigned straight to typed fields.
        /// </summary>
        static T Place<T>(Control parent, T c, int x, int y, int width, int height = -1) where T : Control
        {
            c.SetBounds(x, y, width, height < 0 ? c.Height : height);
            parent.Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Opens the project file (a new project when there is none or it can't be read) and
        /// shows its registry changes, upload sites and files.
        /// </summary>
        void LoadProject(string file)
        {
            // A missing file or none at all gives a new project; a file that fails to load shows
            // the message and also gives a new project, so CurrentProject is never left null.
            try
            {
                // treeRegistry becomes the project's RegistryTV, which the revisions write to
                CurrentProject = file != null && File.Exists(file)
                                     ? new Project(treeRegistry, txtFTPPassword.PasswordChar, file)
                                     : new Project(treeRegistry, txtFTPPassword.PasswordChar);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Failed to open the project", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CurrentProject = new Project(treeRegistry, txtFTPPassword.PasswordChar);
            }

            // The old project's nodes go first, so the trees hold only the new project's nodes.
            treeRegistry.Nodes.Clear();
            lstFTPUploadSites.Nodes.Clear();
            treeFiles.Nodes.Clear();
            // Recording stays off while the fields and selections are restored, so the handlers
            // don't write the loaded values back or apply an edit.
            CurrentProject.CanAddToUndoRedo = false;

            // the same nodes, in the same order, as the lists: inserts use one index for both
            treeRegistry.Nodes.AddRange(CurrentRevision.RegistryChanges.ToArray());
            // The trees get the lists' own nodes in the same order, so the project can change a
            // list and its tree with one index.
            lstFTPUploadSites.Nodes.AddRange(CurrentProject.UploadSites.ToArray());
            treeFiles.Nodes.AddRange(CurrentRevision.FilesFolders.ToArray());

            // Restores the unapplied add-mode draft kept in the revision.
            comboRegBaseKey.SelectedIndex = CurrentRevision.RegBaseKeyIndex;
            comboRegAction.SelectedIndex = CurrentRevision.RegActionIndex;
            comboRegValueType.SelectedIndex = CurrentRevision.RegValueTypeIndex;
            txtRegSubKey.Text = CurrentRevision.RegSubKey;
            txtRegValueName.Text = CurrentRevision.RegValueName;
            txtRegValueData.Text = CurrentRevision.RegValueData;
            chkRegIs32Bit.Checked = CurrentRevision.RegIs32Bit;

            // Starts in add mode with no edit open and the FTP editor and status area closed.
            ShowRegEdit(false);
            btnApplyRegChange.Visible = btnCancelRegChange.Visible = false;
            btnEditRegMod.Enabled = btnRemoveRegMod.Enabled = false;
            HideFTPPanel();
            statusPanel.Visible = errorContainer.Visible = false;

            // selecting runs AfterSelect, which enables what the selected node allows
            treeRegistry.SelectedNode = CurrentRevision.SelectedRegistry;
            // Selecting a node runs AfterSelect, which sets the registry buttons for that node.
            lstFTPUploadSites.SelectedNode = CurrentProject.SelectedUploadSite;
            btnEditFTPUploadSite.Enabled = btnRemoveFTPUploadSite.Enabled = CurrentProject.SelectedUploadSite != null;

            // From here on, edits are recorded for undo and kept in the revision.
            CurrentProject.CanAddToUndoRedo = true;
        }

        private void mnuOpenProject_Click(object sender, EventArgs e)
        {
            // The chosen file replaces the current project without asking first.
            using (VistaApi.OpenFileDialog ofd = new VistaApi.OpenFileDialog { Filter = "All Files|*.*" })
                if (ofd.ShowDialog() == DialogResult.OK)
                    LoadProject(ofd.FileName);
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            // A project with a filename is saved in place.
            if (CurrentProject.Filename != null)
            {
                CurrentProject.SaveProject(false);
                return;
            }

            using (SaveFileDialog sfd = new SaveFileDialog { Filter = "All Files|*.*" })
            {
                if (sfd.ShowDialog() != DialogResult.OK)
                    return;

                // The filename is set before the save; cancelling the dialog leaves the project
                // unsaved and without a name.
                CurrentProject.Filename = sfd.FileName;
            }

            // the first save makes the signing key
            CurrentProject.SaveProject(true);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuUndo_Click(object sender, EventArgs e)
        {
            // Each guard makes the menu item do nothing when there is no step to undo or redo.
            if (CurrentProject.CanUndo)
                CurrentProject.ExecuteUndo();
        }

        private void mnuRedo_Click(object sender, EventArgs e)
        {
            if (CurrentProject.CanRedo)
                CurrentProject.ExecuteRedo();
        }

        private void mnuUpload_Click(object sender, EventArgs e)
        {
            // Works as a radio group: only the clicked item stays checked, and FilesToUpload reads
            // the choice.
            mnuUploadBoth.Checked = sender == mnuUploadBoth;
            mnuUploadUpdate.Checked = sender == mnuUploadUpdate;
            mnuUploadServer.Checked = sender == mnuUploadServer;
        }

        private void btnCancelWorkQue_Click(object sender, EventArgs e)
        {
            // UploadProgress ends a cancelled upload silently
            uploader.Cancel();
            // The panel is hidden now, while the thread may still be running; done comes later
            // through UploadProgress.
            statusPanel.Hide();
        }

        void IsDraggingFiles(bool dragging)
        {
            isDraggingFiles = dragging;
        }

        /// <summary>
        /// Edit and Remove are enabled only when a site is selected.
        /// </summary>
        void ShowFTPMenu(Point at, bool itemSelected)
        {
            mnuEditSite.Enabled = mnuRemoveSite.Enabled = itemSelected;
            mnuSites.Show(lstFTPUploadSites, at);
        }

        /// <summary>
        /// Widens or narrows c so its right edge stops gap pixels before right's left edge.
        /// </summary>
        static void ResizeControlWidth(Control c, Control right, int gap)
        {
            c.Width = right.Left - c.Left - gap;
        }

        enum UploadFiles { All, JustUpdate, JustServer }

        /// <summary>
        /// Upload-only-updates wins when checked, then server-only; otherwise both are uploaded.
        /// </summary>
        UploadFiles FilesToUpload()
        {
            if (mnuUploadUpdate.Checked)
                return UploadFiles.JustUpdate;

            return mnuUploadServer.Checked ? UploadFiles.JustServer : UploadFiles.All;
        }

        /// <summary>
        /// Write-only: only the upload button follows it.
        /// </summary>
        bool AsyncButtonsEnabled
        {
            set { btnUploadFiles.Enabled = value; }
        }

        /// <summary>
        /// Progress view: hides the error list and shows the bar and Cancel.
        /// </summary>
        void ShowStatusPanel()
        {
            errorContainer.Hide();
            progress.Show();
            btnCancelWorkQue.Show();
            statusPanel.Show();
        }

        /// <summary>
        /// Error view: shows the title with the error list above the panel, without the bar or
        /// Cancel.
        /// </summary>
        void ShowStatusErrorPanel(string title)
        {
            statusPanel.Text = title;
            progress.Hide();
            btnCancelWorkQue.Hide();
            errorContainer.Show();
            statusPanel.Show();
        }

        #endregion
    }
}
