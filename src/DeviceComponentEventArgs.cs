/*
 * Resets a TaskAwaiter<ILicense> passed by ref to its default value, leaving it bound to no task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class DeviceComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ILicense> awaiter)
        {
            awaiter = default(TaskAwaiter<ILicense>);
        }
    }
}
