/*
 * Returns the runtime type handle of the Message type.
 */
using Remoting;
using System;

namespace IxdaRex
{
    internal sealed class ComponentSerializer
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Message).TypeHandle;
        }
    }
}
