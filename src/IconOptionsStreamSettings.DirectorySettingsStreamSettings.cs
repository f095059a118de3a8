/*
 * Returns the number of UnicastIPAddressInformation entries in the array as nuint.
 */
namespace IxdaRex
{
    internal sealed class DirectorySettingsStreamSettings
    {
        internal static nuint ClearTextFile(System.Net.NetworkInformation.UnicastIPAddressInformation[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
