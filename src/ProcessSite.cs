/*
 * Casts an object to ClientAlertActionTestedDelegate, and throws when the object is not of that
 * type.
 */
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class ProcessSite
    {
        internal static ClientAlertActionTestedDelegate ReduceMethod(object keywordsList)
        {
            return (ClientAlertActionTestedDelegate)keywordsList;
        }
    }
}
