/*
 * Holds one static CollectorProxy slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    class AddinProviderDeviceStream
    {
        internal static CollectorProxy keywordsList;
    }
}
