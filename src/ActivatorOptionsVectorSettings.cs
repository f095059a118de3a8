using System;
using System.Reflection;

namespace IxdaRex
{
    sealed class ActivatorOptionsVectorSettings
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(MethodInfo[] SplitSymbolay)
        {
            return (UIntPtr)SplitSymbolay.Length;
        }
    }
}
