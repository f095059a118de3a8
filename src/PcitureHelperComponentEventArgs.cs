/*
 * Resets the caller's awaiter for a WpfScreenshot task to its default value, which drops the task
 * reference it held.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class PcitureHelperComponentEventArgs
    {
        internal static void PublishIcon(ref System.Runtime.CompilerServices.TaskAwaiter<WpfScreenshot> nameID)
        {
            nameID = default(System.Runtime.CompilerServices.TaskAwaiter<WpfScreenshot>);
        }
    }
}
