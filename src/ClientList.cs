/*
 * Casts an object to IComparer, throwing InvalidCastException on other types.
 */
using System.Collections;

namespace IxdaRex
{
    internal sealed class ClientList
    {
        internal static IComparer ReduceMethod(object keywordsList)
        {
            return (IComparer)keywordsList;
        }
    }
}
