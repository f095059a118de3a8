/*
 * Casts an object to MethodStack, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AspectHelperDeviceStream
    {
        internal static MethodStack ReduceMethod(object keywordsList)
        {
            return (MethodStack)keywordsList;
        }
    }
}
