/*
 * Reports whether two Type objects differ, using the Type inequality operator.
 */
using System;

namespace IxdaRex
{
    sealed class IconStack
    {
        internal static bool ReduceMethod (global::System.Type keywordsList, global::System.Type pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
