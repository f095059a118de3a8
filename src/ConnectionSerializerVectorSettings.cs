using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class ConnectionSerializerVectorSettings
    {
        /// <summary>
        /// Resets the caller's awaiter for a tuple of two ints and a DockingPaneResolver to its
        /// default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<ValueTuple<int, int, DockingPaneResolver>> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<ValueTuple<int, int, DockingPaneResolver>>);
        }
    }

}
