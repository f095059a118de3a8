/*
 * Returns the runtime type handle of Member from the Type that typeof yields.
 */
using System;
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;
using Remoting;

namespace IxdaRex
{
    sealed class MenuItemHelperDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(Member).TypeHandle;
        }
    }
}
