/*
 * Returns true when two TimeSpan values hold the same tick count.
 */
using System;

namespace IxdaRex
{
	internal sealed class DockingPaneCollection
	{
		internal static bool ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
		{
			return keywordsList == pathHandle;
		}
	}
}
