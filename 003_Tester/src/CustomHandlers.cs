/*
 * Declares the handler signature for PID value change notifications, carrying PidChangedEventArgs.
 */
namespace Tester
{
    public delegate void NotifyPidValueChangedHandler(object sender, PidChangedEventArgs e);
}
