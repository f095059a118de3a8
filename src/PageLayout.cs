/*
 * Holds one static ReadResourceFileDelegate, which is null until some code assigns a handler.
 */
namespace IxdaRex
{
    internal sealed class PageLayout
    {
        internal static Seldevel.Settings.ReadResourceFileDelegate keywordsList;
    }
}
