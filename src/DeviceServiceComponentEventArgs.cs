/*
 * Holds one shared static TaskCompletionSource that produces a QueueInfo, null until assigned.
 */
using System.Threading.Tasks;
using ClientInvoker;

namespace IxdaRex
{
    internal sealed class DeviceServiceComponentEventArgs
    {
        internal static TaskCompletionSource<QueueInfo> nameID;
    }
}
