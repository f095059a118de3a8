/*
 * Resets a caller's awaiter for a byte array task to its default value, writing through the ref
 * parameter.
 */
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using ActiproSoftware.Windows.Media;

namespace IxdaRex
{
    sealed class FunctionStackDeviceStream
    {
        internal static void ReduceMethod (ref TaskAwaiter<byte[]> keywordsList)
        {
            keywordsList = default(TaskAwaiter<byte[]>);
        }
    }
}
