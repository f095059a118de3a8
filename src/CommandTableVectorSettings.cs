using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class CommandTableVectorSettings
    {
        /// <summary>
        /// Resets the ToolbarEditor awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<ToolbarEditor> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<ToolbarEditor>);
        }
    }
}
