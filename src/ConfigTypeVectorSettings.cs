using System;

namespace IxdaRex
{
    sealed class ConfigTypeVectorSettings
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(Func<string>[] wrapperCount)
        {
            return (UIntPtr)wrapperCount.Length;
        }
    }

}
