/*
 * Returns the runtime type handle of Contract from the Remoting namespace.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class DriveTableComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(Contract).TypeHandle;
        }
    }
}
