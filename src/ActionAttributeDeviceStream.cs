/*
 * Casts an object to ActivatorStream with as, yielding null on mismatch.
 */
namespace IxdaRex
{
    internal sealed class ActionAttributeDeviceStream
    {
        internal static ActivatorStream ReduceMethod(object keywordsList)
        {
            return keywordsList as ActivatorStream;
        }
    }
}
