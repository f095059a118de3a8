
/*
 * Holds one static Mustache FormatCompiler, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class StoreCollection
    {
        internal static Mustache.FormatCompiler keywordsList;
    }
}
