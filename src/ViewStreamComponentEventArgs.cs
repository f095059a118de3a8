/*
 * Holds one shared static LexicalScopeBase reference, null until it is assigned.
 */
using ActiproSoftware.Text.Lexing.Implementation;

namespace IxdaRex
{
    internal sealed class ViewStreamComponentEventArgs
    {
        internal static LexicalScopeBase nameID;
    }
}
