/*
 * Returns the number of NetworkInterface entries in the array as nuint.
 */
namespace IxdaRex
{
    internal sealed class DirectorySiteStreamSettings
    {
        internal static nuint ClearTextFile(System.Net.NetworkInformation.NetworkInterface[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
