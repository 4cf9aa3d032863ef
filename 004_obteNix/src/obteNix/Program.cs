using System;
using System.Windows.Forms;
using norleVo.Common;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;

namespace obteNix
{
    static class Program
    {
        #region Console Handling

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);

        private const int ATTACH_PARENT_PROCESS = -1;

        [DllImport("kernel32.dll")]
        private static extern bool FreeConsole();
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Arguments cmdArgs = new Arguments(args);

            // Either "bu" or "bwu" starts a build without the editor.
            bool isSilentBuild = cmdArgs["bu"] != null ||
                                 cmdArgs["bwu"] != null;

            //Only allow one instance of obteNix to run at a time
            Mutex mutex = new Mutex(true, isSilentBuild ? "Local\\wyBuildb-" + Path.GetFileName(args[0]) : "Local\\obteNix");
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {

                Application.EnableVisualStyles();

                if (isSilentBuild)
                {
                    bool showConsole = cmdArgs["showui"] == null;
                    bool consoleAttached = showConsole;

                    if (showConsole)
                    {
                        //try to attach to parent console
                        //if attached, repeat build info is written to the console
                        try
                        {
                            showConsole = AttachConsole(ATTACH_PARENT_PROCESS);
                        }
                        catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
                        {
                            // no kernel32 (Mono): the console is already the parent's
                            consoleAttached = false;
                        }
                    }

                    //silently build, show the form (unless an exception occurs)
                    frmSilentBuild fs = new frmSilentBuild(args[0], cmdArgs, showConsole);

                    // The build form may dispose itself during construction, for example on an
                    // exception, and Run would then fail.
                    if (!fs.IsDisposed)
                        Application.Run(fs);

                    if (showConsole)
                    {
                        if (consoleAttached)
                            FreeConsole();
                        mutex.ReleaseMutex();

                        // The exit code is returned only when a console was attached; otherwise
                        // Main returns 0.
                        return fs.ReturnCode;
                    }
                }

                else
                    Application.Run(new frmMain(args));

                mutex.ReleaseMutex();
            }
            else
            {
                //puts existing obteNix instance in focus
                NativeMethods.FocusOtherProcess(args);
            }

            return 0;
        }
    }
}
