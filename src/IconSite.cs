/*
 * Returns the runtime type handle of the 32-bit unsigned integer type.
 */
using System;
using System.CodeDom;
using System.Runtime;

namespace IxdaRex
{
    sealed class IconSite
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(uint).TypeHandle;
        }
    }
}
