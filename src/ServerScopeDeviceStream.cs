/*
 * Holds one static array of UnicastIPAddressInformation, which is null until assigned.
 */
using System.Net.NetworkInformation;
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class ServerScopeDeviceStream
    {
        internal static UnicastIPAddressInformation[] keywordsList;
    }
}
