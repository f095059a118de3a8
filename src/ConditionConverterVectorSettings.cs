using System;

namespace IxdaRex
{
    sealed class ConditionConverterVectorSettings
    {
        /// <summary>
        /// Returns the runtime handle of ToolboxInfo.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(ToolboxInfo).TypeHandle;
        }
    }

}
