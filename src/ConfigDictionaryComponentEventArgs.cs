/*
 * Holds one shared static array of ClientSentinelInfo, null until it is assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ConfigDictionaryComponentEventArgs
    {
        internal static ClientSentinelInfo[] nameID;
    }
}
