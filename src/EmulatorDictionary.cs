/*
 * Casts an object to PackageStack, throwing InvalidCastException on any other type.
 */
namespace IxdaRex
{
    sealed class EmulatorDictionary
    {
        internal static PackageStack ReduceMethod (object keywordsList)
        {
            return (PackageStack)keywordsList;
        }
    }
}
