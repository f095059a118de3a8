/*
 * Holds one static int array, which is null until some code assigns it.
 */
using MetaUI;

namespace IxdaRex
{
    internal sealed class TemplateResolver
    {
        internal static int[] keywordsList;
    }
}
