/*
 * Resets a TaskAwaiter<string[]> to default, dropping its reference to the awaited task.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class AspectSettingsDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<string[]> keywordsList)
        {
            keywordsList = default(TaskAwaiter<string[]>);
        }
    }
}
