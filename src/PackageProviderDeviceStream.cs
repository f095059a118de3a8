/*
 * Resets an awaiter of an object-returning task to its default, leaving it tied to no task.
 */
namespace IxdaRex
{
    internal sealed class PackageProviderDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<object> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<object>);
        }
    }
}
