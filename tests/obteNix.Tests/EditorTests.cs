/*
 * Works the editor window much as a user would. Each test fetches controls with Field, sets their
 * text or selection, and calls event handlers by name through Handler. Every test makes its own
 * project in a new folder. The tests cover a registry value kept through save and reload, and an
 * edit applied by a selection change together with its undo and redo. They also cover an FTP
 * upload site shown with its password masked, then removed and restored. The last test drops files
 * and folders on the file tree, saves and reloads the project, and moves a folder between nodes
 * with undo.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using norleVo.Common;
using obteNix;
using wyDay.Controls;
using Xunit;
using static obteNix.Tests.TestEnv;

namespace obteNix.Tests
{
    /// <summary>The editor window driven through its own handlers.</summary>
    public class EditorTests
    {
        /// <summary>
        /// Flattens the tree depth first, with each node placed before its children.
        /// </summary>
        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        /// <summary>
        /// Maps value name to data for each node tagged with a RegChange, so the key nodes are
        /// skipped; a value name used twice would make ToDictionary throw.
        /// </summary>
        static Dictionary<string, object> Values(frmMain form)
        {
            return All(Field<TreeView>(form, "treeRegistry").Nodes).Select(n => n.Tag).OfType<RegChange>()
                .ToDictionary(r => r.ValueName, r => r.ValueData);
        }

        /// <summary>
        /// Value type index 4 is the one that yields RegistryValueKind.DWord in the save test, and
        /// its text data is stored as an int.
        /// </summary>
        static void AddDword(frmMain form, string subKey, string name, string data)
        {
            Field<ComboBox>(form, "comboRegAction").SelectedIndex = 0;
            Field<ComboBox>(form, "comboRegValueType").SelectedIndex = 4;
            Field<TextBox>(form, "txtRegSubKey").Text = subKey;
            Field<TextBox>(form, "txtRegValueName").Text = name;
            Field<TextBox>(form, "txtRegValueData").Text = data;
            Handler(form, "btnAddRegMod_Click");
        }

        static TreeNode Node(frmMain form, string valueName)
        {
            // Fails unless exactly one node holds a value with that name.
            return All(Field<TreeView>(form, "treeRegistry").Nodes).Single(n => (n.Tag as RegChange)?.ValueName == valueName);
        }

        [Fact]
        public void RegistryValueIsSavedAndShownAgain()
        {
            Project p = MakeProject(NewFolder());

            using (frmMain form = OpenEditor(p.Filename))
            {
                // the new revision's defaults: HKEY_LOCAL_MACHINE, SOFTWARE\%product%
                Assert.Equal("HKEY_LOCAL_MACHINE", Field<ComboBox>(form, "comboRegBaseKey").Text);
                // The subkey box still holds its default text, so the value goes under
                // SOFTWARE\%product%.
                AddDword(form, Field<TextBox>(form, "txtRegSubKey").Text, "Count", "42");
                Handler(form, "mnuSave_Click");
            }

            // Reopening from the file shows that the value went through the save.
            using (frmMain form = OpenEditor(p.Filename))
            {
                // the tree shows the revision's own nodes
                Assert.Equal(form.CurrentRevision.RegistryChanges, Field<TreeView>(form, "treeRegistry").Nodes.Cast<TreeNode>());
                TreeNode value = Node(form, "Count");
                // In the tree, %product% shows as the project's product name, My App, while SubKey
                // below keeps the placeholder.
                Assert.Equal(new[] { "My App", "SOFTWARE", "HKEY_LOCAL_MACHINE" }, new[] { value.Parent.Text, value.Parent.Parent.Text, value.Parent.Parent.Parent.Text });
                RegChange reg = (RegChange)value.Tag;
                Assert.Equal(@"SOFTWARE\%product%", reg.SubKey);
                Assert.Equal(RegistryValueKind.DWord, reg.RegValueKind);
                // The data is a boxed int, not text.
                Assert.Equal(42, Assert.IsType<int>(reg.ValueData));
            }
        }

        [Fact]
        public void ApplyingAnEditOnSelectReplacesOnlyTheEditedValueAndUndoes()
        {
            using (frmMain form = OpenEditor(MakeProject(NewFolder()).Filename))
            {
                AddDword(form, @"SOFTWARE\%product%", "A", "1");
                AddDword(form, @"SOFTWARE\%product%", "B", "2");
                // C sits one key deeper, under Sub.
                AddDword(form, @"SOFTWARE\%product%\Sub", "C", "3");
                TreeView tree = Field<TreeView>(form, "treeRegistry");

                tree.SelectedNode = Node(form, "A");
                // Edit loads A into the fields; the edited fields are applied only when the
                // selection moves to B.
                Handler(form, "btnEditRegMod_Click");
                Field<TextBox>(form, "txtRegValueName").Text = "A2";
                Field<TextBox>(form, "txtRegValueData").Text = "10";
                tree.SelectedNode = Node(form, "B");
                // Pumps the queued window messages so the handlers tied to the selection change
                // run before the check.
                Application.DoEvents();

                // Only A changed, renamed to A2 with 10; B and C keep their data.
                var edited = new Dictionary<string, object> { ["A2"] = 10, ["B"] = 2, ["C"] = 3 };
                Assert.Equal(edited, Values(form));

                // the key holding A2 also holds the subkey "Sub"
                Handler(form, "mnuUndo_Click");
                // A single undo brings back A with 1 and leaves B and C as they were.
                Assert.Equal(new Dictionary<string, object> { ["A"] = 1, ["B"] = 2, ["C"] = 3 }, Values(form));
                Handler(form, "mnuRedo_Click");
                Assert.Equal(edited, Values(form));
            }
        }

        [Fact]
        public void UploadSiteShowsMaskedAndRemoveUndoes()
        {
            using (frmMain form = OpenEditor(MakeProject(NewFolder()).Filename))
            {
                Handler(form, "btnAddNewFTPUploadSite_Click");
                Field<TextBox>(form, "txtFTPAddress").Text = "127.0.0.1:2121";
                Field<TextBox>(form, "txtFTPUsername").Text = "u";
                Field<TextBox>(form, "txtFTPPassword").Text = "pw";
                // The address, name and password are typed only after the new-site button; the add
                // button then makes the node.
                Handler(form, "btnAddFTPUploadSite_Click");

                TreeView sites = Field<TreeView>(form, "lstFTPUploadSites");
                TreeNode site = sites.Nodes.Cast<TreeNode>().Single();
                // The project's site list holds the tree node object itself.
                Assert.Same(site, form.CurrentProject.UploadSites.Single());
                // The shown text puts asterisks in place of the password, while Tag keeps the full
                // address with it.
                Assert.Equal("ftp://u:**@127.0.0.1:2121/", site.Text);
                Assert.Equal("ftp://u:pw@127.0.0.1:2121/", site.Tag);
                // Adding the site hides the input group again.
                Assert.False(Field<SlimBox>(form, "grpFTP").Visible);

                Handler(form, "btnRemoveFTPUploadSite_Click");
                Assert.Empty(sites.Nodes);
                Assert.Empty(form.CurrentProject.UploadSites);

                Handler(form, "mnuUndo_Click");
                // Undo puts back the same node object, in the tree and in the project.
                Assert.Same(site, sites.Nodes.Cast<TreeNode>().Single());
                Assert.Same(site, form.CurrentProject.UploadSites.Single());
            }
        }

        static void Drop(frmMain form, TreeView tree, TreeNode on, IDataObject data)
        {
            // DragEventArgs carries screen coordinates, so a point 3 px inside the node is
            // converted to the screen.
            Point at = tree.PointToScreen(new Point(on.Bounds.X + 3, on.Bounds.Y + 3));
            // Allowed effects are All and the current effect is Copy, with the tree as the sender.
            Handler(form, "treeFiles_DragDrop", tree, new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.All, DragDropEffects.Copy));
        }

        [Fact]
        public void DroppedFilesAreAddedAndSavedAndDraggedFoldersMove()
        {
            // The project lives in dir, and drop holds a file plus a folder with one file inside.
            string dir = NewFolder(), drop = Path.Combine(dir, "drop");
            Project p = MakeProject(dir);
            Directory.CreateDirectory(Path.Combine(drop, "data"));
            File.WriteAllText(Path.Combine(drop, "extra.txt"), "x");
            File.WriteAllText(Path.Combine(drop, "data", "inner.txt"), "y");

            using (frmMain form = OpenEditor(p.Filename))
            {
                TreeView tree = Field<TreeView>(form, "treeFiles");
                ((TabControl)tree.Parent.Parent.Parent).SelectedTab = (TabPage)tree.Parent.Parent;
                TreeNode program = tree.Nodes[0], desktop = tree.Nodes[1];
                // Expanding and pumping messages lays out the child nodes, so their Bounds point
                // at them.
                program.Expand();
                Application.DoEvents();

                // dropped on a file, they go into its folder
                Drop(form, tree, program.Nodes[0], new DataObject(DataFormats.FileDrop, new[] { Path.Combine(drop, "extra.txt"), Path.Combine(drop, "data") }));
                // A dropped folder arrives with its contents as child nodes.
                TreeNode data = program.Nodes.Cast<TreeNode>().Single(n => n.Text == "data");
                Assert.Equal("inner.txt", data.Nodes.Cast<TreeNode>().Single().Text);

                Handler(form, "mnuSave_Click");
                // Reading the saved project file back shows what went to disk.
                TreeNode saved = new Project(null, '*', p.Filename).Revisions[0].FilesFolders[0];
                // After saving, the folder comes before the files, while app.exe stays ahead of
                // the added extra.txt.
                Assert.Equal(new[] { "data", "app.exe", "extra.txt" }, saved.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Each added file keeps the path it was dropped from.
                Assert.Equal(Path.Combine(drop, "extra.txt"), ((FileFolderInfo)saved.Nodes[2].Tag).CompletePath);
                Assert.Equal(Path.Combine(drop, "data", "inner.txt"), ((FileFolderInfo)saved.Nodes[0].Nodes[0].Tag).CompletePath);

                // onto itself nothing happens; onto another folder it moves there, undoably
                Drop(form, tree, data, new DataObject(data));
                // Dropped onto itself, the folder keeps its parent.
                Assert.Same(program, data.Parent);
                Drop(form, tree, desktop, new DataObject(data));
                Assert.Same(desktop, data.Parent);
                // Undo moves the folder back under program.
                Handler(form, "mnuUndo_Click");
                Assert.Same(program, data.Parent);
            }
        }
    }
}
