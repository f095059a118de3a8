/*
 * Holds one static ResourceOptions slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
namespace IxdaRex
{
    class ActionTokenDeviceStream
    {
        internal static ResourceOptions keywordsList;
    }
}
