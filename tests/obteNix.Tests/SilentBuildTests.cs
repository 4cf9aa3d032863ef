using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using norleVo.Common;
using obteNix;
using Xunit;

namespace obteNix.Tests
{
    /// <summary>obteNix.exe started as a user starts it, with a HOME of its own.</summary>
    public class SilentBuildTests
    {
        readonly string dir = TestEnv.NewFolder();
        readonly string home;
        readonly Project project;

        public SilentBuildTests()
        {
            home = Path.Combine(dir, "home");
            Directory.CreateDirectory(home);
            project = TestEnv.MakeProject(dir);
        }

        (int code, string output) Run(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(Project).Assembly.Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");

            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(120000), "obteNix did not end");
                return (p.ExitCode, output);
            }
        }

        [Fact]
        public void BuildUpdatesSavesTheBuiltFileNames()
        {
            var (code, output) = Run(project.Filename, "-bu");

            Assert.True(code == 0, output);
            Assert.Contains("Updates built successfully.", output);
            string updates = Path.Combine(dir, "Updates");
            Assert.True(File.Exists(Path.Combine(updates, "myapp.1.0.to.1.1.wyu")));
            Assert.True(File.Exists(Path.Combine(updates, "myapp.all.to.1.1.wyu")));

            Project saved = new Project(null, '*', project.Filename);
            Assert.Equal(3, saved.UpdateLocalFilenames.Count);
            Assert.Equal(Path.Combine(updates, "wyserver.wys"), saved.UpdateLocalFilenames.Last());
            Assert.True(File.Exists(Path.Combine(home, ".config", "norleVo", "settings.bin")));
        }

        [Fact]
        public void BuildClientWritesClientFileAndUpdater()
        {
            var (code, output) = Run(project.Filename, "-bwu");

            Assert.True(code == 0, output);
            Assert.True(File.Exists(Path.Combine(dir, "norleVo", "client.wyc")));
            Assert.True(File.Exists(Path.Combine(dir, "norleVo", "norleVo.exe")));
            Assert.False(Directory.Exists(Path.Combine(dir, "Updates")));
        }

        [Fact]
        public void StartVersionAfterEndVersionFails()
        {
            var (code, output) = Run(project.Filename, "-bu", "-vs", "1.1", "-ve", "1.0");

            Assert.Equal(1, code);
            Assert.Contains("The end version (-ve) \"1.0\" must be greater than the start version (-vs) \"1.1\"", output);
        }

        [Fact]
        public void AddedVersionsGoInOrderAndKeepExecuteAttributes()
        {
            File.WriteAllText(Path.Combine(dir, "run.exe"), "x");
            File.WriteAllText(Path.Combine(dir, "versions.xml"),
                "<Versions><AddVersion><Version>1.0.5</Version>" +
                "<Files dir=\"temp\"><File source=\"" + Path.Combine(dir, "run.exe") + "\" execute=\"before\" waitforexit=\"false\" commandline=\"-q\">run.exe</File></Files>" +
                "</AddVersion></Versions>");

            var (code, output) = Run(project.Filename, "-add", "versions.xml", "-bu", "-vs", "1.1");

            Assert.True(code == 0, output);
            Project saved = new Project(null, '*', project.Filename);
            Assert.Equal(new[] { "1.0", "1.0.5", "1.1" }, saved.Revisions.Select(r => r.Version));
            FileFolderInfo run = (FileFolderInfo)saved.Revisions[1].FilesFolders[(int)SpecialDirectories.temp].Nodes[0].Tag;
            Assert.True(run.ExecuteFile && run.ExecuteBefore);
            Assert.False(run.WaitForExecution);
            Assert.Equal("-q", run.CommandLineSwitch);
        }

        [Fact]
        public void ExpiredTrialBuildsNothing()
        {
            // the first use, recorded 31 days ago in the settings
            Trial trial = new Trial();
            trial.UseTrial();
            MethodInfo crypt = typeof(Trial).GetMethod("Crypt", BindingFlags.NonPublic | BindingFlags.Static);
            long old = DateTime.Today.AddDays(-31).ToBinary();
            byte[] date = (byte[])crypt.Invoke(null, new object[] { BitConverter.GetBytes(old) });

            string settingsDir = Path.Combine(home, ".config", "norleVo");
            Directory.CreateDirectory(settingsDir);
            using (FileStream fs = File.Create(Path.Combine(settingsDir, "settings.bin")))
            {
                WriteFiles.WriteHeader(fs, "IUSTFV2");
                WriteFiles.WriteByteArray(fs, 33, date);
                fs.WriteByte(255);
            }

            var (code, output) = Run(project.Filename, "-bu");

            Assert.Equal(1, code);
            Assert.Contains(frmTrialExpired.TrialExpiredDescription, output);
            Assert.False(Directory.Exists(Path.Combine(dir, "Updates")));
        }
    }
}
