/*
 * Soft-casts an object to IOException; subclasses match, and other exceptions give null.
 */
namespace IxdaRex
{
    internal sealed class NodeStack
    {
        internal static System.IO.IOException ReduceMethod(object keywordsList)
        {
            return keywordsList as System.IO.IOException;
        }
    }
}
