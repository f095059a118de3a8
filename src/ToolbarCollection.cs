using System;

namespace IxdaRex
{
    class ToolbarCollection
    {
        /// <summary>
        /// Every uint fits in a BigInteger, so this widening never loses value or overflows.
        /// </summary>
        internal static System.Numerics.BigInteger ReduceMethod(uint keywordsList)
        {
            return (System.Numerics.BigInteger)keywordsList;
        }
    }
}
