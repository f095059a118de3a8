using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class BitmapScopeVectorSettings
    {
        /// <summary>
        /// Resets the IPAddress awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<IPAddress> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<IPAddress>);
        }
    }

}
