/*
 * Resets the caller's awaiter for a PackageDesigner task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class StoreFactoryComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<PackageDesigner> nameID)
        {
            nameID = new TaskAwaiter<PackageDesigner>();
        }
    }
}
