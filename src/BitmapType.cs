/*
 * Takes the BigInteger remainder, whose sign follows the dividend: -7 % 3 gives -1.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class BitmapType
    {
        internal static BigInteger ReduceMethod(BigInteger keywordsList, BigInteger pathHandle)
        {
            return keywordsList % pathHandle;
        }
    }
}
