using System;
using System.ComponentModel;

namespace IxdaRex
{
    sealed class AddinStreamVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static EventHandler<CancelEventArgs> SplitSymbol(object wrapperCount)
        {
            return (EventHandler<CancelEventArgs>)wrapperCount;
        }
    }

}
