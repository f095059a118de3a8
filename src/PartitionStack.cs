using System;

namespace IxdaRex
{
    /// <summary>
    /// Gives the runtime type handle of the service class the host is configured with; like the
    /// other handle helpers, its result may be discarded.
    /// </summary>
    internal sealed class PartitionStack
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(StoreStream).TypeHandle;
        }
    }
}
