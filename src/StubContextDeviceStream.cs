/*
 * Holds one internal static TextFileLoader slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class StubContextDeviceStream
    {
        internal static TextFileLoader keywordsList;
    }
}
