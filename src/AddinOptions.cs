/*
 * Divides two BigIntegers, truncating toward zero: -7 / 2 gives -3; a zero divisor throws
 * DivideByZeroException.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class AddinOptions
    {
        internal static BigInteger ReduceMethod(BigInteger keywordsList, BigInteger pathHandle)
        {
            return keywordsList / pathHandle;
        }
    }
}
