using System;
using System.IO;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using ValueTupleWebSocketReceiveResultMemoryStream = System.ValueTuple<System.Net.WebSockets.WebSocketReceiveResult, System.IO.MemoryStream>;

namespace IxdaRex
{
    sealed class BitmapDictionaryVectorSettings
    {
        /// <summary>
        /// Resets the caller's awaiter for a result paired with its memory stream to its default
        /// value, holding no task.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<ValueTupleWebSocketReceiveResultMemoryStream> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<ValueTupleWebSocketReceiveResultMemoryStream>);
        }
    }
}
