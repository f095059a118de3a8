/*
 * Returns the runtime type handle of PartitionSet through typeof, needing no instance.
 */
using System;

namespace IxdaRex
{
    internal sealed class CommandQueueComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(PartitionSet).TypeHandle;
        }
    }
}
