/*
 * Resets a TaskAwaiter<IMagnetoConnectionInfo> to default, dropping its reference to the awaited
 * task.
 */
using Seldevel.Model;
using IxdaRex;

namespace IxdaRex
{
    internal sealed class ComponentCollectionDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<IMagnetoConnectionInfo> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<IMagnetoConnectionInfo>);
        }
    }
}
