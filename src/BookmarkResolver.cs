using System;

namespace IxdaRex
{
    sealed class BookmarkResolver
    {
        /// <summary>
        /// Returns the runtime handle of PathTable.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(PathTable).TypeHandle;
        }
    }

}
