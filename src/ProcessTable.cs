/*
 * Casts an object to Exception; a null input returns null.
 */
using System;

namespace IxdaRex
{
    internal sealed class ProcessTable
    {
        internal static Exception ReduceMethod(object keywordsList)
        {
            return (Exception)keywordsList;
        }
    }
}
