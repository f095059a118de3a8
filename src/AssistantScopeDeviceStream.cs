/*
 * Resets a TaskAwaiter<TimeSpan> to default, dropping its reference to the awaited task.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class AssistantScopeDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<TimeSpan> keywordsList)
        {
            keywordsList = default(TaskAwaiter<TimeSpan>);
        }
    }
}
