using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ClientTypeVectorSettings
    {
        /// <summary>
        /// Resets the GroupResolver awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<GroupResolver> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = new TaskAwaiter<GroupResolver>();
        }
    }

}
