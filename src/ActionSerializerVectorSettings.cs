using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class ActionSerializerVectorSettings
    {
        /// <summary>
        /// Resets the awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref ConfiguredTaskAwaitable<IHostStatDef[]>.ConfiguredTaskAwaiter wrapperCount)
        {
            wrapperCount = default(ConfiguredTaskAwaitable<IHostStatDef[]>.ConfiguredTaskAwaiter);
        }
    }

}
