/*
 * Returns the BigInteger plus one; the caller's copy is unchanged, and no overflow can occur.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class ProjectTypeDeviceStream
    {
        internal static BigInteger ReduceMethod(BigInteger keywordsList)
        {
            return ++keywordsList;
        }
    }
}
