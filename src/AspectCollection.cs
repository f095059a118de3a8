/*
 * Casts an object to ClientSentinelInfo, throwing InvalidCastException for any other type.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class AspectCollection
    {
        internal static ClientSentinelInfo ReduceMethod(object keywordsList)
        {
            return (ClientSentinelInfo)keywordsList;
        }
    }
}
