/*
 * Resets an awaiter of a bool-array task to its default, so it references no task.
 */
namespace IxdaRex
{
    internal sealed class PathSerializerDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<bool[]> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<bool[]>);
        }
    }
}
