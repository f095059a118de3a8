/*
 * Returns the type handle of the open generic Nullable<> definition, not of any closed
 * Nullable<T>.
 */
using Seldevel.ViewModel;
using System;
using System.Numerics;

namespace IxdaRex
{
    internal sealed class ClientSiteDeviceStream
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Nullable<>).TypeHandle;
        }
    }
}
