/*
 * Casts an object to Action<IconInfo>, throwing InvalidCastException for any other type.
 */
using Seldevel.NetworkDiscovery;
using System;

namespace IxdaRex
{
    internal sealed class ActivityResolver
    {
        internal static Action<IconInfo> ReduceMethod(object keywordsList)
        {
            return (Action<IconInfo>)keywordsList;
        }
    }
}
