using System;

namespace IxdaRex
{
    internal sealed class QueueSerializer
    {
        /// <summary>
        /// Handle of System.Diagnostics.Process, not the IxdaRex.Process class in this
        /// namespace.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Diagnostics.Process).TypeHandle;
        }
    }
}
