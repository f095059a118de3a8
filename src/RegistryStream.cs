/*
 * Widens an unsigned long to a BigInteger; the value is kept exactly and is never negative.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class RegistryStream
    {
        internal static BigInteger ReduceMethod(ulong keywordsList)
        {
            return keywordsList;
        }
    }
}
