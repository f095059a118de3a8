using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ClientSetVectorSettings
    {
        /// <summary>
        /// Resets the AspectToken awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<AspectToken> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<AspectToken>);
        }
    }

}
