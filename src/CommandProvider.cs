/*
 * Casts an object to PackageToken, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class CommandProvider
    {
        internal static PackageToken ReduceMethod(object keywordsList)
        {
            return (PackageToken)keywordsList;
        }
    }
}
