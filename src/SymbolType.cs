/*
 * Holds one static string array, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class SymbolType
    {
        internal static string[] keywordsList;
    }
}
