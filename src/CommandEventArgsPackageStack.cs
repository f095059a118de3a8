/*
 * Returns a SentinelSessionSyncState array's length as nuint; a null array throws
 * NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class CommandEventArgsPackageStack
    {
        internal static nuint HideFile(MagHubShared.SessionSyncState.SentinelSessionSyncState[] queryPosition) => (nuint)queryPosition.Length;
    }
}
