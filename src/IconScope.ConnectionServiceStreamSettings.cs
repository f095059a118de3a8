/*
 * Casts an object to IPAddress with as, returning null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ConnectionServiceStreamSettings
    {
        internal static System.Net.IPAddress ClearTextFile(object currentWrapper) => currentWrapper as System.Net.IPAddress;
    }
}
