/*
 * Casts an object to SentinelSessionSyncState, throwing InvalidCastException on incompatible
 * types.
 */
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
	internal sealed class DirectorySettings
	{
		internal static SentinelSessionSyncState ReduceMethod(object keywordsList)
		{
			return (SentinelSessionSyncState)keywordsList;
		}
	}
}
