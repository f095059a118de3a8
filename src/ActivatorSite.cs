using System;

namespace IxdaRex
{
    sealed class ActivatorSite
    {
        /// <summary>
        /// Returns the runtime handle of System.Enum.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(global::System.Enum).TypeHandle;
        }
    }

}
