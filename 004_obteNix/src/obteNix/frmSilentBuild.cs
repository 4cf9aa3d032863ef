/*
 * Builds a project from command-line arguments without user interaction. The constructor loads
 * settings, enforces the trial, opens the project file and turns the -vs, -ve, -add, -bu and -bwu
 * arguments into an inclusive revision range, sending any failure to ShowError. A visible error
 * box is the shared signal that validation failed, so OnShown then skips building. Otherwise
 * OnShown builds the client first and then starts the update build. The update build reports back
 * through ShowProgress, which saves the project on success and closes the form.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using norleVo.Common;
using obteNix.Properties;

//Non - norleVo Libraries
using wyDay.Controls;

namespace obteNix
{
    /// <summary>
    /// Validates the arguments in the constructor, then builds the client and/or the update in
    /// OnShown, reporting errors in the window or on the console.
    /// </summary>
    public class frmSilentBuild : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnCancelClose;
        /// <summary>
        /// Set only in the constructor; makes ShowError print to the console, set ReturnCode and
        /// close instead of waiting for the user.
        /// </summary>
        private readonly bool NoUIMode;

        private Windows7ProgressBar progress;
        private TextBox txtError;

        /// <summary>
        /// Stays null until OnShown starts an update build; the Cancel button and ShowProgress both
        /// use it.
        /// </summary>
        private UpdateBuilder updateBuilder;
        private Label lblStatus;
        private readonly Project newProject;
        private readonly bool buildUpdate;
        private readonly bool buildNorleVo;
        private readonly ClientTheme theme;

        /// <summary>
        /// Indexes into newProject.Revisions marking the inclusive start and end of the build; -1
        /// means not yet resolved.
        /// </summary>
        readonly int sRevIndex = -1;
        readonly int eRevIndex = -1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSilentBuild));
            btnCancelClose = new Button();
            progress = new Windows7ProgressBar();
            txtError = new TextBox();
            lblStatus = new Label();
            ani = new AnimationControl();
            SuspendLayout();

            // btnCancelClose
            btnCancelClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancelClose.AutoSize = true;
            btnCancelClose.FlatStyle = FlatStyle.System;
            btnCancelClose.ForeColor = SystemColors.ControlText;
            btnCancelClose.Location = new Point(362, 66);
            btnCancelClose.Name = "btnCancelClose";
            btnCancelClose.Size = new Size(70, 22);
            btnCancelClose.TabIndex = 8;
            btnCancelClose.Text = "Cancel";
            btnCancelClose.UseVisualStyleBackColor = true;
            btnCancelClose.Click += btnCancelClose_Click;

            // progress
            progress.ContainerControl = this;
            progress.Location = new Point(12, 36);
            progress.Name = "progress";
            progress.ShowInTaskbar = true;
            progress.Size = new Size(420, 15);
            progress.TabIndex = 9;

            // txtError
            txtError.Location = new Point(12, 36);
            txtError.Multiline = true;
            txtError.Name = "txtError";
            txtError.ReadOnly = true;
            txtError.ScrollBars = ScrollBars.Both;
            txtError.Size = new Size(420, 136);
            txtError.TabIndex = 10;
            txtError.Visible = false;

            // lblStatus
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(34, 10);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(62, 13);
            lblStatus.TabIndex = 11;
            lblStatus.Text = "Building......";

            // ani
            ani.AnimationInterval = 25;
            ani.BaseImage = null;
            ani.Columns = 10;
            ani.Location = new Point(12, 9);
            ani.Name = "ani";
            ani.Rows = 5;
            ani.Size = new Size(16, 16);
            ani.SkipFirstFrame = false;
            ani.StaticImage = false;
            ani.TabIndex = 31;

            // frmSilentBuild
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(444, 100);
            Controls.Add(ani);
            Controls.Add(lblStatus);
            Controls.Add(txtError);
            Controls.Add(progress);
            Controls.Add(btnCancelClose);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmSilentBuild";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }

        private AnimationControl ani;

        /// <summary>
        /// Stays 0 unless ShowError runs in no-UI mode, which sets it to 1.
        /// </summary>
        public int ReturnCode { get; set; }

        public frmSilentBuild(string projFile, Arguments args, bool noUIMode)
        {
            // In no-UI mode the form is minimized and kept off the taskbar, so output goes to the
            // console.
            if (noUIMode)
            {
                NoUIMode = true;
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
                Console.WriteLine();
            }

            // Set before InitializeComponent so the controls created there inherit the message box
            // font.
            Font = SystemFonts.MessageBoxFont;
            InitializeComponent();

            var vs = args["vs"];
            var ve = args["ve"];
            var add = args["add"];
            ani.StopAnimation();
            ani.StaticImage = false;
            ani.BaseImage = Resources.process_working;
            ani.StartAnimation();

            try
            {
                var productKey = frmProductKey.GetProductType();

                var settings = new Settings();

                settings.LoadSettings();
                settings.LoadLanguages();

                // A trial with zero days left aborts the build; otherwise the use is recorded and
                // saved before anything else runs.
                if (productKey == ProductKeyType.Trial)
                {
                    if (settings.Trial.GetTrialDaysLeft() == 0)
                        throw new Exception(frmTrialExpired.TrialExpiredDescription);

                    settings.Trial.UseTrial();
                    settings.SaveSettings();
                }

                newProject = new Project(null, '*', projFile);

                // Equal start and end versions are accepted; only a start newer than the end is
                // rejected.
                if (vs != null && ve != null)
                {
                    if(VersionTools.Compare(vs, ve) > 0)
                        throw new Exception("The end version (-ve) \"" + ve + "\" must be greater than the start version (-vs) \"" + vs + '"');
                }

                //----------------------------------

                if (add != null)
                {
                    // A relative -add path is resolved against the project file's folder, so
                    // "more.xml" next to "C:\p\a.proj" becomes "C:\p\more.xml".
                    if (!Path.IsPathRooted(add))
                        add = Path.Combine(Path.GetDirectoryName(projFile), add);

                    try
                    {
                        newProject.AddVersionsFromFile(add);
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure so the message names the file that could not be read.
                        throw new Exception("An error occured while trying to add versions from the file \"" +
                                                Path.GetFileName(add) + "\":\r\n\r\n" + ex.Message);
                    }

                }

                // Only the presence of these switches matters; any value given with them is
                // ignored.
                buildUpdate = args["bu"] != null;
                buildNorleVo = args["bwu"] != null;

                //----------------------------------
                //start and end revisions
                if (vs != null)
                {
                    // Takes the first revision, scanning from the oldest, whose version matches
                    // -vs.
                    for (int i = 0; i < newProject.Revisions.Count; i++)
                    {
                        if (VersionTools.Compare(vs, newProject.Revisions[i].Version) == 0)
                        {
                            sRevIndex = i;
                            break;
                        }
                    }

                    if (sRevIndex == -1)
                    {
                        throw new Exception("The start version (-vs) \"" + vs +
                                            "\" doesn't exist in this project. The oldest version in this project is \"" +
                                            newProject.Revisions[0].Version + '"');
                    }
                }
                else
                {
                    // Without -vs the range starts at the oldest revision.
                    sRevIndex = 0;
                }

                if (ve != null)
                {
                    // Scans backward but stops at sRevIndex, so an end version older than the
                    // start is never matched and ends in the error below. With revisions 1.0, 1.1,
                    // 1.2 and -vs 1.1 -ve 1.2, sRevIndex is 1 and eRevIndex is 2.
                    for (int i = newProject.Revisions.Count - 1; i >= sRevIndex; i--)
                    {
                        if (VersionTools.Compare(ve, newProject.Revisions[i].Version) == 0)
                        {
                            eRevIndex = i;
                            break;
                        }
                    }

                    if (eRevIndex == -1)
                    {
                        throw new Exception("The end version (-ve) \"" + ve +
                                            "\" doesn't exist in this project. The newest version in this project is \"" +
                                            newProject.Revisions[newProject.Revisions.Count - 1].Version + '"');
                    }
                }
                else
                {
                    // Without -ve the range ends at the newest revision.
                    eRevIndex = newProject.Revisions.Count - 1;
                }

                if (buildNorleVo)
                {
                    settings.LoadImageTemplates();

                    int themeIndex = 0;
                    // themeIndex is passed by ref and picks the theme stored for the client build;
                    // a non-null list means the client cannot be built.
                    List<ErrorItem> wyErrors = newProject.norleVoErrors(ref themeIndex, settings, null, null, null);

                    theme = settings[themeIndex];

                    if (wyErrors != null)
                    {
                        Text = "norleVo building failed";

                        var sb = new StringBuilder();

                        foreach (ErrorItem ei in wyErrors)
                            sb.AppendLine(ei.Error + "\r\n");

                        ShowError("norleVo failed to build:", sb.ToString());
                        // Returning here leaves txtError visible, which stops OnShown from
                        // building anything.
                        return;
                    }
                }

                if (buildUpdate)
                {
                    var updateErrors = newProject.UpdateErrors(sRevIndex, eRevIndex);

                    if (updateErrors != null)
                    {
                        Text = "Update building failed";

                        var sb = new StringBuilder();

                        foreach (ErrorItem ei in updateErrors)
                            sb.AppendLine(ei.Error + "\r\n");

                        ShowError("The update failed to build:", sb.ToString());
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Text = "Update building failed";
                ShowError("The update failed to build:", ex.Message);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            // The error box being visible means the constructor already failed, so nothing is
            // built.
            if (!txtError.Visible)
            {
                if (buildNorleVo)
                {
                    try
                    {
                        // The client is built for the newest revision in the selected range.
                        newProject.BuildClient(theme, eRevIndex);
                    }
                    catch (Exception ex)
                    {
                        Text = "norleVo building failed";
                        ShowError("norleVo failed to build:", ex.Message);
                        return;
                    }

                    if (NoUIMode)
                        Console.WriteLine("norleVo built successfully.");

                    // When only the client was requested, the form closes here because no progress
                    // callback will arrive.
                    if (!buildUpdate)
                    {
                        Close();
                    }
                }

                if (buildUpdate)
                {
                    // ShowProgress is handed to the builder as its callback; completion and errors
                    // are reported through it rather than returned here.
                    updateBuilder = new UpdateBuilder(this, ShowProgress);

                    // A true result only means the build started; the title change shows it is
                    // running.
                    if (newProject.BuildUpdate(sRevIndex, eRevIndex, updateBuilder))
                    {
                        Text = "Building " + newProject.ProductName + "...";
                    }
                    else
                    {
                        var sb = new StringBuilder();

                        foreach (ErrorItem ei in newProject.ErrorItems)
                            sb.AppendLine(ei.Error + "\r\n");

                        ShowError("Failed to build the update & server files:", sb.ToString());
                    }
                }
            }

            base.OnShown(e);
        }

        /// <summary>
        /// Swaps the progress bar for the error box, shows a cross icon and turns Cancel into
        /// Close. It then grows the form to fit the box: with the designer layout the client area
        /// becomes 172 (error box bottom) + 34 (button margin) + 10 = 216 pixels tall.
        /// </summary>
        void ShowError(string title, string message)
        {
            progress.ShowInTaskbar = false;
            ani.StopAnimation();
            ani.StaticImage = true;
            ani.BaseImage = Resources.cross;
            ani.StartAnimation();

            lblStatus.Text = title;
            txtError.Text = message;
            progress.Visible = false;
            txtError.Visible = true;
            btnCancelClose.Text = "Close";

            //resize the form so it shows all the error text
            Height = (Height - ClientRectangle.Height) + txtError.Bottom + (ClientRectangle.Height - btnCancelClose.Top) + 10;

            // Both Esc and Enter now close the form.
            CancelButton = btnCancelClose;
            AcceptButton = btnCancelClose;

            // In no-UI mode there is no one to press Close, so the form closes right after
            // printing.
            if (NoUIMode)
            {
                Console.WriteLine(title + " " + message);
                ReturnCode = 1;
                Close();
            }
        }

        /// <summary>
        /// Stops a running update build before closing so it does not keep working after the form
        /// is gone.
        /// </summary>
        void btnCancelClose_Click(object sender, EventArgs e)
        {
            if (updateBuilder != null)
                updateBuilder.Cancel();

            Close();
        }

        /// <summary>
        /// Called by UpdateBuilder as the build advances. A percentage outside 0 to 100, such as
        /// -1, leaves the bar unchanged, and an empty or unchanged status leaves the label alone.
        /// </summary>
        void ShowProgress(int percentDone, bool done, string extraStatus, Exception ex)
        {
            if (percentDone >= 0 && percentDone <= 100)
                progress.Value = percentDone;

            //there's extra text to show
            if (extraStatus != lblStatus.Text && extraStatus != "")
                lblStatus.Text = extraStatus;

            if (done)
            {
                if (ex == null)
                {
                    // The project is saved only when the build finished without being cancelled;
                    // the form closes either way.
                    if (!updateBuilder.IsCancelled())
                    {
                        //save the project settings
                        newProject.SaveProject(false);
                    }

                    if (NoUIMode)
                        Console.WriteLine("Updates built successfully.");

                    Close();
                }
                else
                {
                    // A build that ends with an exception keeps the form open with the error
                    // shown, unless in no-UI mode.
                    ShowError("Failed to build update files", ex.Message);
                }
            }
        }
    }
}
