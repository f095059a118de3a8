/*
 * Casts an object to an Action that takes an Exception; a null input returns null.
 */
using System;

namespace IxdaRex
{
    internal sealed class StoreResolver
    {
        internal static Action<Exception> ReduceMethod(object keywordsList)
        {
            return (Action<Exception>)keywordsList;
        }
    }
}
