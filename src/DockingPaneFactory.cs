/*
 * Returns a MagnetoSessionSyncState array's length as nuint; a null array throws.
 */
using MagHubShared.SessionSyncState;
using System;

namespace IxdaRex
{
	internal sealed class DockingPaneFactory
	{
		internal static nuint ReduceMethod(MagnetoSessionSyncState[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
