/*
 * Views an object as DirectoryOptions, yielding null for null or any other type.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace IxdaRex
{
    sealed class LineSet
    {
        internal static DirectoryOptions ReduceMethod (object keywordsList)
        {
            return keywordsList as DirectoryOptions;
        }
    }
}
