/*
 * Holds one static array of ClientSentinelInfo, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class PluginLayoutDeviceStream
    {
        internal static Seldevel.Controller.ClientSentinelInfo[] keywordsList;
    }
}
