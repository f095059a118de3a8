/*
 * Converts an object to RouteChangedCondition from Seldevel.Alerts.Conditions, imported under an
 * alias, with as, so any other condition type gives null.
 */
using RouteChangedCondition = Seldevel.Alerts.Conditions.RouteChangedCondition;

namespace IxdaRex
{
    internal sealed class StreamProvider
    {
        internal static RouteChangedCondition ReduceMethod(object keywordsList)
        {
            return keywordsList as RouteChangedCondition;
        }
    }
}
