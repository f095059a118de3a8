/*
 * Holds one static object reference of any type, which is null until assigned.
 */
namespace IxdaRex
{
    internal sealed class ToolbarAttribute
    {
        internal static object keywordsList;
    }
}
