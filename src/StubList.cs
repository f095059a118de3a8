/*
 * Holds one assembly-wide static LineInvoker slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class StubList
    {
        internal static LineInvoker keywordsList;
    }
}
