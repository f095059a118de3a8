/*
 * Holds one internal static Remoting VersionInfo slot that the whole assembly shares.
 */
using Remoting;

namespace IxdaRex
{
    internal sealed class ReferenceEventArgs
    {
        internal static Remoting.VersionInfo keywordsList;
    }
}
