/*
 * Resets the caller's awaiter for an ICollector task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class PackageListComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ICollector> nameID)
        {
            nameID = new TaskAwaiter<ICollector>();
        }
    }
}
