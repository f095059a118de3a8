/*
 * Holds one ActivatorSet value in a static field that any code in the assembly can reach.
 */
using IxdaRex.WPF;
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class BookmarkList
    {
        internal static ActivatorSet nameID;
    }
}
