/*
 * Returns the runtime type handle of the Windows SecurityIdentifier class.
 */
using System;
using System.CodeDom;
using System.Security.Principal;

namespace IxdaRex
{
    sealed class ImageDesigner
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(SecurityIdentifier).TypeHandle;
        }
    }
}
