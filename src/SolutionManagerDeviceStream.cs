/*
 * Resets a TaskAwaiter whose result pairs a WebSocketReceiveResult with a MemoryStream to its
 * default value, so the variable no longer refers to the awaited task or to the stream held in its
 * result.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class SolutionManagerDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<ValueTuple<WebSocketReceiveResult, MemoryStream>> keywordsList)
        {
            keywordsList = default(TaskAwaiter<ValueTuple<WebSocketReceiveResult, MemoryStream>>);
        }
    }
}
