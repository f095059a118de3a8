/*
 * Resets a TaskAwaiter<EmulatorScope> to default, dropping its reference to the awaited task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class AddinResolverDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<EmulatorScope> keywordsList)
        {
            keywordsList = default(TaskAwaiter<EmulatorScope>);
        }
    }
}
