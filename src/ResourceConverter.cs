/*
 * Holds one static TcpListener, which is null until some code assigns a listener.
 */
using System.Net.Sockets;

namespace IxdaRex
{
    internal sealed class ResourceConverter
    {
        internal static TcpListener keywordsList;
    }
}
