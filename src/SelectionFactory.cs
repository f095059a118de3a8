/*
 * Returns the runtime type handle of System.Text.RegularExpressions.Regex; the method itself
 * builds no regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace IxdaRex
{
    internal sealed class SelectionFactory
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Text.RegularExpressions.Regex).TypeHandle;
        }
    }
}
