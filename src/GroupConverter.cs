/*
 * Returns an AssistantDictionary array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    sealed class GroupConverter
    {
        internal static nuint ReduceMethod (AssistantDictionary[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
