/*
 * Resets a TaskAwaiter whose result is a tuple of two ints and a ClientSite to its default value,
 * so the variable no longer refers to the awaited task.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ProjectContextDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<ValueTuple<int, int, ClientSite>> keywordsList)
        {
            keywordsList = default(TaskAwaiter<ValueTuple<int, int, ClientSite>>);
        }
    }
}
