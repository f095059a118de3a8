/*
 * Resets an awaiter of an HTTP response task to its default, so it holds no task.
 */
namespace IxdaRex
{
    internal sealed class MethodDesignerDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage>);
        }
    }
}
