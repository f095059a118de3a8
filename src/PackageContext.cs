/*
 * Hard-casts an object to AggregateException; null passes through as null.
 */
namespace IxdaRex
{
    internal sealed class PackageContext
    {
        internal static System.AggregateException ReduceMethod(object keywordsList)
        {
            return (System.AggregateException)keywordsList;
        }
    }
}
