using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace obteNix
{
    public partial class frmMain : Form
    {
        private wyDay.Controls.ReplaceResult replaceFolderResult;
        private wyDay.Controls.ReplaceResult replaceFileResult;

        private bool isDraggingFiles;

        /// <summary>
        /// The node the insertion mark and drop description were last drawn for. DragOver redraws
        /// them only when the hovered node differs from this. It is reset to null when the pointer
        /// is off a node, the data can't be taken, or the drag leaves the tree, so the next node
        /// entered is always redrawn.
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

        private bool applyingRegChange;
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

        private AsyncStepOn asyncStepOn;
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
        /// Starts a drag of a folder within treeFiles. Only left-button drags are taken, and file
        /// nodes are never dragged, so a drag always moves a folder as a whole. The dragged
        /// TreeNode is the data object, and DragEnter and DragOver recognise it by its type name.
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
                treeFiles.SelectedNode.Collapse(true);

                // DoDragDrop blocks until the drag ends, and DragEnter and DragOver fire while it
                // waits. So the flag is raised before the call, and it is already set when the
                // tree sees its own drag.
                IsDraggingFiles(true);

                // Do the drag
                DoDragDrop(e.Item, DragDropEffects.Move);

                // Runs only after DoDragDrop has returned, whether the folder was dropped or the
                // drag was cancelled.
                IsDraggingFiles(false);
            }
        }

        private void treeFiles_DragEnter(object sender, DragEventArgs e)
        {
            // When a TreeNode object is passed to DoDragDrop, WinForms stores it under its full
            // type name, so this string must match that name exactly.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                IsDraggingFiles(true);

                e.Effect = DragDropEffects.Move;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                IsDraggingFiles(true);

                // Dropped shell files are copied into the project, never moved. Masking with
                // AllowedEffect gives Copy when the source allows it, and None when it doesn't.
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                // Only file drops and unsupported data go through DropTargetHelper. A drag of the
                // tree's own nodes never does, here or in DragOver.
                DropTargetHelper.DragEnter(treeFiles, e.Data, new Point(e.X, e.Y), e.Effect);
            }
            else
            {
                IsDraggingFiles(false);

                e.Effect = DragDropEffects.None;

                // Unsupported data is still passed to the helper, with effect None, so the helper
                // receives a DragEnter for every data type except tree nodes.
                DropTargetHelper.DragEnter(treeFiles, e.Data, new Point(e.X, e.Y), e.Effect);
            }
        }

        /// <summary>
        /// Clears the insertion mark and forgets the last hovered node. If the drag comes back onto
        /// the same node, DragOver sees it as new and draws the mark again.
        /// </summary>
        private void treeFiles_DragLeave(object sender, EventArgs e)
        {
            DropTargetHelper.DragLeave(treeFiles);

            ((VistaApi.TreeView) sender).SetInsertionMark(null, VistaApi.TreeView.InsertType.AfterNode);

            previousDragOver = null;
        }

        /// <summary>
        /// Runs repeatedly while the pointer moves over treeFiles. The insertion mark and drop
        /// description are only redrawn when the pointer reaches another node. The effect is set on
        /// every call.
        /// </summary>
        private void treeFiles_DragOver(object sender, DragEventArgs e)
        {
            // e.X and e.Y are screen coordinates, and GetNodeAt needs client coordinates, so the
            // point is converted first. The result is null over empty space below or beside the
            // nodes.
            var selectedNode =
                (TreeNode)treeFiles.GetNodeAt(treeFiles.PointToClient(new Point(e.X, e.Y)));

            bool isDataTreeNode = e.Data.GetDataPresent("System.Windows.Forms.TreeNode");
            bool isDataFileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);

            // Unknown data, or a pointer over no node: nothing can be dropped here. The mark and
            // drop description are cleared and the effect is None.
            if (!(isDataTreeNode || isDataFileDrop) || selectedNode == null)
            {
                treeFiles.SetInsertionMark(null, VistaApi.TreeView.InsertType.BeforeNode);

                e.Data.DisableDropDescription();

                e.Effect = DragDropEffects.None;

                DropTargetHelper.DragOver(new Point(e.X, e.Y), e.Effect);

                // Cleared so that moving back onto any node, even the one last hovered, redraws
                // the mark and description.
                previousDragOver = null;

                return;
            }

            // only change the visual stuff if it's a different item
            if (selectedNode != previousDragOver)
            {
                // is this a file drag?
                TreeNode hoveringOverTreeNode = null;
                // This is the node being dragged, not the one under the pointer. It is only read
                // for tree node drags and stays null for file drops, so the "over itself" test
                // below can only match a folder drag.
                if (isDataTreeNode)
                    hoveringOverTreeNode = (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode");

                // if it's over itself or a file
                if (selectedNode == hoveringOverTreeNode
                    || ((FileFolderInfo) selectedNode.Tag).Type == FileFolderType.File)
                {
                    // Over the dragged folder itself, or over a file, the mark goes before that
                    // node. Files land in the containing folder, so the description names the
                    // parent's text.
                    treeFiles.SetInsertionMark(selectedNode, VistaApi.TreeView.InsertType.BeforeNode);

                    if (isDataFileDrop)
                        e.Data.SetDropDescription(DropImageType.Copy, "Add to %1", selectedNode.Parent.Text);
                }
                else
                {
                    // Over any other folder, the mark shows the drop goes into that folder, and
                    // the description names it.
                    treeFiles.SetInsertionMark(selectedNode, VistaApi.TreeView.InsertType.AddTo);

                    if (isDataFileDrop)
                        e.Data.SetDropDescription(DropImageType.Copy, "Add to %1", selectedNode.Text);
                }
                // Remembered so that further DragOver calls over the same node skip the redraw
                // above.
                previousDragOver = selectedNode;
            }

            // Kept outside the node-change check, so the effect is set on every call, not just
            // when the hovered node changes.
            if (isDataFileDrop)
            {
                // Copy when the source allows it, otherwise None. This is the same rule as in
                // DragEnter.
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                // The helper is only told about file drops. Folder drags inside the tree get Move
                // without it.
                DropTargetHelper.DragOver(new Point(e.X, e.Y), e.Effect);
            }
            else
                e.Effect = DragDropEffects.Move;
        }

        #endregion
    }
}
