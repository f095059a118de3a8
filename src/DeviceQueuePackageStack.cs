/*
 * Resets the caller's TaskAwaiter<Task> to default; the inner Task is neither awaited nor touched.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class DeviceQueuePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Task> queryPosition) => queryPosition = default;
    }
}
