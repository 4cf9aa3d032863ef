using System;

namespace Tester
{
    /// <summary>
    /// A new reading of one PID: its number and its value as text.
    /// </summary>
    public class PidChangedEventArgs : EventArgs
    {
        public string pid;
        public string value;
    }
}
