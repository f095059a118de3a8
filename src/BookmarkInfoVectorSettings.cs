using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    sealed class BookmarkInfoVectorSettings
    {
        /// <summary>
        /// Resets the ClientSentinelInfo array awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<ClientSentinelInfo[]> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<ClientSentinelInfo[]>);
        }
    }

}
