using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ComponentStreamVectorSettings
    {
        /// <summary>
        /// Resets the WebSocket awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<WebSocket> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = new TaskAwaiter<WebSocket>();
        }
    }
}
