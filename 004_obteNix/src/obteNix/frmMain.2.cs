using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Design;
using Microsoft.Win32;
using norleVo.Common;
using norleVo.Compression;
using obteNix.Properties;
using norleVo.GlobalDialog;

namespace obteNix
{
    public partial class frmMain : Form
    {
        #region Registry Controls
        /// <summary>
        /// Converts the individual registry fields into a RegChange object
        /// </summary>
        /// <returns></returns>
        private RegChange FieldsToRegChange()
        {
            // The combo indexes must stay in the same order as the RegBasekeys and RegOperations
            // enums, because the values are cast directly.
            RegChange regMod = new RegChange { RegBasekey = (RegBasekeys)comboRegBaseKey.SelectedIndex, RegOperation = (RegOperations)comboRegAction.SelectedIndex, Is32BitKey = chkRegIs32Bit.Checked };

            // These combo indexes must stay in step with the mapping in FillRegFields and with the
            // index checks in comboRegValueType_SelectedIndexChanged: 2 is multiline, 3 is the
            // browse button, 4 and 5 are numeric.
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
            regMod.ValueName = txtRegValueName.Text.Trim();

            // DWord and QWord are stored as numbers and every other kind as the raw text.
            // FillRegFields reverses this with ToString.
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
            if (regMod == null) return;

            comboRegBaseKey.SelectedIndex = (int)regMod.RegBasekey;
            comboRegAction.SelectedIndex = (int)regMod.RegOperation;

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
            txtRegValueData.Text = regMod.ValueData.ToString();
            chkRegIs32Bit.Checked = regMod.Is32BitKey;

            txtRegValueData.Focus();
        }

        private void btnAddRegMod_Click(object sender, EventArgs e)
        {
            CurrentRevision.AddRegistryMod(FieldsToRegChange(), null, true);

            //clear registry edit fields
            txtRegValueData.Text = txtRegValueName.Text = "";

            // Actions 0 and 1 keep the subkey so that several values can be added under it in a
            // row.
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
            BeginRegEdit();
            FillRegFields((RegChange)treeRegistry.SelectedNode.Tag);
        }

        bool applyingRegChange;

        private void btnApplyRegChange_Click(object sender, EventArgs e)
        {
            applyingRegChange = true;

            RegChange rcNew = FieldsToRegChange();

            // sender is also a RegChange when passed by treeRegistry_AfterSelect
            RegChange rcOriginal =
                sender != null && sender.GetType() == typeof(RegChange) ? (RegChange)sender : (RegChange)treeRegistry.SelectedNode.Tag;

            // An edit that leaves the change identical adds nothing, which avoids a no-op entry.
            if (!CurrentRevision.AreRegChangesEqual(rcNew, rcOriginal))
                CurrentRevision.AddRegistryMod(rcNew, treeRegistry.SelectedNode, true);

            if (sender == null || sender.GetType() != typeof(RegChange))
                EndRegEdit();

            applyingRegChange = false;
        }

        private void btnCancelRegChange_Click(object sender, EventArgs e)
        {
            EndRegEdit();
        }

        void BeginRegEdit()
        {
            ShowRegEdit(true);

            // The form's current field values are saved so EndRegEdit can restore them after the
            // edit, whether it is applied or cancelled.
            CurrentRevision.PreviousRegState = FieldsToRegChange();
            CurrentRevision.IsEditingRegistry = true;

            btnApplyRegChange.Visible = true;
            btnCancelRegChange.Visible = true;
            btnEditRegMod.Enabled = false;
        }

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
                // Passing the previously selected node's RegChange as sender commits the pending
                // edit against that original. It also makes btnApplyRegChange_Click skip
                // EndRegEdit, so the fields are restored here instead.
                btnApplyRegChange_Click(CurrentRevision.SelectedRegistry.Tag, null);
                FillRegFields(CurrentRevision.PreviousRegState);
                CurrentRevision.IsEditingRegistry = false;
            }

            // Only nodes whose Tag is a RegChange can be edited or removed. Folder nodes carry a
            // null Tag or a string Tag.
            if (e.Node.Tag != null && e.Node.Tag.GetType() != typeof(string))
            {
                btnApplyRegChange.Visible = btnCancelRegChange.Visible = false;
                btnEditRegMod.Enabled = btnRemoveRegMod.Enabled = true;
            }
            else
            {
                btnApplyRegChange.Visible = btnCancelRegChange.Visible = btnRemoveRegMod.Enabled = btnEditRegMod.Enabled = false;
            }

            ShowRegEdit(false);

            CurrentRevision.SelectedRegistry = treeRegistry.SelectedNode;
        }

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
            if (btnEditRegMod.Enabled && ((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                BeginRegEdit();
                FillRegFields((RegChange)treeRegistry.SelectedNode.Tag);
            }
        }

        #region Keyboard Navigation for Registry Fields
        private bool treeRegistryKeyDownAlreadyCalled;
        private void treeRegistry_KeyDown(object sender, KeyEventArgs e)
        {
            //stops the key sounds from beeping
            if (!treeRegistryKeyDownAlreadyCalled && e.KeyCode == Keys.Delete && btnRemoveRegMod.Enabled)
            {
                btnRemoveRegMod_Click(sender, e);
                treeRegistryKeyDownAlreadyCalled = true;
            }
        }

        private void treeRegistry_KeyUp(object sender, KeyEventArgs e)
        {
            if (treeRegistry.SelectedNode == null) return;

            if (e.KeyCode == Keys.Apps)
            {
                mnuNewRegistry.Enabled = !btnApplyRegChange.Visible;
                mnuRemoveReg.Enabled = btnRemoveRegMod.Enabled;
                mnuEditRegistry.Enabled = btnEditRegMod.Enabled;
                // Only folder nodes, which have a null Tag, can be expanded by the menu.
                mnuExpandSubkey.Enabled = treeRegistry.SelectedNode.Tag == null;

                Point pntMnu = new Point(treeRegistry.SelectedNode.Bounds.Left,
                                          treeRegistry.SelectedNode.Bounds.Bottom);
                mnuRegistry.Show(treeRegistry, pntMnu);
            }

            treeRegistryKeyDownAlreadyCalled = false;
        }

        private void treeRegistry_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;

            TreeViewHitTestInfo hitTestInfo = treeRegistry.HitTest(e.Location);
            // The menu opens only when the label or one of the icons is right-clicked, not blank
            // row space.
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

        private void mnuNewRegistry_Click(object sender, EventArgs e)
        {
            List<string> subkeys = new List<string>();
            RecreateSubkey(ref subkeys, treeRegistry.SelectedNode, false);

            // subkeys[0] is the topmost node's text and must match an item in comboRegBaseKey. If
            // no item matches, IndexOf returns -1 and the combo is left with no selection. If
            // nothing is selected in the tree, subkeys stays empty and subkeys[0] throws.
            comboRegBaseKey.SelectedIndex = comboRegBaseKey.Items.IndexOf(subkeys[0]);
            subkeys.RemoveAt(0);

            StringBuilder newSubKey = new StringBuilder();
            // The remaining parts are joined with backslashes and no trailing separator. Example:
            // ["Software", "App"] becomes "Software\App".
            for (int i = 0; i < subkeys.Count; i++)
            {
                newSubKey.Append(subkeys[i]);
                if (i < subkeys.Count - 1)
                    newSubKey.Append("\\");
            }

            txtRegSubKey.Text = newSubKey.ToString();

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
            // The recursion stops at the tree root, and subkeys is built from the root downward by
            // inserting at index 0.
            if (tn == null) return;//we've reached our top-node

            // A node with a null Tag, or an empty-string Tag below any variable node, contributes
            // its display text. A non-empty string Tag is a variable and contributes the variable
            // text instead. Once a variable is met, empty-string Tags above it are skipped, so the
            // variable stands in for those ancestors. Example: root "HKLM" > "{var}" (Tag "%X%") >
            // "Sub" builds ["%X%", "Sub"].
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
        void txtReg_TextChanged(object sender, EventArgs e)
        {
            // CanAddToUndoRedo is false while values are being restored, so those programmatic
            // changes are not recorded back into the revision.
            if (CurrentProject.CanAddToUndoRedo)
            {
                if (sender == txtRegSubKey)
                    CurrentRevision.RegSubKey = txtRegSubKey.Text;
                else if (sender == txtRegValueName)
                    CurrentRevision.RegValueName = txtRegValueName.Text;
                else
                    CurrentRevision.RegValueData = txtRegValueData.Text;
            }

            // Add and Apply stay disabled until the subkey is non-blank.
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

            btnRegBrowse.Visible = comboRegValueType.SelectedIndex == 3;
            txtRegValueData.Multiline = comboRegValueType.SelectedIndex == 2;

            if (comboRegValueType.SelectedIndex == 2)
                txtRegValueData.Height = 100;

            txtRegValueData.EnableFiltering = comboRegValueType.SelectedIndex >= 4;
            // Index 4 (DWord) accepts only 32-bit integers. Every other index, including the
            // non-numeric ones where filtering is off, is set to 64-bit.
            txtRegValueData.Int64Numbers = comboRegValueType.SelectedIndex == 4 ? wyDay.Controls.IntType.IntOnly : wyDay.Controls.IntType.Int64Only;

            MoveRegistryButtons(btnRegBrowse.Visible ? btnRegBrowse.Bottom + 5 : txtRegValueData.Bottom);
        }

        private void comboRegAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegActionIndex = comboRegAction.SelectedIndex;

            switch (comboRegAction.SelectedIndex)
            {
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
                    // The delete actions hide the value fields, so the buttons move up under the
                    // 32-bit checkbox.
                    MoveRegistryButtons(chkRegIs32Bit.Bottom);
                    break;
            }

            btnAddRegMod.Enabled = btnApplyRegChange.Enabled = CanAddApplyRegChange();
        }

        private void chkRegIs32Bit_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentProject.CanAddToUndoRedo)
                CurrentRevision.RegIs32Bit = chkRegIs32Bit.Checked;
        }

        void MoveRegistryButtons(int newY)
        {
            btnAddRegMod.Top = btnApplyRegChange.Top = newY + 5;
            btnCancelRegChange.Top = btnAddRegMod.Bottom + 3;
        }

        bool CanAddApplyRegChange()
        {
            return txtRegSubKey.Text.Trim() != "";
        }
        #endregion

        private void btnRegBrowse_Click(object sender, EventArgs e)
        {
            using (VistaApi.OpenFileDialog ofd = new VistaApi.OpenFileDialog { Filter = "All Files|*.*" })
                if (ofd.ShowDialog() == DialogResult.OK)
                    txtRegValueData.Text = ofd.FileName;
        }

        #region Registry Keyboard Navigation of Controls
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
            // Actions 2 and 3 (delete) need no value fields, so Return commits the change straight
            // away.
            if (comboRegAction.SelectedIndex > 1)
                AddApplyCurrentRegChange();
            else
                txtRegValueName.Focus();
        }

        private void txtRegValueName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;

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
            // In multiline mode, Return adds a new line instead of committing.
            if (!txtRegValueData.Multiline && e.KeyCode == Keys.Return)
                AddApplyCurrentRegChange();
        }

        /// <summary>
        /// Uses the proper routine based on the currently visible button. One of the routines will be ignored, the other used.
        /// </summary>
        private void AddApplyCurrentRegChange()
        {
            // Apply takes priority while an edit is in progress.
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
            ShowFTPPanel(false);
        }

        private void btnEditFTPUploadSite_Click(object sender, EventArgs e)
        {
            if (lstFTPUploadSites.SelectedNode == null) return;

            FillFTPFields((string)lstFTPUploadSites.SelectedNode.Tag);

            ShowFTPPanel(true);
        }

        private void btnRemoveFTPUploadSite_Click(object sender, EventArgs e)
        {
            if (lstFTPUploadSites.SelectedNode == null) return;

            CurrentProject.RemoveListItem(lstFTPUploadSites.SelectedNode, SiteType.Upload, lstFTPUploadSites);

            if (grpFTP.Visible)
                HideFTPPanel();

            btnRemoveFTPUploadSite.Enabled = btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;
        }

        private void lstFTPUploadSites_AfterSelect(object sender, TreeViewEventArgs e)
        {
            btnRemoveFTPUploadSite.Enabled = btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;

            CurrentProject.SelectedUploadSite = lstFTPUploadSites.SelectedNode;
        }

        private void lstFTPUploadSites_DoubleClick(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == MouseButtons.Left && !grpFTP.Visible &&
                        lstFTPUploadSites.SelectedNode != null)
                btnEditFTPUploadSite_Click(this, e);
        }

        #region Keyboard Navigation for FTP Sites
        bool lstFTPUploadSiteKeyDownAlreadyCalled;

        private void lstFTPUploadSites_KeyDown(object sender, KeyEventArgs e)
        {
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
            errorContainer.ClearList();

            // UpdateLocalFilenames is expected to hold the update files followed by the server
            // file as the last entry.
            if (CurrentProject.UpdateLocalFilenames.Count == 0)
	            errorContainer.AddItem(new ErrorItem("You must build your update before anything can be uploaded.", 
                                ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.BuildTab, btnBuildUpdate));
            else
            {
                // Every missing file is collected as an error before anything is uploaded. A
                // missing file stops the whole upload rather than skipping that file.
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

                // The upload list is set here even when errors follow. It is only used if the
                // error check below passes.
                uploader.SetUploadFiles(filesToUploadList, uploadSites);
            }

            //error: no upload sites
            if (CurrentProject.UploadSites.Count == 0)
                errorContainer.AddItem(new ErrorItem("You need to add at least one FTP site before you can upload your update.", 
                                ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.UploadTab, btnNewFTPUploadSite));

            if (errorContainer.HasErrorItems)
            {
                ShowStatusErrorPanel("Failed to upload files");
                return;
            }

            //uploading files
            AsyncButtonsEnabled = false;

            asyncStepOn = AsyncStepOn.UploadingFiles;
            statusPanel.Text = "Uploading files...";
            ShowStatusPanel();

            // These settings are copied before the thread starts, so a change made during an
            // upload does not affect it.
            uploader.FTPConnectMode = settings.FTPConnectMode;
            uploader.AllowFTPConnectionFallback = settings.AllowFTPConnectionFallback;

            uploader.Sender = this;
            // UploadProgress updates controls directly. This relies on the uploader using Sender
            // to marshal the call back onto the UI thread.
            uploader.SenderDelegate = UploadProgress;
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
            // Values outside 0 to 100 are ignored, so a progress bar range error cannot be thrown.
            if (percentDone >= 0 && percentDone <= 100)
                progress.Value = percentDone;

            // An empty status keeps the current text.
            if (extraStatus != statusPanel.Text && extraStatus != string.Empty)
                statusPanel.Text = extraStatus;

            if (done)
            {
                AsyncButtonsEnabled = true;
                progress.Value = 0;
                asyncStepOn = AsyncStepOn.Idle;

                //no errors & was not cancelled
                if ((errs == null || errs.Count == 0) && !uploader.IsCancelled())
                {
                    progress.Hide();
                    btnCancelWorkQue.Hide();
                    statusPanel.Text = "Uploaded files successfully.";

                    statusPanel.Sucess();
                }
                else if (errs != null && errs.Count > 0)
                {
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
            Url ftpSite = new Url(address);

            txtFTPAddress.Text = ftpSite.Host;
            // Port 21 is left off the address. UrlFromFields reads a port back from the last ':'.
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
            // The placeholder URL is parsed only to get a Url object. All of its parts are
            // overwritten below.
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
            // If the text after the last ':' is not a number, the host is kept as typed and the
            // default port applies. Example: "host:2121" gives Host "host" and Port 2121.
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

            return ftpSite;
        }

        private void btnAddFTPUploadSite_Click(object sender, EventArgs e)
        {
            Url ftpSite = UrlFromFields();

            if (string.IsNullOrEmpty(ftpSite.Host))
            {
                MessageBox.Show("You must specify the address for your ftp site (e.g. yoursite.com).", "FTP site error...", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                txtFTPAddress.Focus();
                return;
            }

            // The button text tells edit mode apart from add mode, so it must match the text set
            // in ShowFTPPanel.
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

            // The site list and the upload controls are disabled while the panel is open, so the
            // selection cannot change during an edit.
            btnEditFTPUploadSite.Enabled = btnNewFTPUploadSite.Enabled = lstFTPUploadSites.Enabled = btnUploadFiles.Visible = lblStatusUpload.Visible = false;
            ShrinkFTPPanel();

            //Show FTP Modify panel
            grpFTP.Top = lblStatusUpload.Top;
            grpFTP.Visible = true;

            txtFTPAddress.Focus();
        }

        private void HideFTPPanel()
        {
            //Hide FTP Modify Panel
            lstFTPUploadSites.Enabled = btnUploadFiles.Visible = lblStatusUpload.Visible = btnNewFTPUploadSite.Enabled = true;
            btnEditFTPUploadSite.Enabled = lstFTPUploadSites.SelectedNode != null;
            grpFTP.Visible = false;

            // Closing the panel drops any browsing connection opened from it.
            if (ftpClient.Connected)
                ftpClient.QuitImmediately();
        }

        void ShrinkFTPPanel()
        {
            btnFTPUp.Visible = btnFTPNewFolder.Visible = listFTP.Visible = lblFTPConnectedAs.Visible = btnFTPDisconnect.Visible = false;
            ResizeControlWidth(txtFTPDirectory, lblFTPUser, 5);
            lblFTPUser.Visible = lblFTPPass.Visible = txtFTPUsername.Visible = txtFTPPassword.Visible = btnFTPConnect.Visible = lblFTPAddress.Visible = txtFTPAddress.Visible = true;

            //Shrink panel to new area
            grpFTP.Height = btnFTPConnect.Bottom + 10 + btnAddFTPUploadSite.Height;
            btnDiscardFTPUploadSite.Top = btnFTPConnect.Bottom + 10;
            btnAddFTPUploadSite.Top = btnFTPConnect.Bottom + 10;
        }
        #endregion
    }
}
