/*
 * Casts an object to the non-generic IList with as, giving null otherwise.
 */
namespace IxdaRex
{
    internal sealed class ActionLayout
    {
        internal static System.Collections.IList ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Collections.IList;
        }
    }
}
