/*
 * Returns the length of a ParameterInfo array as nuint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ProcessHelperDeviceStream
    {
        internal static nuint ReduceMethod(ParameterInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
