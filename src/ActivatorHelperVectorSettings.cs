using System;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class ActivatorHelperVectorSettings
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(ISquad[] wrapperCount)
        {
            return (UIntPtr)wrapperCount.Length;
        }
    }

}
