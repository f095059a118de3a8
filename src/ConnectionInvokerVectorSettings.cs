using System.Numerics;

namespace IxdaRex
{
    sealed class ConnectionInvokerVectorSettings
    {
        /// <summary>
        /// Returns the value plus one; BigInteger has no upper limit, so this never overflows.
        /// </summary>
        internal static BigInteger SplitSymbol(BigInteger wrapperCount)
        {
            return ++wrapperCount;
        }
    }

}
