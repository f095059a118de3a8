/*
 * Resets a TaskAwaiter for an SsdpRadar.SsdpDevice to its default value, so the variable no longer
 * refers to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ServerTreeDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<SsdpRadar.SsdpDevice> keywordsList)
        {
            keywordsList = default(TaskAwaiter<SsdpRadar.SsdpDevice>);
        }
    }
}
