using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class AssemblyEditorVectorSettings
    {
        /// <summary>
        /// Resets the ISentinelConnectionInfo awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<ISentinelConnectionInfo> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<ISentinelConnectionInfo>);
        }
    }
}
