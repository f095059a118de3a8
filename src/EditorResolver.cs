/*
 * Casts an object to MethodQueue; any other type raises InvalidCastException.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class EditorResolver
    {
        internal static MethodQueue ReduceMethod (object keywordsList)
        {
            return (MethodQueue)keywordsList;
        }
    }
}
