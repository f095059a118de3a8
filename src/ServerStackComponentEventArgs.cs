/*
 * Returns the value plus one; BigInteger has no upper bound and never overflows, so -1 gives 0.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class ServerStackComponentEventArgs
    {
        internal static BigInteger PublishIcon(BigInteger nameID)
        {
            return nameID + 1;
        }
    }
}
