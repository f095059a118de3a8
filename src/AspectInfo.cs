/*
 * Casts an object to Action<VectorService>, throwing InvalidCastException on mismatch.
 */
using System;

namespace IxdaRex
{
    internal sealed class AspectInfo
    {
        internal static Action<VectorService> ReduceMethod(object keywordsList)
        {
            return (Action<VectorService>)keywordsList;
        }
    }
}
