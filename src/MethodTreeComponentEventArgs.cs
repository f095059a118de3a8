/*
 * Resets the caller's awaiter for a ClientSentinelInfo task to its default value, so it stops
 * referencing the task it held.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Seldevel.Controller;
using Brush = System.Windows.Media.Brush;

namespace IxdaRex
{
    internal sealed class MethodTreeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ClientSentinelInfo> nameID)
        {
            nameID = new TaskAwaiter<ClientSentinelInfo>();
        }
    }
}
