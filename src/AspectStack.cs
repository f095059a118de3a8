using System;

namespace IxdaRex
{
    sealed class AspectStack
    {
        /// <summary>
        /// Checks Type references for equality, so only the exact same type matches, not
        /// subclasses.
        /// </summary>
        internal static bool SplitSymbol(System.Type wrapperCount, Type addressAvailable)
        {
            return wrapperCount == addressAvailable;
        }
    }

}
