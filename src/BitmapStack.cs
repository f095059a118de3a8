/*
 * Adds two BigIntegers exactly; the sum never overflows, unlike fixed-width integer addition.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class BitmapStack
    {
        internal static BigInteger ReduceMethod(BigInteger keywordsList, BigInteger pathHandle)
        {
            return keywordsList + pathHandle;
        }
    }
}
