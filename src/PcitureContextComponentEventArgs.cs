/*
 * Resets the caller's awaiter for an IZeroconfHost task to its default value, which drops the task
 * reference it held.
 */
using Zeroconf;

namespace IxdaRex
{
    internal sealed class PcitureContextComponentEventArgs
    {
        internal static void PublishIcon(ref System.Runtime.CompilerServices.TaskAwaiter<IZeroconfHost> nameID)
        {
            nameID = default(System.Runtime.CompilerServices.TaskAwaiter<IZeroconfHost>);
        }
    }
}
