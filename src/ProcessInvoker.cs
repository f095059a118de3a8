/*
 * Allocates an array of the given length to hold expressions that test a ClrThread and return
 * bool; every slot starts null, and a negative length throws.
 */
using System;
using System.Linq.Expressions;

namespace IxdaRex
{
    internal sealed class ProcessInvoker
    {
        internal static Expression<Func<Microsoft.Diagnostics.Runtime.ClrThread, bool>>[] ReduceMethod(int keywordsList)
        {
            return new Expression<Func<Microsoft.Diagnostics.Runtime.ClrThread, bool>>[keywordsList];
        }
    }
}
