/*
 * Returns a DriveLoader array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    sealed class FileScope
    {
        internal static nuint ReduceMethod (DriveLoader[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
