using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class AssistantScope
    {
        /// <summary>
        /// Sets the caller's sort direction to null.
        /// </summary>
        internal static void SplitSymbol(ref ListSortDirection? SplitSymboltDirection)
        {
            SplitSymboltDirection = default(ListSortDirection?);
        }
    }

}
