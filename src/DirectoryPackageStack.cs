/*
 * Returns the count of UnicastIPAddressInformation entries as nuint; null throws
 * NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class DirectoryPackageStack
    {
        internal static nuint HideFile(System.Net.NetworkInformation.UnicastIPAddressInformation[] queryPosition) => (nuint)queryPosition.Length;
    }
}
