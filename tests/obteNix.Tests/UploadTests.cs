using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using obteNix;
using wyDay.Controls;
using Xunit;
using static obteNix.Tests.TestEnv;

namespace obteNix.Tests
{
    /// <summary>The Upload button against a local FTP server (Debian's python3-pyftpdlib).</summary>
    public class UploadTests
    {
        static Process StartServer(int port, string folder)
        {
            // Debian's package serves Debian's python, which need not be the first on PATH
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            Process server = Process.Start(new ProcessStartInfo(python, "-m pyftpdlib -i 127.0.0.1 -p " + port + " -u u -P pw -w -d \"" + folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            });
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();

            Assert.True(PumpUntil(() =>
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }, 20), "the FTP server did not start");
            return server;
        }

        [Fact]
        public void UploadPutsEveryBuiltFileOnTheSiteOrListsTheFailure()
        {
            string dir = NewFolder(), served = Path.Combine(dir, "served");
            Directory.CreateDirectory(served);
            Project p = MakeProject(dir);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            p.UploadSites.Add(new TreeNode { Tag = "ftp://u:pw@127.0.0.1:" + port + "/" });
            p.SaveProject(false);

            Process server = StartServer(port, served);
            try
            {
                using (frmMain form = OpenEditor(p.Filename))
                {
                    StatusPanel status = Field<StatusPanel>(form, "statusPanel");
                    ErrorPopup errors = Field<ErrorPopup>(form, "errorContainer");
                    ListBox list = (ListBox)errors.Controls[0];

                    Handler(form, "btnUploadFiles_Click");
                    Assert.Equal("You must build your update before anything can be uploaded.", list.Items.Cast<string>().Single());
                    Assert.Equal("Failed to upload files", status.Text);

                    bool built = false;
                    Assert.True(form.CurrentProject.BuildUpdate(0, 1, new UpdateBuilder(form, new Action<int, bool, string, Exception>((percent, done, text, ex) => built |= done))));
                    Assert.True(PumpUntil(() => built), "the build never ended");

                    Handler(form, "btnUploadFiles_Click");
                    Assert.True(PumpUntil(() => status.Text == "Uploaded files successfully." || errors.HasErrorItems), "the upload never ended");
                    Assert.Empty(list.Items);
                    foreach (string file in form.CurrentProject.UpdateLocalFilenames)
                        Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(served, Path.GetFileName(file))));
                    Assert.Equal(3, Directory.GetFiles(served).Length);

                    form.CurrentProject.UploadSites[0].Tag = "ftp://u:bad@127.0.0.1:" + port + "/";
                    Handler(form, "btnUploadFiles_Click");
                    Assert.True(PumpUntil(() => errors.HasErrorItems), "the failure was not listed");
                    Assert.Equal("Failed to upload files", status.Text);
                    Assert.StartsWith("Failed to upload \"", list.Items.Cast<string>().Single());
                }
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
        }
    }
}
