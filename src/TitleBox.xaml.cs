/*
 * Soft-casts an object to InvalidOperationException; its subclasses match too, and other types
 * give null.
 */
namespace IxdaRex
{
    internal sealed class MethodAttribute
    {
        internal static System.InvalidOperationException ReduceMethod(object keywordsList)
        {
            return keywordsList as System.InvalidOperationException;
        }
    }
}
