/*
 * Casts an object to AspectAttribute, throwing InvalidCastException on other types.
 */
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
    internal sealed class Component
    {
        internal static AspectAttribute ReduceMethod(object keywordsList)
        {
            return (AspectAttribute)keywordsList;
        }
    }
}
