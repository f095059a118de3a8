/*
 * Views an object as an AggregateException, giving null for null or any other type.
 */
using System;

namespace IxdaRex
{
    sealed class EditorEventArgs
    {
        internal static AggregateException ReduceMethod (object keywordsList)
        {
            return keywordsList as AggregateException;
        }
    }
}
