/*
 * Resets the caller's awaiter for an SsdpDevice task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using SsdpRadar;

namespace IxdaRex
{
    internal sealed class XmlFileHelperComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SsdpDevice> nameID)
        {
            nameID = default(TaskAwaiter<SsdpDevice>);
        }
    }
}
