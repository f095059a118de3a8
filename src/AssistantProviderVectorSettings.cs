using IxdaRex.WPF.Helpers;
using System;

namespace IxdaRex
{
    sealed class AssistantProviderVectorSettings
    {
        /// <summary>
        /// Returns the runtime handle of WINDOWPLACEMENT.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(WINDOWPLACEMENT).TypeHandle;
        }
    }

}
