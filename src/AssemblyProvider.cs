/*
 * Casts an object to IconLoader, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssemblyProvider
    {
        internal static IconLoader ReduceMethod(object keywordsList)
        {
            return (IconLoader)keywordsList;
        }
    }
}
