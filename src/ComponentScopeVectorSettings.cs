using System;

namespace IxdaRex
{
    sealed class ComponentScopeVectorSettings
    {
        /// <summary>
        /// Returns the runtime handle of SerializableSetting.
        /// </summary>
        internal static RuntimeTypeHandle SplitSymbol()
        {
            return typeof(global::Seldevel.Common.SerializableSetting).TypeHandle;
        }
    }

}
