/*
 * Holds one assembly-wide static PhysicalAddress, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class ProcessConverter
    {
        internal static System.Net.NetworkInformation.PhysicalAddress keywordsList;
    }
}
