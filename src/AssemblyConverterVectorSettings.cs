using System;

namespace IxdaRex
{
    sealed class AssemblyConverterVectorSettings
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(System.Reflection.ParameterInfo[] wrapperCount)
        {
            return (UIntPtr)wrapperCount.Length;
        }
    }

}
