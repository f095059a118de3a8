using System;

namespace IxdaRex
{
    sealed class AddinProvider
    {
        /// <summary>
        /// Returns the array length as an nuint; a null array throws.
        /// </summary>
        internal static nuint SplitSymbol(PartitionSet[] wrapperCount)
        {
            return (nuint)wrapperCount.Length;
        }
    }
}
