/*
 * Casts an object to Remoting.SocketEventHandler, imported under an alias, and throws when the
 * object is not of that type.
 */
using SocketEventHandler = Remoting.SocketEventHandler;

namespace IxdaRex
{
    internal sealed class ServerType
    {
        internal static SocketEventHandler ReduceMethod(object keywordsList)
        {
            return (SocketEventHandler)keywordsList;
        }
    }
}
