/*
 * Returns the runtime type handle of NTAccount, the Windows account-name identity type.
 */
using System;
using System.Security.Principal;

namespace IxdaRex
{
    internal sealed class ActivityLoader
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(NTAccount).TypeHandle;
        }
    }
}
