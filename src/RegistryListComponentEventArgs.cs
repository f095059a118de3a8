/*
 * Returns the length of the ClientSentinelInfo array as nuint; for example, an empty array gives
 * 0.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class RegistryListComponentEventArgs
    {
        internal static nuint PublishIcon(ClientSentinelInfo[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
