/*
 * Holds one internal static License slot that the whole assembly shares.
 */
using System.ServiceProcess;
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class RegistryTree
    {
        internal static License keywordsList;
    }
}
