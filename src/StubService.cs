/*
 * Returns the length of a DirectoryInfo array as nuint; a null array throws
 * NullReferenceException.
 */
using System;
using System.IO;

namespace IxdaRex
{
    internal sealed class StubService
    {
        internal static nuint ReduceMethod(DirectoryInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
