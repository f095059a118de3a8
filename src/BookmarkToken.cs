using System;

namespace IxdaRex
{
    sealed class BookmarkToken
    {
        /// <summary>
        /// Returns the runtime handle of the object array type.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(object[]).TypeHandle;
        }
    }

}
