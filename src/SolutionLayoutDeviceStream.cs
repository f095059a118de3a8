/*
 * Holds one static WebSocket, which is null until some code assigns a socket.
 */
using System.Net.WebSockets;

namespace IxdaRex
{
    internal sealed class SolutionLayoutDeviceStream
    {
        internal static WebSocket keywordsList;
    }
}
