using System;
using System.Net;

namespace IxdaRex
{
    sealed class BuilderScope
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(IPAddress[] wrapperCount)
        {
            return (UIntPtr)wrapperCount.Length;
        }
    }

}
