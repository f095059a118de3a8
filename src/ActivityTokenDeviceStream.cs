/*
 * Resets a TaskAwaiter<long> to default, dropping its reference to the awaited task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ActivityTokenDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<long> keywordsList)
        {
            keywordsList = default(TaskAwaiter<long>);
        }
    }
}
