/*
 * Holds one shared static HttpClient instance, null until it is assigned.
 */
using System.Net.Http;

namespace IxdaRex
{
    internal sealed class PathListComponentEventArgs
    {
        internal static HttpClient nameID;
    }
}
