using System;

namespace IxdaRex
{
    sealed class ConnectionFactory
    {
        /// <summary>
        /// Returns null when the object is not an OperationCanceledException, rather than throwing.
        /// </summary>
        internal static OperationCanceledException SplitSymbol(object wrapperCount)
        {
            return wrapperCount as OperationCanceledException;
        }
    }
}
