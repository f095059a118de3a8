using Remoting;
using System;

namespace IxdaRex
{
    sealed class BookmarkStackVectorSettings
    {
        /// <summary>
        /// Returns the runtime handle of AfterDeserialize.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(global::Remoting.AfterDeserialize).TypeHandle;
        }
    }

}
