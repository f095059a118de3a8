/*
 * Holds one static ContextSet slot that any code in the assembly can reach; it keeps its default
 * value until something assigns it.
 */
namespace IxdaRex
{
    class ActivityStreamDeviceStream
    {
        internal static ContextSet keywordsList;
    }
}
