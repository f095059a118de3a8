/*
 * Soft-casts an object to ExceptionBundle, giving null for null or any other type.
 */
namespace IxdaRex
{
    internal sealed class OutlineSetDeviceStream
    {
        internal static Seldevel.ExceptionManagement.ExceptionBundle ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.ExceptionManagement.ExceptionBundle;
        }
    }
}
