/*
 * Casts an object to TraceWindowDetails with as, giving null for any other type.
 */
using Seldevel.ViewModel;

namespace IxdaRex
{
    internal sealed class AssistantTreeDeviceStream
    {
        internal static TraceWindowDetails ReduceMethod(object keywordsList)
        {
            return keywordsList as TraceWindowDetails;
        }
    }
}
