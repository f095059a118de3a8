using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ComponentSettingsVectorSettings
    {
        /// <summary>
        /// Resets the IPHostEntry awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<IPHostEntry> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<IPHostEntry>);
        }
    }

}
