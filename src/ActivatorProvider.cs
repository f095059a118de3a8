/*
 * Holds one static IRouteHostStats slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
using Seldevel.Model;

namespace IxdaRex
{
    class ActivatorProvider
    {
        internal static IRouteHostStats keywordsList;
    }
}
