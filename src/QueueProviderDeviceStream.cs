/*
 * Resets a TaskAwaiter for a ClientSentinelInfo array to its default value, so the variable stops
 * referring to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class QueueProviderDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<Seldevel.Controller.ClientSentinelInfo[]> keywordsList)
        {
            keywordsList = default(TaskAwaiter<Seldevel.Controller.ClientSentinelInfo[]>);
        }
    }
}
