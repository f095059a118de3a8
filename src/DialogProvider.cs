/*
 * Allocates an ISessionSyncState array of the given length, with all elements null.
 */
using Seldevel.Persistence;

namespace IxdaRex
{
	internal sealed class DialogProvider
	{
		internal static ISessionSyncState[] ReduceMethod(int keywordsList)
		{
			return new ISessionSyncState[keywordsList];
		}
	}
}
