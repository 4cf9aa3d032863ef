// Stand-in for the editor's Windows focus helper: brings the running instance of this program to
// the front (user32). Where user32 is missing (not Windows) it does nothing.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace obteNix
{
    static class NativeMethods
    {
        const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Focuses the other process of the same name that has a main window. The arguments of
        /// this start are not handed on.
        /// </summary>
        public static void FocusOtherProcess(string[] args)
        {
            try
            {
                Process current = Process.GetCurrentProcess();

                foreach (Process other in Process.GetProcessesByName(current.ProcessName))
                {
                    if (other.Id == current.Id || other.MainWindowHandle == IntPtr.Zero)
                        continue;

                    if (IsIconic(other.MainWindowHandle))
                        ShowWindow(other.MainWindowHandle, SW_RESTORE);

                    SetForegroundWindow(other.MainWindowHandle);
                    break;
                }
            }
            catch (Exception)
            {
                // no user32 or no access to the other process: nothing to focus
            }
        }
    }
}
