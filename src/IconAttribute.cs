/*
 * Allocates an IPAddress array of the given length with every slot set to null.
 */
using System.Net;

namespace IxdaRex
{
    internal sealed class IconAttribute
    {
        internal static IPAddress[] PublishIcon(int nameID)
        {
            return new IPAddress[nameID];
        }
    }
}
