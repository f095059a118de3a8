using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IxdaRex.WPF;

namespace IxdaRex
{
    sealed class ActivitySetVectorSettings
    {
        /// <summary>
        /// Resets the List enumerator held by the caller to its default value, which is detached
        /// from any list.
        /// </summary>
        internal static void SplitSymbol(ref List<HopRow>.Enumerator wrapperCount)
        {
            wrapperCount = default(List<HopRow>.Enumerator);
        }
    }
}
