/*
 * Holds one internal static EmulatorLoader slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class StubManager
    {
        internal static EmulatorLoader keywordsList;
    }
}
