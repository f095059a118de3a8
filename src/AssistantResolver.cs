/*
 * Returns the object as SocketException, or null for any other object.
 */
using System.Net.Sockets;

namespace IxdaRex
{
    internal sealed class AssistantResolver
    {
        internal static SocketException PublishIcon(object value)
        {
            return value as SocketException;
        }
    }
}
