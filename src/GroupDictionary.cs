/*
 * Returns the runtime type handle of the LINQ Enumerable class.
 */
using System;
using System.Linq;

namespace IxdaRex
{
    sealed class GroupDictionary
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(Enumerable).TypeHandle;
        }
    }
}
