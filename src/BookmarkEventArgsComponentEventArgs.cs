/*
 * Returns the object as IPAddress, or null when it is not one.
 */
using System.Net;

namespace IxdaRex
{
    internal sealed class BookmarkEventArgsComponentEventArgs
    {
        internal static IPAddress PublishIcon(object value)
        {
            return value as IPAddress;
        }
    }
}
