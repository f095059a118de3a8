/*
 * Holds one static ClientSite array, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class ReferenceSerializerDeviceStream
    {
        internal static ClientSite[] keywordsList;
    }
}
