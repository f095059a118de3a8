/*
 * Holds one static DeserializeFunc slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
using Remoting;

namespace IxdaRex
{
    class ActivatorManager
    {
        internal static DeserializeFunc keywordsList;
    }
}
