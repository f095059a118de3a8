/*
 * Holds one static ProcessQueue slot that any code in the assembly can reach; it keeps its default
 * value until something assigns it.
 */
namespace IxdaRex
{
    class ActivatorHelperDeviceStream
    {
        internal static ProcessQueue keywordsList;
    }
}
