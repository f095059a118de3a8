/*
 * Resets the caller's awaiter for a WebSocket task to default; the socket is not closed.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class FormConverterPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<System.Net.WebSockets.WebSocket> queryPosition) => queryPosition = default;
    }
}
