using Seldevel.PacketGenerator;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ClientEditorVectorSettings
    {
        /// <summary>
        /// Resets the PacketInformation awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<PacketInformation> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<PacketInformation>);
        }
    }

}
