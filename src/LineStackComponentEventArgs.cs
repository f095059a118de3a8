/*
 * Resets the caller's awaiter for an IMagnetoConnectionInfo task to its default value, which drops
 * its reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class LineStackComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<IMagnetoConnectionInfo> nameID)
        {
            nameID = new TaskAwaiter<IMagnetoConnectionInfo>();
        }
    }
}
