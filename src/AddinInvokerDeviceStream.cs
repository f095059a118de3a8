/*
 * Holds one static array of network interfaces that any code in the assembly can reach; it stays
 * null until something assigns it.
 */
using System.Net.NetworkInformation;

namespace IxdaRex
{
    class AddinInvokerDeviceStream
    {
        internal static NetworkInterface[] keywordsList;
    }
}
