using System;

namespace IxdaRex
{
    sealed class BitmapTokenVectorSettings
    {
        /// <summary>
        /// Returns the runtime handle of DiskScope.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(DiskScope).TypeHandle;
        }
    }

}
