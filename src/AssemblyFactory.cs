/*
 * Returns a DateTime array's element count as nuint; a null array throws.
 */
using System;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class AssemblyFactory
    {
        internal static nuint ReduceMethod(DateTime[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
