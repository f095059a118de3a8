/*
 * Holds one shared static WebClient instance, null until it is assigned.
 */
using System.Net;

namespace IxdaRex
{
    internal sealed class EditorServiceComponentEventArgs
    {
        internal static WebClient nameID;
    }
}
