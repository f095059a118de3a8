using MagHubShared.SessionSyncState;
using System;

namespace IxdaRex
{
    sealed class ActivityConverterVectorSettings
    {
        /// <summary>
        /// Returns the array length as a UIntPtr; a null array throws.
        /// </summary>
        internal static UIntPtr SplitSymbol(SentinelSessionSyncState[] wrapperCount)
        {
            return (UIntPtr)wrapperCount.Length;
        }
    }

}
