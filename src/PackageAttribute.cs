/*
 * Hard-casts an object to DomainManager, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class PackageAttribute
    {
        internal static DomainManager ReduceMethod(object keywordsList)
        {
            return (DomainManager)keywordsList;
        }
    }
}
