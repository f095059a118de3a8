/*
 * Resets a TaskAwaiter for a ConditionAttribute to its default value, so the variable no longer
 * refers to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class SelectionLoaderDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<ConditionAttribute> keywordsList)
        {
            keywordsList = default(TaskAwaiter<ConditionAttribute>);
        }
    }
}
