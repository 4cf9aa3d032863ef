// Stand-in for the updater client InstantUpdate.exe, which the editor copies into each client
// bundle (as norleVo.exe). The real client, which downloads and applies updates, is outside this
// project; this placeholder only says so.
using System;

namespace InstantUpdate
{
    static class Program
    {
        static int Main()
        {
            Console.WriteLine("InstantUpdate: placeholder of the updater client; it installs no updates.");
            return 0;
        }
    }
}
