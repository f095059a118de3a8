/*
 * Casts an object to TextFileStack, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class RegistryHelper
    {
        internal static TextFileStack ReduceMethod(object keywordsList)
        {
            return (TextFileStack)keywordsList;
        }
    }
}
