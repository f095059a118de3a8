/*
 * Casts an object to NotifyCollectionChangedEventHandler; other delegate types raise
 * InvalidCastException even with matching parameters.
 */
namespace IxdaRex
{
    sealed class FunctionOptions
    {
        internal static System.Collections.Specialized.NotifyCollectionChangedEventHandler ReduceMethod (object keywordsList)
        {
            return (System.Collections.Specialized.NotifyCollectionChangedEventHandler)keywordsList;
        }
    }
}
