/*
 * Returns the runtime type handle of BeforeSerialize, taken from typeof without an instance.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class ActivatorStreamComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(BeforeSerialize).TypeHandle;
        }
    }
}
