/*
 * Returns the runtime type handle of the Remoting Message type.
 */
using Remoting;
using System;

namespace IxdaRex
{
    internal sealed class StoreConverter
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(Message).TypeHandle;
        }
    }
}
