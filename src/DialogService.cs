/*
 * Tests whether the first TimeSpan is strictly shorter; for example, 2s and 3s give true.
 */
using System;

namespace IxdaRex
{
	internal sealed class DialogService
	{
		internal static bool ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
		{
			return keywordsList < pathHandle;
		}
	}
}
