/*
 * Resets a TaskAwaiter<IPHostEntry> to default, dropping its reference to the awaited task.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class BitmapFactoryDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<IPHostEntry> keywordsList)
        {
            keywordsList = default(TaskAwaiter<IPHostEntry>);
        }
    }
}
