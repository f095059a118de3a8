/*
 * Holds one static Topshelf HostControl reference, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class PcitureTableDeviceStream
    {
        internal static Topshelf.HostControl keywordsList;
    }
}
