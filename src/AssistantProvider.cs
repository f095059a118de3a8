/*
 * Returns the object as a string, or null when it holds any other type.
 */
namespace IxdaRex
{
    internal sealed class AssistantProvider
    {
        internal static string ReduceMethod(object keywordsList)
        {
            return keywordsList as string;
        }
    }
}
