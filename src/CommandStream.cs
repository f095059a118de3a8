/*
 * Casts an object to MagnetoSessionSyncState, throwing InvalidCastException on other types.
 */
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    internal sealed class CommandStream
    {
        internal static MagnetoSessionSyncState ReduceMethod(object keywordsList)
        {
            return (MagnetoSessionSyncState)keywordsList;
        }
    }
}
