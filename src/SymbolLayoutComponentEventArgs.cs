/*
 * Allocates a CommandSettings array of the given length with each slot at its default value.
 */
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class SymbolLayoutComponentEventArgs
    {
        internal static CommandSettings[] PublishIcon(int nameID)
        {
            return new CommandSettings[nameID];
        }
    }
}
