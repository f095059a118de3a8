/*
 * Casts to IRouteHostStat, throwing InvalidCastException when the interface is not implemented.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class AspectContext
    {
        internal static IRouteHostStat ReduceMethod(object keywordsList)
        {
            return (IRouteHostStat)keywordsList;
        }
    }
}
