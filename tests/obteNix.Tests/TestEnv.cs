using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using norleVo.Common;
using obteNix;

namespace obteNix.Tests
{
    /// <summary>Shared set-up: the languages (once per process) and a small saved project.</summary>
    static class TestEnv
    {
        static readonly object Sync = new object();
        static bool languagesLoaded;

        static TestEnv()
        {
            // the editor's settings go to a folder of the tests' own, not the user's
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
        }

        public static void LoadLanguages()
        {
            lock (Sync)
            {
                // frmMain loads them too when no one has yet
                if (!languagesLoaded && Settings.EnglishLanguage == null)
                    new Settings().LoadLanguages();
                languagesLoaded = true;
            }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "obteNixTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Versions 1.0 and 1.1 of "My App": app.exe changes, sub/new.txt is added in 1.1; one
        /// update mirror. Saved with SaveProject(true) in dir/test.wyp.
        /// </summary>
        public static Project MakeProject(string dir)
        {
            LoadLanguages();

            string v10 = Path.Combine(dir, "v1.0"), v11 = Path.Combine(dir, "v1.1");
            Directory.CreateDirectory(v10);
            Directory.CreateDirectory(v11);
            byte[] app = new byte[20000];
            new Random(1).NextBytes(app);
            File.WriteAllBytes(Path.Combine(v10, "app.exe"), app);
            app[100] ^= 0xFF;
            File.WriteAllBytes(Path.Combine(v11, "app.exe"), app);
            File.WriteAllText(Path.Combine(v11, "new.txt"), "new file");

            Project p = new Project(null, '*') { ProductName = "My App", CompanyName = "Co", Filename = Path.Combine(dir, "test.wyp") };
            p.Revisions[0].AddFileObjectInfo(p.Revisions[0].FilesFolders[0], FileInfo(v10, "app.exe"));

            Revision r11 = new Revision(p, 1) { Version = "1.1", Changes = "Fixes" };
            p.Revisions.Add(r11);
            r11.AddFileObjectInfo(r11.FilesFolders[0], FileInfo(v11, "app.exe"));
            TreeNode sub = r11.AddFileObjectInfo(r11.FilesFolders[0], new FileFolderInfo("sub", FileFolderType.Folder));
            r11.AddFileObjectInfo(sub, FileInfo(v11, "new.txt"));

            p.SiteMirrors.Add(new TreeNode("http://127.0.0.1/updates/%file%") { Tag = MirrorType.Both });
            p.SaveProject(true);
            return p;
        }

        public static FileFolderInfo FileInfo(string dir, string name)
        {
            return new FileFolderInfo(name, FileFolderType.File) { CompletePath = Path.Combine(dir, name) };
        }

        /// <summary>The editor opened on a file, shown and laid out.</summary>
        public static frmMain OpenEditor(string file)
        {
            LoadLanguages();
            frmMain form = new frmMain(new[] { file });
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Runs a private event handler of the form.</summary>
        public static void Handler(object form, string name, object sender = null, EventArgs e = null)
        {
            form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new[] { sender, e ?? EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool PumpUntil(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }
    }
}
