/*
 * Holds one shared static dictionary mapping int keys to TextFileContext, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class SymbolEventArgsComponentEventArgs
    {
        internal static Dictionary<int, TextFileContext> nameID;
    }
}
