using System.Numerics;

namespace IxdaRex
{
    internal sealed class ServerEditor
    {
        internal static bool ReduceMethod(BigInteger keywordsList, long pathHandle)
        {
            // Compares across types without truncation; for example, 2^63 is greater than
            // long.MaxValue.
            return keywordsList > pathHandle;
        }
    }
}
