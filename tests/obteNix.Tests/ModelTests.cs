using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.Win32;
using norleVo.Common;
using obteNix;
using Xunit;

namespace obteNix.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ProjectSavesAndLoadsBackTheSame()
        {
            string dir = TestEnv.NewFolder();
            Project p = TestEnv.MakeProject(dir);
            // Revisions[1] is version 1.1 (see the versions checked below).
            Revision r11 = p.Revisions[1];
            r11.AddRegistryMod(new RegChange(RegOperations.CreateValue, RegBasekeys.HKEY_LOCAL_MACHINE, @"SOFTWARE\%product%", false, "Count", 42, RegistryValueKind.DWord), null, false);
            r11.UpdateActions.Add(new TreeNode { Tag = new UpdateAction(UpdateActionType.StopService, "svc") });
            p.UploadSites.Add(new TreeNode { Tag = new Url("ftp://u:pw@127.0.0.1:2121/dir").ToString() });
            p.SaveProject(false);

            // an unknown record and a stray marker before the end byte are skipped
            List<byte> bytes = File.ReadAllBytes(p.Filename).ToList();
            // The record goes just before the last byte. 3, 0, 0, 0 is a length of 3, read low
            // byte first, which matches the three bytes 1, 2, 3 that follow; 0x9C is the stray
            // marker.
            bytes.InsertRange(bytes.Count - 1, new byte[] { 0x5E, 3, 0, 0, 0, 1, 2, 3, 0x9C });
            File.WriteAllBytes(p.Filename, bytes.ToArray());

            Project q = new Project(null, '*', p.Filename);

            Assert.Equal(new[] { "1.0", "1.1" }, q.Revisions.Select(r => r.Version));
            Assert.Equal("My App", q.ProductName);
            Assert.Equal(p.PublicPrivateSignKey, q.PublicPrivateSignKey);
            TreeNode sub = q.Revisions[1].FilesFolders[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "sub");
            // The source path stays absolute, pointing into the v1.1 folder.
            Assert.Equal(Path.Combine(dir, "v1.1", "new.txt"), ((FileFolderInfo)sub.Nodes[0].Tag).CompletePath);

            TreeNode hklm = q.Revisions[1].RegistryChanges.Single();
            Assert.Equal("HKEY_LOCAL_MACHINE", hklm.Text);
            // The value sits three levels below the base key.
            RegChange reg = (RegChange)hklm.Nodes[0].Nodes[0].Nodes[0].Tag;
            Assert.Equal(42, Assert.IsType<int>(reg.ValueData));
            Assert.Equal(@"SOFTWARE\%product%", reg.SubKey);

            UpdateAction ua = (UpdateAction)q.Revisions[1].UpdateActions.Single().Tag;
            // Compare gives 0 for actions of the same type and argument.
            Assert.Equal(0, UpdateAction.Compare(ua, new UpdateAction(UpdateActionType.StopService, "svc")));
            Assert.Equal(MirrorType.Both, (MirrorType)q.SiteMirrors.Single().Tag);
            Assert.Equal("ftp://u:pw@127.0.0.1:2121/dir", (string)q.UploadSites.Single().Tag);
            // The loaded site shows its password masked, while its tag keeps it in full.
            Assert.Equal("ftp://u:**@127.0.0.1:2121/dir", q.UploadSites.Single().Text);
        }

        [Fact]
        public void ParseTextExpandsVariablesAndRunsEveryCommand()
        {
            TestEnv.LoadLanguages();
            Project p = new Project(null, '*') { ProductName = "My App" };
            Revision r11 = new Revision(p, 1) { Version = "1.1" };
            p.Revisions.Add(r11);

            // The product name is lowercased with its space removed, followed by the from and to
            // versions.
            Assert.Equal("myapp.1.0.to.1.1.wyu", p.ParseText(p.UpdateFilename, r11, p.Revisions[0]));
            // $collapse removes spaces.
            Assert.Equal("A-b-cd", p.ParseText("$toupper(a)-$tolower(B)-$collapse(C D)"));
        }

        [Fact]
        public void VersionsCompareByNumberAndWord()
        {
            // Parts compare as numbers, so 10 is above 9. A word such as beta or alpha ranks below
            // the plain version, alpha below rc, and a trailing .0 changes nothing.
            Assert.True(VersionTools.Compare("1.10", "1.9") > 0);
            Assert.True(VersionTools.Compare("1.1 beta 1", "1.1") < 0);
            Assert.True(VersionTools.Compare("1.1 alpha", "1.1 rc 1") < 0);
            Assert.Equal(0, VersionTools.Compare("1.1", "1.1.0"));
        }

        class Receiver : Form
        {
            public readonly List<object[]> Calls = new List<object[]>();
            /// <summary>
            /// The signature matches the Action&lt;int, bool, string, Exception&gt; handed to
            /// UpdateBuilder.
            /// </summary>
            public void ShowProgress(int percent, bool done, string status, Exception ex) => Calls.Add(new object[] { percent, done, status, ex });
        }

        [Fact]
        public void BuildUpdateWritesPackagesAndServerFile()
        {
            string dir = TestEnv.NewFolder();
            Project p = TestEnv.MakeProject(dir);

            using (Receiver form = new Receiver())
            {
                // Reading Handle creates the window, so progress calls routed through the form can
                // be delivered while PumpUntil pumps messages.
                IntPtr handle = form.Handle;
                UpdateBuilder builder = new UpdateBuilder(form, new Action<int, bool, string, Exception>(form.ShowProgress));

                // True only means the build started; completion is reported later through a call
                // with done set.
                Assert.True(p.BuildUpdate(0, 1, builder));
                Assert.True(TestEnv.PumpUntil(() => form.Calls.Any(c => (bool)c[1])), "the build never reported done");

                object[] done = form.Calls.First(c => (bool)c[1]);
                Assert.Null(done[3]);
                Assert.Equal("Updates built successfully", done[2]);
            }

            string updates = Path.Combine(dir, "Updates");
            using (ZipFile zip = ZipFile.Read(Path.Combine(updates, "myapp.1.0.to.1.1.wyu")))
            {
                string[] names = zip.Entries.Select(e => e.FileName.Replace('\\', '/')).ToArray();
                Assert.Contains("base/sub/new.txt", names);
                Assert.Contains("patches/0", names);
                Assert.Contains("updtdetails.udt", names);
            }

            // The "all" package carries unchanged files too, such as app.exe.
            using (ZipFile zip = ZipFile.Read(Path.Combine(updates, "myapp.all.to.1.1.wyu")))
                Assert.Contains("base/app.exe", zip.Entries.Select(e => e.FileName.Replace('\\', '/')));

            using (ZipFile zip = ZipFile.Read(Path.Combine(updates, "wyserver.wys")))
                Assert.Equal("0", zip.Entries.Single().FileName);

            // The server file is the last of the local file names.
            Assert.Equal(Path.Combine(updates, "wyserver.wys"), p.UpdateLocalFilenames.Last());
        }

        [Fact]
        public void CancelledBuildIsNotReportedAsBuiltAndLeavesNoUpdates()
        {
            string dir = TestEnv.NewFolder();
            Project p = TestEnv.MakeProject(dir);

            using (Receiver form = new Receiver())
            {
                IntPtr handle = form.Handle;
                UpdateBuilder builder = new UpdateBuilder(form, new Action<int, bool, string, Exception>(form.ShowProgress));
                // Cancelled before it starts, the build must still report done, but not as a
                // success.
                builder.Cancel();

                Assert.True(p.BuildUpdate(0, 1, builder));
                Assert.True(TestEnv.PumpUntil(() => form.Calls.Any(c => (bool)c[1])), "the build never reported done");
                Assert.NotEqual("Updates built successfully", form.Calls.First(c => (bool)c[1])[2]);
            }

            // The Updates folder exists, but it holds no files.
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Updates")));
        }

        [Fact]
        public void LanguageFileWithoutItsCultureIsRefused()
        {
            TestEnv.LoadLanguages();
            string file = Path.Combine(TestEnv.NewFolder(), "lang.xml");
            File.WriteAllText(file, "<Language><Lang>Deutsch</Lang><LangEn>German</LangEn></Language>");

            // Without Culture the file is refused with a plain Exception, the exact type
            // Assert.Throws checks.
            Assert.Throws<Exception>(() => new Settings().AddLanguage(file, true));
            File.WriteAllText(file, "<Language><Lang>Deutsch</Lang><LangEn>German</LangEn><Culture>de-DE</Culture></Language>");
            Assert.Equal("de-DE", new Settings().AddLanguage(file, true).Culture);
        }

        [Fact]
        public void BuildUpdateReportsAMissingSourceFile()
        {
            string dir = TestEnv.NewFolder();
            Project p = TestEnv.MakeProject(dir);
            File.Delete(Path.Combine(dir, "v1.1", "new.txt"));

            // With a source file missing, BuildUpdate returns false at once, so no form or
            // callback is needed here.
            Assert.False(p.BuildUpdate(0, 1, new UpdateBuilder(null, null)));
            Assert.Contains(p.ErrorItems, e => e.Error == "The file 'new.txt' cannot be found on disk.");
        }
    }
}
